/*
 * A haste effect that grows as more bandwidth is stolen. Stack swaps the applied cost modifier for
 * the new total and resets the duration to one turn.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class EFFECT_ModTuCosts_Hotlink : EFFECT_ModTuCosts {
	
	public EFFECT_ModTuCosts_Hotlink () {
	}
	
	override
	public void Start () {
		// Name and description are filled in before base.Start, so the base's Haste or Slow
		// defaults for empty fields are skipped.
		Refresh ();
		base.Start ();
	}
	
	void	Refresh () {
		isBuff = true;
		display_name = "Stolen Bandwidth";
		display_description = "Cost of actions decreased by " + Mathf.Abs(amount) + " Time Units.";
		display_description += "\n1 turn duration. ";
	}
	
	// Code that does the actual stacking
	virtual
	public void	Stack ( int a ) {
		// The old amount is removed and then the new total applied. From -2, Stack(-1) gives +2
		// and then -3 on the target, a net change of -1.
		target.UpdateTuCostMod( -(int)amount );
		amount += a;
		target.UpdateTuCostMod ( (int)amount );
		duration = 1;
		Refresh ();
	}
}
