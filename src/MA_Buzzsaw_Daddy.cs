using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// An example mob ability that any mob could have
public class MA_Buzzsaw_Daddy : MobAbility_Combat
{
	// Effect is separate so the UI doesn't show during enemy turns
	public GameObject		myMeleeEffect;
	
	/// <summary>
	/// The bleed ticks for a tenth of the hit; a hit of 40 bleeds 4 per turn.
	/// </summary>
	private float			bleed_dmgMod						= 0.1f;

	/// <summary>
	/// Set my ability's stats
	/// </summary>
	public override void SetStats ()
	{
		_abilityName	= "Buzzsaw";
		_cooldown		= 2;
		_animString		= "meleeAttack";
		_tuCost			= 150;
		_dmgMod			= 1.5f;
		
		// Sets how many turns the bleed lasts.
		_duration		= 3;
	}

	public override void FindLinks ()
	{
		Component[] allTrans	= null;
		
		allTrans = GetComponentsInChildren( typeof( Transform ) );	
		
		foreach ( Transform child in allTrans )
		{
			// Takes the first child named DaddyMelee and hides it until the swipe.
			if ( child.name == "DaddyMelee" )
			{
				myMeleeEffect = child.gameObject;
				
				// Set melee smash effect inactive
				myMeleeEffect.SetActive ( false );
				
				break;
			}
		}
	}

	/// <summary>
	/// Execute thisAbility.
	/// </summary>
	public override IEnumerator Execute ()
	{
		bool hit = true;
		
		CreateMobAbilityMessage ( _caster.GetName() + " uses " + _abilityName + " on " + _target.GetName (), 1 );
		yield return new WaitForSeconds (0.4f);
		
		DoAbilityAnimation ();
		yield return new WaitForSeconds (0.5f);
		
		// Check for miss
		if ( CombatManagerScript.HitCheck ( mob, target, _hitMod) == hit )
		{
			float damage = Random.Range ( dmgMin, dmgMax );

			damage = damage * _dmgMod;
			// Adds the caster bonus on top; a 0.2 modifier turns 30 into 36.
			damage = damage + ( damage * _casterDmgMod );
			
			// Don't process target's resistance/vulnerability because this is just the first hit
			InflictDamage ( target, mob, damage, _critChance, false, false );
			
			// Add * DMG Rend
			ApplyEffect ( target, (int) damage );
			
			ApplyShieldDamage ( target );
		}
		
		// Missed
		else CombatManagerScript.CreatePopUpMessageFloating ( target, "MISS" );
		
		StartCoroutine ( Complete ( 0.1f ) );
	}

	private void ApplyEffect ( Character target, int amount )
	{
		// Add Rend Bleed Effect
		EFFECT_Bleed effRend = target.gameObject.GetComponent <EFFECT_Bleed> ();

		// Create and apply new ability
		effRend = target.gameObject.AddComponent <EFFECT_Bleed> ();
		
		effRend.target = target;
		effRend.duration = _duration;
		// The bleed reads the amount after it was cast to int, so the fraction is lost before the
		// 0.1 scale.
		effRend.damage = amount * bleed_dmgMod;
		effRend.isDebuff = true;
		effRend.display_name = "Buzzsaw Bleed";
		effRend.display_description = "You should really put a BioAid on that...";
	}

	/// <summary>
	/// Do the Melee Attack Effect
	/// </summary>
	public override IEnumerator DoMeleeSwipeEffect ()
	{
		if ( !IsActive ) yield break;
		
		if ( myMeleeEffect != null )
		{
			// Shows the swipe for 0.1 seconds, only while this ability is active.
			myMeleeEffect.SetActive ( true );
			
			yield return new WaitForSeconds ( 0.1f );
			
			myMeleeEffect.SetActive ( false );
		}
	}
}
