/*
 * Adds Force energy each effect update to the PASSIVE_ForceEnergy on the same object until its
 * duration reaches zero. If that passive is missing, the effect removes itself at once.
 */
using UnityEngine;

public class EFFECT_ForceEnergy_Regen : Effect {

	PASSIVE_ForceEnergy ForceEnergy;


	public override void SM_Init(){
		isHidden = true;
		ForceEnergy = gameObject.GetComponent<PASSIVE_ForceEnergy>();
		if(ForceEnergy == null){
			Destroy(this);		
		}
	}

	public override float EffectUpdate(){
		// amount is truncated to an int, so 2.9 adds 2 per tick.
		ForceEnergy.SM_AddForceEnergy((int)amount);
		duration--;
		if(duration <= 0){
			RemoveEffect();
		}
		return _effectDelay;
	}

	public override void RemoveEffect(){
		Destroy(this);
	}
}
