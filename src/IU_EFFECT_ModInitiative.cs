using UnityEngine;
using System;
	
[Serializable]
public class IU_EFFECT_ModInitiative : IU_Effect {

	public float Amount;

	/// <summary>
	/// Only logs and destroys the component; no initiative value is changed here or in an Init.
	/// </summary>
	public override void IU_RemoveEffect() {
		print("(negated: " + -Amount + ")");
		Destroy(this);	// get rid of this component
	}
}
