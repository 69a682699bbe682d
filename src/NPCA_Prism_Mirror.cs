/*
 * Performs a single-target mob attack. It announces itself and waits, then rolls a hit. On a hit
 * it deals random damage between dmgMin and dmgMax, with further waits; on a miss it shows MISS.
 * Complete is started whether or not the attack hits.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class NPCA_Prism_Mirror : MobAbility_Combat {

	public override void Start () {
		_abilityName = "Shadow Blast";		
		_cooldown = 0;
	}

	public override IEnumerator Execute () {
		bool hit = true;
		SM_Init();
		
		CreateMobAbilityMessage( _caster.GetName()+" uses "+_abilityName+" on "+_target.GetName(), 1.0f );
		yield return new WaitForSeconds(0.5f);
		DoAttackParticle();
		if(CombatManagerScript.HitCheck(mob, target, 0f) == hit){
			
			yield return new WaitForSeconds(0.5f);
			var damage = UnityEngine.Random.Range(dmgMin, dmgMax);			
			InflictDamage(target, mob, damage, _critChance, false, false);			
			yield return new WaitForSeconds(0.5f);
		}else{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		
		StartCoroutine(Complete(0.1f));
	}
	private void DoAttackParticle(){
	}
}
