/*
 * Debug ability that deals no damage and, on a hit, changes the target's time units by a negative
 * random amount.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_DEBUG_Push : Ability
{
	private int pushAmount;
	public int _pushMod;
	public int _pushMin;
	public int _pushMax;

	public Ability_DEBUG_Push()
	{
		pushAmount = 5;
		_pushMod = 5;
		_pushMin = 1;
		_pushMax = 1000;
	}

	/// <summary>
	/// Init overwrites the constructor's push range, so after it runs the maximum is 50 instead of
	/// 1000.
	/// </summary>
	override public void Init()
	{
		_name = "DEBUG Push";
		_icon = "Hack_Icon";
		_tuMod = 0;
		_cooldown = 0;
		_hitMod = 100;
		_pushMin = 1;
		_pushMax = 50;
		_pushMod = 5;
		SetLeveledStats(PointsInvested());
	}

	override public void SetLeveledStats(int points)
	{
		// Levels 0 to 5 all leave the stats unchanged; any other value only logs a message.
		switch (points)
		{
			case 0:
				break;
			case 1:
				break;
			case 2:
				break;
			case 3:
				break;
			case 4:
				break;
			case 5:
				break;
			default:
				Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
				break;
		}
	}

	override public string GetDescriptiveText()
	{
		string text = "";
		// After Init this reads 5 to 250 TU (1 * 5 and 50 * 5).
		text += "DEBUG ability: inflict no damage and push the target in the timeline for " + (_pushMin * _pushMod) + " to " + (_pushMax * _pushMod) + " TU.";
		text += "Careful where you point this thing! ";
		_descriptionLineCount = 6;
		return text;
	}

	override public string GetMenuText()
	{
		string text = "";
		text += "DEBUG ability: inflict no damage and push the target in the timeline for " + (_pushMin * _pushMod) + " to " + (_pushMax * _pushMod) + " TU.";
		text += "Careful where you point this thing! \n";
		return text;
	}

	override public string GetMenuText_NextLevel()
	{
		string text = "";
		text += "DEBUG ability: inflict no damage and push the target in the timeline for " + (_pushMin * _pushMod) + " to " + (_pushMax * _pushMod) + " TU.";
		text += "Careful where you point this thing! ";
		return text;
	}

	override public int GetTuCost()
	{
		// Init sets _tuMod to 0, so the weapon term drops out and the cost becomes the caster
		// modifier, raised to at least 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5)
			tuCost = 5;
		return tuCost;
	}

	override public int GetTooltip(FloatingTooltipController tooltip)
	{
		int tuCost = -1;
		tuCost = GetTuCost();
		hC = GetHitChance();
		string hitString = GetHitString(hC);
		tooltip.text_TU.text = tuCost.ToString() + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.text_hit.text = hitString;
		tooltip.text_special.text = "Push target in timeline ";
		tooltipCreated = tooltip;
		CombatTargetingScript.CreateElipse(_target, true);
		return tuCost;
	}
	
	override public System.Collections.IEnumerator Execute ()
	{
		bool abilityHitCheck = true;
		// Unity's integer Random.Range excludes its maximum, so with Init's values the roll is 1
		// to 49 and the push 5 to 245 TU.
		pushAmount = (Random.Range(_pushMin, _pushMax)) * _pushMod;
		yield return new WaitForSeconds (1.5f);
		if (CombatManagerScript.HitCheck (_caster, _target, _hitMod) == abilityHitCheck) 
		{
			TuChange (_target, -pushAmount);
		} else {
			CombatManagerScript.CreatePopUpMessageFloating (_target, "MISS");
		}
		// Complete runs after both the hit branch and the miss branch.
		Complete (0.1f);
	}
	
}
