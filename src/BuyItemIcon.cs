/*
 * Drop target that hands a dragged UI item's inventory item to the vendor's purchase routine, plus
 * a coroutine that fades the credit text from the buy colour to white.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityScript.Lang;

[Serializable]
public class BuyItemIcon : MonoBehaviour
{
	public Text creditText;

	public Color32 buyColor;

	public float colorTimer = 2f;

	public UIVendor itemVendor;

	/// <summary>
	/// Takes one step per frame: with lerpTime 2 and 1 s elapsed, t is 0.5, so the text sits
	/// halfway to white.
	/// </summary>
	public virtual IEnumerator updateCreditColor(float lerpTime)
	{
		float elapsedTime = 0.01f;
		while (elapsedTime < lerpTime)
		{
			creditText.color = Color32.Lerp(buyColor, Color.white, elapsedTime / lerpTime);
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

			// A null hoverItem is still passed to the vendor.
			if (itemVendor != null)
				itemVendor.purchaseLoot(hoverItem);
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
