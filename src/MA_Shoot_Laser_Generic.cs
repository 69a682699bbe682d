/*
 * A laser attack in which damage and visuals run on separate paths. Execute plays the sound and
 * animation, waits a fixed 0.9 seconds, then rolls the hit and deals damage, with no debuffs. The
 * beam and the muzzle flash are spawned only when ShootEvent runs, through DoShoot at the bone
 * that FindLinks found by name. Each effect uses its assigned prefab, or else loads one from a
 * Resources path.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class MA_Shoot_Laser_Generic : MobAbility_Combat {
	
	//shoot from bone
	public string boneName = "Eye";
	//shoot effects
	public string myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
	public GameObject shootParticle;
	public GameObject myShootBone;
	
	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
	public GameObject muzzleParticle;
	
	public bool doMessage;
	
	public override void SetStats()
	{
		_animString = "rangedAttack";
	}
	
	public override void FindLinks()
	{
		// The search only runs when no bone was assigned.
		if (!myShootBone)
		{
			Component[] curBones = null;
			curBones = GetComponentsInChildren(typeof(Transform));
			foreach(Transform curBone in curBones)
			{
				// If several children share the name, the last one found wins.
				if (curBone.name == boneName) myShootBone = curBone.gameObject;
			}
		}
	}
	
	public override IEnumerator Execute()
	{
		bool hit = true;
		
		if (doMessage)
		{
			CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(),1);
			yield return new WaitForSeconds(.1f);
		}
		
		PlayCastSound();
		
		//play the animation
		DoAbilityAnimation();
		
		//wait for the animation
		yield return new WaitForSeconds(.9f);
		
		if (CombatManagerScript.HitCheck(mob,target,_hitMod) == hit)
		{
			//figure out base damage
			float damage = Random.Range(dmgMin,dmgMax);
			// Unlike the generic shot, there is no random modifier range, so _dmgMod is applied
			// directly.
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			
			//inflict damage
			InflictDamage(target,mob,damage,_critChance,false,false);
			
			//shield
			ApplyShieldDamage(target);
		}
		else CombatManagerScript.CreatePopUpMessageFloating(target,"MISS");
		
		//complete the action
		StartCoroutine(Complete(0.1f));
	}
	
	public override void ShootEvent()
	{
		if(!IsActive) return;
		
		//spawn the attack particle
		DoShoot(myShootBone);
	}
	
	public override void DoShoot(GameObject spawn)
	{
		if (!IsActive) return;
		
		//spawn the shoot effect
		GameObject muzzleExplode = null;
		
		// Spawned at the origin, because it is re-parented and zeroed onto the bone below.
		if (shootParticle) muzzleExplode = 
			Instantiate(shootParticle, new Vector3(0,0,0), Quaternion.identity);
		else muzzleExplode =
			(GameObject)Instantiate(Resources.Load(myShootEffect), new Vector3(0,0,0), Quaternion.identity);
		
		var he = muzzleExplode.GetComponent<SFE_LaserController>();
		// The controller gets its start at the bone's world position and a fixed target offset.
		if (he != null)
		{
			he.startPos = spawn.transform.position;
			he.targetPos = new Vector3(0,0.1f,0);
		}
		
		// Parenting to the bone with local position and scale reset makes the effect move with it.
		muzzleExplode.transform.parent = spawn.transform;
		muzzleExplode.transform.localPosition = Vector3.zero;
		muzzleExplode.transform.localScale = new Vector3(1,1,1);
		
		//spawn the muzzle flash
		GameObject muzzleFlash = null;
		
		if (muzzleParticle) muzzleFlash = 
			Instantiate(muzzleParticle, spawn.transform.position, Quaternion.identity);
		else muzzleFlash =
			(GameObject)Instantiate(Resources.Load(muzzleEffect), spawn.transform.position, Quaternion.identity);
		
		// The flash is attached to the bone with its local rotation reset as well.
		muzzleFlash.transform.parent = spawn.transform;
		muzzleFlash.transform.localPosition = Vector3.zero;
		muzzleFlash.transform.localScale = new Vector3(1,1,1);
		muzzleFlash.transform.localEulerAngles = new Vector3(0,0,0);
	}
}
