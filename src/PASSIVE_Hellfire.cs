/*
 * Hidden effect that makes its owner both caster and target, and passes each Burn it inflicts to
 * the reference ability, without the burned character.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_Hellfire : Effect {
	/*
	Forwards inflicted Burns to the Hellfire Salvo ability.
	*/
	public Ability_HellfireSalvo reference;
	public override void Start (){
		caster = gameObject.GetComponent<Character>();
		target = caster;
		isHidden = true;
		base.Start();
	}
	public override void SM_Inflict_Burn (Character c) {
		reference.SM_Inflict_Burn();
	}
}
