/*
 * Adds Amount to Target's hit-chance modifier in Init; on removal, subtracts it and destroys the
 * component.
 */
using UnityEngine;
using System;
	
[Serializable]
public class IU_EFFECT_ModHit  : IU_Effect {

	public Int32 Amount;
	public Character Target; 

	public override void Init() {
		Target.UpdateHitChanceMod(Amount);
		
	}

	public override void IU_RemoveEffect() {
		Target.UpdateHitChanceMod(-Amount);
		print("(negated: " + -Amount + ") ");
	
		Destroy(this);	// get rid of this component
	}
}
