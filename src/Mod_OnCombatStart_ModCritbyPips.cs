/*
 * At combat start, if RollCheck passes, converts the shield item's current capacity into a crit
 * modifier on the target. A percentage of that capacity becomes the amount of a persistent
 * EFFECT_ModCrit, and it replaces any earlier effect carrying the same internal name.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnCombatStart_ModCritbyPips : Mod_OnCombatStart
{	
	public int critPercent;
	public string myDisplayName;
	public Mod_OnCombatStart_ModCritbyPips()
	{
		
	}
	public override void Event_OnCombatStart(InventoryItem item, Character target)
	{
		if( RollCheck(item, Chance) )
		{		
				Item_Shield theShield = item as Item_Shield;
				float theShieldCapacity = theShield.GetCurrentCapacity();	
				theShieldCapacity *= critPercent;
				// For example, a capacity of 40 with critPercent 25 gives 40 × 25 / 100 = 10, kept
				// as a float.
				theShieldCapacity /= 100;
					
					//Clear Old Effect
					EFFECT_ModCrit[] effectcomps = target.gameObject.GetComponents<EFFECT_ModCrit>();
					foreach (EFFECT_ModCrit ui in effectcomps) 
					{
						if (ui)
						{
							// Only the effect tagged with this name is removed, so crit effects
							// from other sources stay on the target.
							if (ui.internal_name == "Explosive_Rigging")
							{
								ui.RemoveEffect();
							}			
						}
					}
					
				EFFECT_ModCrit newEffect = target.gameObject.AddComponent<EFFECT_ModCrit>();
					newEffect.internal_name ="Explosive_Rigging";
					newEffect.display_name = myDisplayName;
					newEffect.Init(target, target , theShieldCapacity, 1);
					newEffect.isPersistent = true;
		}
	}
}
