/*
 * Stuns its own target for amount as soon as Init runs, and lifts that same stun two late updates
 * later. The first late update only clears safetyOn; the second removes the effect.
 */
using UnityEngine;

public class EFFECT_ForceHammerSelfStun : EFFECT_Stun {

	bool safetyOn ;
	
	public EFFECT_ForceHammerSelfStun (){
		safetyOn = true;	
	}

	public override void Init (Character tar, Character cas, int amo){
		amount = amo;
		target = tar;
		caster = cas;
		target.SetIsStunned((int)amount);
		
	}

	public override float EffectUpdate(){
		return 0.0f;
	}
	
	public override void SM_EffectLateUpdate(){
		if(safetyOn == true){
			safetyOn = false;
		}else{
			RemoveEffect();
		}
	}

	public override void RemoveEffect(){
		target.SetIsStunned(-(int)amount);
		Destroy(this);
	}
}
