/*
 * Adds Mod_damageInflicted to the item's Mod_Damage on each activation and records the item and
 * its owner.
 */
using UnityEngine;

[System.Serializable]
public class Mod_DamageInflicted : Mod {
	
	//Permanent modification.
	public float Mod_damageInflicted;
	
    public Mod_DamageInflicted(){
	}
	
	public override void Activate (InventoryItem ite){
		_item=ite;
		_owner=_item._owner;
        _item.Mod_Damage+=Mod_damageInflicted;
	}
}
