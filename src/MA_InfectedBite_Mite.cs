/*
 * A single melee bite that also infects the target when it hits. Execute waits 0.4 seconds whether
 * or not the message is shown, plays the animation and waits DamageDelay. It then rolls for a hit
 * and for damage like the other mob attacks and hands the truncated damage to ApplyEffect.
 * ApplyEffect sets up an EFFECT_Infection_Mite that ticks for _duration.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_InfectedBite_Mite : MobAbility_Combat
{
	public GameObject myMeleeEffect;
	
	public bool doMessage;
	
	// Timing
	public float DamageDelay;
	
	// Effect Attributes
	private float bleed_dmgMod;
	
	public MA_InfectedBite_Mite()
	{
		DamageDelay = 1f;
		bleed_dmgMod = .10f;
	}
	
	public override void FindLinks()
	{
		Component[] children = null;
		children = GetComponentsInChildren ( typeof ( Transform ) );
		foreach (Transform ui in children) {
			if (ui.name == "MeleeEffect") {
				myMeleeEffect = ui.gameObject;
				myMeleeEffect.SetActive(false);
			}
		}
	}

	public override IEnumerator Execute()
	{
		var enemyHit = true;
		
		if (doMessage) CreateMobAbilityMessage( _caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
		yield return new WaitForSeconds (0.4f);
		
		DoAbilityAnimation();
		yield return new WaitForSeconds( DamageDelay );
		
		if ( CombatManagerScript.HitCheck ( mob, target, _hitMod ) == enemyHit ) {
			float damage = UnityEngine.Random.Range( dmgMin, dmgMax );
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			InflictDamage( target, mob, damage, _critChance, false, false );
			ApplyShieldDamage( target );
			// The infection ticks for a tenth of the truncated hit. A hit of 27.8 becomes 27, then
			// 2.7, which the effect rounds to 3.
			ApplyEffect( target, (int) damage );
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		
		StartCoroutine( Complete(0.1f) );
	}
	
	private void ApplyEffect( Character target, int amount ) {
		var DOT = target.gameObject.GetComponent<EFFECT_Infection_Mite>();
		// An existing infection is removed and replaced, so reapplying it refreshes the damage and
		// duration instead of stacking.
		if ( DOT != null ) {
			DOT.RemoveEffect();
			DOT = target.gameObject.AddComponent<EFFECT_Infection_Mite>();
		}
		else
			DOT = target.gameObject.AddComponent<EFFECT_Infection_Mite>();
		// Init the effect
		DOT.Init ( target, mob, amount * bleed_dmgMod, _duration );
	}
	
	public override IEnumerator MeleeEvent ()
	{
		if ( ! IsActive ) yield break;
			
		// Each event shows the melee effect for 0.1 seconds.
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);  
		myMeleeEffect.SetActive(false);
	}
}
