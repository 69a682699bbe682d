/*
 * Runs one mob attack as a coroutine. It announces the attack, waits 0.5 s and spawns a particle
 * in front of the target's hit effect. After 3 more seconds it rolls a hit check: a hit deals
 * random damage between dmgMin and dmgMax, and a miss shows MISS. Either way it then starts
 * Complete(1).
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class NPCA_Shoot_Portal : MobAbility_Combat
{
	
	public NPCA_Shoot_Portal()
	{
	}
	
	public override void Start()
	{
		_abilityName = "Shadow Blast";
		_cooldown = 0;
	}
	
	public override IEnumerator Execute()
	{
		var _HIT_true = true;
		SM_Init();
		if ( !_caster )
		{
			// Falls back to the Character on this object when no caster was assigned, because the
			// message on the next line reads the caster's name.
			_caster = gameObject.GetComponent<Character>();
		}
		CreateMobAbilityMessage(((((_caster.GetName() + " uses ") + _abilityName) + " on ") + _target.GetName()), 1);
		yield return new WaitForSeconds(0.5f);
		DoAttackParticle();
		yield return new WaitForSeconds(3);
		if ( CombatManagerScript.HitCheck(mob, target, 0) == _HIT_true )
		{
			yield return new WaitForSeconds(0.5f);
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			InflictDamage(target, mob, damage, _critChance, false, false);
			yield return new WaitForSeconds(0.5f);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		StartCoroutine(Complete(1));
	}
	
	private void DoAttackParticle()
	{
		var particleGo = Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/Portal/VoidPsyker_Portal_Particle"), _target.myHitFx.transform.position + new Vector3(0, 0, -1), Quaternion.identity);
	}
	
}
