/*
 * Runs an enemy melee attack that, on a hit, deals direct damage, attaches a damage-over-time
 * effect named Lockjaw and stuns the target with a fixed TU penalty. Execute scales the hit into
 * the damage field, reduces it to the per-turn amount, then calls ApplyEffect, which reads that
 * field; shield damage comes after the effects. SetStats assigns nothing, so the name and
 * modifiers used here are whatever the base class holds.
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
public class MA_Melee03_Docbot : MobAbility_Combat
{
	
	/// <summary>
	/// Seconds waited after the animation starts before the hit is rolled.
	/// </summary>
	public float damageDelay = 0.5f;
	
	// DAMAGE HEALTH EFFECT
	private string DoT_myParticlePath = "Prefabs/EFX/Effects/Enemies/Docbot/FX_Docbot_Poison_Bubbles";
	private int DoT_duration =3;
	private float DoT_damageMod = 0.1f;
	private bool DoT_hitsShields = false;
	/// <summary>
	/// This effect can hit armor as well as health, still without crits.
	/// </summary>
	private bool DoT_hitsArmor = true;
	private bool DoT_hitsHealth = true;
	private bool DoT_canCrit = false;
	private int DoT_critChance = 0;
	/// <summary>
	/// Passed to the stun's Init as its TU penalty.
	/// </summary>
	private int DoT_tuPenalty = 150;
	private float damage;

	
	public override void SetStats()
	{
	}
	

	// ------------------------------------------------------------------------------------
	// EXECUTE ---> USE THIS ABILITY 
	// ------------------------------------------------------------------------------------
	public override IEnumerator Execute()
	{
		bool success = true;
		
		CreateMobAbilityMessage ( _caster.GetName() + " uses " + _abilityName + " on " + _target.GetName() , 1 );
		yield return new WaitForSeconds( 0.4f );
		
		PlayCastSound();
		DoAbilityAnimation();
		
		yield return new WaitForSeconds( damageDelay );
		
		if ( CombatManagerScript.HitCheck( mob, target, _hitMod) == success ) 
		{
			damage = Random.Range (dmgMin, dmgMax);
			damage = damage * _dmgMod; 
			damage = damage + (damage * _casterDmgMod ) ;
			
			
			InflictDamage( target, mob, damage, _critChance, false , false);
			
			// Example: a 20-point hit gives 2 per turn; any hit under 10 gives the minimum of 1.
			damage = damage * DoT_damageMod;
			if (! ( damage >= 1 ))
				damage = 1;
			
			ApplyEffect( target );
			ApplyShieldDamage( target );		
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating( target, "MISS");
		}
		
		
		yield return new WaitForSeconds( 0.2f );
		
		StartCoroutine( Complete (0.1f) );
	}
	
	
	private void ApplyEffect( Character target )
	{
		
		MA_EFFECT_DoT [] existing = target.gameObject.GetComponentsInChildren<MA_EFFECT_DoT>(true);
		MA_EFFECT_DoT temp = null;
		
		// Check for status Flag
		foreach ( MA_EFFECT_DoT item in existing  )
		{
			// Matches by display name, so only an earlier Lockjaw is replaced; other
			// damage-over-time effects on the target are left alone.
			if ( item.display_name == "Lockjaw" ) 
			{
				temp = item;
				break;
			}
		}
		
		if ( temp ) 
		{
			temp.RemoveEffect();
			temp = target.gameObject.AddComponent<MA_EFFECT_DoT>();
		}
		else
		{
			temp = target.gameObject.AddComponent<MA_EFFECT_DoT>();
		}
		
		
		
		temp.display_name = "Lockjaw";
		temp.display_description = "Lockjaw damages health every turn";
		
		temp.isDebuff = true;
		
		// Spawn Particle FX
		temp.SpawnParticle( ( GameObject ) Resources.Load( DoT_myParticlePath ) );
		
		// The stun is looked up on the target object only, not its children; an existing one has
		// RemoveEffect called and a new component takes its place.
		EFFECT_Stun temp2 = target.gameObject.GetComponent<EFFECT_Stun>();
		if ( temp2 != null ) 
		{
			temp2.RemoveEffect();		
			temp2 = target.gameObject.AddComponent<EFFECT_Stun>();				
		}
		else
		{
			temp2 = target.gameObject.AddComponent<EFFECT_Stun>();	
		}	
		
		temp.duration = DoT_duration;
		temp.damage = damage;
		temp.hitsShields = DoT_hitsShields;
		temp.hitsArmor = DoT_hitsArmor;
		temp.hitsHealth = DoT_hitsHealth;
		temp.canCrit = DoT_canCrit;
		temp.critChance = DoT_critChance;
		
		temp.Init( target, mob );
		
		// The stun is initialised last, after the damage-over-time effect.
		temp2.Init( target, mob, DoT_tuPenalty );
		
	}
	
	public virtual void DoMeleeSwipeEffect()
	{
	}
	
}
