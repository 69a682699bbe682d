/*
 * Counts the duration down after each late update. Whenever the target is attacked, it sends
 * SM_Overwatch with the attacker to the caster's object; no receiver is required.
 */
using UnityEngine;
using System;

[System.Serializable]
public class EFFECT_Watching : Effect{
	
	public float dodgeMod;
	public bool firstPhase;
	
	public EFFECT_Watching(){
		firstPhase = true;
	}
	
	public override void Init(Character tar, Character cas, int dur){
		duration = dur;
		target = tar;
		caster = cas;
	}
	
	public override void SM_EffectLateUpdate(){
		// A duration of 1 ends after the first late update; a start of 0 or less ends at once.
		duration--;
		if(duration <= 0 )
			RemoveEffect();
	}
	
	public override float EffectUpdate(){
		return 0;
	}
	
	public override void RemoveEffect(){
		Destroy(this);
	}
	
	public override void SM_Attacked(Character attacker){
		caster.gameObject.SendMessage("SM_Overwatch", attacker, SendMessageOptions.DontRequireReceiver);
	}
	
}
