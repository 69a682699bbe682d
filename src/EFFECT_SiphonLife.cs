/*
 * Damage over time that only works while the target has no shield. Each such turn, the reference
 * ability deals Chemical damage and applies regen, and a living caster gains voidGain void energy.
 * Init fills the values, Refresh rewrites the text each turn, and a target's death is reported to
 * the ability with the damage before removal.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_SiphonLife : Effect
{
	public int voidGain;
	public int damage;
	public float caster_baseDmg;
	private float heal;
	public CombatManager cms;
	public Ability_SiphonLife reference;
	public float detonate = 0.0f;
	
	public virtual void Init( Character tar , Character cas , float dM , int dur , int vG , float h )
	{
		duration = dur;
		target = tar;
		caster = cas;
		// dM is truncated toward zero, so 7.9 becomes 7 damage per tick.
		damage = (int)dM;
		heal = h;
		voidGain = vG;
	}
	
	public override void Start()
	{
		var _this_3 = this;
		_this_3.Refresh();
		base.Start();
	}
	
	private void Refresh()
	{
		isDebuff = true;
		display_name = "Siphon Life";
		display_description = (("Suffering " + Mathf.Round(damage)) + " damage each turn if shields are down.");
		display_description = display_description + (("\n" + duration) + " turn duration.");
	}
	
	public override void TargetDied( Character t )
	{
		if ( reference )
		{
			reference.VictimDied(t, damage);
		}
		RemoveEffect();
	}
	
	public override float EffectUpdate()
	{
		var _this_4 = this;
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
		// A shielded turn still uses up a turn of duration, but it deals nothing and returns no
		// delay.
		if ( !target.GetIsShielded() )
		{
			if ( reference )
			{
				PlaySound("event:/abilities/void_psyker/siphon_life_dot", target);
				reference.InflictDamageOverTime(target, caster, damage, false, false, true, ElementType.Chemical);
				reference.ApplyRegen();
			}
			if ( caster && caster.GetIsAlive() )
			{
				caster.gameObject.SendMessage("SM_AddVoidEnergy", voidGain, SendMessageOptions.DontRequireReceiver);
			}
			_effectDelay = 0.5f;
		}
		duration--;
		if ( duration <= 0 )
		{
			RemoveEffect();
			return _effectDelay;
		}
		_this_4.Refresh();
		return _effectDelay;
	}
	
	public EFFECT_SiphonLife()
	{
	}
}
