/*
 * Implements a combat ability that sweeps across the enemy line and hits every mob whose timeline
 * TU is at or below the ability's TU cost. Init sets the base stats, and SetLeveledStats then
 * adjusts damage and burn by invested points. GetTooltip fills _targets from the living battle
 * icons, while RequirementsAreMet only checks that such a mob exists. In the Execute coroutine,
 * DoAttackParticle builds cycloneTargets in a slot order that flips with each cast, and each entry
 * is then kicked in turn. AddCycloneTarget keeps only mobs already in _targets, so the tooltip
 * must fill that list before Execute runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Boo.Lang.Runtime;
using UnityScript.Lang;

[Serializable]
public class Ability_CycloneKick : Ability
{
	private int comboGain = 2;
	/// <summary>
	/// Flipped after each Execute, so consecutive casts alternate sweep direction; true selects the
	/// MobsLeftToRight order.
	/// </summary>
	private bool direc = true;
	public float preKickDelay = 0.1f;
	public float kickDmgDelay = 0.1f;
	public GameObject particleMale;
	public GameObject particleFemale;
	public GameObject particleImpact;
	/// <summary>
	/// Holds one entry per slot in sweep order, with null where no valid mob stands, so every cast
	/// walks exactly five steps.
	/// </summary>
	private List<Character> cycloneTargets = new List<Character>();

	// DEBUG
	public float DEBUG_LoopTime;


	public override void Init()
	{
		_name = "Cyclone Kick";
		_cooldown = 4;
		_dmgMod = 1f;
		_tuMod = 1.25f;
		_abilityCanMiss = false;

		// This overwrites the _dmgMod set above, which only survives when points fall outside 0 to
		// 3 and match no case.
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			case 0:
			case 1:
				_dmgMod = 0.75f;
				burnDmg = .5f;
				break;
			case 2:
				_dmgMod = 1f;
				burnDmg = .5f;
				break;
			case 3:
				_dmgMod = 1.25f;
				burnDmg = 1f;
				break;
		}
	}

	public override string GetDescriptiveText()
	{
		var s = string.Empty;
		// With _dmgMod 1.25 at rank 3, this shows 125%.
		s += ("Whirl across the battlefield, dealing " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ");
		s += "to each enemy you pass in the timeline. ";
		s += (_name + " cannot miss or be dodged and damaged enemies gain " + lC + comboGain + lCe + " Combo Points when attacked by an ally. 1 turn duration. ");
		if (PointsInvested() >= 2)
			s += ("\n\nIf a damaged enemy is afflicted by " + burnWord + ", fan the flames and spread the effect to all enemies.");
		if (PointsInvested() >= 3)
			s += ("\n\n" + setupText);
		return s;
	}

	public override string GetMenuText()
	{
		string s = GetDescriptiveText();
		
		if (PointsInvested() < 1)
			s += ("\n" + _rankTwoTextPreview + lG + "If a damaged enemy is afflicted by Burn, fan the flames and spread the effect to all enemies." + lCe);
		if (PointsInvested() < 2)
			s += ("\n" + _rankThreeTextPreview + lG + setupTextPreview + lCe);
		return s;
	}

	public override string GetMenuText_NextLevel()
	{
		string s = string.Empty;
		s += ("Deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage to each enemy and damaged enemies gain " + lC + comboGain + lCe + " Combo Points when attacked by an ally.");
		
		if (PointsInvested() == 1)
			s += ("\n" + _rankTwoText + lC + "If a damaged enemy is afflicted by Burn, fan the flames and spread the effect to all enemies." + lCe);
		if (PointsInvested() == 2)
			s += ("\n" + _rankThreeText + lC + setupText + lCe);
		return s;
	}

	public override int GetTuCost()
	{
		int tu;
		// The weapon cost is taken in steps of 5, scaled, rounded and turned back into TU. For
		// example, TUCost 20 with _tuMod 1.25 gives 20/5=4, 4*1.25=5, and 5*5=25, before the
		// caster's modifier is added. Without a caster, the cached weapon and modifier are used
		// instead.
		if (_caster) tu = (int)(Mathf.Round((_caster.Inventory.GetWeapon().TUCost / 5) * _tuMod) * 5 + _caster.GetTuCostMod());
		else tu = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);

		// A negative modifier cannot push the cost below 5.
		if (tu < 5)
			tu = 5;
		return tu;
	}

	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		int tu = GetTuCost();

		// set valid targets
		_targets = new List<Character>();
		// Only mobs that will act within this ability's TU cost count as targets.
		foreach (var ui in CombatManagerScript.BI_GetBattleIcons_Living())
			if (ui && ui.character && ui.character.GetIsMob())
				if (ui.GetTu() <= GetTuCost())
					_targets.Add(ui.character);

		// damage calculations
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;

		// modifiers
		if (_casterDmgMod != 0)
		{
			// _casterDmgMod is a fractional bonus, so 0.2 turns a 10-20 range into 12-24.
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}

		// assign values
		tooltip.text_TU.text = tu + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = (Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString());
		tooltip.SetDamageHeader("DAMAGE PER TARGET");
		tooltip.text_special.text = "Deal damage to all enemies you pass in the timeline";

		if (PointsInvested() >= 2)
			tooltip.text_special.text += " and add 2 Combo Points if a damaged target is attacked by an ally.";
		else
			tooltip.text_special.text += ".";

		// alert caster if no targets
		tooltipCreated = tooltip;
		// An empty list reports failure. The highlight loop below then runs zero times.
		if (_targets.Count <= 0)
			AbilityFail("No valid targets within " + tu + " Time Units.");
		foreach (Character c in _targets)
		{
			//highlight targets
			if (c) CombatTargetingScript.CreateElipse(c, true);
		}

		return tu;
	}

	private void ApplyComboBuilder(Character t)
	{
		// Dead or missing targets get no temporary combo effect.
		if (!t) return;
		if (!t.GetIsAlive()) return;

		var c = t.gameObject.AddComponent<EFFECT_ComboStrike>();
		c.caster = _caster;
		c.target = t;
		c.cpGain = comboGain;
		c.cycloneReference = this;
		c.isTempVersion = true;
	}

	public override bool RequirementsAreMet(Character caster, Character target)
	{
		bool valid = false;

		// The manager is fetched lazily. _caster is set before GetTuCost so that it prices from
		// the caster's own weapon.
		if (!CombatManagerScript)
			CombatManagerScript = CombatManager.GetInstance();

		_caster = caster;

		// TU check
		foreach (var ui in CombatManagerScript.BI_GetBattleIcons_Living())
			if (ui && ui.character && ui.character.GetIsMob())
				if (ui.GetTu() <= GetTuCost())
				{
					valid = true;
					break;
				}

		return valid;
	}

	public override void DoAttackParticle(bool direc)
	{
		GameObject par = null;

		// Any value other than "Male" selects the female particle.
		if (casterGender == "Male") par = Instantiate(particleMale);
		else par = Instantiate(particleFemale);

		if (direc)
		{
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/cyclone_kick", null, "side", 0);
			MobsLeftToRight();
			// The X scale is forced to -1 to mirror the effect for this direction.
			par.transform.localScale = new Vector3(-1, par.transform.localScale.y, par.transform.localScale.z);
			DoChromaEffect(0);
		}
		else
		{
			PlayPositionalFMODEvent("event:/abilities/cyber_ninja/cyclone_kick", null, "side", 1);
			MobsRightToLeft();
			DoChromaEffect(1);
		}
	}

	private void AddCycloneTarget(Character c)
	{
		if (c)
		{
			// A mob absent from _targets still adds a null, which keeps its slot's delay in the
			// sweep.
			if (_targets.Contains(c)) cycloneTargets.Add(c);
			else cycloneTargets.Add(null);
		}
		else cycloneTargets.Add(null);
	}

	private void MobsLeftToRight()
	{
		cycloneTargets = new List<Character>();
		// Slots are visited as 4,2,0,1,3, and MobsRightToLeft walks the same sequence reversed.
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(4));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(2));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(0));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(1));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(3));
	}

	private void MobsRightToLeft()
	{
		cycloneTargets = new List<Character>();
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(3));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(1));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(0));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(2));
		AddCycloneTarget(CombatManagerScript.GetMobInSlot(4));
	}

	public override IEnumerator Execute()
	{
		DoAttackParticle(direc);
		direc = !direc;
		yield return new WaitForSeconds(preKickDelay);

		// The raw weapon range is restored because GetTooltip left dmgMin/dmgMax already scaled.
		// The scaling is reapplied per hit below.
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;

		bool singleTarget = false;
		// Shield damage applies only when exactly one real target is in the sweep, and only to
		// that hit.
		if (cycloneTargets.Count(x => x != null) == 1) singleTarget = true;

		foreach (Character c in cycloneTargets)
		{
			if (c)
			{
				_target = c;
				PlaySound("event:/abilities/cyber_ninja/takedown_hit", _target);
				DoScreenShake(.02f, .5f);
				var impact = Instantiate(particleImpact, (_target.myHitFx.transform.position + new Vector3(0, 0, -.1f)), Quaternion.identity);

				// At rank 2 and above, Burn is spread before the kick's damage lands.
				if (PointsInvested() >= 2)
					if (HasBurn(_target))
						SpreadBurn(_target);

				var damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				damage *= _dmgMod;
				// For example, a roll of 10 times 1.25 gives 12.5, and a 0.2 caster bonus raises
				// it to 15.
				damage += damage * _casterDmgMod;
				InflictDamage(_target, _caster, damage, true, true, true);

				if (singleTarget)
				{
					ApplyShieldDamage(_target);
					singleTarget = false;
				}

				ApplyComboBuilder(_target);

				if (PointsInvested() >= 3) NinjaSetup(_target);

				// Empty slots wait the same delay, so the sweep always lasts five kickDmgDelay
				// steps after preKickDelay.
				yield return new WaitForSeconds(kickDmgDelay);
			}
			else
				yield return new WaitForSeconds(kickDmgDelay);
		}

		// DEBUG
		if (DEBUG_LoopTime > 0)
		{
			yield return new WaitForSeconds(DEBUG_LoopTime);
			// The debug loop replays the whole cast, and Complete is not called while it is
			// active.
			StartCoroutine(Execute());
		}
		else
		{
			Complete(0.1f);
		}
	}

	/// <summary>
	/// The source's Burn amount and duration are copied onto every other mob in the mob array.
	/// </summary>
	private void SpreadBurn(Character t)
	{
		if (!t) return;
		if (!t.GetIsAlive()) return;

		var ef = t.gameObject.GetComponent<EFFECT_Burn>();
		if (!ef) return;

		var arr = CombatManagerScript.GetMobArray();
		foreach (var c in arr)
		{
			if (c)
				if (c != t)
					ApplyBurn(c, _caster, ef.amount, ef.duration);
		}
	}

	/// <summary>
	/// Points the shared _target at t and adds two combo points to it.
	/// </summary>
	public virtual void ComboOn(Character t)
	{
		_target = t;
		AddComboPoint();
		AddComboPoint();
	}
}
