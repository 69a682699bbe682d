/*
 * Runs an enemy ranged attack and draws its laser. Execute waits 0.9 seconds after the animation
 * starts before rolling the hit, then deals damage and shield damage or shows MISS. The visuals
 * run separately: DoShootEffect passes the bone found by FindLinks to DoShoot, which spawns a
 * laser and a muzzle flash on it. Both shooting methods do nothing while the ability is inactive.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
// -------------------------------------------------------------
// ----------------- MOB ABILITY : MeleeA ---------------------
// -------------------------------------------------------------
// This mob ability can be used to correctly play an attack pose 
// and hit the player once	
// -------------------------------------------------------------
public class MA_Shoot_Daddy : MobAbility_Combat
{
	
	/// <summary>
	/// Resources paths loaded on every shot; the laser prefab must carry an SFE_LaserController,
	/// since DoShoot sets its positions.
	/// </summary>
	public string myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
	public GameObject myShootBone;
	public string muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
	public override void SetStats()
	{
		base._abilityName = "Shoot";
		base._cooldown = 0;
		base._animString = "rangedAttack";
		base._tuCost = 100;
		this._dmgMod = 1.0f;
	}
	
	public override void FindLinks()
	{
		Component[] paths = null;
		paths = GetComponentsInChildren( typeof( Transform ) );
		
		foreach ( Transform myPath in paths ) 
		{
			// The break keeps the first child named WeaponFX_L; if none exists, myShootBone keeps
			// its earlier value.
			if ( myPath.name == "WeaponFX_L" )
			{
				myShootBone = myPath.gameObject;
				break;
			}
			
		}
	}
	
	// ------------------------------------------------------------------------------------
	// EXECUTE ---> USE THIS ABILITY 
	// ------------------------------------------------------------------------------------
	public override IEnumerator Execute()
	{
		bool success = true;
		
		CreateMobAbilityMessage ( _caster.GetName() + " uses " + _abilityName + " on " + _target.GetName() , 1 );
		yield return new WaitForSeconds( 0.4f );
		
		DoAbilityAnimation();
		
		yield return new WaitForSeconds( 0.9f );
		
		if ( CombatManagerScript.HitCheck( mob, target, _hitMod) == success ) 
		{
			float damage = Random.Range (dmgMin, dmgMax);
			damage = damage * _dmgMod; 
			damage = damage + (damage * _casterDmgMod ) ;
			
			InflictDamage( target, mob, damage, _critChance, false , false);
			ApplyShieldDamage( target );		
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating( target, "MISS");
		}
		
		
		StartCoroutine( Complete (0.1f) );
	}
	
	
	public override void DoShootEffect()
	{
		if (!IsActive)
			return;
		
		DoShoot( myShootBone );
	}
	
	
	public override void DoShoot( GameObject spawn )
	{
		
		if (!IsActive)
			return;
		
		// The laser is spawned at the origin, given the bone's world position as its start, then
		// parented to the bone with a zero local position, so it sits on the bone at unit local
		// scale.
		GameObject laser = Instantiate( Resources.Load( myShootEffect ) , new Vector3( 0, 0, 0), Quaternion.identity) as GameObject;
		SFE_LaserController lS =  laser.GetComponent<SFE_LaserController>();
		
		lS.startPos = spawn.transform.position ;
		lS.targetPos = new Vector3 (0, 0.1f, 0);
		
		laser.transform.parent = spawn.transform;
		laser.transform.localPosition = Vector3.zero;
		laser.transform.localScale = new Vector3( 1, 1, 1);
		
		
		// The muzzle flash is parented the same way, with zero local rotation so it takes the
		// bone's orientation.
		GameObject laserMuzzle = (GameObject) Instantiate( Resources.Load( muzzleEffect ) , spawn.transform.position, Quaternion.identity);
		
		laserMuzzle.transform.parent = spawn.transform;
		laserMuzzle.transform.localPosition = Vector3.zero;
		laserMuzzle.transform.localScale = new Vector3(1,1,1);
		laserMuzzle.transform.localEulerAngles = new Vector3 (0,0,0);
	}

		
}
