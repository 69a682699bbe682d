using UnityEngine;
using System;
using Boo.Lang;

/// <summary>
/// Holds the ally's damage-taken shield and triggers Aegis counterattacks when that ally is hit.
/// </summary>
[System.Serializable]
public class EFFECT_AegisModeTarget_Friendly : Effect
{
	public Ability_AegisMode reference;
	public bool casterVersion;//Needed to cycle through and remove caster's original ally prior to new ally.
	public float allyShield;

	public override void Init (Character t, Character c, float amo, int dur)
	{
		target = t;
		caster = c;
		amount = amo;
		duration = dur;
		// A zero shield skips the mod, and RemoveEffect skips it too, so apply and remove stay
		// paired.
		if(allyShield != 0)
			target.UpdateDamageTakenMod (allyShield);
	}

	public override void Init (Character t, Character c, int amo, int dur)
	{
		target = t;
		caster = c;
		amount = amo;
		duration = dur;
		if(allyShield != 0)
			target.UpdateDamageTakenMod (allyShield);
	}

	//Check to trigger Aegis attack.
	public override float PreDamageDelay (Character attacker)
	{
		if (reference && caster && target) {
			// The caster's own copy attacks unconditionally while alive; ally copies need a living
			// mob attacker and a caster that is not stunned.
			if (caster == target) {
				if (caster.GetIsAlive ()) {
					reference.DoAegisAttackOnCaster ();
					return 0;
				} 
			} else {
				if (attacker && attacker.GetIsMob () && caster.GetIsAlive () && !caster.GetIsStunned ()
				&& attacker.GetIsAlive ()) {
					return reference.DoAegisAttack (attacker);
				}
			}
		}
		return 0;
	}

	public override float EffectUpdate ()
	{
		//Remove the caster's own Ally Effect if this is his version.
		if(casterVersion && reference)
			reference.EndAegisMode ();
		return 0f;
	}

	public override void RemoveEffect ()
	{
		// removed guards against taking the shield off twice.
		if(!removed){
			removed = true;
			if(allyShield != 0)
				target.UpdateDamageTakenMod (-allyShield);
			base.RemoveEffect ();
		}
	}
}
