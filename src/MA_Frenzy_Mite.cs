/*
 * A melee mob ability that strikes up to five times in a row. Execute optionally posts a message,
 * plays the animation and sound, then waits each attackDelay in turn and runs FrenzyAttack after
 * it. Every strike rolls its own hit and damage. The damaged flag is reset at the start of
 * Execute, which limits shield damage to the first strike that lands.
 */
using Boo.Lang.Runtime;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_Frenzy_Mite : MobAbility_Combat
{
	public GameObject myMeleeEffect;
	
	public bool doMessage;
	
	public float impactShake;
	
	private bool damaged;
	
	public float attackDelay_0;
	public float attackDelay_1;
	public float attackDelay_2;
	public float attackDelay_3;
	public float attackDelay_4;
	
	public MA_Frenzy_Mite()
	{
		impactShake = 0.01f;
		attackDelay_0 = 0.1f;
		attackDelay_1 = 0.1f;
		attackDelay_2 = 0.1f;
		attackDelay_3 = 0.1f;
		attackDelay_4 = 0.1f;
	}
	
	public override void SetStats()
	{
	}
	
	public override void FindLinks()
	{
		// The search runs only when no effect is linked. Each match is hidden, and if several
		// children are named MeleeEffect, the last one found is kept.
		if ( ! myMeleeEffect ) {
			Component[] children = null;
			children = GetComponentsInChildren ( typeof ( Transform ) );
			foreach (Transform ui in children) {
				if (ui.name == "MeleeEffect") {
					myMeleeEffect = ui.gameObject;
					myMeleeEffect.SetActive(false);
				}
			}
		}
	}

	public override IEnumerator Execute()
	{
		damaged = false;
		
		if (doMessage) {
			CreateMobAbilityMessage( _caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
			yield return new WaitForSeconds (0.4f);
		}
		
		DoAbilityAnimation();
		PlayCastSound();

		// First attack
		if ( attackDelay_0 > 0 ) {
			yield return new WaitForSeconds (attackDelay_0);
			FrenzyAttack();
		}
			
		// Second attack
		if ( attackDelay_1 > 0 ) {
			yield return new WaitForSeconds (attackDelay_1);
			FrenzyAttack();
		}
		
		// Third attack
		if ( attackDelay_2 > 0 ) {
			yield return new WaitForSeconds (attackDelay_2);
			FrenzyAttack();
		}
		
		// Fourth attack
		if ( attackDelay_3 > 0 ) {
			yield return new WaitForSeconds (attackDelay_3);
			FrenzyAttack();
		}
		
		// Fifth attack
		if ( attackDelay_4 > 0 ) {
			yield return new WaitForSeconds (attackDelay_4);
			FrenzyAttack();
		}
		
		StartCoroutine( Complete(0.1f) );
	}
	
	public virtual void FrenzyAttack()
	{
		var enemyHit = true;
		
		if ( CombatManagerScript.HitCheck( mob, target, _hitMod ) == enemyHit ) {
			float damage = UnityEngine.Random.Range( dmgMin, dmgMax );
			// Damage is scaled by the ability modifier, then raised by the caster modifier as a
			// fraction. A roll of 10 with _dmgMod 1.5 and _casterDmgMod 0.2 gives 15 plus 3, so
			// 18.
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			InflictDamage( target, mob, damage, _critChance , false, false );
			
			if ( impactShake > 0 )
				DoScreenShake ( impactShake, 1 );
			
			if ( ! damaged ) {
				damaged = true;
				ApplyShieldDamage( target );
			}
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
	}
	
	public virtual void MeleeEvent()
	{
		// Melee Event does not exist for this animation
	}
	
	public override void AttackEvent()
	{
		// Bonus Attack Event does not exist for this animation
		if ( ! IsActive ) return;
	}
}
