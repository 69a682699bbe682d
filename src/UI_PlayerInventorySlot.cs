/*
 * Inventory slot that holds a reference to one item; its select and deselect hooks are empty.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using Corale.Colore.Razer.Keyboard.Effects;

[Serializable]
public class UI_PlayerInventorySlot : MonoBehaviour {
	public int SlotNumber;
	public UIView_PlayerInventory ParentUI;
	
	// Item associated with this icon
	private InventoryItem _item;
	
	public virtual void SetItem(InventoryItem item) {
		// A null item clears the slot, so SetItem(null) acts the same as ClearItem().
		if (item != null) _item = item;
		else ClearItem();
	}
	public virtual InventoryItem GetItem() { return _item; }
	public virtual void ClearItem() { _item = null; }
	
	public virtual void Select() {}
	public virtual void Deselect() {}
}
