/*
 * On a successful Chance roll, gives the target a persistent crit modifier scaled by the shield's
 * current capacity, after removing any earlier one named Explosive_Rigging.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnReducePips_ModCritbyPips : Mod_OnReducePips
{ 

	public int critPercent;	
	public string myDisplayName;
	public Mod_OnReducePips_ModCritbyPips()
	{ 
	}
 
	public override void Event_OnReducePips(InventoryItem item, Character target, float pips)
	{		
		if(RollCheck(item, Chance))
	  	{
			// item must be an Item_Shield or this cast throws. Example: capacity 30 and
			// critPercent 50 give 15.
			float critValue = ((Item_Shield)item).GetCurrentCapacity();
			critValue *= critPercent;
			critValue /= 100;
			
			EFFECT_ModCrit[] critEffects = target.gameObject.GetComponents<EFFECT_ModCrit>();
			foreach (EFFECT_ModCrit ui in critEffects)
			if (ui != null && ui.internal_name == "Explosive_Rigging")
				ui.RemoveEffect();				

			EFFECT_ModCrit effect = target.gameObject.AddComponent<EFFECT_ModCrit>();
			effect.internal_name = "Explosive_Rigging"; 
			effect.display_name = myDisplayName;
			effect.Init(target, target, critValue, 1);
			effect.isPersistent = true;
		} 
	}
}
