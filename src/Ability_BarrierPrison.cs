/*
 * Implements a force-energy ability that hits one target for a fraction of weapon damage and, on a
 * hit that leaves the target alive, attaches an EFFECT_BarrierPrison component holding a reference
 * back to this ability. That effect calls StunPrisoner each turn, and a resisted stun calls
 * BarrierShattered and removes the effect. The _prisonIsActive flag is set when the prison forms
 * and cleared through PrisonEnded or PrisonDied; while it is set, RequirementsAreMet refuses a
 * second cast. Rank-dependent numbers come from SetLeveledStats, which Init calls with the current
 * points.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class Ability_BarrierPrison : Ability
{
    private PASSIVE_ForceEnergy forceEnergyEffect;
    /// <summary>
    /// Cached copy of the caster's force energy, refreshed in the tooltip, the requirement check
    /// and Execute before it is compared with forceCost.
    /// </summary>
    private int forceEnergy;
    private float _tuSummonMod;
    /// <summary>
    /// Despite the name, this multiplier scales the per-turn prison damage in StunPrisoner;
    /// shatterDmgAll is the one used when the prison breaks.
    /// </summary>
    private float shatterDmg;
    private float shatterDmgAll;
    public AI_Prism_Mirror prismAi;
    private int forceCost;
    private float barrierHp;
    /// <summary>
    /// True from the moment a prison forms until PrisonEnded or PrisonDied runs; blocks recasting
    /// through RequirementsAreMet and the tooltip.
    /// </summary>
    private bool _prisonIsActive;
    public GameObject p_smash;
    public GameObject p_impact;
    public GameObject p_summon;
    public GameObject p_shatter;
    public GameObject npc_prism;
    private Character prison;
    private int stunDuration;

    public Ability_BarrierPrison()
    {
        // Defaults for the two damage multipliers, which no rank changes; stunDuration is
        // overwritten by SetLeveledStats.
        shatterDmg = 1f;
        shatterDmgAll = 2f;
        stunDuration = 50;
    }

    public override void Init()
    {
        _name = "Barrier Prison";
        _cooldown = 0;
        _tuMod = 0.5f;
        _duration = 3;
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Points 0 and 1 share the rank-one stats; any value other than 0 to 3 matches no branch,
        // so the fields keep whatever they held before.
        if ((points == 0) || (points == 1))
        {
            _dmgMod = 0.75f;
            _tuSummonMod = 1.3f;
            forceCost = 35;
            barrierHp = 0.5f;
            stunDuration = 50;
        }
        else if (points == 2)
        {
            _dmgMod = 0.75f;
            _tuSummonMod = 1.6f;
            forceCost = 30;
            barrierHp = 0.75f;
            stunDuration = 75;
        }
        else if (points == 3)
        {
            _dmgMod = 1f;
            _tuSummonMod = 2f;
            forceCost = 25;
            barrierHp = 1f;
            stunDuration = 100;
        }
        // Built after the branches so the requirement text quotes the forceCost just chosen.
        _useReqMetText = "Requires " + forceCost + " Force Energy ";
    }

    public override string GetDescriptiveText()
    {
        string text = string.Empty;
        text = text + "Expend " + lC + forceCost + lCe + " " + forceWord + " to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and imprison the target for " + _duration + " turns.";
        text = text + "\nEach turn, the prison attempts to " + stunWord + " the target for " + lC + stunDuration + lCe + " Time Units";
        if (PointsInvested() >= 2)
            text = text + " and deal " + lC + Mathf.Round(shatterDmg * 100) + "%" + lCe + " weapon damage";
        text += ".\n\nWhen the duration expires or the target resists the " + stunWord + ", the prison shatters";
        if (PointsInvested() >= 3)
            text = text + " and deals " + lC + Mathf.Round(shatterDmgAll * 100) + "%" + lCe + " weapon damage to all other enemies";
        text += ".";
        return text;
    }

    public override string GetMenuText()
    {
        string text = GetDescriptiveText();
        if (PointsInvested() < 1)
            text = text + "\n" + _rankTwoTextPreview + lG + "The prison deals " + Mathf.Round(shatterDmg * 100) + "% weapon damage each turn." + lCe;
        if (PointsInvested() < 2)
            text = text + "\n" + _rankThreeTextPreview + lG + "When the prison shatters it deals " + Mathf.Round(shatterDmgAll * 100) + "% weapon damage to all other enemies." + lCe;
        return text;
    }

    public override string GetMenuText_NextLevel()
    {
        string text = string.Empty;
        text = text + "Expend " + oC + forceCost + lCe + " " + forceWord + " to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and imprison the target. ";
        text += "The prison Stuns for " + lC + stunDuration + lCe + " Times Units each turn. ";
        if (PointsInvested() == 1)
            text = text + "\n" + _rankTwoText + lG + "The prison deals " + Mathf.Round(shatterDmg * 100) + "% weapon damage each turn." + lCe;
        if (PointsInvested() == 2)
            text = text + "\n" + _rankThreeText + lG + "When the prison shatters it deals " + Mathf.Round(shatterDmgAll * 100) + "% weapon damage to all other enemies." + lCe;
        return text;
    }

    public override int GetTuCost()
    {
        // Rounds to a multiple of 5 before adding the caster modifier, e.g. weapon TUCost 60 and
        // _tuMod 0.5 give 60/5 = 12, times 0.5 = 6, times 5 = 30, plus a _casterTuMod of 0 = 30.
        int tuCost = (int)(UnityEngine.Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        // Clamps the cost so it never drops below 5, even with a negative caster modifier.
        if (tuCost < 5)
            tuCost = 5;
        return tuCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        // Also stores forceEnergyEffect, which Execute reads without looking it up, so GetTooltip
        // or RequirementsAreMet must run before Execute.
        forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
        forceEnergy = forceEnergyEffect.forceEnergy;
        int tuCost = -1;
        tuCost = GetTuCost();
        tooltip.text_TU.text = tuCost + " Time Units";
        tooltip.text_title.text = _name;
        if (forceEnergy >= forceCost)
        {
            // Damage range is weapon range times _dmgMod, then raised by the caster bonus
            // fraction, e.g. weapon 10-20, _dmgMod 0.75, _casterDmgMod 0.2 gives 7.5-15, then
            // 9-18.
            dmgMin = _casterWeapon.DamageMin;
            dmgMax = _casterWeapon.DamageMax;
            dmgMin *= _dmgMod;
            dmgMax *= _dmgMod;
            dmgMin += dmgMin * _casterDmgMod;
            dmgMax += dmgMax * _casterDmgMod;
            hC = GetHitChance();
            string hitString = GetHitString(hC);
            tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
            tooltip.text_hit.text = hitString;
            if (PointsInvested() >= 3)
                tooltip.text_special.text = "Encase the target in a prison that will attempt to Stun and damage it each turn.";
            else
                tooltip.text_special.text = "Encase the target in a prison that will attempt to Stun it each turn.";
        }
        tooltip.ShowForceCost(forceCost);
        tooltipCreated = tooltip;
        // Both failure checks run independently after the tooltip is filled, so a low-energy cast
        // with an active prison reports both reasons.
        if (forceEnergy < forceCost)
            AbilityFail(_useReqMetText);
        if (_prisonIsActive == true)
            AbilityFail(_name + " is already active. ");
        return tuCost;
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        if (!forceEnergyEffect)
            forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
        forceEnergy = forceEnergyEffect.forceEnergy;
        // Allows the cast only with enough energy and no prison already running.
        if (forceEnergy >= forceCost && _prisonIsActive != true)
            return true;
        return false;
    }

    public override IEnumerator Execute()
    {
        forceEnergy = forceEnergyEffect.forceEnergy;
        // The hit roll is made first so the impact sound parameter can be 1 for a hit and 0 for a
        // miss.
        bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
        bool encase = false;
        if (isHit)
            PlayPositionalFMODEvent("event:/abilities/force_psyker/warding_blow", _target, "hit", 1f);
        else
            PlayPositionalFMODEvent("event:/abilities/force_psyker/warding_blow", _target, "hit", 0f);
        StartCoroutine(DoAttackParticle(new Vector3(0.1f, 0.1f, 0.1f)));
        DoChromaEffect();
        yield return new WaitForSeconds(0.25f);
        _completeDelay = 0.1f;
        yield return new WaitForSeconds(_completeDelay);
        bool isCrit = false;
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        // Rolls within the raw weapon range, then applies _dmgMod and the caster bonus in the same
        // order as the tooltip.
        float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
        damage *= _dmgMod;
        damage += damage * _casterDmgMod;
        if (isHit)
        {
            isCrit = InflictDamage(_target, _caster, damage, true, true, true);
            DoImpact();
            ApplyShieldDamage(_target);
            encase = true;
        }
        else
        {
            DoAbility_Miss(_target, (int)damage);
        }
        // A prison forms only on a hit whose target still exists and survived the damage just
        // dealt.
        if (encase && _target && _target.GetIsAlive())
        {
            // Any channelled ability the target was running is interrupted before it is encased.
            _target.InterruptChanneledAbility();
            PlaySound("event:/abilities/force_psyker/barrier_prison_form", _target);
            _prisonIsActive = true;
            EFFECT_BarrierPrison barrierEF = _target.gameObject.AddComponent<EFFECT_BarrierPrison>();
            barrierEF.target = _target;
            barrierEF.caster = _caster;
            barrierEF.reference = this;
            // The effect receives the rank's stun length and the turn count from Init, and holds
            // this ability so it can call back into it.
            barrierEF.stun = stunDuration;
            barrierEF.duration = _duration;
            barrierEF.SpawnParticle(p_summon, _target);
            // The particle is parented to the target so it follows it, then each axis of its scale
            // is set from the target's shieldScalar.
            barrierEF.spawnedParticle.transform.parent = _target.transform;
            UnityEngine.Vector3 scale = barrierEF.spawnedParticle.transform.localScale;
            scale.x = _target.shieldScalar.x;
            barrierEF.spawnedParticle.transform.localScale = scale;
            float y = _target.shieldScalar.y;
            scale = barrierEF.spawnedParticle.transform.localScale;
            scale.y = y;
            barrierEF.spawnedParticle.transform.localScale = scale;
            float z = _target.shieldScalar.z;
            scale = barrierEF.spawnedParticle.transform.localScale;
            scale.z = z;
            barrierEF.spawnedParticle.transform.localScale = scale;
        }
        // Force energy is spent on every cast, hit or miss.
        UseForceEnergy(forceCost);
        Complete(2);
    }

    /// <summary>
    /// Runs each turn for a prisoner. From rank two it deals a weapon hit, then it tries to stun the
    /// prisoner if it is still alive.
    /// </summary>
    public virtual void StunPrisoner(Character t, EFFECT_BarrierPrison e)
    {
        if (t && t.GetIsAlive())
        {
            if (PointsInvested() >= 2)
            {
                dmgMin = _casterWeapon.DamageMin;
                dmgMax = _casterWeapon.DamageMax;
                // Per-turn damage from rank two uses the raw weapon roll times shatterDmg plus the
                // caster bonus, without _dmgMod.
                float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
                damage *= shatterDmg;
                damage += damage * _casterDmgMod;
                InflictDamage(t, _caster, damage, true, true, true);
            }
            // Checked again because the damage above may have killed the prisoner.
            if (t.GetIsAlive())
            {
                EFFECT_Stun stunEffect = t.gameObject.AddComponent<EFFECT_Stun>();
                stunEffect.Init(t, _caster, stunDuration, 1);
                // A resisted stun ends the prison: the shatter runs first, then the effect
                // component is removed if it still exists.
                if (stunEffect == null || stunEffect.wasResisted)
                {
                    BarrierShattered(t);
                    if ((bool)e)
                    {
                        e.RemoveEffect();
                    }
                }
            }
        }
    }

    public override IEnumerator DoAttackParticle(Vector3 startPos)
    {
        // The bolt is created at the origin, pointed at the target's hit-effect position, and only
        // told to start after one frame has passed.
        GameObject particle = UnityEngine.Object.Instantiate(p_smash, new Vector3(0f, 0f, 0f), Quaternion.identity);
        particle.gameObject.SendMessage("SM_SetTarget", _target.gameObject, SendMessageOptions.DontRequireReceiver);
        var particleScript = particle.GetComponent<VPsyker_Bolt>();
        particleScript.isHit = false;
        particleScript.startPos = startPos;
        particleScript.targetPos = _target.myHitFx.transform.position;
        yield return null;
        particleScript.go = true;
    }

    private void DoImpact()
    {
        Vector3 position = _target.myHitFx.transform.position;
        UnityEngine.Object.Instantiate((UnityEngine.Object)p_impact, position, Quaternion.identity);
    }

    public virtual void BarrierShattered(Character t)
    {
        PlaySound("event:/abilities/force_psyker/barrier_prison_shatter");
        if (PointsInvested() >= 3)
        {
            // From rank three, every mob except the prisoner gets its own hit roll and its own
            // damage roll.
            Character[] list = CombatManagerScript.GetMobArray();
            foreach (Character ch in list)
            {
                if (ch)
                {
                    if (t && t == ch)
                        continue;
                    // dmgMin and dmgMax are recalculated with shatterDmgAll before each roll, so
                    // the values left from earlier casts do not carry over.
                    CalculateDamageRange(shatterDmgAll);
                    float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
                    if (CombatManagerScript.HitCheck(_caster, ch, _hitMod))
                        InflictDamage(ch, _caster, damage, true, true, true);
                    else
                        DoAbility_Miss(ch, (int)damage);
                }
            }
        }
    }

    private void UseForceEnergy(int amount)
    {
        // DontRequireReceiver means a caster with no handler for this message simply loses no
        // energy rather than raising an error.
        _caster.gameObject.SendMessage("SM_LoseForceEnergy", amount, SendMessageOptions.DontRequireReceiver);
    }

    public virtual void PrisonEnded()
    {
        // Clearing the flag lets RequirementsAreMet accept a new cast.
        _prisonIsActive = false;
    }

    public virtual void PrisonDied()
    {
        _prisonIsActive = false;
    }

    public virtual void TargetDied()
    {
        // The death coroutine runs only when a prison character is set; the active flag is cleared
        // either way through PrisonDied.
        if ((bool)prison)
        {
            StartCoroutine(prison.DoNpcDeath());
        }
        PrisonDied();
    }
}
