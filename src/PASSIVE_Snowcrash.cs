using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_Snowcrash : Effect {
	/*
	Gain Snowcrash stacks when successfully landing a stun.
	*/
	public Ability_Snowcrash reference;
	public override void Start (){
		isHidden = true;	// Hide the effect.
		base.Start();
	}
	/// <summary>
	/// The stunned character is passed through. Without a reference, nothing happens.
	/// </summary>
	public virtual void SM_StunApplied (Character c){
		if (reference)
			reference.SM_StunApplied(c);
	}
}
