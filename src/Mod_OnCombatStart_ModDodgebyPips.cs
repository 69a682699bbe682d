/*
 * At combat start, if RollCheck passes, multiplies the shield item's current capacity by
 * dodgePercent and applies the result as a persistent EFFECT_ModDodge on the target. Before adding
 * it, any earlier dodge effect tagged with the same internal name is removed.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnCombatStart_ModDodgebyPips : Mod_OnCombatStart
{	
	public int dodgePercent;
	public string myDisplayName;
	public Mod_OnCombatStart_ModDodgebyPips()
	{
		
	}
	public override void Event_OnCombatStart(InventoryItem item, Character target)
	{
		if( RollCheck(item, Chance) )
		{		
				Item_Shield theShield = item as Item_Shield;
				float theShieldCapacity = theShield.GetCurrentCapacity();	
				// For example, a capacity of 40 with dodgePercent 25 passes an amount of 1000 to
				// Init.
				theShieldCapacity *= dodgePercent;
					//Clear Old Effect
					EFFECT_ModDodge[] effectcomps = target.gameObject.GetComponents<EFFECT_ModDodge>();
					foreach (EFFECT_ModDodge ui in effectcomps) 
					{
						if (ui)
						{
							if (ui.internal_name == "Synaptic_Bridge")
							{
								ui.RemoveEffect();
							}			
						}
					}
					
				EFFECT_ModDodge newEffect = target.gameObject.AddComponent<EFFECT_ModDodge>();
					newEffect.internal_name = "Synaptic_Bridge";
					newEffect.Init(target, target , theShieldCapacity, 1);
					newEffect.isPersistent = true;
					newEffect.display_name = myDisplayName;
		}
	}
}
