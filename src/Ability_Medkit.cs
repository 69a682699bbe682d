/*
 * Medkit action whose time cost scales the caster's weapon TU cost by 1.5. Executing only
 * completes the turn, and its text methods return empty strings.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Ability_Medkit : Ability
{
	public float HealMod = 0.3f;


	public override void Init()
	{
		_name = "Medkit";
		_tuMod = 1.5f;
	}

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
		// For example, weapon TU cost 20: 20/5 is 4, times 1.5 is 6, rounded to 6, times 5 is 30,
		// plus the caster modifier, with a floor of 5.
		int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod) * 5 + _casterTuMod);
		if (tuCost < 5) tuCost = 5;
		return tuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		return 5;
	}
	
	
	public override IEnumerator Execute()
	{
		Complete(0.1f);
		return UnityRuntimeServices.EmptyEnumerator;
	}
}
