/*
 * Drop target that, only while enabled, either rejects a dragged inventory item with an error
 * message or passes it to the backpack's BypassTrash or SetDestroyItem. Enable and Disable toggle
 * both the highlight image and that gate.
 */
using System;
using Boo.Lang;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class DiscardItemIcon : MonoBehaviour
{
	public Image HighlightImage;

	private bool _isEnabled;

	public UIBackpack backpack;

	public virtual void Enable()
	{
		HighlightImage.gameObject.SetActive(true);
		_isEnabled = true;
	}

	public virtual void Disable()
	{
		HighlightImage.gameObject.SetActive(false);
		_isEnabled = false;
	}

	public virtual void DiscardItem(InventoryItem item)
	{
		// Checks run in order, so a shop item reports "Nope!" even if it also has an owner; with
		// no backpack set, the item is silently ignored.
		if (item != null && _isEnabled)
		{
			if (item.isInShop)
			{
				ErrorPanel.ShowError("Nope!");
			}
			else if (item.GetOwner())
			{
				ErrorPanel.ShowError("Unequip item first");
			}
			else if (!item.canBeTrashed)
			{
				ErrorPanel.ShowError("Item cannot be trashed");
			}
			else if (backpack)
			{
				// Quest items always reach SetDestroyItem, so a Common Quest item skips the
				// shortcut for junk, common and uncommon items.
				if (item.Type != InventoryItem.ItemType.Quest)
				{
					if (item.Type == InventoryItem.ItemType.Junk || item.Rarity == InventoryItem.RarityCategory.Common || item.Rarity == InventoryItem.RarityCategory.Uncommon)
					{
						backpack.BypassTrash(item);
						return;
					}
				}
				backpack.SetDestroyItem(item);
			}
		}
	}

	public virtual void AcceptDroppedItem(BaseEventData data)
	{
		if (data is PointerEventData)
		{
			var pointerData = data as PointerEventData;
			var hoverItem = GetHoverItem(pointerData);

			if (hoverItem)
				DiscardItem(hoverItem);
		}
	}

	private InventoryItem GetHoverItem(PointerEventData data)
	{
		var draggable = data.pointerDrag;

		if (draggable == null)
			return null;

		var uiItem = draggable.GetComponent<UIItem>();

		return uiItem == null ? null : uiItem.GetItem();
	}
}
