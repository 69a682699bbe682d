/*
 * Forwards each SM_CriticalDamage to the linked ability's object as the same message with the
 * victim, so components there with a receiver can react.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_CriticalHit : Effect{
	
	public Ability reference;
	
	public PASSIVE_CriticalHit(){
	}
	
	public override void SM_CriticalDamage(Character c){
		if(reference)
			reference.gameObject.SendMessage("SM_CriticalDamage", c, SendMessageOptions.DontRequireReceiver);
		
	}
	
}
