/*
 * Implements a damage-over-time link between caster and target that feeds Void Energy and can take
 * Overload damage. Execute rolls a hit and waits out the camera animation and sound. On a hit,
 * ApplyEffect places a paired EFFECT_Backlash on both characters: the caster copy holds the victim
 * and any redirect share, and the target copy carries damage, duration, energy gain and any rank 3
 * boost. Both copies point to the caster copy and to this ability, and while the caster copy
 * exists the ability cannot be cast again. Backlash ends the pair, spawns the detonation particle
 * and starts the cooldown, and CombatStart also clears any leftover pair.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_Backlash : Ability
{
	private int voidGain;

	private float detonate;

	public GameObject p_backlash;
	public GameObject p_detonate;

	private PASSIVE_VoidEnergy ve;

	private EFFECT_Backlash cVersion;
	private EFFECT_Backlash tVersion;

	private float redirectAmount;

	/// <summary>
	/// The redirect share and the Overload boost stay fixed; rank 2 and rank 3 only decide whether
	/// they are passed to the effects.
	/// </summary>
	public Ability_Backlash()
	{
		detonate = 3f;
		redirectAmount = 0.30f;
	}

	public override void CombatStart()
	{
		if (cVersion)
			cVersion.RemoveEffect();
		if (tVersion)
			tVersion.RemoveEffect();
	}

	public override void Init()
	{
		_name = "Backlash";
		_tuMod = 0.25f;
		_cooldown = 8;
		_duration = 5;
		SetLeveledStats(PointsInvested());
		
		_useReqMetText = "Maximum of 1 active Backlash";
	}

	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
		case 0:											//	Apply as if level 1.
		case 1:		_dmgMod = 0.20f; _duration = 5;	voidGain = 5;	break;
		case 2:		_dmgMod = 0.25f; _duration = 6; voidGain = 10;	break;
		case 3:		_dmgMod = 0.30f; _duration = 8; voidGain = 15; break;
		}
	}

	public override string GetDescriptiveText()
	{
		string ret = string.Empty;

		ret += "Psychically link with the target, dealing " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " weapon damage ";
			ret += "each turn for " + lC + _duration + lCe + " turns ";
			ret += "and gaining " + vC + voidGain + lCe + " " + voidWord + " when " + _name + " deals damage.";

		if (PointsInvested() >= 2)
			ret += "\n\n" + lC + Mathf.Round(redirectAmount*100) + "%" + lCe + " of damage taken is redirected to the target and i";
		else ret += "\n\nI";
		
		ret += "f you Overload while " + _name + " is active, Overload damage is dealt only to the target";
		
		if (PointsInvested() >= 3)
			ret += ", boosted " + lC + Mathf.Round(detonate*100) + "% " + lCe + ",";
	
		ret +=" and " + _name + " gains an " + _cooldown + " turn cooldown.";

		return ret;
	}

	public override string GetMenuText()
	{
		string ret = GetDescriptiveText();

		if (PointsInvested() < 1)
		  ret += "\n" + _rankTwoTextPreview + lG + Mathf.Round(redirectAmount*100) + "% of damage taken is redirected to the target." + lCe;
		
		if (PointsInvested() < 2)
		  ret += "\n" + _rankThreeTextPreview + lG + "Overload damage from Backlash boosted " + Mathf.Round(detonate*100) + "%." + lCe;

		return ret;
	}

	public override string GetMenuText_NextLevel()
	{
		string ret = string.Empty;
		
		ret += "Deal " + lC + (_dmgMod*100) + "%" + lCe + " weapon damage each turn ";
			ret += "for " + lC + _duration + lCe + " turns and gain " + lC + voidGain + lCe + " energy.";

		if (PointsInvested() == 1)
			ret += "\n" + _rankTwoText + lC + Mathf.Round(redirectAmount*100) + "% of damage taken is redirected to the target." + lCe;
		if (PointsInvested() == 2)
			ret += "\n" + _rankThreeText + lC + "Overload damage from Backlash boosted " + Mathf.Round(detonate*100) + "%." + lCe;

		return ret;
	}
	
	public override int GetTuCost()
	{
		// The weapon cost is scaled and rounded to a multiple of 5 before the caster modifier is
		// added. For example, a TUCost of 40 gives 40 / 5 * 0.25 = 2, times 5 = 10, then plus
		// _casterTuMod, with 5 as the floor.
		int ret = (int) ((Mathf.Round((_casterWeapon.TUCost / 5 * _tuMod)) * 5) + _casterTuMod);
		if (ret < 5)
			ret = 5;
		return ret;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int newTU = -1;

		newTU = GetTuCost();
		
		tooltip.text_TU.text = newTU + " Time Units";
		tooltip.text_title.text = _name;
		
		CalculateDamageRange(_dmgMod);
		hC = GetHitChance();
		
		string hitS = GetHitString(hC);
		
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.SetDamageHeader("DAMAGE PER TURN");
		tooltip.text_hit.text = hitS;
		tooltip.text_special.text = "Deal damage for " + _duration + " turns and gain Void Energy.\n";
		tooltip.text_special.text += "If you Overload, redirect damage to this target.";
		
		tooltipCreated = tooltip;
		
		// If cVersion exists, we have 1 active Backlash, DO NOT CAST.
		if (cVersion)
			AbilityFail(_useReqMetText);
		
		return newTU;
	}//end GetTooltip


	/// <summary>
	/// Caster and target are ignored here; only whether cVersion is still set decides.
	/// </summary>
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		return cVersion ? false : true;
	}//end RequirementsAreMet


	public override IEnumerator Execute()
	{
		Game.PlayBattleCamAnim("BattleCam_VoidPsyker_SiphonLife");
		
		bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);
		if (isHit)
			PlaySound("event:/abilities/void_psyker/backlash", "hit", 1);
		else PlaySound("event:/abilities/void_psyker/backlash", "hit", 0);
		
		yield return new WaitForSeconds(1.5f);
		
		if (isHit)
		{
			DoChromaEffect();
			_target.DoFlinch();
			ApplyEffect(_target);
		}
		else
			DoAbility_Miss(_target, 0);
		
		Complete(0.1f);
	}

	public virtual void BacklashSound(Character t)
	{
		if (!t)
			return;
		
		PlaySound("event:/abilities/void_psyker/backlash_dot", t);
	}
	
	/// <summary>
	/// v may be null, in which case no particle is spawned, but the cooldown and removal of both
	/// copies still happen.
	/// </summary>
	public virtual void Backlash(Character v)
	{
		if (v)
		{
			GameObject.Instantiate(p_detonate, v.myHitFx.transform.position, Quaternion.identity);
		}
		
		SetCooldownRemaining(_cooldown);
		
		if (cVersion)
			cVersion.RemoveEffect();
		if (tVersion)
			tVersion.RemoveEffect();
	}//end Backlash

	
	private void ApplyEffect(Character t)
	{
		if (cVersion)
			cVersion.RemoveEffect();
		
		// Any EFFECT_Backlash already on the caster, even one not tracked in cVersion, is removed
		// so the caster ends up with one copy.
		EFFECT_Backlash temp = _caster.gameObject.GetComponent<EFFECT_Backlash>();
		if (temp)
			temp.RemoveEffect();
		
		cVersion = _caster.gameObject.AddComponent<EFFECT_Backlash>();
		cVersion.target = _caster;
		cVersion.caster = _caster;
		cVersion.victim = t;
		cVersion.reference = this;
		
		if (PointsInvested() >= 2)
			cVersion.redirectAmount = redirectAmount;
		
		// The caster copy points at itself, as the target copy does below, so both sides reach the
		// same caster copy.
		cVersion.casterVersion = cVersion;
		
		if (tVersion)
			tVersion.RemoveEffect();
		
		temp = t.GetComponent<EFFECT_Backlash>();
		if (temp)
			temp.RemoveEffect();
		
		DoScreenShake(0.02f, 0.5f);
		CalculateDamageRange(_dmgMod);
		
		// A roll below 1 is raised to 1, so the damage handed to the target copy is at least 1.
		float dam = Random.Range(dmgMin, dmgMax);
		if (dam < 1)
			dam = 1;
		
		tVersion = t.gameObject.AddComponent<EFFECT_Backlash>();
		tVersion.cms = CombatManagerScript;
		
		if (PointsInvested() >= 3)
			tVersion.detonate = detonate;
		
		tVersion.casterVersion = cVersion;
		tVersion.reference = this;
		// Init comes after detonate, casterVersion and reference are set, so the target copy
		// starts with them.
		tVersion.Init(t, _caster, dam, _duration, voidGain); 

		if (p_backlash)
			tVersion.SpawnParticle(p_backlash, t);
	}//end ApplyEffect

}//end Ability_Backlash
