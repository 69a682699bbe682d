/*
 * Mob ability in which the caster announces the order, animates, and then makes the first mob
 * named Fido that has an Enemy_AI_Battle component use Fetch at once. SM_FidoDied makes it
 * unselectable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_FidoCommand : MobAbility_Combat {
	public override void Start () {
		_abilityName = "Command Fido";
		_animString = "specialA";
	}

	public override IEnumerator Execute() {
		CreateMobAbilityMessage(_caster.GetName() + " commands Fido to fetch!", 1);
		
		yield return new WaitForSeconds(0.400f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(2);
		
		Character[] mobs = CombatManagerScript.GetMobArray();
		foreach(Character m in mobs) {
			if(m && m.InternalName == "Fido") {
				Enemy_AI_Battle ai = m.gameObject.GetComponent<Enemy_AI_Battle>();
				if(ai) {
					ai.CommandUseAbility_Instant("Fetch");
					break;
				}
			}
		}
		
		StartCoroutine(Complete(0.300f));
	}
	
	public override void SM_FidoDied() {
		NotSelectable = true;
	}
	
	/// <summary>
	/// Shows the exclamation icon over the caster only while this ability is the active one.
	/// </summary>
	public override void DoCastEffect() {
		if(!IsActive) return;
		
		if(_caster.SpeechBubble) _caster.SpeechBubble.ShowIcon("Exclamation", 1);
	}
}
