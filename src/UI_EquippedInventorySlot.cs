/*
 * One equipment slot, holding the item placed in it and the filter name that UI_EquippedInventory
 * matches and returns. A click sends the slot to its owner, which selects it and refreshes the
 * parent view.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;

[Serializable]
public class UI_EquippedInventorySlot : MonoBehaviour
{
	public string FilterName;
	public UI_EquippedInventory EquippedInventory;
	public string ActiveBGSpriteName = "ItemBG";
	public string HoverBGSpriteName = string.Empty;
	public string InactiveBGSpriteName = "ItemBG_Grey";
	public string HighlightBGSpriteName = "ItemBG_On";
	private InventoryItem _item;

	public virtual void SetItem (InventoryItem item)
	{
		// Unlike the backpack grid slot, null is stored without any clearing step.
		_item = item;
	}

	public virtual InventoryItem GetItem ()
	{
		return _item;
	}

	public virtual void Disable ()
	{
	}

	public virtual void Highlight ()
	{
	}

	public virtual void Unhighlight ()
	{
	}

	public virtual void OnPress (bool isDown)
	{
	}

	public virtual void OnHover (bool isOver)
	{
	}

	public virtual void OnClick ()
	{
		EquippedInventory.SlotClicked(this);
	}
}
