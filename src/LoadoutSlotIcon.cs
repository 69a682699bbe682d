/*
 * Shows and manages one equipment slot of a character's loadout. SetSlot binds the slot to a
 * CharacterInventory and an item type, and Refresh reads the matching equipped item into ItemUI.
 * SetItem, reached from a drop or from a menu, moves an item out of the shared player inventory
 * into the character's equipment and returns any displaced item to the place the new one came
 * from.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[System.Serializable]
public class LoadoutSlotIcon : MonoBehaviour
{
	public UIItem ItemUI;
	public Image HighlightImage;
	
	// Runtime Values
	private CharacterInventory _inventory = null;
	private InventoryItem.ItemType _slotType;
	
	public virtual void Highlight()
	{
		// The marker only appears for a bound inventory whose owner exists and is not an NPC.
		if (_inventory && _inventory._owner && !_inventory._owner.isNpc)
			HighlightImage.gameObject.SetActive(true);
	}
	public virtual void Unhighlight()
	{
		if (HighlightImage)
			HighlightImage.gameObject.SetActive(false);
	}
	
	public virtual void SetSlot(CharacterInventory inventory, InventoryItem.ItemType slotType)
	{
		_inventory = inventory;
		_slotType = slotType;
		// Refresh runs before Unhighlight so a rebound slot shows its new item with no leftover
		// marker.
		Refresh();
		Unhighlight();
	}
	public virtual void SetItem(InventoryItem item)
	{
		if (_inventory != null)
		{
			if (_inventory._owner)
			{
				if (_inventory._owner.isNpc == true)
					return;
				
				// Crated items skip the class and availability checks but must still match the
				// slot type below.
				if (item.GetIsCrated() == false)
				{
					PlayerCharacter player = _inventory._owner as PlayerCharacter;
					if (player)
					{
						if (player.Class && !player.Class.CanEquip(item))
						{
							ErrorPanel.ShowError(player.GetName() + "\ncannot equip this item");
							return;
						}
						
						if (!player.GetAvailable())
							return;
					}
				}
			}
			if (item.Type == _slotType)
			{
				PlayerInventory pInv = Game.GetPlayerInfo().Inventory;
				int restoreSlot;
				// The item's current slot is remembered before removal so it, or the item it
				// displaces, can go back to the same place; items tagged HACK_UTILITY are looked
				// up among deck slots instead.
				if (item.HasTag("HACK_UTILITY"))
					restoreSlot = pInv.GetDeckSlotContaining(item);
				else
					restoreSlot = pInv.GetSlotContaining(item);
				
				pInv.RemoveItem(item);
				
				InventoryItem removedItem = _inventory.Equip(item, false, false);
				// Getting the same item back from Equip means it did not go in. If the player's
				// level is below RequiredLevel, it returns to its old slot; otherwise Equip is
				// called again with its last argument true.
				if (removedItem == item)
				{
					PlayerCharacter player = _inventory._owner as PlayerCharacter;
					if (item.RequiredLevel > player.GetLevel())
						pInv.InsertItem(item, restoreSlot);
					else
						_inventory.Equip(item, false, true);
				}
				else
				{
				    if (removedItem != null)
				    {
						// The displaced item takes the slot the new item left, so dropping a sword
						// onto a slot holding an axe swaps the two.
						if (restoreSlot != null)
						    pInv.InsertItem(removedItem, restoreSlot);
						else
							pInv.AddItem(removedItem);
					}
					
					if (ItemUI)
					{
						ItemUI.ResetStatCompare();
						ItemUI.MakeTooltip();
					}
					
					Refresh();
				}
			}
		}
	}
	public virtual InventoryItem GetItem()
	{
		InventoryItem item = null;
		if (_inventory != null)
		{
			// Only the four equipment types have getters; any other slot type yields null, and
			// Refresh then shows an empty slot.
			switch (_slotType)
			{
				case InventoryItem.ItemType.Weapon:
					item = _inventory.GetWeapon();
					break;
				case InventoryItem.ItemType.Armor:
					item = _inventory.GetArmor();
					break;
				case InventoryItem.ItemType.Shield:
					item = _inventory.GetShield();
					break;
				case InventoryItem.ItemType.Accessory:
					item = _inventory.GetAccessory();
					break;
			}
		}
		
		return item;
	}
	
	public virtual void Refresh()
	{
		ItemUI.SetItem(GetItem());
	}
	public virtual void Clear()
	{
		ItemUI.Clear();
		_inventory = null;
	}
	
	public virtual void AcceptDroppedItem(BaseEventData data)
	{
		if (data is PointerEventData)
		{
			PointerEventData pData = data as PointerEventData;
			InventoryItem item = GetHoverItem(pData);
			if (item != null)
			{
				if (item.GetIsCrated() == true)
					return;
				
				SetItem(item);
				// The backpack the item was dragged from is redrawn, as a drop between its slots does.
				UIBackpackIconLink ibil = pData.pointerDrag.GetComponent<UIBackpackIconLink>();
				if (ibil && ibil.Backpack)
					ibil.Backpack.Refresh();
			}
		}
	}
	
	private InventoryItem GetHoverItem(PointerEventData data)
	{
		GameObject go = data.pointerDrag;
		if (go == null)
			return null;
		UIItem itemUI = go.GetComponent<UIItem>();
		return ((itemUI == null) ? null : itemUI.GetItem());
	}
}
