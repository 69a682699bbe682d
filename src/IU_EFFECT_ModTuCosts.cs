/*
 * Adds Amount to Target's TU-cost modifier in Init; on removal, subtracts it and destroys the
 * component.
 */
using UnityEngine;
using System;
	
[Serializable]
public class IU_EFFECT_ModTuCosts  : IU_Effect {

	public Int32 Amount;
	public Character Target; 

	public override void Init() {
		Target.UpdateTuCostMod(Amount);

	}

	public override void IU_RemoveEffect() {
		Target.UpdateTuCostMod(-Amount);
		print("(negated: " + -Amount + ")");
	
		Destroy(this);	// get rid of this component
	}
}
