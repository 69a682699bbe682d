/*
 * Hooks target selection. When a non-mob is chosen as victim, a 1 to 99 roll against triggerChance
 * either plays the trap particle and trips reference, or reports the miss. The victim is returned
 * unchanged either way, and the effect is destroyed when combat ends.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Trigger_HoloTrap : Effect
{
	public int triggerChance;
	public Ability_HoloTrap reference;
	public Character _caster;
	
	public HoloTrapController trapParticleScript;
	
	public override void RemoveEffect () { Destroy (this); }
	
	public override Character TargetForAttack (Character victim)
	{
		if (victim && !victim.GetIsMob())
		{
			int r = UnityEngine.Random.Range (1, 100);
			if (r <= triggerChance)
			{
				if (trapParticleScript) trapParticleScript.Trigger();
				if (reference) reference.TripTheTrap (target);
				return victim;
			}
			else
				if (reference) reference.TrapNotTripped (triggerChance);
		}
		return victim;
	}
	
	public override void SM_CombatOver()
	{
		Destroy (this);
	}
}
