/*
 * Implements a summoned-prism ability whose strength comes from points invested. Before use,
 * RequirementsAreMet or GetTooltip check force energy and whether a prism is already up. Execute
 * then spends the energy, damages every mob, spawns the prism NPC, attaches a purify effect to
 * each player-side character and sizes the prism's health from the caster's. _mirrorIsActive
 * blocks recasting until PrismDied clears it. The effects list keeps the attached effects so a
 * recast or a shatter can strip them. Each effect and the prism's AI get this ability as their
 * reference, and Purify and PrismDied are public entry points.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Ability_PurifyingPrism : Ability
{
    /// <summary>
    /// Execute reads this without looking it up, so GetTooltip or RequirementsAreMet must have
    /// cached it first.
    /// </summary>
    PASSIVE_ForceEnergy forceEnergyEffect;
    int forceEnergy;

    // Internal Ability Stuff Go Here
    private float _tuSummonMod;
    public AI_Prism_Mirror prismAi;
    public EFFECT_Prism_Purify prismEffect;
    private int _forceCost;
    private float _prismHp;
    private bool _mirrorIsActive;

    //effects
    private int absorb = 1;
    /// <summary>
    /// Purify increments this and Execute resets it to zero; nothing shown reads it.
    /// </summary>
    private int absorbed; 
    private List<EFFECT_Prism_Purify> effects = new List<EFFECT_Prism_Purify>();
    /// <summary>
    /// Damage multiplier for the shatter explosion (1.5 becomes 150% in the text).
    /// </summary>
    private float shatter = 1.5f;
    public GameObject p_summon;
    public GameObject p_shatter;
    public GameObject npc_prism;
    public GameObject p_purify;

    public override void Init()
    {
        _name = "Purity Prism";
        _tuMod = 0.5f;
        _abilityCanCrit = false;
        SetLeveledStats(PointsInvested());
    }


    public override void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share the weakest stats. A value above 3 matches no case and leaves the
        // earlier values in place.
        switch (points)
        {
            case 0:
            case 1:
            _dmgMod = 0.5f;
            absorb = 1;
            _tuSummonMod = 1.3f;
            _forceCost = 35;
            _prismHp = 0.2f;
            break;
            case 2:
            _dmgMod = 0.75f;
            absorb = 2;
            _tuSummonMod = 1.6f;
            _forceCost = 30;
            _prismHp = 0.25f;
            break;
            case 3:
            _dmgMod = 1f;
            absorb = 3;
            _tuSummonMod = 2f;
            _forceCost = 25;
            _prismHp = 0.3f;
            break;
        }

        // Built after the switch so the text shows the cost for the current rank.
        _useReqMetText = "Requires " + _forceCost + " Force Energy ";
    }

    public override void CombatStart()
    {
        _mirrorIsActive = false;
    }

    public override string GetDescriptiveText()
    {
        string returnString = string.Empty;
        returnString += "Expend " + oC + _forceCost + lCe + " " + forceWord + " to manifest a " + _name + ". ";
        // _tuSummonMod 1.3 displays as 130%.
        returnString += "The Prism enters combat at " + lC + Mathf.Round(_tuSummonMod * 100) + "%" + lCe + " the Time Unit cost of your weapon ";
        returnString += "with " + lC + Mathf.Round(_prismHp * 100) + "%" + lCe + " of your max health. ";

        returnString += "\n\nThe Prism absorbs " + lC + absorb + lCe + " " + stunWord + " or debuff effect";
        if (absorb > 1) returnString += "s";
        returnString += " on each ally and will absorb debuffs until it shatters.\n";
        returnString += "When created, the Prism deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to all enemies";
        
        // Text shows the debuff redirect from rank 3 and the shatter line from rank 2, matching
        // the checks in Purify and in the description.
        if(PointsInvested() >= 3) returnString += " and if it absorbs " + burnWord + ", " + poisonWord + ", " + blindWord + ", " + corruptWord + " or " + shockWord + ", the debuff is applied to a random enemy";
        returnString += ".";

        if(PointsInvested() >= 2) returnString += "\n\nWhen shattered, deal " + lC + Mathf.Round(shatter * 100) + "%" + lCe + " weapon damage to all foes.";
        return returnString;
    }

    public override string GetMenuText()
    {
        string returnString = GetDescriptiveText();

        if (PointsInvested() < 1)
        {
            returnString += "\n" + _rankTwoTextPreview + lG + "When shattered, deal " + Mathf.Round(shatter * 100) + "% weapon damage to all foes." + lCe;
        }

        if (PointsInvested() < 2)
        {
            returnString += "\n" + _rankThreeTextPreview + lG + "If the Prism absorbs Burn, Poison, Blind, Corrupt, or Shock, the debuff is applied to a random enemy." + lCe;
        }

        return returnString;
    }

    public override string GetMenuText_NextLevel()
    {
        // Only show the REMAINING purchased levels
        string returnString = string.Empty;
        returnString += "Expend " + oC + _forceCost + lCe + " " + forceWord + ". Enters combat at " + lC + Mathf.Round(_tuSummonMod * 100) + "%" + lCe + " Time Unit value ";
        returnString += "with " + lC + Mathf.Round(_prismHp * 100) + "%" + lCe + " of health ";
        returnString += "and absorbs " + lC + absorb + lCe + " " + stunWord + " or debuff effects.";

        if (PointsInvested() == 1) returnString += "\n" + _rankTwoText + lC + "When shattered, deal " + Mathf.Round(shatter * 100) + "% weapon damage to all foes." + lCe;
        if (PointsInvested() == 2) returnString += "\n" + _rankThreeText + lC + "If the Prism absorbs Burn, Poison, Blind, Corrupt, or Shock, the debuff is applied to a random enemy." + lCe;

        return returnString;
    }

    public override int GetTuCost()
    {
        // The weapon cost is scaled in steps of 5. With a TUCost of 50: 50 / 5 = 10, times 0.5 is
        // 5, rounded and times 5 is 25, plus _casterTuMod. Mathf.Round sends exact halves to the
        // even integer. The result is never lower than 5.
        int finalTU = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (finalTU < 5) finalTU = 5;
        return finalTU;
    }

    public override int GetSummonCost()
    {
        // Same stepping with the summon modifier plus a flat 5. With a TUCost of 50 at rank 1: 10
        // * 1.3 = 13, giving 65, plus _casterTuMod, then +5 gives 70. The figure is passed to
        // AddNpc in Execute.
        int finalTU = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuSummonMod) * 5 + _casterTuMod);
        finalTU += 5;
        if (finalTU < 5) finalTU = 5;
        return finalTU;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {

        bool success = true;
        // The component is fetched fresh on every call and also cached for Execute.
        forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
        forceEnergy = forceEnergyEffect.forceEnergy;

        int TUcost = -1;
        TUcost = GetTuCost();
        // Fills dmgMin and dmgMax, which the damage line below displays.
        CalculateDamageRange(_dmgMod);
        hC = GetHitChance();
        string hitString = GetHitString(hC);

        //do tooltip
        tooltip.text_TU.text = TUcost + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
        tooltip.SetDamageHeader("DAMAGE PER TARGET");

        tooltip.text_special.text = "Create a prism to absorb " + absorb + " debuffs from each ally and continue to absorb new debuffs until shattered.";
        if (PointsInvested() >= 3) tooltip.text_special.text += " When shattered, damage is dealt to all enemies.";

        tooltip.ShowForceCost(_forceCost);
        tooltipCreated = tooltip;


        // Check for failures
        if (forceEnergy < _forceCost) AbilityFail(_useReqMetText);
        // The TU cost is still returned after a failure; AbilityFail carries the reason.
        if (_mirrorIsActive == success) AbilityFail(_name + " is already active. ");

        return TUcost;
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {

        bool success = true;
        // Looked up only when not yet cached, using the caster passed in rather than _caster.
        if (!forceEnergyEffect) forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
        forceEnergy = forceEnergyEffect.forceEnergy;

        // Fails while energy is below the rank's cost or while a prism is still alive.
        if (forceEnergy < _forceCost || _mirrorIsActive == success)
        {
            return false;
        }
        else
        {
            return true;
        }
    }

    public override IEnumerator Execute()
    {
        bool success = true;



        // Clear out previous effects
        foreach (EFFECT_Prism_Purify e in effects)
        {
            // Unity's bool check skips effects that were already destroyed.
            if (e)
            {
                e.RemoveEffect();
            }
        }
        // Replaces the list so effects from an earlier cast are not removed a second time later.
        effects = new List<EFFECT_Prism_Purify>();

        PlaySound("event:/abilities/force_psyker/purity_prism");
        absorbed = 0;
        // Set before the delay below, so the ability counts as active through the whole cast.
        _mirrorIsActive = true;
        forceEnergy = forceEnergyEffect.forceEnergy;
        UseForceEnergy(_forceCost);
        DoAttackParticle();
        DoChromaEffect();
        // Damage is held back 3 seconds behind the summon particle and sound.
        yield return new WaitForSeconds(3f);

        //prism damage
        TargetAllMobs(true);

        foreach (Character c in _targets)
        {
            if (c)
            {
                // The hit modifier here is 0; the shatter uses _hitMod.
                bool hit = CombatManagerScript.HitCheck(_caster, c, 0f);
                if (hit == success)
                {
                    // Recalculated per target, with a fresh roll between dmgMin and dmgMax for
                    // each hit.
                    CalculateDamageRange(_dmgMod);
                    float damage = Random.Range(dmgMin, dmgMax);
                    InflictDamage(c, _caster, damage, true, true, true);
                }
                else
                {
                    CombatManagerScript.CreatePopUpMessageFloating(c, "MISS");
                }


            }
        }

        //instantiate prism
        Character prism = CombatManagerScript.AddNpc(npc_prism, GetSummonCost(), false);
        // The new prism is renamed and given effects only after one frame has passed.
        yield return null;

        prism.gameObject.name = _name;

        //effect
        EFFECT_Prism_Purify eff = null;
        // The prism can appear in this array; its effect is then flagged isPrism.
        Character[] allies = CombatManagerScript.GetPlayerAndNpcArray();

        foreach (Character c in allies)
        {
            if (c)
            {
                eff = c.gameObject.AddComponent<EFFECT_Prism_Purify>();
                eff.absorb = absorb;
                eff.reference = this;
                eff.caster = _caster;
                eff.target = c;
                // Reflect is enabled from rank 3, matching the debuff redirect in Purify.
                if (PointsInvested() >= 3) eff.reflect = true;
                if (c == prism) eff.isPrism = true;
                eff.Init();
                effects.Add(eff);
            }
        }

        // The prism's health is a share of the caster's maximum. A caster with 200 max health at
        // rank 1 gives a prism with 40.
        prism.hP_max = (int)Mathf.Round(_caster.hP_max * _prismHp);
        // Starts the prism at full health.
        prism.hP_current = prism.hP_max;

        prismAi = prism.gameObject.GetComponent<AI_Prism_Mirror>();
        prismAi.reference = this;

        Complete(0.4f);
    }

    private void DoAttackParticle()
    {
        //caster particle, lights, shakes
        GameObject particle;
        particle = Instantiate(p_summon, Vector3.zero, Quaternion.identity);
    }

    private void DoShatterParticle()
    {
        //caster particle, lights, shakes
        GameObject particle;
        particle = Instantiate(p_shatter, Vector3.zero, Quaternion.identity);
    }

    void UseForceEnergy(int amount)
    {
        // Sent as a message, so a caster with no receiver loses nothing and raises no error.
        _caster.gameObject.SendMessage("SM_LoseForceEnergy", amount, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void PrismDied()
    {
        DoShatterParticle();
        // Cleared first, which lets the ability be used again.
        _mirrorIsActive = false;

        //remove effects
        foreach (EFFECT_Prism_Purify e in effects)
        {
            if (e)
            {
                e.RemoveEffect();
            }
        }
        effects = new List<EFFECT_Prism_Purify>();

        Character[] enemies = CombatManagerScript.GetMobArray();

        //create explosion
        foreach (Character c in enemies)
        {
            if (c)
            {
                // Unlike Execute, a miss here shows no popup.
                if (CombatManagerScript.HitCheck(_caster, c, _hitMod))
                {
                    // Reuses the damage range fields with the 150% shatter multiplier.
                    CalculateDamageRange(shatter);
                    float damage = Random.Range(dmgMin, dmgMax);
                    InflictDamage(c, _caster, damage, true, true, true);
                }
            }
        }
    }

    public virtual void Purify(Effect e, Character t)
    {
        if (e && t)
        {
            //count and clean
            absorbed++;
            // absorbed has already been counted before this, whether or not Cleanse succeeds.
            if (e.Cleanse())
            {
                if (PointsInvested() >= 3)
                {
                    // The debuff type comes from the target's lastCleanseEffectType rather than
                    // from e.
                    if(t.lastCleanseEffectType != EffectType.None)
                    {
                        Character target = CombatManagerScript.GetRandomMob();
                        if (target)
                        {
                            EffectType type = t.lastCleanseEffectType;
                            // Burn and Poison scale with the enemy's maximum health, rounded up:
                            // 130 max health gives ceil(6.5) = 7, with 3 as the last argument.
                            // Types not listed here are dropped.
                            if (type == EffectType.Burn) ApplyBurn(target, _caster, Mathf.Ceil(target.GetMaxHealth() * 0.05f), 3);
                            else if(type == EffectType.Poison) ApplyPoison(target, _caster, Mathf.Ceil(target.GetMaxHealth() * 0.05f), 3);
                            else if(type == EffectType.Blind) ApplyBlind(target, _caster);
                            else if(type == EffectType.Corrupt) ApplyCorrupt(target, _caster);
                            else if(type == EffectType.Shock) ApplyShock(target, _caster);
                            
                        }
                    }
                }
            }

            //target particle
            GameObject part;
            // The particle is spawned at a fixed world position, not at the target.
            part = Instantiate(p_purify, new Vector3(0, 0.5f, 2), Quaternion.identity);
            // Refreshes the target's tab after the effect was removed.
            t.UpdateTab();
        }
    }

}
