/*
 * Each SM_DeathBlow message on this object calls the linked ability's DeathBlow; the victim passed
 * in is not used.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_DeathBlow : Effect {
	
	public Ability reference;
	
	public PASSIVE_DeathBlow(){
	}
	
	public virtual void SM_DeathBlow(Character v){
		if(reference)
			reference.DeathBlow();
	}
	
}
