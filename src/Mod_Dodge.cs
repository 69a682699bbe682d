/*
 * Adds Mod_dodge straight to an armor's DodgeChance, or to Mod_Dodge on any other item type, each
 * time it is activated.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Dodge : Mod {
	
	//Permanent modification.
	public int Mod_dodge;
	
    public Mod_Dodge(){
	}

	public override void Activate(InventoryItem ite) {
		_item=ite;
		_owner=_item._owner;
		
		if(_item.Type == InventoryItem.ItemType.Armor) {
			Item_Armor a = (Item_Armor)_item;
			a.DodgeChance+=Mod_dodge;
		} else {
	        _item.Mod_Dodge+=Mod_dodge;
		}
	}
}
