/*
 * Base for crit-triggered mods. Activating or loading attaches the OnEventMod named by
 * OnEventMod_ToAttach to the item's object and links it back to this mod and the item.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnCrit : Mod
{
	public int Chance;
	public string OnEventMod_ToAttach;

	public Mod_OnCrit(){}
	
	public override void Activate(InventoryItem ite)
	{		
		base.Activate(ite);
		OnEventMod newcomp = AddModComponent(_item.gameObject, OnEventMod_ToAttach);
			newcomp.Reference = this;
			newcomp.Item = _item;
	}
	public override void OnLoad(InventoryItem ite)
	{
		// Loading goes through Activate, so a saved mod is wired up in the same way as a new one.
		Activate(ite);
	}
	public override void Event_OnCrit(InventoryItem item, Character target, float damage)
	{
	}

}
