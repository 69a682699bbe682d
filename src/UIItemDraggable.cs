/*
 * Makes an inventory item icon clickable and draggable, and lets one icon swap places with another
 * when dropped on it. A drag builds a temporary icon from DraggablePrefab under a shared drag
 * container. OnDrag moves that icon with the mouse and OnEndDrag destroys it. The static
 * activeDragItem records the source so that the target icon's OnDrop can find it. Right-click, or
 * left Ctrl plus left-click, sends the item to the active sell panel, upgrade panel, hack
 * inventory or auction menu, and Shift-click opens the item inspector. The tooltip prompt text is
 * rebuilt after each base tooltip build.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Boo.Lang.Runtime;

[Serializable]
public class UIItemDraggable : UIItem, IPointerClickHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IDropHandler
{
	public UIItem DraggablePrefab;
	public Menu_CharacterInventory loadoutPanel;
	public Menu_Deck deckPanel;
	/// <summary>
	/// Temporary copy that follows the cursor; while it still exists, OnBeginDrag refuses to start
	/// another drag from this icon.
	/// </summary>
	private UIItem _dragIcon;
	/// <summary>
	/// Set only by setVendorMenu; while it is unset, contextAction skips the upgrade branch.
	/// </summary>
	private UIUpgradeSlot _upgradePanel;
	public SellItemIcon _sellPanel;
	public	GameObject dragContainer;

	// public variables
	public bool isDraggable = true; // prefabs should have this set to false, while dragging copies should have this to true

	// internal variables
	private bool dragging = false;

	public Button button;
	private	Canvas canvas;

	//for hack effects
	public BattleInventoryControl battleInventory;

	/// <summary>
	/// Shared by every instance: it points at the icon being dragged from its OnBeginDrag until
	/// that same icon's OnEndDrag. The new modifier hides a same-named member of UIItem, so code
	/// that reads it through UIItem sees a separate field.
	/// </summary>
	[NonSerialized]
	public new static UIItemDraggable activeDragItem = null;

	public override void MakeTooltip()
	{
		base.MakeTooltip();
		SetTagText();
	}

	public override void SetTheGoddamTagTextForFucksSake()
	{
		SetTagText();
	}

	/// <summary>
	/// The checks run in order. Fallback gear hides the prompt and stops. A locked owner inventory
	/// hides it but falls through, so a non-empty tooltipTag below can show it again. An uncrated
	/// item the active character's class cannot equip shows a red warning, adds the required class
	/// when it differs from the character's, and stops.
	/// </summary>
	private void SetTagText()
	{
		if(GetItem())
		{
			if(GetItem().HasTag("FALLBACK_GEAR"))
			{
				itemTooltip.RightMousePrompt.text = string.Empty;
				itemTooltip.RightMousePrompt.gameObject.SetActive(false);
				return;
			}

			if(GetItem().GetOwner() && GetItem().GetOwner().Inventory.isLocked)
			{
				itemTooltip.RightMousePrompt.text = string.Empty;
				itemTooltip.RightMousePrompt.gameObject.SetActive(false);
			}

			if(!GetItem().GetIsCrated() && _activeCharacter && _activeCharacter.Class && !_activeCharacter.Class.CanEquip(GetItem()))
			{
				itemTooltip.RightMousePrompt.text = "<color=#d03536>" + _activeCharacter.GetName() + " cannot equip this item</color>";
				itemTooltip.RightMousePrompt.gameObject.SetActive(true);

				if(GetItem().RequiredClass != CharacterClass.ClassName.Null && _activeCharacter.Class.InternalName != GetItem().RequiredClass)
					itemTooltip.RightMousePrompt.text += "\n<color=#d03536>Requires " + GetItem().RequiredClass.ToString() + "</color>";
				return;
			}
		}

		if(tooltipTag != string.Empty)
		{
			itemTooltip.RightMousePrompt.text = tooltipTag;
			itemTooltip.RightMousePrompt.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// A crated item with a crate only starts the unlock coroutine, and a null item does nothing.
	/// Otherwise the branches below pick one target: the sell panel if it is active, else the
	/// upgrade panel if it is active, else both the hack inventory and the auction menu, each if
	/// set.
	/// </summary>
	void contextAction(InventoryItem item)
	{
		bool enabled = true;

		if(item)
		{
			if(item.GetIsCrated() && crate)
			{
				StartCoroutine(crate.UnlockTheCrate());
				return;
			}
		}
		else
			return;

		// enabled is always true, so these tests just ask whether each panel is active in the
		// hierarchy.
		if (_sellPanel != null && _sellPanel.gameObject.activeInHierarchy == enabled)
			_sellPanel.SellItem(item);

		else if (_upgradePanel != null && _upgradePanel.gameObject.activeInHierarchy == enabled)
			_upgradePanel.SetItem(item);

		else
		{
			//for hacks
			if (battleInventory)
				battleInventory.SelectedItem(item);

			//for auctions
			if (auctionMenu)
				auctionMenu.ItemSelectedForAuction(item);
		}

	}


	public virtual void setVendorMenu(Menu_Vendor vendor)
	{
		_upgradePanel = vendor.upgradePanel;
		_sellPanel = vendor.vendorPanel.sellPanel;
	}

	public override void OnPointerClick(PointerEventData data)
	{
		// Sent before any other handling, so receivers get it even when a Shift-click returns
		// early below.
		SendMessage("OnPointerClickUIItem", data, SendMessageOptions.DontRequireReceiver);

		if(Input.GetKey(KeyCode.LeftShift) || Input.GetKey(KeyCode.RightShift))
			if(GetItem() && !GetItem().GetIsCrated() && GetItem().IsUpgradeable() && ItemInspect.GetInstance())
			{
				ItemInspect.GetInstance().Show(GetItem());
				return;
			}

		switch(data.button) {
			case PointerEventData.InputButton.Left:
				// Only the left Control key is checked here.
				if(Input.GetKey(KeyCode.LeftControl))
					contextAction (_item);

				break;

			case PointerEventData.InputButton.Right:
				contextAction (_item);
				break;

			case PointerEventData.InputButton.Middle:
				break;
		}
	}

	/*
		Begin drag items
	 */
	public override void OnBeginDrag(PointerEventData eventData)
	{
		if(DraggablePrefab != null && _item != null && isDraggable == true)
		{
			// dragging is set before the _dragIcon test and is cleared only by DragDestroyed, so
			// until that call every later OnBeginDrag on this icon stops here.
			if(dragging)
				return;

			else
				dragging = true;

			if(_dragIcon)
				return;

			activeDragItem = this;
			_dragIcon = MonoBehaviour.Instantiate(DraggablePrefab);

			// The container is looked up by name once and then cached in the field.
			if(!dragContainer)
				dragContainer = GameObject.Find("dragContainer");

			if(dragContainer)
			{
				// Destroys every leftover child so only one drag icon exists at a time;
				// GetComponentsInChildren also returns the container's own transform, hence the
				// check.
				foreach(Transform t in dragContainer.GetComponentsInChildren<Transform>(true))
				{
					if(t && t.gameObject != dragContainer)
						Destroy(t.gameObject);
				}

				_dragIcon.transform.SetParent(dragContainer.transform, false);
			}

			_dragIcon.SetItem(_item);
			// Gives the drag icon a reference back to this source icon.
			_dragIcon.callback = this;

			SendMessage("OnBeginDragUIItem", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// The only place in this class that clears dragging; OnEndDrag does not.
	/// </summary>
	public virtual void DragDestroyed() { dragging = false;}

	/*
		On drop the item, make the switch happen but cease to play since this is done when it's dropped
		The item being dragged around (_dragIcon) stays alive as long as OnBeginDrag gets called
	 */
	PlayerInfo PI;
	/// <summary>
	/// Runs on the target icon and reads the source from activeDragItem. Items swap only when both
	/// sit in the same container: the deck when the source has the HACK_UTILITY tag, otherwise the
	/// player inventory, then the stash. A HACK_UTILITY source whose pair is not in the deck is
	/// never tried against inventory or stash. Dropping onto itself, or onto an icon with no item,
	/// does nothing.
	/// </summary>
	public virtual void OnDrop(PointerEventData eventData)
	{
		// I am not anticipating this happening but an extra sanity check just seems to make so much sense, you know?
		if(!PI)
			PI = Game.GetPlayerInfo();
		if(!PI)
			return;

		if(eventData != null && activeDragItem && activeDragItem != this && activeDragItem.GetItem() && GetItem())
		{
			if (activeDragItem.GetItem().HasTag("HACK_UTILITY")) //deck swaps have to happen between utility and program tabs
				{
				if (PI.Inventory.DeckContains(activeDragItem.GetItem()) && PI.Inventory.DeckContains(GetItem()))
					{
					PI.Inventory.DeckSwap (PI.Inventory.GetDeckSlotContaining (activeDragItem.GetItem()), PI.Inventory.GetDeckSlotContaining (GetItem()));

					// The view is refreshed through the link component on the target icon, not the
					// source.
					UIBackpackIconLink ibil = this.gameObject.GetComponent<UIBackpackIconLink>();

					if (ibil && ibil.Backpack)
						ibil.Backpack.Refresh();
					}
				}

			else if(PI.Inventory.Contains(activeDragItem.GetItem()) && PI.Inventory.Contains(GetItem()))
			{
				PI.Inventory.Swap(PI.Inventory.GetSlotContaining(activeDragItem.GetItem()), PI.Inventory.GetSlotContaining(GetItem()));

				UIBackpackIconLink ibil = this.gameObject.GetComponent<UIBackpackIconLink>();

				if (ibil && ibil.Backpack)
					ibil.Backpack.Refresh();

			}
			else if(PI.Stash.Contains(activeDragItem.GetItem()) && PI.Stash.Contains(GetItem()))
			{
				PI.Stash.Swap(PI.Stash.GetSlotContaining(activeDragItem.GetItem()), PI.Stash.GetSlotContaining(GetItem()));

				UIStashIconLink isil = this.gameObject.GetComponent<UIStashIconLink>();

				if (isil && isil.Stash)
					isil.Stash.Refresh();
			}
		}
	}

	/*
		This is for the actual dragged item
	 */
	public override void OnDrag(PointerEventData eventData)
	{

		// The canvas is found once from the parents and cached.
		if (_dragIcon != null && _dragIcon.iconRect != null)
		{
			if(!canvas)
				canvas = GetComponentInParent<Canvas>();

			// The mouse's screen position becomes a point local to the canvas rectangle. A Screen
			// Space - Camera canvas needs its camera for this; other modes pass null.
			// TransformPoint then turns the local point back into the world position the icon is
			// placed at.
			Vector2 position = new Vector2(0, 0);

			// Drag with Mouse
			if(canvas.renderMode == RenderMode.ScreenSpaceCamera)
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, canvas.worldCamera, out position);
			else
				RectTransformUtility.ScreenPointToLocalPointInRectangle(canvas.transform as RectTransform, Input.mousePosition, null, out position);

			_dragIcon.transform.position = canvas.transform.TransformPoint(position);
		}
	}

	public override void OnEndDrag (PointerEventData eventData)
	{
		if(_dragIcon != null)
		{
			// The icon is destroyed here; the dragging flag is reset later through
			// DragDestroyed.
			Destroy(_dragIcon.gameObject);
			SendMessage("OnEndDragUIItem", this, SendMessageOptions.DontRequireReceiver);
		}

		// Only the source icon clears the shared field, so ending a drag elsewhere leaves another
		// icon's active drag in place.
		if(activeDragItem == this)
			activeDragItem = null;
	}
}
