/*
 * Runs an enemy melee attack as a coroutine: it announces the ability, plays the attack animation,
 * rolls a hit, and on a hit deals direct damage, applies shield damage and attaches a
 * damage-over-time effect named Foul Serum to the target. The damage field carries the scaled hit
 * from Execute into ApplyEffect, so it must already be cut to the per-turn amount when ApplyEffect
 * runs. Execute ends by starting Complete after a short pause.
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
public class MA_Melee02_Docbot : MobAbility_Combat
{
	
	public GameObject myMeleeEffect;
	
	// DAMAGE HEALTH EFFECT
	private string DoT_myParticlePath = "Prefabs/EFX/Effects/Enemies/Docbot/FX_Docbot_Poison_Bubbles";
	/// <summary>
	/// Copied into the new effect's duration; with the flags below, the effect hits health only and
	/// cannot crit.
	/// </summary>
	private int DoT_duration =3;
	private float DoT_damageMod = 0.1f;
	private bool DoT_hitsShields = false;
	private bool DoT_hitsArmor = false;
	private bool DoT_hitsHealth = true;
	private bool DoT_canCrit = false;
	private int DoT_critChance = 0;
	private float damage;
	
	public override void SetStats()
	{
		base._abilityName = "Foul Syringe";
		base._cooldown = 2;
		base._animString = "meleeAttack";
		base._tuCost = 75;
		this._dmgMod = 1.0f;
	}
	
	public override void FindLinks()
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
		
		DoAbilityAnimation();

		yield return new WaitForSeconds( 0.3f );
		
		if ( CombatManagerScript.HitCheck( mob, target, _hitMod) == success ) 
		{
			
			CreateMobAbilityMessage ( _target.GetName() + " has been poisoned! " , 1 );
			
			// Example: a roll of 14 with _dmgMod 1.0 and _casterDmgMod 0.2 gives 14 + 2.8 = 16.8
			// direct damage.
			damage = Random.Range (dmgMin, dmgMax);
			damage = damage * _dmgMod; 
			damage = damage + (damage * _casterDmgMod ) ;
			
			InflictDamage( target, mob, damage, _critChance, false , false);
			ApplyShieldDamage( target );		
			
			// The per-turn amount is a tenth of the hit: 16.8 becomes 1.68, while a 5-point hit
			// gives 0.5 and is raised to 1; the negated test also turns NaN into 1.
			damage = damage * DoT_damageMod;
			if (! ( damage >= 1 ))
				damage = 1;
			
			ApplyEffect( target );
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
		
		// Searches the target and its children, inactive ones included, for an effect already
		// named Foul Serum; a match has RemoveEffect called and a new component is added, so a
		// repeat hit starts from this hit's values.
		MA_EFFECT_DoT [] existing = target.gameObject.GetComponentsInChildren<MA_EFFECT_DoT>(true);
		MA_EFFECT_DoT temp = null;
		
		// Check for status Flag
		foreach ( MA_EFFECT_DoT item in existing  )
		{
			if ( item.display_name == "Foul Serum" ) 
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
		
		
		
		temp.display_name = "Foul Serum";
		temp.display_description = "Foul Serum damages your health every turn";
		
		temp.isDebuff = true;
		
		// Spawn Particle FX
		temp.SpawnParticle( ( GameObject ) Resources.Load( DoT_myParticlePath ) );
		
	
		
		
		temp.duration = DoT_duration;
		temp.damage = damage;
		temp.hitsShields = DoT_hitsShields;
		temp.hitsArmor = DoT_hitsArmor;
		temp.hitsHealth = DoT_hitsHealth;
		temp.canCrit = DoT_canCrit;
		temp.critChance = DoT_critChance;
		
		// Init runs only after every field is set, so the effect starts with this hit's damage and
		// duration.
		temp.Init( target, mob );
		
	}
	
	
	public virtual void DoMeleeSwipeEffect()
	{
	}
	
}
