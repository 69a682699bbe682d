/*
 * Runs a plain enemy melee strike: after a message and the attack animation it rolls a hit and
 * deals one scaled damage amount plus shield damage, or shows MISS. FindLinks must run before
 * DoMeleeSwipeEffect so the child object named DaddyMelee is linked and hidden. The swipe flash is
 * driven apart from Execute and is skipped while the ability is inactive.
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
public class MA_Melee_Daddy : MobAbility_Combat
{

	public GameObject myMeleeEffect;

	public override void SetStats()
	{
		base._abilityName = "Hack";
		base._cooldown = 0;
		base._animString = "meleeAttack";
		base._tuCost = 75;
		this._dmgMod = 1.0f;
	}

	public override void FindLinks()
	{
		Component[] paths = null;
		paths = GetComponentsInChildren( typeof( Transform ) );

		// There is no break, so each matching child is hidden and the last one found is kept.
		foreach ( Transform myPath in paths ) 
		{
			if ( myPath.name == "DaddyMelee" )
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
			// Example: a roll of 10 with _dmgMod 1.0 and _casterDmgMod 0.5 gives 15.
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

	public override IEnumerator DoMeleeSwipeEffect()
	{
		if (!IsActive)
			yield break;
		
		// Shows the effect for 0.1 seconds, then hides it again.
		myMeleeEffect.SetActive( true );
		yield return new WaitForSeconds ( 0.1f );
		myMeleeEffect.SetActive( false );
	}

}
