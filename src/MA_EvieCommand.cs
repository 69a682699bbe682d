/*
 * Mob ability in which the caster shouts an order, plays its animation, and then makes the first
 * mob whose internal name is Evie and that has an Enemy_AI_Battle component use Enrage at once.
 * The SM_EvieFaint and SM_EvieMax messages make it unselectable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_EvieCommand : MobAbility_Combat {
	public Sprite sprite;
	
	public override void Start () {
		_abilityName = "Command Evie";
		_animString = "specialA";
	}

	public override IEnumerator Execute() {
		PlayCastSound();
		ShoutOut.GetInstance().CreateShout("Riggo", "EVIE, KILL!!", sprite, false, 0f);
		
		yield return new WaitForSeconds(0.400f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(2);
		
		// Only the first Evie with an AI component gets the order, because the loop breaks after
		// it.
		Character[] mobs = CombatManagerScript.GetMobArray();
		foreach(Character m in mobs) {
			if(m && m.InternalName == "Evie") {
				Enemy_AI_Battle ai = m.gameObject.GetComponent<Enemy_AI_Battle>();
				if(ai) {
					ai.CommandUseAbility_Instant("Enrage");
					break;
				}
			}
		}
		
		StartCoroutine(Complete(0.300f));
	}
	
	public override void SM_EvieFaint() {
		NotSelectable = true;
	}
	
	public virtual void SM_EvieMax() {
		NotSelectable = true;
	}

	public override void DoCastEffect() {
		if(!IsActive) return;
		
		if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Exclamation", 1);
	}
}
