/*
 * Backlash exists in two forms. On another target it is a debuff: each tick deals damage, plays a
 * sound, and gives the caster voidGain void energy. On the caster itself (target equals caster) it
 * is a buff that sends part of each incoming attack on to the linked victim. The two forms are
 * joined through casterVersion. Removing one form also removes its casterVersion, and any copy
 * whose casterVersion is missing removes itself at its next update.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_Backlash : Effect
{
	public int voidGain;
	public int damage;
	public Character victim;
	public CombatManager cms;
	public Ability_Backlash reference;
	public float detonate = 0.0f;
	public EFFECT_Backlash casterVersion;
	public float redirectAmount;
	
	public virtual void Init( Character tar , Character cas , float dM , int dur , int vG )
	{
		duration = dur;
		target = tar;
		caster = cas;
		damage = (int)dM;
		voidGain = vG;
	}
	
	public override void Start()
	{
		elementType = ElementType.Void;
		Refresh();
		base.Start();
	}
	
	private void Refresh()
	{
		if ( caster != target )
		{
			if ( caster )
			{
				isDebuff = true;
				display_name = "Backlash";
				display_description = (("Psychically linked with " + caster.GetName()) + ". ");
				display_description = display_description + (("Suffering " + Mathf.Round(damage)) + " damage each turn. ");
				display_description = display_description + ((duration + " turn duration."));
			}
		}
		else
		{
			showAsBuff = true;
			display_name = "Backlash";
			if ( victim )
			{
				display_description = display_description + (("Psychically linked with " + victim.GetName()) + " and redirecting Overload damage.");
			}
		}
	}
	
	public override void TargetDied( Character t )
	{
		if ( t && t != caster && casterVersion )
		{
			// When the linked target dies, the caster's copy goes too.
			casterVersion.RemoveEffect();
		}
		RemoveEffect();
	}
	
	public virtual void Backlash()
	{
		if ( reference )
		{
			reference.Backlash(victim);
		}
	}
	
	public override float IncomingAttack( Character attacker , float amount , ElementType type )
	{
		if ( redirectAmount > 0 )
		{
			if ( caster == target )
			{
				if ( victim && victim.GetIsAlive() && reference )
				{
					victim.SetDamageSource(display_name);
					reference.InflictDamageOverTime(victim, caster, amount * redirectAmount, false, false, true, elementType);
				}
				// For example, amount 100 with redirectAmount 0.3 deals 30 to the victim and
				// returns -30 as this effect's adjustment.
				return -(amount * redirectAmount);
			}
			else
			{
				return 0.0f;
			}
		}
		else
		{
			return 0.0f;
		}
	}
	
	public override float EffectUpdate()
	{
		if ( !casterVersion )
		{
			RemoveEffect();
			return 0.0f;
		}
		if ( target == caster )
		{
			return 0.0f;
		}
		// The delay is reset to 0 so that each early return reports no delay.
		_effectDelay = 0.0f;
		if ( target )
		{
			if ( !target.GetIsAlive() )
			{
				RemoveEffect();
				return 0.0f;
			}
		}
		else
		{
			return 0.0f;
		}
		target.SetDamageSource(display_name);
		if ( reference )
		{
			reference.InflictDamageOverTime(target, caster, damage, false, true, true, elementType);
			reference.BacklashSound(target);
		}
		if ( caster && caster.GetIsAlive() )
		{
			caster.gameObject.SendMessage("SM_AddVoidEnergy", voidGain, SendMessageOptions.DontRequireReceiver);
		}
		_effectDelay = 2;
		// With duration 3, the effect ticks at three updates and is removed after the third.
		duration--;
		if ( duration <= 0 )
		{
			RemoveEffect();
			return _effectDelay;
		}
		Refresh();
		return _effectDelay;
	}
	
	public override void RemoveEffect()
	{
		if ( !removed )
		{
			// The flag is set before the linked copy is removed, so copies that point at each
			// other stop instead of recursing.
			removed = true;
			if ( casterVersion )
			{
				casterVersion.RemoveEffect();
			}
			Destroy(this);
		}
	}
	
	public EFFECT_Backlash()
	{
	}
}
