/*
 * Summons pod mobs into free combat slots. Execute posts the cast message and plays the animation,
 * then adds each pod hidden through CombatManagerScript.AddMob and starts PodToss. PodToss flies
 * an optional particle from podLocation to the pod and shows the pod after podTime. Execute waits
 * completeDelay plus podTime so the toss can finish before Complete runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// An example mob ability that any mob could have
public class MA_Crabomination_DropPod : MobAbility_Combat
{
	public GameObject	podPrefab;
	public GameObject	podLocation;
	
	public int			summon_tuRange_min		= 1;
	public int			summon_tuRange_max		= 30;
	
	public string		castMessage				= string.Empty;
	
	public float		castDelay				= 1.0f;
	public float		summonDelay				= 0.5f;
	public float		completeDelay			= 1.0f;
	
	public GameObject	podParticle;
	public BoltControl.MovementType		shotMovement;
	public float		podTime					= 1.0f;
	public bool			DEBUG_KillPod			= true;

	public override bool CheckAvailability ()
	{
		// The caster counts as one of the mobs, so with 3 mobs there are 4 - 2 = 2 empty slots;
		// the ability is available only while this is above zero.
		int emptySlots	= 4 - ( CombatManagerScript.GetMobArray ().Length - 1 );
		return (emptySlots <= 0 ? false : true);
	}

	/// <summary>
	/// Execute thisAbility.
	/// </summary>
	public override IEnumerator Execute ()
	{
		// Setup stats
		if ( !CombatManagerScript ) CombatManagerScript = CombatManager.GetInstance ();
		
		CreateMobAbilityMessage ( castMessage, 1 );
		yield return new WaitForSeconds (0.4f);
		
		PlayCastSound ();
		DoAbilityAnimation ();
		yield return new WaitForSeconds ( castDelay );
		
		Character tempPod = null;
		
		int slots = 4 - ( CombatManagerScript.GetMobArray().Length - 1 );

		int randPods = 1;  // Test Crab
		
		// Clamps to the free slots; with zero or negative slots the loop below adds nothing.
		if ( randPods > slots ) randPods = slots;
		
		// Add Pods
		while ( randPods > 0 )
		{
			randPods--;
				
			if ( podPrefab )
			{
				// Random.Range with ints excludes the max, so the defaults give 1 to 29 times 5, a
				// turn offset of 5 to 145 added to the caster's TU.
				int tu = Random.Range ( summon_tuRange_min, summon_tuRange_max ) * 5;
					
				tempPod = CombatManagerScript.AddMob ( podPrefab, mob.GetTu () + tu, -1, _caster.GetLevel () );
				
				if ( tempPod )
				{
					tempPod.gameObject.SetActive ( false );
					
					tempPod.gameObject.AddComponent <EFFECT_Summoned> ();
						
					yield return new WaitForSeconds ( summonDelay );
					
					// Toss Pod
					StartCoroutine ( PodToss ( tempPod ) );
				}
			}
		}

		yield return new WaitForSeconds ( completeDelay + podTime );
		
		// Only the last pod added is killed when DEBUG_KillPod is set.
		if ( DEBUG_KillPod && tempPod ) tempPod.DoDeath ();

		StartCoroutine ( Complete ( 0 ) );
	}

	/// <summary>
	/// Pods the toss.
	/// </summary>
	/// <returns>The toss.</returns>
	private IEnumerator PodToss ( Character t )
	{
		if ( podParticle )
		{
			GameObject particle = Instantiate ( podParticle, podLocation.transform.position, Quaternion.identity );
			
			BoltControl boltControl = particle.GetComponent <BoltControl> ();
			if ( !boltControl ) boltControl = particle.AddComponent <BoltControl> ();
			
			if ( boltControl )
			{
				boltControl.startPos = particle.transform.position;
				boltControl.targetPos = t.transform.position;
				boltControl.Movement = shotMovement;
				boltControl.go = true;
			}
		}
		
		yield return new WaitForSeconds ( podTime );
		
		t.gameObject.SetActive ( true );
	}
}
