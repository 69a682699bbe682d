/*
 * Passive with three effects, all disabled when abilityLevel is 0. Lost force energy buys a crit
 * bonus that ends on the next critical hit. An incoming stun grants a short Raging Spirit damage
 * bonus. Every third critical hit heals the caster. At level 3 or higher, SM_Init also raises the
 * character's damage mod, which RemoveEffect lowers by the same amount.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_SpiritOnslaught : Effect
{
    public int abilityLevel;
    public float _critBoost;
    public float _dmgBoost;
    public int _forceBoostCost;

    private PASSIVE_ForceEnergy FE;
    public Character character;
    private EFFECT_ModCrit critEffect;
    public int forceTracker;
    public float critBoost;

    public float stunDmg;
    private float stunTracker;
    private bool stunUpdate;
    private EFFECT_ModDamageCaused stunEnrage;

    public float heal;
    public int critCounter;

    public override void SM_EffectLateUpdate()
    {
        // The first late update after a stun only clears the flag; the next one removes Raging
        // Spirit, so the bonus spans one extra update.
        if (stunUpdate)
        {
            stunUpdate = false;
        }
        else
        {
            if (stunTracker != 0)
            {
                if (stunEnrage)
                    stunEnrage.RemoveEffect();
                stunTracker = 0;
            }
        }
    }

    public override int IncomingStun(EFFECT_Stun e)
    {
        if (abilityLevel == 0)
            return 0;

        // While stunTracker is nonzero, further stuns add no new bonus, and the method returns 0
        // in every case.
        if (stunTracker == 0)
        {
            stunTracker = stunDmg;
            stunUpdate = true;
            if (stunEnrage)
                stunEnrage.RemoveEffect();
            if (character)
            {
                stunEnrage = character.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                stunEnrage.Init(character, character, stunTracker, 1);
                stunEnrage.display_name = "Raging Spirit";
            }
        }

        return 0;
    }

    public override void SM_Init()
    {
        if (abilityLevel == 0) return;
        critCounter = 0;

        FE = gameObject.GetComponent<PASSIVE_ForceEnergy>();
        // Registers this passive on a PASSIVE_ForceEnergy component of the same object, if one
        // exists.
        if (FE)
            FE.SO = this;

        character = gameObject.GetComponent<Character>();

        if (abilityLevel == 0) return;
        forceTracker = 0;
        critBoost = 0;
        character = gameObject.GetComponent<Character>();
        stunEnrage = null;
        critEffect = null;

        if (abilityLevel >= 3)
            character.UpdateDamageMod(_dmgBoost);
    }

    public override void RemoveEffect()
    {
        if (abilityLevel == 0) return;
        if (abilityLevel >= 3 && character)
            character.UpdateDamageMod(-_dmgBoost);
        forceTracker = 0;
    }

    public virtual void LoseForceEnergy(int amount)
    {
        if (abilityLevel == 0) return;

        forceTracker += amount;
        if (forceTracker >= _forceBoostCost)
        {
            if (critEffect)
                critEffect.RemoveEffect();

            // Each full _forceBoostCost adds _critBoost and the remainder carries over: with cost
            // 10 and _critBoost 0.05, a tracker of 7 plus 15 gives two steps, leaving a tracker of
            // 2 and 0.10 more crit.
            while (forceTracker >= _forceBoostCost)
            {
                forceTracker -= _forceBoostCost;
                critBoost += _critBoost;
            }
            if (!character) character = gameObject.GetComponent<Character>();
            if (character)
            {
                // The old crit effect was removed above, and its replacement holds the whole
                // accumulated critBoost.
                critEffect = character.gameObject.AddComponent<EFFECT_ModCrit>();
                critEffect.Init(character, character, critBoost, 1);
                critEffect.isPersistent = true;
                critEffect.display_name = "Spirit Onslaught";
                critEffect.display_description = "Chance to critically hit increased by " + Mathf.Round(critBoost * 100) + "% until a critical hit occurs.";
            }
        }
    }

    public override void SM_CriticalDamage(Character target)
    {
        if (abilityLevel == 0) return;

        critCounter++;
        if (critCounter >= 3)
        {
            critCounter = 0;

            if (heal > 0)
            {
                if (caster && caster.GetIsAlive())
                    caster.RestoreHealth((int)Mathf.Ceil(caster.GetMaxHealth() * heal), display_name);
            }
        }

        // Any critical hit clears the crit bonus and also drops leftover force progress.
        if (critEffect)
        {
            critEffect.RemoveEffect();
            critBoost = 0;
            forceTracker = 0;
        }
    }
}
