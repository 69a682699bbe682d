/*
 * Damage-over-time effect. Start sets the shown amount, the debuff flag, the name and the tooltip.
 * Each turn, EffectUpdate deals the stored damage, through the linked ability when one is set,
 * counts down a non-persistent duration, and removes the effect at zero or when the target dies.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Bleed : Effect
{
	public float damage;
	public Ability reference;
	
	public override void Start()
	{
		bool s = true;
		amount = damage;
		isDebuff = true;
		if(showAsDebuff == s) isDebuff = false;
		// A name set beforehand is kept; only an empty name falls back to the default.
		if(display_name == String.Empty) display_name = "Bleed";
		if(target)
		{
			effectType = EffectType.Bleed;
			
			// Two player classes and one named non-player target show the effect as a leak instead
			// of a bleed.
			if(target as PlayerCharacter)
			{
				if(((target as PlayerCharacter)).Class.InternalName == CharacterClass.ClassName.Prototype || ((target as PlayerCharacter)).Class.InternalName == CharacterClass.ClassName.Riggo)
					display_name = "Leak";
			}
			else if(target.GetName() == "Bolty")
				display_name = "Leak";
		}
		
		display_description = "Suffering " + Mathf.Round(damage) + " " + elementType.ToString() + " damage each turn";
		if(!isPersistent) display_description += " for " + duration + " turns. ";
		else display_description += ".";
		
		base.Start();
	}
	
	
	public override float EffectUpdate()
	{	
		if(!target) return 0;
		if(!target.GetIsAlive())
		{
			RemoveEffect();
			return 0;
		}
		
		// Damage is floored at 1 per tick, so a 0.4 bleed still deals 1.
		if(damage <= 1) damage = 1;
		if(reference) reference.InflictDamageOverTime(target, caster, damage, false, false, true, elementType);
		else target.TakeDamage(caster, damage, false, false, false, elementType);
		if(!isPersistent) duration--;
		display_description = "Suffering " + Mathf.Round(damage) + " " + elementType.ToString() + " damage each turn";
		if(!isPersistent) display_description += " for " + duration + " turns. ";
		else display_description += ".";
		// The tooltip is rebuilt before this check, so on the last tick it reads 0 turns just
		// before removal.
		if(duration <= 0 && !isPersistent) RemoveEffect();
		
		return 1f;
	}
	
	public override void RemoveEffect() { Destroy(this); }

}
