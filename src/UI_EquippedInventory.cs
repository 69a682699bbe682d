/*
 * Manages the four equipment slots of one character and keeps exactly one slot highlighted as the
 * selection. The selected slot's FilterName is exposed as a filter, and SetFilter selects a slot
 * back from a filter name. Init must run first: it sets the parent view, loads the items and
 * selects the weapon slot.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_EquippedInventory : MonoBehaviour
{
	public UI_EquippedInventorySlot WeaponSlot;
	public UI_EquippedInventorySlot ArmorSlot;
	public UI_EquippedInventorySlot ShieldSlot;
	public UI_EquippedInventorySlot AccessorySlot;
	private UI_EquippedInventorySlot _selectedSlot;
	private UIView _parentUI;

	public virtual void Init (UIView parentUI, CharacterInventory inventory)
	{
		_parentUI = parentUI;
		SetInventory(inventory);
		SetSelectedSlot(WeaponSlot);
	}

	public virtual InventoryItem GetSelectedItem ()
	{
		if (!(_selectedSlot == null))
		{
			return _selectedSlot.GetItem();
		}
		return null;
	}

	public virtual string GetFilter ()
	{
		// Returns null until a slot is selected, as before Init.
		if (!_selectedSlot)
		{
			return null;
		}
		return _selectedSlot.FilterName;
	}

	public virtual void SetFilter (string filter)
	{
		// Slots are checked in order weapon, armor, shield, accessory, and the first match wins;
		// with no match the selection stays.
		if (WeaponSlot.FilterName == filter)
		{
			SetSelectedSlot(WeaponSlot);
		}
		else
		{
			if (ArmorSlot.FilterName == filter)
			{
				SetSelectedSlot(ArmorSlot);
			}
			else
			{
				if (ShieldSlot.FilterName == filter)
				{
					SetSelectedSlot(ShieldSlot);
				}
				else
				{
					if (AccessorySlot.FilterName == filter)
					{
						SetSelectedSlot(AccessorySlot);
					}
				}
			}
		}
	}

	public virtual void SetInventory (CharacterInventory inventory)
	{
		WeaponSlot.SetItem(inventory.GetWeapon());
		ArmorSlot.SetItem(inventory.GetArmor());
		ShieldSlot.SetItem(inventory.GetShield());
		AccessorySlot.SetItem(inventory.GetAccessory());
		// Re-highlights the selected slot after its items are reloaded.
		if (_selectedSlot != null)
		{
			_selectedSlot.Highlight();
		}
	}

	public virtual void SlotClicked (UI_EquippedInventorySlot slot)
	{
		SetSelectedSlot(slot);
		_parentUI.Refresh();
	}

	private void SetSelectedSlot (UI_EquippedInventorySlot slot)
	{
		// The old slot is unhighlighted before the new one is stored, so only one stays
		// highlighted.
		if (_selectedSlot != null)
		{
			_selectedSlot.Unhighlight();
		}
		_selectedSlot = slot;
		_selectedSlot.Highlight();
	}
}
