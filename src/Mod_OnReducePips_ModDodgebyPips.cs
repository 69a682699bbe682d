/*
 * On a successful Chance roll, gives the target a persistent dodge modifier scaled by the shield's
 * current capacity, after removing any earlier one named Synaptic_Bridge.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnReducePips_ModDodgebyPips : Mod_OnReducePips
{ 

	public int dodgePercent;
	public string myDisplayName;
	public Mod_OnReducePips_ModDodgebyPips()
	{ 
	} 

	public override void Event_OnReducePips(InventoryItem item, Character target, float pips)
	{ 
	  	if(RollCheck(item, Chance))
	  	{
			// item must be an Item_Shield or this cast throws.
			float dodgeValue = ((Item_Shield)item).GetCurrentCapacity();
			// Like the crit version this value is divided by 100. Example: capacity 40,
			// dodgePercent 25 gives 10.
			dodgeValue *= dodgePercent / 100f;
			
			
			// Every existing Synaptic_Bridge dodge effect on the target is removed before the new
			// one is added, initialised and marked persistent.
			EFFECT_ModDodge[] dodgeEffects = target.gameObject.GetComponents<EFFECT_ModDodge>();
			foreach (EFFECT_ModDodge ui in dodgeEffects)
			if (ui != null && ui.internal_name == "Synaptic_Bridge")
				ui.RemoveEffect();
			
			EFFECT_ModDodge effect = target.gameObject.AddComponent<EFFECT_ModDodge>();
			effect.internal_name = "Synaptic_Bridge";
			effect.Init(target, target, dodgeValue, 1);
			effect.isPersistent = true;
			effect.display_name = myDisplayName;
		} 
	}
}
