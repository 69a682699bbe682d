/*
 * Adds Mod_initiative to the item's Mod_Initiative on each activation and records the item and its
 * owner.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Initiative : Mod {
	
	//Permanent modification.
	public float Mod_initiative;
						
    public Mod_Initiative(){
		
	}

	public override void Activate (InventoryItem ite){
		_item=ite;
		_owner=_item._owner;
        _item.Mod_Initiative += Mod_initiative;
    }
}
