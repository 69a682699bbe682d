/*
 * Base for damage-taken mods. Activating or loading attaches an OnEventMod component, named by
 * OnEventMod_ToAttach, to the item's GameObject and links it back to this mod and the item.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeDamage : Mod
{

	public int Chance;
	public string OnEventMod_ToAttach; 

	public Mod_OnTakeDamage()
	{ 
	} 
	
	public override void Activate(InventoryItem ite)
	{
		base.Activate(ite);

		OnEventMod mod = AddModComponent(_item.gameObject, OnEventMod_ToAttach);
		mod.Reference = this;
		mod.Item = _item;
	} 

	public override void OnLoad(InventoryItem ite)
	{
		Activate(ite);
	}

	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical, ElementType type)
	{   
	} 
  
}
