/*
 * On critical damage, calls reference.Crit() while abilityLevel is positive. Removal does nothing,
 * so the effect stays on.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Showdown : Effect
{
	public Ability_Showdown reference;
	public int abilityLevel;
	
	public override void SM_CriticalDamage (Character t)
	{
		if (abilityLevel <= 0) return;
		if (reference) reference.Crit ();
	}
	
	public override void RemoveEffect () {}
}
