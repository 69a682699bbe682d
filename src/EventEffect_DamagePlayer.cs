using UnityEngine;
using Boo.Lang.Runtime;
using System;
using Random = UnityEngine.Random;

[Serializable]
public class EventEffect_DamagePlayer : EventEffect
{
    public Color damageColor;
    public CharacterClass.ClassName damagedTarget;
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
        bool flag = true;
        bool flag2 = caller;
        if (flag2)
        {
            Character character = null;
            // A slot of -1 or less means no cached character is used, and the target is looked up
            // by class instead. If that finds nobody, a random living member is used.
            bool flag3 = damageCacheCharacterInSlot > -1;
            if (flag3)
            {
                character = Storyteller.GetInstance().Get_CacheCharacter(damageCacheCharacterInSlot);
            }
            else
            {
                character = Game.GetPlayerInfo().Party.GetPartyMember_ByClass(damagedTarget);
            }
            bool flag4 = !character;
            if (flag4)
            {
                character = Game.GetPlayerInfo().Party.GetRandomPartyMember_Living();
            }
            // A positive percent switches to damage based on max health. This writes to the amount
            // and scaling fields, so the change lasts for later triggers.
            bool flag5 = character && !(damagePercentMaxHealth <= 0f);
            if (flag5)
            {
                bool flag6 = damagePercentMaxHealthMax == 0f;
                if (flag6)
                {
                    damagePercentMaxHealthMax = damagePercentMaxHealth;
                }
                useLevelScaling = false;
                // For example, max health 200 and a percent of 0.1 gives an amountMin of 20. If
                // the max percent is 0, it is set to the same value as the min.
                amountMin = character.GetMaxHealth() * damagePercentMaxHealth;
                bool flag7 = !(amountMin >= 0);
                if (flag7)
                {
                    amountMin = 0f;
                }
                amountMax = character.GetMaxHealth() * damagePercentMaxHealthMax;
                bool flag8 = !(amountMax >= amountMin);
                if (flag8)
                {
                    amountMax = amountMin;
                }
            }
            // The float roll is truncated, so an amountMax of 5 almost never gives 5 after the
            // cast.
            int num = (int)Random.Range(amountMin, amountMax);
            bool flag9 = useLevelScaling == flag;
            if (flag9)
            {
                // With level scaling on, the trap-damage table for mission difficulty plus
                // levelAdjust replaces the rolled amount completely.
                num = LevelScaling.GetTrapDamage(Game.GetMission().Difficulty + levelAdjust);
            }
            num = (int)(num * damageMultiplier);
            bool flag10 = num < 0;
            if (flag10)
            {
                num = 0;
            }
            bool flag11 = character;
            if (flag11)
            {
                // A Null target class passes a null character to the damage routine even though a
                // character was resolved.
                bool flag12 = damagedTarget == CharacterClass.ClassName.Null;
                if (flag12)
                {
                    character = null;
                }
                StartCoroutine(Storyteller.GetInstance().EventDamageCharacter(character, num, damageColor, damageElementType));
            }
        }
        else
        {
            Debug.Log(RuntimeServices.op_Addition("Event Effect triggered but caller was null: ", this));
        }
    }

}
