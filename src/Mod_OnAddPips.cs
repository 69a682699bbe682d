/*
 * Base for mods that react when pips are added. Activation attaches the event component named by
 * OnEventMod_ToAttach and points it at this mod and its item. The handler does nothing until a
 * subclass overrides it.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnAddPips : Mod {
	
	public int Chance;
	public string OnEventMod_ToAttach;
	
	
    public Mod_OnAddPips(){
	}
	
	public override void Activate (InventoryItem ite) {
		base.Activate (ite);
		OnEventMod oem = AddModComponent (_item.gameObject, OnEventMod_ToAttach);
		oem.Reference = this;
		oem.Item = _item;
	}
	
	public override void OnLoad (InventoryItem ite) {
		Activate(ite);
	}
		
	 public override void Event_OnAddPips (InventoryItem item, Character target, float pips) {
		 
	 }
}
