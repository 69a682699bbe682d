/*
 * A ranged mob attack with separate damage and visual paths. Execute plays the sound and
 * animation, waits DamageDelay, then rolls for a hit and for damage, and either inflicts the
 * damage with a small screen shake or shows a miss. The visuals come from ShootEvent. While the
 * ability is active, it picks a shoot bone, spawns an optional muzzle flash there and launches a
 * bolt, which BoltControl then moves.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[System.Serializable]
public class HACK_MA_Shoot : MobAbility_Combat
{
	public BoltControl.MovementType shotMovement;
	
	public GameObject particleShot;
	public GameObject particleMuzzle;
	public bool muzzleFollowBone;
	
	public GameObject[] shootBones;

	public bool shoot_cycle;
	public bool shoot_random;
	public bool shoot_solo;
	
	private GameObject soloBone;
	private int index;
	
	public float DamageDelay;
	
	public int HACK_dmgMin;
	public int HACK_dmgMax;
	public int HACK_hitChance;
	
	public HACK_MA_Shoot()
	{
		muzzleFollowBone = true;
		shoot_cycle = true;
		
		DamageDelay =  1.0f;
		
		HACK_dmgMin = 1;
		HACK_dmgMax = 2;
		HACK_hitChance = 85;
	}
	
	public override void SetStats()
	{
		_cooldown = 0;
		_animString = "rangedAttack";
	}

	public override IEnumerator Execute()
	{
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds(DamageDelay);
        // Range(1,101) yields 1 to 100, so a hit chance of 85 hits on 85 of the 100 values.
        if (UnityEngine.Random.Range(1,101) <= HACK_hitChance) {
            var damage = UnityEngine.Random.Range( HACK_dmgMin, HACK_dmgMax + 1 ); // int is inclusive of min, exclusive of max
            InflictDamage( target, mob, damage, 0, true, true );
            DoScreenShake( 0.01f, 1 );
        }
        else
            CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		StartCoroutine( Complete(0) );
	}
	
	private void DoAttackParticle()
	{
		if ( shootBones.Length == 0 ) {
			Debug.Log ( "Shoot event triggered on " + gameObject + " but no shootBones are defined" );
			return;
		}
		
		GameObject chosenBone = null;
		
		// The mode flags are tested in order, so shoot_cycle wins over shoot_random and shoot_solo
		// when several are set. With the default cycle mode and three bones, the picks go 0, 1, 2,
		// 0.
		if ( shoot_cycle ) {
			chosenBone = shootBones[index];
			index ++;
			if ( index >= shootBones.Length ) index = 0;
		}
		else if ( shoot_random )
			chosenBone = shootBones[ UnityEngine.Random.Range ( 0, shootBones.Length ) ];
		else if ( shoot_solo ) {
			// Solo mode picks one random bone on first use and keeps it for every later shot.
			if ( ! soloBone )
				soloBone = shootBones[ UnityEngine.Random.Range ( 0, shootBones.Length ) ];
			chosenBone = soloBone;
		}
		
		var shootPos = chosenBone.transform.position;
		
		if ( particleMuzzle ) {
			var muzzle = GameObject.Instantiate(particleMuzzle);
			muzzle.transform.position = shootPos;
			
			if ( muzzleFollowBone ) {
				var FT = muzzle.GetComponent<FollowTransform>();
				if ( FT && chosenBone )
					FT.targetTransform = chosenBone.transform;
			}
		}
		
		GameObject shot = null;
		
		if ( particleShot )
			shot = GameObject.Instantiate(particleShot, shootPos, Quaternion.identity);
		else
			shot = (GameObject) Instantiate(Resources.Load( "Prefabs/EFX/Effects/Enemies/Plop/Plop_Shot"), shootPos, Quaternion.identity );
		
		var bc = shot.GetComponent<BoltControl>();
		bc.startPos = shootPos;
		bc.targetPos = new Vector3(0, 0.1f, 0);
		bc.explosionCount = 0;
		bc.Movement = shotMovement;
		
		// The bolt is started only after its start position, target and movement have been set.
		bc.go = true;
	}

	public override void ShootEvent()
	{
		if ( ! IsActive ) return;
		
		DoAttackParticle();

	}
}
