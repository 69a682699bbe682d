/*
 * Runs a weaker but crit-heavy enemy melee strike: it deals half the rolled damage, scaled by the
 * caster, with a raised crit chance, plus shield damage, or shows MISS. SetStats fixes the crit
 * chance from bonusCrit, and FindLinks links and hides the child named MeleeSwipe that
 * DoMeleeSwipeEffect flashes.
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
public class MA_Melee_Docbot : MobAbility_Combat
{
	
	/// <summary>
	/// Read only in SetStats, where it is truncated to an int (50.9 gives 50); changing it later
	/// has no effect until SetStats runs again.
	/// </summary>
	public  float bonusCrit = 50;
	public GameObject myMeleeEffect;

	public override void SetStats()
	{
		base._abilityName = "Surgical Strike";
		base._cooldown = 2;
		base._animString = "specialB";
		base._tuCost = 75;
		this._dmgMod = 0.5f;
		base._critChance = (int)bonusCrit;

	}

	public override void FindLinks()
	{
		Component[] paths = null;
		paths = GetComponentsInChildren( typeof( Transform ) );
		
		foreach ( Transform myPath in paths ) 
		{
			// Without a break, each match is hidden and the last one found is kept.
			if ( myPath.name == "MeleeSwipe" )
			{
				myMeleeEffect = myPath.gameObject;
				myMeleeEffect.SetActive( false );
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
		
		yield return new WaitForSeconds( 0.5f );
		
		if ( CombatManagerScript.HitCheck( mob, target, _hitMod) == success ) 
		{
			float damage = Random.Range (dmgMin, dmgMax);
			// Example: a roll of 14 halves to 7, then _casterDmgMod 0.2 gives 8.4, which
			// InflictDamage may crit using the chance set in SetStats.
			damage = damage *  _dmgMod; 
			damage = damage  + (damage * _casterDmgMod ) ;	
					
			InflictDamage( target, mob, damage,  _critChance , false , false);
			ApplyShieldDamage( target );		
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating( target, "MISS");
		}


		StartCoroutine( Complete (0.1f) );
	}
	
	
	public override IEnumerator DoMeleeSwipeEffect()
	{
		if (!IsActive)
			yield break;
		
		// Shows the swipe for 0.1 seconds, then hides it again.
		myMeleeEffect.SetActive( true );
		yield return new WaitForSeconds ( 0.1f );
		myMeleeEffect.SetActive( false );
		

	}
}
