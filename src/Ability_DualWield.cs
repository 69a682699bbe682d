/*
 * Implements a pistol-only active ability with a linked passive. Init sets fixed properties, then
 * SetLeveledStats chooses damage and crit modifiers from invested points and copies them into a
 * PASSIVE_DualWield component on the owner's GameObject, adding that component if it is missing.
 * The text methods build rank-dependent descriptions from the same fields. GetTooltip recomputes
 * time-unit cost, damage range and hit chance for display. Execute makes one weapon attack with
 * the primary modifier, waits briefly, and completes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_DualWield : Ability
{
	private PASSIVE_DualWield _passiveEffect;
	private float _dmgMod_base;
	private float _dmgMod_perPoint;
	private float _critBoost;
	private PASSIVE_FanTheHammers fanTheHammers;
	private float _dmgModB;
	private float tuModBase;
	private float tuCrit;
	private bool critScored;
	public Ability_DualWield() : base()
	{
		_dmgMod_perPoint = 0.33f;
		_critBoost = 0.15f;
		_dmgModB = 0.5f;
		tuModBase = 1f;
		// TU multiplier used in place of tuModBase once critScored is true; 0.5 halves the
		// weapon's cost.
		tuCrit = 0.5f;
	}
	public override void Init()
	{
		_name = "Akimbo";
		_cooldown = 3;
		_useCasterWeapon = true;
		_isGunslingerAbility = true;
		_useReqMetText = "Requires Pistol";
		_tuMod = 1f;
		// Runs UpdatePassive at once, so an ability with no _owner yet logs an error here.
		SetLeveledStats(PointsInvested());
	}
	public override void CombatStart()
	{
		// Resetting per combat keeps a crit-reduced cost from carrying into the next fight.
		_tuMod = tuModBase;
		critScored = false;
	}
	public override void SetLeveledStats(int points)
	{
		// Any count outside 0–3 matches no case and keeps the previous modifiers. With 2 points
		// both hits use 1.1 and crit chance rises by 0.15. The constructor's 0.5 for _dmgModB is
		// overwritten in cases 0–3.
		switch (points)
		{
		case 0:
		case 1:
			_dmgMod = 1f;
			_dmgModB = 1f;
			_critChanceMod = 0;
			break;
		case 2:
			_dmgMod = 1.1f;
			_dmgModB = 1.1f;
			_critChanceMod = _critBoost;
			break;
		case 3:
			_dmgMod = 1.15f;
			_dmgModB = 1.15f;
			_critChanceMod = _critBoost;
			break;
		}
		UpdatePassive();
	}
	public override void UpdatePassive()
	{
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
		}
		else if (_passiveEffect == null)
		{
			// An existing component is reused, so repeated level changes don't stack duplicate
			// passives.
			_passiveEffect = (_owner.gameObject).GetComponent<PASSIVE_DualWield>();
			if (_passiveEffect == null)
			{
				_passiveEffect = (_owner.gameObject).AddComponent<PASSIVE_DualWield>();
			}
		}
		// Still null only when the owner was missing and no passive was found earlier.
		if (_passiveEffect == null)
		{
			return;
		}
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect._dmgMod = _dmgMod;
		_passiveEffect._dmgModB = _dmgModB;
		_passiveEffect.reference = this;
	}
	public override string GetDescriptiveText()
	{
		string text = string.Empty;
		text += hiC + "PASSIVE :" + lCe + " When you equip a pistol, you ";
		text += "add a 2nd attack to <color=#feaf35>Weapon Abilities</color> that deals " + lC + "50" + "%" + lCe + " damage.\n";
		text += "\n" + hiC + "ACTIVE : " + lCe + " Shoot for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and " + lC + Mathf.Round(_dmgModB * 100) + "%" + lCe + " to a random target. ";
		if (PointsInvested() >= 2)
		{
			text += "The crit chance of Akimbo is boosted " + lC + Mathf.Round(_critBoost * 100) + "%" + lCe;
			if (PointsInvested() >= 3)
			{
				text += " and crits reduce the Time Unit cost to " + lC + Mathf.Round(tuCrit * 100) + "%" + lCe + " weapon speed.";
			}
			else
			{
				text += ".";
			}
		}
		return text;
	}
	public override string GetMenuText()
	{
		string text = GetDescriptiveText();
		if (PointsInvested() < 1)
		{
			// Rank previews appear only for ranks not yet reached: below 1 point both lines show,
			// and at 1 point only the rank-three line shows.
			text += "\n" + _rankTwoTextPreview + lG + "The crit chance of Akimbo is increased " + Mathf.Round(_critBoost * 100) + "%" + ". " + lCe;
		}
		if (PointsInvested() < 2)
		{
			text += "\n" + _rankThreeTextPreview + lG + "On crit the Time Unit cost is reduced to " + Mathf.Round(tuCrit * 100) + "%" + "." + lCe;
		}
		return text;
	}
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;
		text += "Shoot the target for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage and a random target for " + lC + Mathf.Round(_dmgModB * 100) + "%" + lCe + " damage.";
		if (PointsInvested() == 1)
		{
			text += "\n" + _rankTwoText + lC + "The crit chance of Akimbo is increased " + Mathf.Round(_critBoost * 100) + "%" + ". " + lCe;
		}
		if (PointsInvested() == 2)
		{
			text += "\n" + _rankThreeText + lC + "On crit the Time Unit cost is reduced to " + Mathf.Round(tuCrit * 100) + "%" + "." + lCe;
		}
		return text;
	}
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		fanTheHammers = (_caster.gameObject).GetComponent<PASSIVE_FanTheHammers>();
		int result = -1;
		// The cost shown depends on critScored, so _tuMod changes whenever the tooltip is built.
		if (!critScored)
		{
			_tuMod = tuModBase;
		}
		else
		{
			_tuMod = tuCrit;
		}
		result = GetTuCost(_tuMod);
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		// Both hits are summed. A 10–20 weapon at 3 points gives 2.3 × 10–20 = 23–46, and a caster
		// mod of 0.1 makes it 25.3–50.6, shown as 25–51.
		dmgMin *= _dmgMod + _dmgModB;
		dmgMax *= _dmgMod + _dmgModB;
		if (_casterDmgMod != 0)
		{
			dmgMin += dmgMin * _casterDmgMod;
			dmgMax += dmgMax * _casterDmgMod;
		}
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_TU.text = result + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Shoot the target for " + Mathf.Round(_dmgMod * 100) + "%" + " weapon damage and a random second target for " + Mathf.Round(_dmgModB * 100) + "%" + " weapon damage.";
		if (PointsInvested() >= 3)
		{
			tooltip.text_special.text += " On critical hit, reduce the cost of " + _name + " to " + GetTuCost(tuCrit) + " Time Units.";
		}
		tooltipCreated = tooltip;
		// The cost is still returned after AbilityFail, so the tooltip stays filled.
		if (_caster.Inventory.GetWeapon().Category != Item_Weapon.WeaponCategory.Pistol)
		{
			AbilityFail(_useReqMetText);
		}
		CombatTargetingScript.CreateElipse(_target, true);
		return result;
	}
	public override int GetTuCost(float mod)
	{
		// The cost rounds to a multiple of 5 before _casterTuMod is added. TUCost 40 with mod 0.5
		// gives 8 × 0.5 = 4, so 20 plus the caster's mod, and never less than 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5 + _casterTuMod);
		if (tuCost < 5)
		{
			tuCost = 5;
		}
		return tuCost;
	}
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		return caster.Inventory.GetWeapon().Category == Item_Weapon.WeaponCategory.Pistol;
	}
	public override IEnumerator Execute()
	{
		_completeDelay = 0.1f;
		DoChromaEffect();
		// Only _dmgMod is passed here; _dmgModB reaches the passive through UpdatePassive.
		DoWeaponAttack(_dmgMod, true);
		yield return new WaitForSeconds(_completeDelay);
		DoChromaEffect();
		Complete(0.1f);
	}
}
