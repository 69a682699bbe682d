/*
 * Lets a mob use a player Ability by wrapping it. Availability, cooldown, tooltip and execution
 * are all handed to UPA_playerAbility, which SM_Init sets up at UPA_abilityLevel.
 */
using System;
using Boo.Lang;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;

[Serializable]
public class MA_UsePlayerAbility : MobAbility_Combat
{
	public string UPA_displayName;
	public Ability UPA_playerAbility;
	public int UPA_abilityLevel;
	public bool UPA_doMessage;
	public int UPA_MinTargetCount;
	
	public MA_UsePlayerAbility()
	{
		UPA_displayName = string.Empty;
		UPA_abilityLevel = 3;
		UPA_doMessage = true;
		UPA_MinTargetCount = 1;
	}
	
	public override void SM_Init()
	{
		base.SM_Init();
		
		// Points are set before Init so that the ability initialises at the configured level.
		UPA_playerAbility.SetPointsInvested( UPA_abilityLevel );
		UPA_playerAbility.Init();
		
	}
	
	public override bool CheckAvailability()
	{
		var available = true;
		
		if ( ! UPA_playerAbility.IsCooled() ) 
			available = false;
		
		// The mob count check runs only for a minimum above 1. When it fails, it returns false at
		// once, skipping the cooldown result.
		if ( UPA_MinTargetCount > 1 ) {
			var mobs = CombatManager.GetInstance().GetMobArray();
			if ( mobs.Length < UPA_MinTargetCount ) {
				Debug.Log( UPA_displayName + " is unavailable - target count " + mobs.Length + " < " + UPA_MinTargetCount );
				return false;	
			}
		}
		
		return available;
	}
	
	public override void UpdateCooldown()
	{
		// Each call lowers the remaining cooldown by exactly one.
		UPA_playerAbility.SetCooldownRemaining( UPA_playerAbility.CooldownRemaining() - 1 );
	}
	
	public override int GenerateAbilityTooltip ( Character c, Character tar, GameObject tooltipObject )
	{	
		return UPA_playerAbility.GetTooltip( c, tar, CombatTargeting.GetInstance().tooltipMenu ); 
	}
	
	public override IEnumerator Execute()
	{
		if ( UPA_doMessage ) {
			// Abilities that target opponents name the target in the message; others name only the
			// caster and the ability.
			if ( UPA_playerAbility.TargetsOpponents )
				CreateMobAbilityMessage( _caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1 );
			else
				CreateMobAbilityMessage( _caster.GetName() + " uses " + _abilityName, 1 );
			yield return new WaitForSeconds(0.4f);
		}
		
		UPA_playerAbility.Execute( _caster, _target );
	}
}
