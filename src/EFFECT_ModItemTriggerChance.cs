/*
 * Changes a character's item trigger chance by amount for a set number of late updates, adding it
 * in Init and subtracting it again on expiry. Init takes no arguments, so target, amount and
 * duration must already be set when it is called.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class EFFECT_ModItemTriggerChance : Effect {

	public EFFECT_ModItemTriggerChance ()
	{
	}

	override
    public void Init () {
		print ( this + " created on " + target.gameObject.name );
		print ( "triggerBoost: " + amount);
		print ( "Duration: " + duration);
		target.UpdateItemTriggerMod ( amount );
    }
	
	override
	public void SM_EffectLateUpdate () {
		duration --;
		print ( this + " - duration remaining: " + duration );
		
		if ( duration <= 0)
		{
			RemoveEffect ();
		}
	}
	
	override
	public float EffectUpdate () {
		return 0;
	}

	override
	public void RemoveEffect () {
		// This reverses the amount that Init added.
		target.UpdateItemTriggerMod ( -amount );
		print ( this + " has expired on " + target.gameObject.name );
		Destroy ( this );
	}
}
