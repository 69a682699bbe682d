/*
 * Runs a gun attack whose damage and visuals happen separately. Execute plays the cast sound,
 * waits 0.4 s before the animation and another 0.9 s before rolling the hit and applying damage,
 * then starts Complete. DoShootEffect spawns a ShotController projectile at the WeaponFX bone
 * aimed at shootTarget, plus a muzzle burst attached to that bone. SetStats calls FindLinks
 * itself, so the bone is located whenever stats are set.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]


public class MA_Shoot_BountyHunter : MobAbility_Combat 
{
	
	public GameObject myShootEffect;
	public GameObject myShootBone;
	public GameObject muzzleEffect;
	/// <summary>
	/// World-space end point given to every projectile. It stays at the origin unless assigned.
	/// </summary>
	public Vector3 shootTarget = new Vector3(0,0,0);
	
	
	
	public override void SetStats()
	{
		_abilityName = "Shoot";
		_animString = "rangedAttack";
		_tuCost = 150;
		
		
		//Find Links
		FindLinks();
	}
	
	
	public override void SM_ActivateGrenadeLauncher()
	{
		// Once this is called, the ability cannot be chosen again.
		NotSelectable = true;
	}
	
	public override void FindLinks()
	{
		
		//*** If ability has special abilities that have extra effects, do a search for the effects that go with those abiliites ***

		Component[] scripts;
		scripts = GetComponentsInChildren(typeof (Transform));
		
		foreach (Transform uiResourceItem in scripts)
		{
			if(uiResourceItem.name == "WeaponFX")
			{
				myShootBone = uiResourceItem.gameObject;
				// Stops at the first WeaponFX found, unlike the loops that keep scanning.
				break;
			}
		}
	}
	
	
	public override IEnumerator Execute()
	{
		bool hitCheck = true;
		
		PlayCastSound();
		
		yield return new WaitForSeconds(.4f);
		DoAbilityAnimation();
		
		//Wait a little until I deliver the damage
		yield return new WaitForSeconds(.9f);
		
		// Uses a fixed hit modifier of 0 instead of _hitMod.
		if(CombatManagerScript.HitCheck(mob, target, 0f) == hitCheck)
		{
			float damage = Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			InflictDamage(target, mob, damage, _critChance, false, false);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");			
		}
		
		StartCoroutine(Complete(.1f));
	}
	
	
	public override void DoShootEffect()
	{
		if (!IsActive)
            return;
		DoShoot(myShootBone);
	}
	
	public override void DoShoot(GameObject spawn)
	{
		if (!IsActive)
            return;
        
		// Spawned with no parent, so the projectile does not follow the bone after launch.
		GameObject newObj = Instantiate(myShootEffect, spawn.transform.position, Quaternion.identity);
	
		ShotController newProjectile = newObj.GetComponent<ShotController>();
		
		newProjectile.startPos = spawn.transform.position;
		newProjectile.targetPos = shootTarget;
		newProjectile.Trigger();

		//attach a muzzle burst
		GameObject muzzleObj = Instantiate(muzzleEffect, spawn.transform.position, Quaternion.identity);
		// Unlike the projectile, the muzzle burst is parented to the bone and its local transform
		// is reset, so it stays at the muzzle.
		muzzleObj.transform.parent = spawn.transform;
		muzzleObj.transform.localPosition = Vector3.zero;
		muzzleObj.transform.localScale = new Vector3(1, 1, 1);
		muzzleObj.transform.localEulerAngles = new Vector3(0,0,0);
	}

}
