/*
 * Single-target ranged mob attack. After announcing and triggering the animation it waits 0.9 s
 * and rolls a hit with _hitMod. It then either inflicts scaled damage plus shield damage or shows
 * MISS, and completes. The projectile visual is separate: ShootEvent, while the ability is active,
 * spawns a shot prefab at the bone FindLinks located and sends it toward a fixed point.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MA_Shoot_Skuttler : MobAbility_Combat {
	public string myShootEffect;
	public GameObject myShootBone;

	public string muzzleEffect;

	public MA_Shoot_Skuttler()
	{
		myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
		muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
	}

	public override void SetStats()
	{
		_abilityName = "Shoot";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 150;
		_dmgMod = 1.5f;
	}

	public override void FindLinks()
	{
		Component[] myGuns = null;
		myGuns = GetComponentsInChildren(typeof(Transform));
		
		for(var i = 0; i < myGuns.Length; i++) {
			// Scans every child transform; the last one named FrontGun_R_FX wins, and myShootBone
			// stays unset if none matches.
			if(myGuns[i].name == "FrontGun_R_FX") myShootBone = myGuns[i].gameObject; 
		};
	}

	public override IEnumerator  Execute ()
	{
		bool hitSuccess = true;
		
		CreateMobAbilityMessage(_caster.GetName()+" uses "+_abilityName+" on "+_target.GetName(), 1);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
		
		yield return new WaitForSeconds(0.9f);
		if(CombatManagerScript.HitCheck(mob, target, _hitMod)==hitSuccess) {
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage = damage*_dmgMod;
			// Example: a roll of 12 becomes 18 with _dmgMod 1.5, then 21.6 with a _casterDmgMod of
			// 0.2.
			damage = damage + (damage*_casterDmgMod);

			InflictDamage(target, mob, damage, _critChance, false, false);			
			//do shield damage
			ApplyShieldDamage(target);
		}
		else {
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		
		StartCoroutine(Complete(0.1f));
	}

	void DoAttackParticle(Vector3 startPos)
	{
		GameObject attackPart = null;		
		attackPart = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Enemies/Plop/Plop_Shot"), startPos, Quaternion.identity);
	
		BoltControl bolt = attackPart.GetComponent<BoltControl>();
		bolt.startPos = startPos;
		// The bolt heads for a fixed world point, not the hit character's position.
		bolt.targetPos = new Vector3(0, 0.1f, 0);
			
		bolt.explosionCount = 0;
		bolt.go = true;
	}

	public override void ShootEvent()
	{
		if(!IsActive) return;
		DoAttackParticle(this.myShootBone.transform.position);
	}
}
