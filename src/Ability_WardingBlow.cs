/*
 * Implements a melee Force ability that spends Force Energy to deal a fraction of weapon damage.
 * On a hit it also gives a damage-absorbing barrier to the ally with the lowest health plus
 * existing barrier. Rank (points invested) sets damage, barrier size, energy cost and a hit bonus
 * through SetLeveledStats, and the tooltip, requirement and execute paths each read the caster's
 * Force Energy. Execute rolls the hit, plays sound and particle, waits, then applies damage and
 * barriers. It deducts the energy cost whether or not the attack hit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_WardingBlow : Ability
{
    public PASSIVE_ForceEnergy forceEnergyEffect;
    public int forceEnergy;

    /// <summary>
    /// Force Energy spent per use; the constructor value is replaced when Init calls
    /// SetLeveledStats.
    /// </summary>
    int _forceCost;
    /// <summary>
    /// Barrier size as a fraction of the caster's current health, before GetBarrierBoost is added.
    /// </summary>
    float _barrierAmount;

    /// <summary>
    /// Multiplier for the secondary barriers given to other allies on a rank-3 critical hit.
    /// </summary>
    float critBarrier = 0.5f;

    public GameObject p_impact;
    public GameObject p_smash;

    int hitBoost = 30;

    /// <summary>
    /// Set by ApplyBarrierToWeakestAlly and read by ApplyBarrierToAllies to skip the ally already
    /// shielded, so the first must run before the second.
    /// </summary>
    Character weakest;

    public Ability_WardingBlow()
    {
        _forceCost = 20;
    }

    override public void Init()
    {
        _name = "Warding Blow";

        _tuMod = 0.5f;
        _dmgMod = 0f;
        _hitMod = 0f;

        _cooldown = 0;

        SetLeveledStats(PointsInvested());
    }

    override public void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share stats, and higher ranks lower the energy cost from 40 to 30 to 20. A
        // points value outside 0–3 matches no case and leaves the previous stats in place.
        switch (points)
        {
            case 0:
            case 1:
                _dmgMod = 0.3f;
                _barrierAmount = 0.03f;
                _forceCost = 40;
                _hitMod = 0f;
                break;
            case 2:
                _dmgMod = 0.4f;
                _barrierAmount = 0.04f;
                _forceCost = 30;
                _hitMod = hitBoost;
                break;
            case 3:
                _dmgMod = 0.5f;
                _barrierAmount = 0.05f;
                _forceCost = 20;
                _hitMod = hitBoost;
                break;
        }

        // Built after the switch so the text shows the cost for the current rank.
        _useReqMetText = "Requires " + _forceCost + " Force Energy ";
    }

    override public string GetDescriptiveText()
    {
        string outText = string.Empty;

        outText += "Expend " + oC + _forceCost + lCe + " " + forceWord + " to smash a foe for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";

        // The shown percentage includes the barrier boost; rank 3 with no boost shows 5%.
        outText += "and create a " + barrierWord + " on your lowest health ally for " + lC + Mathf.Round((_barrierAmount + GetBarrierBoost()) * 100) + "%" + lCe + " of your current health. ";

        if (PointsInvested() >= 2) outText += _name + " has a bonus " + lC + "+" + hitBoost + "%" + lCe + " hit chance.";
        if (PointsInvested() >= 3) outText += "\n\nIf " + _name + " critically hits, a " + barrierWord + " is created on all other allies at " + lC + Mathf.Round(critBarrier * 100) + "%" + lCe + " strength.";

        return outText;
    }

    override public string GetMenuText()
    {
        string outText = GetDescriptiveText();

        if (PointsInvested() < 2) outText += "\n" + _rankTwoTextPreview + lG + _name + " gains a bonus +" + hitBoost + "% hit chance." + lCe;
        if (PointsInvested() < 2) outText += "\n" + _rankThreeTextPreview + lG + "If " + _name + " critically hits, a Barrier is created on all other allies at " + Mathf.Round(critBarrier * 100) + "% strength." + lCe;

        outText += "\n";
        outText += barrierDisclaimer;
        outText += "\n";
        outText += forceEnergyDisclaimer;

        return outText;
    }

    override public string GetMenuText_NextLevel()
    {
        string outText = string.Empty;

        outText += "Expend " + oC + _forceCost + lCe + " " + forceWord + " to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";

        outText += "and create a " + barrierWord + " for " + lC + Mathf.Round((_barrierAmount + GetBarrierBoost()) * 100) + "%" + lCe + " of health. ";

        if (PointsInvested() >= 2) outText += _name + " has a bonus " + lC + "+" + hitBoost + "%" + lCe + " hit chance.";
        if (PointsInvested() == 1) outText += "\n" + _rankThreeText + lC + _name + " gains a bonus +" + hitBoost + "% hit chance." + lCe;
        if (PointsInvested() == 2) outText += "\n" + _rankThreeText + lC + "If " + _name + " critically hits, a Barrier is created on all other allies at " + Mathf.Round(critBarrier * 100) + "% strength." + lCe;

        return outText;
    }

    override public int GetTuCost()
    {
        // Rounds the scaled weapon cost to a multiple of 5 before adding the caster modifier:
        // weapon cost 40 gives 40/5 = 8, times 0.5 rounds to 4, times 5 is 20, plus the caster
        // modifier.
        int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);

        // Floor of 5 TU, so a negative caster modifier cannot bring the cost below 5.
        if (cost < 5) cost = 5;

        return cost;
    }

    override public int GetTooltip(FloatingTooltipController tooltip)
    {
        forceEnergyEffect = GetForceEnergy(_caster);
        forceEnergy = forceEnergyEffect.forceEnergy;

        int cost = -1;
        cost = GetTuCost();

        // Hit bonus is recomputed from rank here and in Execute, so GetHitChance uses the current
        // rank's value.
        _hitMod = 0;
        if (PointsInvested() >= 2) _hitMod = hitBoost;

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        // Displayed range is weapon damage scaled by the rank's fraction, then raised by the
        // caster's modifier: 10–20 at 0.5 with a 0.2 modifier gives 6–12.
        dmgMin *= _dmgMod;
        dmgMax *= _dmgMod;

        dmgMin += dmgMin * _casterDmgMod;
        dmgMax += dmgMax * _casterDmgMod;

        hC = GetHitChance();

        string hitString = GetHitString(hC);

        tooltip.text_TU.text = cost + " Time Units";
        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
        tooltip.text_hit.text = hitString;
        tooltip.text_special.text = "\nCreate a Barrier on weakest ally that absorbs damage. ";

        if (PointsInvested() >= 3) tooltip.text_special.text = tooltip.text_special.text + "Crits apply a weaker Barrier to allies.";

        tooltip.ShowForceCost(_forceCost);

        tooltipCreated = tooltip;

        forceEnergy = forceEnergyEffect.forceEnergy;
        // The tooltip still fills in, but the ability is flagged as failing when the caster lacks
        // the rank's cost.
        if (forceEnergy < _forceCost) AbilityFail(_useReqMetText);

        CombatTargetingScript.CreateElipse(_target, true);

        return cost;
    }

    override public bool RequirementsAreMet(Character caster, Character target)
    {
        // Caches the caster's Force Energy component; Execute and UseForceEnergy read this field
        // without fetching it themselves.
        if (!forceEnergyEffect) forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();

        forceEnergy = forceEnergyEffect.forceEnergy;

        if (forceEnergy < _forceCost) return false;

        return true;
    }

    override public IEnumerator Execute()
    {
        float damage = 0f;

        _hitMod = 0;
        if (PointsInvested() >= 2) _hitMod = hitBoost;

        forceEnergy = forceEnergyEffect.forceEnergy;

        // The hit roll includes the rank-2 bonus, and its result sets the FMOD "hit" parameter to
        // 1 for a hit or 0 for a miss.
        bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);

        int setting = 0;

        if (isHit)
        {
            setting = 1;
        }
        else
        {
            setting = 0;
        }

        PlayPositionalFMODEvent("event:/abilities/force_psyker/warding_blow", _target, "hit", setting);
        StartCoroutine(DoAttackParticle(new Vector3(0.1f, 0.1f, 0.1f)));

        // Damage is applied 0.35 seconds after the sound and particle start.
        yield return new WaitForSeconds(0.25f);

        _completeDelay = 0.1f;
        yield return new WaitForSeconds(_completeDelay);

        bool isCrit = false;
        if (isHit)
        {
            DoChromaEffect();

            dmgMin = _casterWeapon.DamageMin;
            dmgMax = _casterWeapon.DamageMax;

            // The roll is scaled the same way as the tooltip range.
            damage = Random.Range(dmgMin, dmgMax);
            damage *= _dmgMod;

            damage += damage * _casterDmgMod;

            // The returned crit flag decides whether the rank-3 secondary barriers are created
            // below.
            isCrit = InflictDamage(_target, _caster, damage, true, true, true);

            DoImpact();

            ApplyShieldDamage(_target);

            // Barrier is sized from the caster's health, not the target's: 200 health at 0.05 with
            // no boost gives ceil(10) = 10.
            int barrierHp = (int)Mathf.Ceil(_caster.GetHealth() * (_barrierAmount + (float)GetBarrierBoost()));

            if (PointsInvested() >= 3)
            {
                if (isCrit)
                {
                    ApplyBarrierToWeakestAlly(barrierHp);
                    ApplyBarrierToAllies(barrierHp);
                }
                else
                    ApplyBarrierToWeakestAlly(barrierHp);
            }
            else
                ApplyBarrierToWeakestAlly(barrierHp);
        }
        else
        {
            // damage is still 0 on this path, so the miss is reported with no damage.
            DoAbility_Miss(_target, (int)damage);
        }

        // Energy is deducted on both hit and miss.
        UseForceEnergy(_forceCost);

        Complete(0.1f);
    }

    override public IEnumerator DoAttackParticle(Vector3 startPos)
    {
        GameObject particle = Instantiate(p_smash, new Vector3(0f, 0, 0), Quaternion.identity);
        particle.gameObject.SendMessage("SM_SetTarget", _target.gameObject, SendMessageOptions.DontRequireReceiver);

        // Particle fields are all set before go is switched on one frame later.
        VPsyker_Bolt particleScript = particle.GetComponent<VPsyker_Bolt>();
        particleScript.isHit = false;
        particleScript.startPos = startPos;
        particleScript.targetPos = _target.myHitFx.transform.position;

        yield return null;
        particleScript.go = true;
        yield break;
    }

    void DoImpact()
    {
        GameObject impact = Instantiate(p_impact, _target.myHitFx.transform.position, Quaternion.identity);
    }

    void UseForceEnergy(int amount)
    {
        forceEnergyEffect.SM_LoseForceEnergy(amount);
    }

    private void ApplyBarrierToWeakestAlly(int barrierHp)
    {
        // Allies are ranked by current health plus any existing barrier, so a shielded ally counts
        // as healthier. Ties keep the earlier entry, and the caster is the fallback when the array
        // is empty.
        Character[] characters = CombatManagerScript.GetPlayerArray();

        float lowestHp = float.PositiveInfinity;
        weakest = _caster;
        EFFECT_Barrier barrier = null;
        foreach (Character c in characters)
        {
            int barrierAmount = 0;
            barrier = c.gameObject.GetComponent<EFFECT_Barrier>();
            if (barrier != null) barrierAmount = (int)barrier.amount;

            if (c.hP_current + barrierAmount < lowestHp)
            {
                weakest = c;
                lowestHp = c.hP_current + barrierAmount;
            }
        }

        CreateBarrierOn(weakest, _caster, barrierHp);
    }

    private void ApplyBarrierToAllies(int barrierHp)
    {
        Character[] characters = CombatManagerScript.GetPlayerArray();
        EFFECT_Barrier barrier = null;

        // Secondary barriers are half strength with a floor of 1: a 10-point barrier gives 5, and
        // a 1-point barrier gives 1 rather than 0.5.
        float critBarrierAmount = barrierHp * critBarrier;
        if (critBarrierAmount < 1) critBarrierAmount = 1;

        foreach (Character c in characters)
        {
            // Null entries and the weakest ally are skipped, so the primary target gets only its
            // full barrier.
            if (c && c != weakest) CreateBarrierOn(c, _caster, (int)critBarrierAmount);
        }
    }

}
