using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// An example mob ability that any mob could have
public class MA_Spew_InfectedCrabby : MobAbility_Combat
{
	public ParticleSystem droplets;
	public MA_Melee_InfectedCrabby Ability_Melee;
	
	public GameObject sporeCloudEffect;
	public GameObject mobToSummon;
	
	//------//

	/// <summary>
	/// Awake this instance.
	/// </summary>
	public override void Awake ()
	{
		// Emission starts off so droplets only show between StartSpew and StopSpew.
		droplets.enableEmission = false;
	}
	
	/// <summary>
	/// Set my ability's stats
	/// </summary>
	public override void SetStats ()
	{
		_abilityName    = "Spore Spray";
		_cooldown       = 0;
		_animString     = "sprayAttack";  // Optional
		// Raising this lengthens the spew, since the turn cost doubles as its duration.
		_tuCost         = 100;      // Reuse to alter Spew time
		_dmgMod         = 0.3f;
		// The spray cannot be picked by choice; SpewComplete hands selection over to the melee
		// ability afterwards.
		NotSelectable = true;
		FindLinks ();
	}
	
	/// <summary>
	/// Overrides update
	/// </summary>
	public override void Update ()
	{
		// Stops the droplets each frame while the ability is not active, so emission cannot
		// outlive the turn.
		if ( !IsActive ) droplets.enableEmission = false;
	}

	/// <summary>
	/// Execute thisAbility.
	/// </summary>
	public override IEnumerator Execute ()
	{
		bool hit = true;
		
		// Setup stats
		if ( !mob ) mob = this.gameObject.GetComponent<Character> ();
		// Both links are filled on demand because Ability_Melee and mob may be unset when the
		// coroutine first runs.
		if ( !Ability_Melee ) Ability_Melee = this.gameObject.GetComponent<MA_Melee_InfectedCrabby> ();

		CreateMobAbilityMessage ( _caster.GetName()  + " uses " + _abilityName, 1 );
		yield return new WaitForSeconds (0.4f);
		
		DoAbilityAnimation ();
		yield return new WaitForSeconds (1.1f);
		
		// Do Damage to Touching Players
		Character[] players = CombatManagerScript.GetPlayerArray ();
		foreach ( Character t in players )
		{
			if ( t != null )
			{
				target = t;
				
				// Check for miss
				if ( CombatManagerScript.HitCheck ( mob, target, 0 ) == hit )
				{
					// Rolls a value between dmgMin and dmgMax, then scales it by 0.3; a roll of 20
					// deals 6.
					float damage = Random.Range ( dmgMin, dmgMax );
					
					damage = damage * _dmgMod;
					
					// Don't process target's resistance/vulnerability because this is just the first hit
					InflictDamage ( target, mob, damage, _critChance, false, false );
				}
				
				// Missed
				else CombatManagerScript.CreatePopUpMessageFloating ( target, "MISS" );
				
				// Players are hit one by one, 0.2 seconds apart, and the gap is skipped for empty
				// slots.
				yield return new WaitForSeconds ( 0.2f );
			}
		}
	}

	/// <summary>
	/// Plops the explosion.
	/// </summary>
	private void PlopExplosion ()
	{
		bool hit = true;
		
		// Do Damage to Touching Players
		Character[] players = CombatManagerScript.GetPlayerArray ();
		foreach ( Character t in players )
		{
			if ( t != null )
			{
				target = t;
				
				// Check for miss
				if ( CombatManagerScript.HitCheck ( mob, target, 0 ) == hit )
				{
					float damage = Random.Range ( dmgMin, dmgMax );
					
					damage = damage * _dmgMod;
					
					// Don't process target's resistance/vulnerability because this is just the first hit
					InflictDamage ( target, mob, damage, _critChance, false, false );
				}
				
				// Missed
				else CombatManagerScript.CreatePopUpMessageFloating ( target, "MISS" );
			}
		}
	}

	/// <summary>
	/// On complete Spew.
	/// </summary>
	private void SpewComplete ()
	{
		// Unlock melee ability
		Ability_Melee.NotSelectable = false;

		// Cannot select spaw anymore
		NotSelectable = true;
		
		// Stop spewing visual effect
		droplets.enableEmission = false;
		
		// Complete spew
		StartCoroutine ( Complete ( 0.1f ) );
	}

	/// <summary>
	/// Transforms the plop.
	/// </summary>
	private IEnumerator TransformPlop ( int id )
	{
		Character plop = CombatManagerScript.GetMobInSlot ( id );
		
		// An empty slot does nothing, so a spew aimed at a vacant position is harmless.
		if ( plop == null ) yield break;
		
		// HP, turn units and slot are read before the plop is killed, because the replacement
		// inherits all three.
		int plopHp 		= plop.hP_current;
		int plopTu		= plop.GetTu ();
		int plopSlot	= plop.GetSlotId ();
		
		GameObject cloud = Instantiate ( sporeCloudEffect, plop.transform.position, Quaternion.identity );

		if ( plop.DisplayName == "Lost Plop" )
		{
			// Kill this mob
			CombatMobSlot slot = CombatManagerScript.GetMobSlotByOccupant ( plop );
			
			print ( "killing mob in slot: " + slot.SlotID );
			
			// The slot is freed before the kill so AddMob can reuse the same slot id.
			slot.Unoccupy ();
			
			// Damage of twice the current HP as Meta guarantees the kill no matter the
			// resistances.
			StartCoroutine ( plop.TakeDamage ( plop, (float) plop.hP_current * 2, false, false, false, true, ElementType.Meta ) );
			
			// One frame passes between the kill and the spawn, and another before the helper is
			// set up.
			yield return null;
			
			// Spawn specified new combatant
			Character helper = CombatManagerScript.AddMob( mobToSummon, plopTu, plopSlot );
			
			print ( "created " + helper + " in slot " + plopSlot );
			
			yield return null;
			
			helper.mobAnimControllerScript.SetBool ( "isDeploying", true );
			helper.hP_current = plopHp;
			helper.UpdateTab ();
		}
		
		else
		{
			// Any other plop bursts, hitting every player before it dies.
			PlopExplosion ();
			StartCoroutine ( plop.TakeDamage ( plop, (float) plop.hP_current * 2, false, false, false, true, ElementType.Meta ) );
		}
	}

	/// <summary>
	/// Starts the spew.
	/// </summary>
	public override void StartSpew ()
	{
		// Animation-driven spew calls are ignored unless this ability is the one running.
		if ( !IsActive ) return;
		
		droplets.enableEmission = true;
	}

	/// <summary>
	/// Stops the spew.
	/// </summary>
	public override void StopSpew ()
	{
		if ( !IsActive ) return;
		
		droplets.enableEmission = false;
		
		// Stopping the spew also ends the ability, so this event must fire exactly once per use.
		SpewComplete ();
	}

	/// <summary>
	/// Spews the position.
	/// </summary>
	/// <param name="id">Identifier.</param>
	public virtual void SpewPosition ( int id )
	{
		if ( !IsActive ) return;
		
		StartCoroutine ( TransformPlop ( id ) );
	}
}
