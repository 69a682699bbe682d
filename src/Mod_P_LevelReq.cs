/*
 * Shifts an item's required level by a signed Amount when the mod activates, and logs the old and
 * new values first.
 */
using UnityEngine;

[System.Serializable()]
public class Mod_P_LevelReq : Mod {

	public int Amount;
	
	public Mod_P_LevelReq(){}
	
	public override void Activate(InventoryItem ite){
		base.Activate(ite);
		print((((((("Perm mod Activated(): " + _item) + " level requirement changed from: ") + _item.RequiredLevel) + " to ") + (_item.RequiredLevel + Amount))));
		_item.RequiredLevel += Amount;
		// Floor of 1: level 3 with Amount -5 gives -2, which is stored as 1.
		if (_item.RequiredLevel < 1) {
			_item.RequiredLevel = 1;
		}
	}
}
