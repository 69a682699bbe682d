/*
 * A combat ability that, on a hit, attaches an EFFECT_Corruption component to the target and later
 * deals explosion damage through CorruptionExplosionOn. The component carries a per-turn damage
 * range, a per-stack damage-taken bonus and a stack cap. Init sets base values, then
 * SetLeveledStats picks numbers by points invested; the text methods, GetTooltip and ApplyEffect
 * read those fields, so Init must run first. Execute rolls the hit, spawns the particle, waits one
 * second, then applies the effect or a miss. At two or more points the target also gets Corrupt,
 * and at three the explosion grows with each virus on the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_Corruption : Ability
{
	private int _tuDuration = 0;
	private float _explodeDmg = 1f;
	/// <summary>
	/// Copied into each applied effect as stackMax and quoted in the description as the explosion
	/// threshold.
	/// </summary>
	private int _stackMax = 5;

	private float _dmgModA = 0f;
    /// <summary>
    /// Added once per virus to the explosion multiplier, only at three or more points.
    /// </summary>
    private float _dmgBoost = 0.5f;

	public Ability_Corruption ()
	{

	}

	public override void Init () 
	{	
		_name = "Decay";
		
		_tuMod = 0.5f;
		
		_dmgMod = 0;
		
		_cooldown =2;
        _abilityCanCrit = false;
		
		SetLeveledStats(PointsInvested());
		
	}

	/// <summary>
	/// Ranks 0 and 1 share the same numbers, and any count above 3 matches no case and keeps the
	/// values already set. At 2 points, for example, it deals 10% per turn, adds 2% per stack and
	/// explodes for 175%.
	/// </summary>
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			case 0:
                _dmgMod = 0.05f;
                _dmgModA = 0.01f;
                _explodeDmg = 1.5f;
                break;
            case 1:
                _dmgMod = 0.05f;
                _dmgModA = 0.01f;
                _explodeDmg = 1.5f;
                break;
            case 2:
                _dmgMod = 0.1f;
                _dmgModA = 0.02f;
                _explodeDmg = 1.75f;
                break;
            case 3:
                _dmgMod = 0.15f;
                _dmgModA = 0.03f;
                _explodeDmg = 2f;
                break;
		}
	}

	public override string GetDescriptiveText()
	{
        string text = string.Empty;

        text += _name + " deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage each turn and adds " + lC + "1" + lCe + " stack. ";

        text += "Each stack boosts damage taken " + lC + Mathf.Round(_dmgModA * 100) + "%" + lCe + ". ";

        text += "Explodes at " + lC + _stackMax + lCe + " stacks to deal " + lC + Mathf.Round(_explodeDmg * 100) + "%" + lCe + " weapon damage";
        if (PointsInvested() >= 3)
            text += " and " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + " weapon damage for every virus on the target.";
        else
            text += ".";

        if (PointsInvested() >= 2)
            text += "\n\nOn infection, will also afflict the target with " + corruptWord + ", converting buffs into damaging debuffs.";

        return text;
    }

    public override string GetMenuText()
    {
        string text = GetDescriptiveText();
        // Each preview line is appended only while its rank is still out of reach.
        if (PointsInvested() < 1)
            text += "\n" + _rankTwoTextPreview + lG + _name + " also applies Corrupt, converting buffs on the target into damaging debuffs." + lCe;

        if(PointsInvested() < 2)
            text += "\n" + _rankThreeTextPreview + lG + _name + " explosion damage is boosted by "+ Mathf.Round(_dmgBoost * 100) + "% weapon damage for every virus on the target." + lCe;

        return text;
    }

    public override string GetMenuText_NextLevel()
    {
        string text = string.Empty;

        text += "Deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage. ";

        text += "Each stack boosts damage taken " + lC + Mathf.Round(_dmgModA * 100) + "%" + lCe + ". ";

        text += _name + " explodes deals " + lC + Mathf.Round(_explodeDmg * 100) + "%" + lCe + " weapon damage.";

        // Only the description of the rank reached by the next point is appended.
        if (PointsInvested() == 1)
            text += "\n" + _rankTwoText + lC + _name + " also applies Corrupt, converting buffs into damaging debuffs." + lCe;

        if (PointsInvested() == 2)
            text += "\n" + _rankThreeText + lC + _name + " explosion damage is boosted by " + Mathf.Round(_dmgBoost * 100) + "% weapon damage for every virus on the target." + lCe;
        return text;
    }


    public override int GetTuCost() {
		// Works in steps of five. A TUCost of 40 gives 40/5 = 8, times 0.5 is 4, rounded and times
		// 5 is 20, plus _casterTuMod. Anything below 5 is raised to 5.
		var temp = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod);
		if (temp < 5)
			temp = 5;
		
		return temp;
	}

	public override int GetTooltip(FloatingTooltipController tooltip) {
		int tuCost = -1;
		tuCost = GetTuCost();

        CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		string hitS = GetHitString(hC);

		tooltip.text_damage.text = Mathf.Round(dmgMin)+" - "+Mathf.Round(dmgMax);
		tooltip.SetDamageHeader("DAMAGE PER TURN");
		
		tooltip.text_TU.text = tuCost+" Time Units";
		tooltip.text_title.text = _name;
        tooltip.text_hit.text = hitS;
        tooltip.text_special.text = "Boost damage taken each turn";

        if (PointsInvested() >= 2)
            tooltip.text_special.text += " and apply Corrupt";
        tooltip.text_special.text += ". Deals massive damage in " + _duration + " turns.";

        tooltipCreated = tooltip;

        // A target that already has the effect is reported through AbilityFail, but the tooltip is
        // still filled, the ellipse drawn and the cost returned.
        EFFECT_Corruption effectReference = _target.gameObject.GetComponent<EFFECT_Corruption>();
        if (effectReference)
            AbilityFail("Target is already suffering " + _name);

        CombatTargetingScript.CreateElipse(_target, true);
        return tuCost;
	}

	/// <summary>
	/// Blocks only targets already carrying an EFFECT_Corruption; the caster plays no part.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target) {
		EFFECT_Corruption effReference = target.gameObject.GetComponent<EFFECT_Corruption>();
		if (effReference)
			return false;
		else
			return true;
	}

	public override IEnumerator Execute() {
        bool targetIsHit = true;
        DoChromaEffect();

        bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
        if (isHit)
            PlaySound("event:/abilities/hacker/corruption", "hit", 1, _target);
        else
            PlaySound("event:/abilities/hacker/corruption", "hit", 0, _target);

        CreateParticle(isHit);
        yield return new WaitForSeconds(1f);

        // targetIsHit is always true, so this just tests isHit.
        if (isHit == targetIsHit)
            ApplyEffect(_target);
        else
            DoAbility_Miss(_target, 0);

		Complete(0.1f);
    }



    public override void CreateParticle(bool isHit)
    {
        GameObject tp = ParticleManagerScript.CreateParticleByPath("Prefabs/EFX/Effects/Abilities/Hacker/Corruption/Hacker_Corruption_Spell", _target, false);
        Component[] components = null;
		// Searches every child transform for one named "Eye" and stops at the first. If none is
		// found, the particle keeps the position CreateParticleByPath gave it.
		components = (_target.gameObject.GetComponentsInChildren(typeof(Transform)));
        foreach (Transform comp in components)
        {
            if (comp.name == "Eye")
            {
                GameObject eye = comp.gameObject;
                tp.transform.position = eye.transform.position + new Vector3(0, 0, -0.1f);
                break;
            }
        }
        tp.GetComponent<HackerSpell>().isHit = isHit;
    }

    /// <summary>
    /// Damage starts from a roll in the weapon's range. At three points with two viruses, a roll of
    /// 10 becomes 10 * (2 + 2 * 0.5) = 30, and then 30 * _casterDmgMod is added on top.
    /// </summary>
    public virtual IEnumerator CorruptionExplosionOn(Character target, EFFECT_Corruption effect)
    {
        bool targetIsHit = true;
        // Repoints _target at the given character, so the hit check and damage below use it.
        SetCasterAndTarget(_caster, target);

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        float damage = Random.Range(dmgMin, dmgMax);
        if (PointsInvested() >= 3)
        {
            int virusCount = GetVirusesOn(target);
            damage *= _explodeDmg + (virusCount * _dmgBoost);
        }
        else
            damage *= _explodeDmg;

        damage += damage * _casterDmgMod;

        // Corrupt Explode
        DoScreenShake(0.02f, 1f);
        yield return new WaitForSeconds(0.5f);

        // The explosion rolls its own hit; a miss passes the rolled damage to DoAbility_Miss
        // instead.
        bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
        if (isHit == targetIsHit)
            InflictDamageOverTime(_target, _caster, damage, false, false, true);
        else
            DoAbility_Miss(_target, (int)damage);


        yield return new WaitForSeconds(0.5f);
        // The effect is removed only after the second wait, and only if it still exists.
        if(effect)
            effect.RemoveEffect();
    }

    int GetVirusesOn(Character target)
    {
        int virusCount = 0;
        // Counts every Effect component on the target with isVirus set.
        Effect[] effects = target.gameObject.GetComponents<Effect>();
        foreach (Effect effect in effects)
            if(effect.isVirus)
                virusCount++;

        return virusCount;
    }

    public override void ApplyEffect(Character target) 
	{
        // An existing effect is removed before a new one is added, so reapplying resets it rather
        // than leaving two components.
        EFFECT_Corruption effReference = target.GetComponent<EFFECT_Corruption>();
        if (effReference)
        {
            effReference.RemoveEffect();
        }

        effReference = target.gameObject.AddComponent<EFFECT_Corruption>();

        if (PointsInvested() >= 2)
            ApplyCorrupt(target, _caster);

        // The per-turn range comes from _dmgMod and is copied into the effect. The effect also
        // keeps this ability as its reference.
        CalculateDamageRange(_dmgMod);
        effReference.dMin = dmgMin;
        effReference.dMax = dmgMax;
		effReference.caster = _caster;
        effReference.reference = this;
        effReference._dmgModA = _dmgModA;
		effReference.stackMax = _stackMax;
	}
}
