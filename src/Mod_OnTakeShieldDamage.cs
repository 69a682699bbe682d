/*
 * Base for shield-damage mods. Activating or loading logs and attaches an OnEventMod component,
 * named by OnEventMod_ToAttach, to the item's GameObject, linked back to this mod and the item.
 * Event_OnTakeShieldDamage is left empty for subclasses.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeShieldDamage : Mod
{

	public int Chance;
	public string OnEventMod_ToAttach; 

	public Mod_OnTakeShieldDamage()
	{ 
	} 
	
	public override void Activate(InventoryItem ite)
	{
		base.Activate(ite);

		print(this + " Mod_OnTakeShieldDamage Activated(): " + _item + " - adding OnEventMod: " + OnEventMod_ToAttach);

		OnEventMod mod = AddModComponent(_item.gameObject, OnEventMod_ToAttach);
		mod.Reference = this;
		mod.Item = _item;
	} 

	public override void OnLoad(InventoryItem ite)
	{
		Activate(ite);
	}

	public override void Event_OnTakeShieldDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical)
	{   
	} 
  
}
