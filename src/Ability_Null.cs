/*
 * Placeholder action flagged IsNull that targets opponents. It costs its base TU cost, logged on
 * each query, and completes as soon as it executes.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Ability_Null : Ability
{
	public override void Init()
	{
		TargetsOpponents = true;
		IsNull = true;
	}
	
	public override string GetDescriptiveText()
	{
		string str = string.Empty;
		return str;
	}
	
	public override IEnumerator Execute()
	{
		Complete(0.1f);
		return UnityRuntimeServices.EmptyEnumerator;
	}
	
	public override int GetTuCost()
	{
		// Both the tooltip and the cost come from this value.
		Debug.Log("Base TU Cost: " + _baseTuCost);
		return _baseTuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltipObject)
	{
		return GetTuCost();
	}
}
