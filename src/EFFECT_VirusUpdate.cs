/*
 * A one-shot effect that prolongs virus effects across every mob. Each virus passes a
 * chance-percent roll, and 0.5 seconds of animation time is reported per pick. A coroutine then
 * extends each pick by durationBoost, runs it once immediately and waits on its returned delay
 * before this effect removes itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


[System.Serializable]
public class EFFECT_VirusUpdate : Effect{
	
	public int chance;
	public int durationBoost = 1;
	private List<Effect> virii = new List<Effect>();

	
	
	public override float EffectUpdate(){
		float animationCount = 0;
		// Rebuilt on each call so the coroutine only sees this round's picks.
		virii = new List<Effect>();
		
		//CAN'T JUST USE HUDDATA CZ WE WANT TO PROLONG VIRII ON THE FEARFUL.
		Character[] temp = CombatManager.GetInstance().GetMobArray();
	    foreach(Character C in temp){
	    	if((bool)C){
	    		Effect[] cEffects = C.gameObject.GetComponents<Effect>();
	    		
	    		foreach( Effect effect in cEffects){
					if((bool)effect){
						// Random.Range with integers returns 1 to 100, so chance 70 selects about
						// 70% of viruses.
						if(effect.isVirus==true && Random.Range(1,101) <= chance ){
							virii.Add(effect);
							animationCount +=0.5f;
						}
					}
	    		}
	    	}
    	}
		
		StartCoroutine(DoVirusUpdate());
				
		return animationCount;
	}
	
	
	
	
	private IEnumerator DoVirusUpdate(){
		yield return new WaitForSeconds(0.1f);
		
		foreach(Effect value in virii){
			if((bool)value){
				value.ModDuration(durationBoost);
				
				// Extra immediate tick; a positive delay holds the sequence so the animations
				// don't overlap.
				float delay = value.EffectUpdate();
				if(delay>0) yield return new WaitForSeconds(delay);
				}
		}
		
		
		//it's done! remove the effect
		RemoveEffect();
	}
	
		
}
