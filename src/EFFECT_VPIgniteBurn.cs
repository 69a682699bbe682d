/*
 * Void-element burn that deals a fixed whole-number damage each turn through the ability's
 * InflictDamageOverTime. Each tick first decrements the duration. The effect removes itself early
 * if the target is dead, and otherwise after the tick that brings the duration to zero. The text
 * is rebuilt after each surviving tick so the remaining turns stay current.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_VPIgniteBurn : Effect{
	
	public float damage;
	public Ability reference;
	
	public EFFECT_VPIgniteBurn(){
		damage = -1;
	}
	
	public override void Start(){
		elementType = ElementType.Void;
		Refresh();
		base.Start();
	}
	
	void Refresh(){
		isDebuff = true;
		display_name = "Void Fire";
		display_description = "Burning for " + damage + " damage each turn. " + duration + " turn duration.";
	}
	
	public override void Init(Character tar, Character cas, float dam, int dur ){
		duration = dur;
		// Rounding once here keeps the text and every tick on the same value, for example 7.6
		// becomes 8.
		damage = Mathf.Round(dam);
		target = tar;
		caster = cas;
		_effectDelay = 1;
	}
	
	public override float EffectUpdate () {
        duration--;
        if(target && !target.GetIsAlive()){
        	RemoveEffect();
        	return 0;
        }
        target.SetDamageSource(display_name);
        // Without a reference no damage is dealt, but the duration still counts down.
        if(reference)
        	reference.InflictDamageOverTime(target, caster, damage, false, true, true, elementType);
        	
        if(duration <= 0){
			RemoveEffect();
			return 0;
		}
		Refresh();
        return _effectDelay;
    }
}
