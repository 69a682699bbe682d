/*
 * Each critical-damage callback adds one charge to the linked passive, but only when a passive is
 * set.
 */
using UnityEngine;

public class EFFECT_FistsOfFury : Effect {

	public PASSIVE_FistsOfFury reference;

	public override void SM_CriticalDamage (Character critter){
		if (reference) {
			reference.AddCharge ();
		}
	}

	public override void RemoveEffect(){
		Destroy(this);
	}

}
