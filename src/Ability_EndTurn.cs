/*
 * Wait action. Its time cost comes from the caster's weapon. When run, it plays the end-turn
 * sound, shows a "waits..." message for half a second and then completes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Ability_EndTurn : Ability
{
	public BattleInventoryControl BIC;



	//==============================
	// MENU TEXT
	//==============================
	public override string GetDescriptiveText()
	{
		string str = string.Empty;
		return str;
	}

	public override string GetMenuText()
	{
		string str = string.Empty;
		return str;
	}

	public override string GetMenuText_NextLevel()
	{
		string str = string.Empty;
		return str;
	}



	public override int GetTuCost()
	{
		// Hack programs pay a flat 100, whatever their weapon.
		if (_caster.isHackProgram == true)
		{
			return 100;
		}
		// Otherwise the cost is the weapon's TU cost plus the caster's modifier, never below 5.
		// For example, a weapon cost of 3 with modifier 0 gives 5.
		int tuCost = 1 * _caster.Inventory.GetWeapon().TUCost + _casterTuMod;
		if (tuCost < 5) tuCost = 5;
		return tuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		return GetTuCost();
	}
	
	
	public override IEnumerator Execute()
	{
		PlaySound("event:/combat/general/end_turn");
		CreateMessage(_caster.GetName() + " waits...", 0.5f);
		yield return new WaitForSeconds(0.5f);
		
		Complete(0.1f);
	}
}
