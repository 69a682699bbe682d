/*
 * Adds Mod_hit to a weapon's own Accuracy, or to Mod_Accuracy on any other item type, each time
 * the mod is activated.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Hit : Mod {
	
	//Permanent modification.
	public int Mod_hit;
	IU_EFFECT_ModHit _effect;
	
    public Mod_Hit(){
	}

	public override void Activate(InventoryItem ite) {
		_item=ite;
		_owner=_item._owner;
		
		if(_item.Type == InventoryItem.ItemType.Weapon) {
			Item_Weapon w = (Item_Weapon)_item;
	        w.Accuracy+=Mod_hit;
		} else {
			_item.Mod_Accuracy += Mod_hit;
		}
	}
}
