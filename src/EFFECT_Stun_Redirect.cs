/*
 * Passes each stun its holder receives to the Steadfast effect, as long as isActive stays true.
 */
using UnityEngine;

public class EFFECT_Stun_Redirect : Effect {
	public EFFECT_Prism_Steadfast spell;
	public bool isActive;

	public EFFECT_Stun_Redirect () {
		isActive = true;

	}
	
	public virtual void SM_Stunned(EFFECT_Stun effect){
		if(!isActive){
			return;
		}
		
		spell.Redirect(effect);
	}
}
