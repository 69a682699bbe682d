/*
 * On a successful Chance roll, logs the activation, restores regenQuantity pips (default 1) to the
 * victim's shield, and calls UpdateTab on the victim.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeDamage_RegenShield_Haufen : Mod_OnTakeDamage
{
	public int regenQuantity;
	public GameObject regenParticle;
	public string effect_display_name;

	public Mod_OnTakeDamage_RegenShield_Haufen()
	{
		regenQuantity = 1;
		effect_display_name = string.Empty;
	}

	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical, ElementType type)
	{
		if(RollCheck(item, Chance))
		{
			print(victim + " activated " + this); 
			victim.Inventory.GetShield().RestorePip(regenQuantity);
			victim.UpdateTab();
		} 
	}
}
