/*
 * On a successful Chance roll, restores health to the victim at once, based on the victim's
 * maximum health rather than on the damage taken.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeDamage_Heal_Zuse : Mod_OnTakeDamage
{
	public float healAmount;
	public float healPercent;
	public float healDuration;
	public GameObject healParticle;
	public string effect_display_name;

	public Mod_OnTakeDamage_Heal_Zuse()
	{
		healDuration = 1;
		effect_display_name = string.Empty;
	}

	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical, ElementType type)
	{
		if(RollCheck(item, Chance))
		{
		// healAmount is overwritten on every trigger. Example: max health 200, healPercent 0.05
		// and healDuration 1 restore 10.
		healAmount = victim.GetMaxHealth() * healPercent;
		int heal = 0;
		if(healDuration > 0)
			heal = (int)Mathf.Round((healAmount)/healDuration);
			else heal = (int)Mathf.Round(healAmount);
		if(heal > 1)
		victim.RestoreHealth(heal);
		} 
	}
}
