/*
 * Adds Mod_damageTaken to the item's Mod_DamageResist on each activation and records the item and
 * its owner.
 */
using UnityEngine;

[System.Serializable]
public class Mod_DamageTaken : Mod {
		
	//Permanent modification.
	public float Mod_damageTaken;
						
    public Mod_DamageTaken(){
	}

	public override void Activate (InventoryItem ite){
		_item=ite;
		_owner=_item._owner;
        _item.Mod_DamageResist += Mod_damageTaken;
	}
}
