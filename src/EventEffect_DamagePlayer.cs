/*
 * Damages one party member from an event through the Storyteller's EventDamageCharacter coroutine.
 * The target comes from a Storyteller cache slot or a class, with a random living member as the
 * fallback. The amount comes from a flat range, a percentage of that member's max health, or
 * level-scaled trap damage, and is then multiplied and floored at zero.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;
using Random = UnityEngine.Random;

[Serializable]
public class EventEffect_DamagePlayer : EventEffect
{
    public Color damageColor;
    public CharacterClass.ClassName damagedTarget;
    /// <summary>
    /// -1 means no cache slot; a value of 0 or more reads Get_CacheCharacter from that slot.
    /// </summary>
    public int damageCacheCharacterInSlot;
    public float damagePercentMaxHealth;
    public float damagePercentMaxHealthMax;
    public float amountMin;
    public float amountMax;
    public ElementType damageElementType;
    public float damageShakeTime;
    public bool useLevelScaling;
    public int levelAdjust;
    public float damageMultiplier;
    public float delay;
    public EventEffect_DamagePlayer()
    {
        damageColor = Color.red;
        damageCacheCharacterInSlot = -1;
        amountMin = 1f;
        amountMax = 5f;
        damageElementType = ElementType.Physical;
        damageShakeTime = 1f;
        useLevelScaling = true;
        damageMultiplier = 1f;
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (caller)
        {
            Character character = null;
            bool useCachedCharacter = damageCacheCharacterInSlot > -1;
            if (useCachedCharacter)
            {
                character = Storyteller.GetInstance().Get_CacheCharacter(damageCacheCharacterInSlot);
            }
            else
            {
                character = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(damagedTarget);
            }
            bool noCharacter = !character;
            if (noCharacter)
            {
                character = Game.GetPlayerInfo().Party.GetRandomPartyMember_Living();
            }
            // Percent damage needs a target because it reads that member's max health. It also
            // turns level scaling off for good by clearing the field.
            bool usePercentDamage = character && !(damagePercentMaxHealth <= 0f);
            if (usePercentDamage)
            {
                bool noMaxPercent = damagePercentMaxHealthMax == 0f;
                if (noMaxPercent)
                {
                    damagePercentMaxHealthMax = damagePercentMaxHealth;
                }
                useLevelScaling = false;
                // Example: max health 200 with percentages 0.1 and 0.25 gives a range of 20 to 50,
                // and a max percentage of 0 makes both ends 20. Both amount fields are
                // overwritten.
                amountMin = character.GetMaxHealth() * damagePercentMaxHealth;
                bool minNegative = !(amountMin >= 0);
                if (minNegative)
                {
                    amountMin = 0f;
                }
                amountMax = character.GetMaxHealth() * damagePercentMaxHealthMax;
                bool maxBelowMin = !(amountMax >= amountMin);
                if (maxBelowMin)
                {
                    amountMax = amountMin;
                }
            }
            // The float roll is cast to int, which drops the fraction, so a range of 20.0 to 50.0
            // yields 20 to 49, and 50 only on an exact roll.
            int damage = (int)Random.Range(amountMin, amountMax);
            if (useLevelScaling)
            {
                // Level scaling replaces the rolled amount entirely, using the current mission's
                // Difficulty plus levelAdjust.
                damage = LevelScaling.GetTrapDamage(Game.GetMission().Difficulty + levelAdjust);
            }
            // Example: 30 with a multiplier of 1.5 gives 45; any negative result is set to 0
            // below.
            damage = (int)(damage * damageMultiplier);
            bool negative = damage < 0;
            if (negative)
            {
                damage = 0;
            }
            if (character)
            {
                // With no class set, the call below receives null instead of the chosen member;
                // that member then only gates the call and sizes any percent damage.
                bool noTargetClass = damagedTarget == CharacterClass.ClassName.Null;
                if (noTargetClass)
                {
                    character = null;
                }
                // Runs as a coroutine on this component, so it stops if this object is deactivated
                // or destroyed.
                StartCoroutine(Storyteller.GetInstance().EventDamageCharacter(character, damage, damageColor, damageElementType));
            }
        }
        else
        {
            Debug.Log(RuntimeServices.op_Addition("Event Effect triggered but caller was null: ", this));
        }
    }

}
