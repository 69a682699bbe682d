/*
 * On a successful Chance roll, adds a new EFFECT_ForceEnergy_Regen with amount forceGain to the
 * item's owner, but only when that owner is a living combat clone.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeDamage_GainForceEnergy : Mod_OnTakeDamage
{ 
	public int forceGain;
	public Mod_OnTakeDamage_GainForceEnergy()
	{
		forceGain = 1;
	} 

	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical, ElementType type)
	{ 
		if(RollCheck(item, Chance))
		{ 
			 Character caster = item.GetOwner();	
			 if(caster != null && caster.isCombatClone && caster.GetIsAlive())
			 {
				 EFFECT_ForceEnergy_Regen newEffect = caster.gameObject.AddComponent<EFFECT_ForceEnergy_Regen>();
				 newEffect.amount = forceGain;
				 // amount has to be set before SM_Init runs, and EffectUpdate is then called
				 // straight away.
				 newEffect.SM_Init();
				 newEffect.EffectUpdate(); 
			 } 
		} 
	}
}
