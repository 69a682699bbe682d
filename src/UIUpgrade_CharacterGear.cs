using System;
using UnityEngine;

[Serializable]
public class UIUpgrade_CharacterGear : MonoBehaviour
{
	public UICharacter characterIcon;
	public UIItemDraggable weaponSlot;
	public UIItemDraggable armorSlot;
	public UIItemDraggable shieldSlot;
	public UIItem_Tooltip itemTooltip;
	private CharacterInventory _inventory;
	public string tooltipTag;

	public UIUpgrade_CharacterGear()
	{
		tooltipTag = string.Empty;
	}

	public virtual void setCharacter(PlayerCharacter character)
	{
		_inventory = character.Inventory;
		characterIcon.SetCharacter(character);
	}

	public virtual void setItems()
	{
		weaponSlot.SetItem(_inventory.GetWeapon());
		armorSlot.SetItem(_inventory.GetArmor());
		shieldSlot.SetItem(_inventory.GetShield());
		weaponSlot.itemTooltip = itemTooltip;
		armorSlot.itemTooltip = itemTooltip;
		shieldSlot.itemTooltip = itemTooltip;
	}

	public virtual void Refresh()
	{
		setItems();
		characterIcon.Refresh();
		if (!(tooltipTag != string.Empty))
			return;
		itemTooltip.RightMousePrompt.text = tooltipTag;
		itemTooltip.RightMousePrompt.gameObject.SetActive(true);
		weaponSlot.tooltipTag = tooltipTag;
		armorSlot.tooltipTag = tooltipTag;
		shieldSlot.tooltipTag = tooltipTag;
	}

	public virtual void Clear()
	{
		characterIcon = null;
		weaponSlot = null;
		armorSlot = null;
		shieldSlot = null;
		_inventory = null;
	}
}
