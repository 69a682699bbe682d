/*
 * Binds the item and owner itself instead of calling base.Activate, then replaces one sprite slot
 * with a set sprite.
 */
using UnityEngine;

[System.Serializable()]
public class Mod_SetSprite : Mod {

	public int slotToSet;
	public Sprite setTo;
	
	public Mod_SetSprite(){}
	
	public override void  Activate (InventoryItem ite){
		_item = ite;
		_owner = _item._owner;
		// slotToSet must be a valid index into Sprites.
		_item.Sprites[slotToSet] = setTo;
	}
}
