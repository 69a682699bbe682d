/*
 * Deals bleed damage over time. Init sets the duration, the damage and the Bleed type. Each
 * EffectUpdate decrements the duration, deals damage through the target's TakeDamage coroutine,
 * and destroys the effect once the count reaches zero. With duration 3 there are three ticks; the
 * third returns 0 instead of the 0.5 second delay.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_SoldierGrenadeBleed : Effect{
	
	public float damage;
	
	public EFFECT_SoldierGrenadeBleed(){
		damage = -1;
	}
	
	public override void Start(){
		isDebuff = true;
		display_name = "Bleed";
		display_description = "Bleeding for " + Mathf.Round(damage) + " damage every turn for "+ duration + " turns. ";
		base.Start();
	}
	
	public override void Init(Character tar, Character cas, float dam, int dur ){
		duration = dur;
		damage = dam;
		target = tar;
		caster = cas;
		effectType = EffectType.Bleed;
		_effectDelay = 0.5f;
	}
	
	public override float EffectUpdate () {
		duration--;
		// The damage source is set before the hit so the damage is credited to "Bleed".
		target.SetDamageSource(display_name);
		StartCoroutine(target.TakeDamage(caster, damage, false, false, true, true, elementType));

		if (duration <= 0) {
			Destroy(this);
			return 0;
		}
		return _effectDelay;
    }
}
