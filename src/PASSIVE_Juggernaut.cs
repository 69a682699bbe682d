using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_Juggernaut : Effect {
	/*
	Adds a charge to the Juggernaut ability whenever a taunt is used.
	*/
	public Ability_Juggernaut reference;
	/// <summary>
	/// Each taunt adds one charge. Without a reference, nothing is added.
	/// </summary>
	public override void SM_SoldierTaunt () {
		if (reference)
			reference.AddCharge(1);
	}
}
