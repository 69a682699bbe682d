using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_ExMachina : Effect {
	/*
	Forwards applied optimizations to the Ex Machina ability.
	*/
	public Ability_ExMachina reference;
	public override void Start (){
		isHidden = true;
		base.Start();
	}
	/// <summary>
	/// Without a reference, the notification is dropped.
	/// </summary>
	public virtual void SM_OptimizationApplied () {
		if (reference)
			reference.SM_OptimizationApplied();
	}
}
