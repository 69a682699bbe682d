/*
 * Base for dodge-triggered mods. Activating or loading attaches the OnEventMod named by
 * OnEventMod_ToAttach to the item's object and links it to this mod and the item.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnDodge : Mod
{
	public int Chance;
	public string OnEventMod_ToAttach;
	
	public Mod_OnDodge(){}	
	public override void Activate(InventoryItem ite)
	{		
		base.Activate(ite);
		OnEventMod newcomp = AddModComponent(_item.gameObject, OnEventMod_ToAttach);
			newcomp.Reference = this;
			newcomp.Item = _item;
	}
	public override void OnLoad(InventoryItem ite)
	{
		Activate(ite);
	}
	public override void Event_OnDodge(InventoryItem item, Character target)
	{

	}
}
