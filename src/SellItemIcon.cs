/*
 * Drop target that sells a dragged item from the player's inventory. It credits the sale value,
 * records the item at the front of the buyback list and refreshes the backpack and vendor views.
 * Drag begin and end toggle a highlight panel, and a coroutine fades the credit text from the sell
 * colour to white.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class SellItemIcon : MonoBehaviour
{
	public Image sellHighlight;

	public Text creditText;

	public Color32 sellColor;

	public float colorTimer = 2f;

	public List<InventoryItem> buybackItems;

	public UIBackpack backpackPanel;

	public GameObject highlightPanel;

	public UIVendor vendor;

	public virtual void SellItem(InventoryItem item)
	{
		if (item != null)
		{
			var playerInventory = Game.GetPlayerInfo().Inventory;
			// Items the player does not hold are ignored without an error, while held items that
			// are unsellable or crated show one.
			if (playerInventory.Contains(item))
				if (item.canBeSold == true && !item.GetIsCrated())
				{
					playerInventory.RemoveItem(item);
					MusicPlayer.GetInstance().PlayUiSound("event:/ui/hub_sell");
					// Inserting at index 0 keeps the buyback list newest first.
					buybackItems.Insert(0, item);
					playerInventory.AdjustCredits(item.SellValue, false);
					backpackPanel.BankWidget.updateWidget(item.SellValue);
					item.OnDiscard();
					backpackPanel.Refresh();
					if (vendor)
					{
						vendor.RefreshItemGrid();
						// The Unity existence check skips reparenting when the item's object no
						// longer exists after OnDiscard.
						if (item)
							item.transform.parent = vendor.gameObject.transform;
					}
					else if (item)
						item.transform.parent = gameObject.transform;
					highlightPanel.SetActive(false);
				}
				else
				{
					ErrorPanel.ShowError("Item cannot be sold");
				}
		}
	}

	public virtual IEnumerator updateCreditColor(float lerpTime)
	{
		float elapsedTime = 0.01f;
		while (elapsedTime < lerpTime)
		{
			creditText.color = Color32.Lerp(sellColor, Color.white, elapsedTime / lerpTime);
			elapsedTime += Time.deltaTime;
			yield return null;
		}
	}

	public virtual void AcceptDroppedItem(BaseEventData data)
	{
		if (data is PointerEventData)
		{
			var pointerData = data as PointerEventData;
			var hoverItem = GetHoverItem(pointerData);

			// A null item from an empty drag is ignored by SellItem.
			SellItem(hoverItem);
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

	public virtual void OnBeginDragItem(UIItem item)
	{
		if (highlightPanel != null)
			highlightPanel.SetActive(true);
	}

	public virtual void OnEndDragItem(UIItem item)
	{
		if (highlightPanel != null)
			highlightPanel.SetActive(false);
	}
}
