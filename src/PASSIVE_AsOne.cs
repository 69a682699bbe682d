/*
 * Each SM_SoldierTaunt message on this object adds one charge to the linked ability, if one is
 * set.
 */
using UnityEngine;

[System.Serializable]
public class PASSIVE_AsOne : Effect {

	public Ability_AsOne reference;
	
	public PASSIVE_AsOne(){
	}
	
	public override void SM_SoldierTaunt(){
		if(reference)
			reference.AddCharge(1);
	}
}
