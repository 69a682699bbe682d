/*
 * Changes the Time Unit cost of a character's actions for a number of turns. A negative amount is
 * shown as Haste (cheaper actions) and a positive amount as Slow (dearer actions). Init applies
 * the amount to the target's general cost modifier unless requiresWeaponAbility is set, and
 * RemoveEffect reverses it under the same condition. ContinueTurn and the late update both count
 * the duration down, and ignoreFirst can skip one tick.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;

[Serializable]
public class EFFECT_ModTuCosts : Effect {
	
	public bool requiresWeaponAbility;
	public bool ignoreFirst;	// for actions that occur during status phase - if poison comes and the poison effect is applied, 
								// the status phase would cause it to start ticking but remain uncountered
								// this ignores the status phase for this effect only once before marking it false
	
	public EFFECT_ModTuCosts ()
	{
	}
	
	override
	public void Start ()
	{
		if ( !isHidden )
		{
			// An amount of -2 gives Haste with "decreased by 2 Time Units". Any amount of zero or
			// more counts as Slow.
			if (amount < 0) 
			{
				isBuff = true;
				if ( display_name == string.Empty)
					display_name = "Haste";
				
				if ( display_description == string.Empty )
				{
					if (!requiresWeaponAbility)
						display_description = "Cost of actions decreased by " + Mathf.Abs(amount) + " Time Units. ";
					else
						display_description = "Cost of Weapon Abilities decreased by " + Mathf.Abs(amount) + " Time Units. ";
				}
			}
			else
			{	
				isDebuff = true;
				if ( display_name == string.Empty)
					display_name = "Slow";
				
				if ( display_description == string.Empty)
				{
					if (!requiresWeaponAbility)
						display_description = "Cost of actions increased by " + Mathf.Abs(amount) + " Time Units. ";
					else
						display_description = "Cost of Weapon Abilities increased by " + Mathf.Abs(amount) + " Time Units. ";
				}
			}
		}
	
		origDescription = display_description;
		base.Start();
	}
	
	override
	public void Init ( Character tar, Character cas, float amo, int dur ) {
		// The float amount is passed through parseInt so that the int overload stores a whole
		// number.
		Init ( tar, cas, UnityBuiltins.parseInt(amo), dur );
	}
	
	override
	public void Init ( Character tar, Character cas, int amo, int dur ) {
		duration = dur;
		amount = amo;
		target = tar;
		caster = cas;
		// When the effect needs a weapon ability, the target's general cost modifier is left
		// alone, and RemoveEffect skips it in the same way.
		if ( !requiresWeaponAbility )
			target.UpdateTuCostMod ( (int)amount );
	}
	
	override
	public float ContinueTurn () {
		// Each ContinueTurn call ticks the duration just like a late update.
		SM_EffectLateUpdate();
		return 0;
	}
	
	override
	public float EffectUpdate () {
		return 0;
	}
	
	override
	public void SM_EffectLateUpdate () {
		if (ignoreFirst)
		{
			ignoreFirst = false;
			return;
		}	
		
		if (isPersistent)
			return;
		
		duration --;
		
		if ( duration <= 0)
		{
			RemoveEffect();
		}
		else
		{
			RefreshDescription ();
		}
	}
	
	override
	public void RemoveEffect () {
		if (!removed)
		{
			removed = true;
			// The subtraction uses the same condition as Init, so a weapon-only effect never
			// changes the target's modifier.
			if ( !requiresWeaponAbility && target != null )
				target.UpdateTuCostMod ( -(int)amount );
			
			Destroy ( this );
		}
	}
	
}
