/*
 * Base for abilities tied to an inventory item, offering mission, combat and death-blow hooks for
 * subclasses to override.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Ability_Accessory : Ability
{
	public int useCountMission;
	public int useLeftMission;
	public int useCountLife;
	public InventoryItem item;

	public Ability_Accessory()
	{
		useCountMission = -1;
		useLeftMission = -1;
		useCountLife = -1;
	}

	virtual public void ItemEvent_OnMissionStart(Character t)
	{
		// The item is looked up on the same GameObject at mission start, only while no item is
		// assigned.
		if (!item)
			item = this.gameObject.GetComponent<InventoryItem>();
	}
	
	virtual public void ItemEvent_OnCombatStart(Character t)
	{
	}

	virtual public void ItemEvent_DeathBlow(Character victim, Character attacker)
	{
	}
}
