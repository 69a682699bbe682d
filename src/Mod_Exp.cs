/*
 * Adds Mod_exp to the item's Mod_Exp each time the mod is activated.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Exp : Mod {
	
	//Permanent modification.
	public float Mod_exp;
	
    public Mod_Exp(){
	}
	
	public override void Activate (InventoryItem ite){
		_item=ite;
		_owner=_item._owner;
        _item.Mod_Exp += Mod_exp;
	}
}
