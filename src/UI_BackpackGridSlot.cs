/*
 * One cell of the backpack grid, holding the item it shows. Clearing the cell drops the item, so
 * GetItem returns null for empty cells. UI_BackpackContents reads that item when the cell is
 * clicked.
 */
using System;
using UnityEngine;
using UnityEngine.Scripting;

[Serializable]
public class UI_BackpackGridSlot : MonoBehaviour
{
	public UI_BackpackContents BackpackContents;
	public string ActiveBGSpriteName = "Main_ButtonBG";
	public string InactiveBGSpriteName = "Main_ButtonBG_disabled";
	public string HighlightBGSpriteName = "Main_ButtonBG_hit";
	public string HoverBGSpriteName = "Main_ButtonBG_hover";
	private InventoryItem _item;

	public virtual void SetItem (InventoryItem item)
	{
		_item = item;
		// Assigning null goes through Disable, the same path ClearGrid uses to empty every cell.
		if (item == null)
		{
			Disable();
		}
	}

	public virtual InventoryItem GetItem ()
	{
		return _item;
	}

	public virtual void Disable ()
	{
		_item = null;
	}

	public virtual void Highlight ()
	{
	}

	public virtual void Unhighlight ()
	{
	}

	public virtual void OnHover (bool isOver)
	{
	}

	public virtual void OnClick ()
	{
	}
}
