/*
 * Shows a vendor or mail item that can be bought or taken. Right-click, or left Ctrl plus
 * left-click, calls purchaseLoot when a vendor is set and TakeItem on the mail item otherwise.
 * Shift-click on an uncrated, upgradeable item opens the inspector instead. Dragging only makes a
 * copy from draggablePrefab that follows the mouse and is destroyed on release, then sends
 * OnEndDragUIItem. This class has no drop handler of its own.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Boo.Lang.Runtime;

[Serializable]
public class UIItemPurchase : UIItem, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public UIItem draggablePrefab;
	private UIItem _purchaseIcon;
	public UIVendor itemVendor;
	public MailItem mailItem;
	public	GameObject dragContainer;
	private	Canvas canvas;
	/// <summary>
	/// Unlike the draggable item icon, this flag is reset directly in OnEndDrag.
	/// </summary>
	private bool dragging = false;


	//
	// UIItmePurchase OnPointerClick
	//
	public override void OnPointerClick(PointerEventData data)
	{
		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			if(GetItem() && !GetItem().GetIsCrated() && GetItem().IsUpgradeable() && ItemInspect.GetInstance())
			{
				ItemInspect.GetInstance().Show(GetItem());
				return;
			}

		switch(data.button) {
			case PointerEventData.InputButton.Left:
				if(Input.GetKey(KeyCode.LeftControl))
					if(itemVendor)
						itemVendor.purchaseLoot (_item);

					else if (mailItem)
						mailItem.TakeItem (_item, this);
				break;

			case PointerEventData.InputButton.Right:
				if(itemVendor)
					itemVendor.purchaseLoot (_item);

				else if (mailItem)
					mailItem.TakeItem (_item, this);
				break;

			case PointerEventData.InputButton.Middle:
				break;
		} // switch
	} // function

	public override void MakeTooltip()
	{
		// The special currency sprite and text are copied to the tooltip before the base build
		// runs.
		if(specialCurrencySprite && itemTooltip)
		{
			itemTooltip.specialCurrencySprite = specialCurrencySprite;
			itemTooltip.specialCurrencyText = specialCurrencyText;
		}
		base.MakeTooltip();
		SetTagText();
	}

	public override void SetTheGoddamTagTextForFucksSake()
	{
		SetTagText();
	}

	/// <summary>
	/// The else pairs with the inner if. With an item, the red cannot-equip prompt shows when the
	/// active character's class rejects an uncrated item; in every other case tooltipTag is shown.
	/// With no item, the prompt is left unchanged.
	/// </summary>
	private void SetTagText()
	{
		if(GetItem())
			if(!GetItem().GetIsCrated() && _activeCharacter && _activeCharacter.Class && !_activeCharacter.Class.CanEquip(GetItem()))
			{
				itemTooltip.RightMousePrompt.text = "<color=#d03536>" + _activeCharacter.GetName() + " cannot equip this item</color>";
				itemTooltip.RightMousePrompt.gameObject.SetActive(true);

				if(GetItem().RequiredClass != CharacterClass.ClassName.Null && _activeCharacter.Class.InternalName != GetItem().RequiredClass)
					itemTooltip.RightMousePrompt.text += "\n<color=#d03536>Requires " + GetItem().RequiredClass.ToString() + "</color>";
			}
		else
		{
			itemTooltip.RightMousePrompt.text = tooltipTag;
			itemTooltip.RightMousePrompt.gameObject.SetActive(true);
		}
	}

	public override void OnBeginDrag (PointerEventData eventData)
	{
		if(dragging)
			return;

		else if(dragContainer && draggablePrefab != null && _item != null)
		{
			_purchaseIcon = MonoBehaviour.Instantiate(draggablePrefab);

			_purchaseIcon.SetItem(_item);
			_purchaseIcon.transform.SetParent(dragContainer.transform, false);
			dragging = true;

			// For a crated item, the copy's crate takes this icon's crate cost.
			if(_item && _item.GetIsCrated())
				_purchaseIcon.GetCrate().crateCost = GetCrate().crateCost;
		}
	}

	public override void OnDrag (PointerEventData eventData)
	{
		if(_purchaseIcon != null && _purchaseIcon.iconRect != null)
		{
			if(!canvas)
				canvas = GetComponentInParent<Canvas>();

			Vector2 position = new Vector2(0, 0);

			// Drag with Mouse
			if(canvas.renderMode == RenderMode.ScreenSpaceCamera)
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out position);
			else
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, null, out position);

			_purchaseIcon.transform.position = canvas.transform.TransformPoint(position);
		}
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
		// Reset even when no copy was made, so a failed start cannot block later drags.
		dragging = false;

		if(_purchaseIcon != null)
		{
			Destroy(_purchaseIcon.gameObject);
			SendMessage("OnEndDragUIItem", this, SendMessageOptions.DontRequireReceiver);
		}
	}
}
