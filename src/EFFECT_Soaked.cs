/*
 * Soaked debuff that waits for a shock. When one is applied, it can push the target's time units
 * by soakDaze and deal soakDmg as Energy damage through the falling rain ability, and it removes
 * itself after the damage.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Soaked : Effect
{
	public Ability_FallingRain reference;
	
	public float soakDmg;
	public int soakDaze;
	
	
	public override void Start()
	{
		// Damage is rounded once at Start, so the tooltip and the hit use the same whole value.
		soakDmg = Mathf.Round(soakDmg);
		RefreshDisplay();
		base.Start();
	}
	
	private void RefreshDisplay()
	{
		isDebuff = true;
		// The checks continue after removal is requested; the removed flag keeps Destroy to one
		// call.
		if(!caster) RemoveEffect();
		if(!target) RemoveEffect();
		if(caster && !caster.GetIsAlive()) RemoveEffect();
		if(target && !target.GetIsAlive()) RemoveEffect();
		
		display_name = "Soaked";
		display_description = "Absolutely drenched! ";
		if(soakDmg > 0)
		{
			display_description += "Suffers " + soakDmg + " damage ";
			if(soakDaze != 0) display_description += "and Dazed ";
			display_description += "if hit with a Shock effect.";
		}
	}
	
	public virtual void SM_ShockApplied(Character c)
	{
		if(reference && target && c)
		{
			// A daze with no damage leaves the effect in place.
			if(soakDaze > 0) reference.TuPushFast(target, soakDaze);
			if(soakDmg > 0)
			{
				target.SetDamageSource("Hydroshock");
				reference.InflictDamageOverTime(target, c, soakDmg, false, false, true, ElementType.Energy);
				RemoveEffect();
			}
		}
	}
	
	public override void RemoveEffect()
	{
		if(removed) return;
		removed = true;
		Destroy(this);
	}
	
	public override float EffectUpdate()
	{	
		RefreshDisplay();
		return 0;
	}

}
