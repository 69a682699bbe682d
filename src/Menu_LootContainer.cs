/*
 * Runs a loot window that lists a container's items as icons and lets the player take them one at
 * a time or all at once, into the backpack or, when isDataLoot is set, into the deck. Show locks
 * player control, hides the listed objects and blurs the camera, and Hide undoes this, announces
 * each taken item and returns control to combat or to the player. Show clears any icons, so
 * SetLootContainer comes after it; its Refresh then pays out the package's credits and builds one
 * icon per item. Taking an item removes it from the package, and once the package is empty the
 * window hides itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
using Object = UnityEngine.Object;
using String = System.String;

[Serializable]
public class Menu_LootContainer : SCMenu
{
	public UnityEngine.UI.Text ContainerName;

	public UnityEngine.UI.LayoutGroup ItemLayout;

	public UIItem ItemPrefab;

	public UIItem_Tooltip ItemTooltip;

	public string tooltipTag;

	public UIBackpack Bank;

	public UnityEngine.UI.Button takeAllButton;

	/// <summary>
	/// Set by SetLootContainer and reset to null by Clear, which Hide calls near its end.
	/// </summary>
	private LootContainer _lootContainer;

	/// <summary>
	/// One icon per non-null package item, built by RefreshLayout; ClearLayout destroys their
	/// GameObjects and empties the list.
	/// </summary>
	private List<UIItem> _itemIcons;

	private PlayerInventory _inventory;

	public PlayerCam_Blur blur;

	public GameObject[] GameObjectsToDisable;

	public bool isCombatMode;

	/// <summary>
	/// One-shot flag: when set, Hide moves any items still untaken into a loot cache at the
	/// player's position and then resets the flag.
	/// </summary>
	public bool SPECIAL_DoLootCrateIfItemsUntaken;

	/// <summary>
	/// Items taken since the window opened; Hide shows a loot popup for each one and then starts a
	/// new list.
	/// </summary>
	private List<InventoryItem> looted;

	public GameObject bg;

	public bool isDataLoot;

	/// <summary>
	/// Icon chosen through Select for TakeSelected; dropped once taken and by Clear.
	/// </summary>
	private UIItem _selectedIcon;

	public Menu_LootContainer()
	{
		_itemIcons = new List<UIItem>();
		looted = new List<InventoryItem>();
	}

	public override void Awake()
	{
		// Unity objects overload the bool conversion, so a destroyed tooltip also counts as
		// missing here and is fetched again.
		if (!(bool)ItemTooltip)
			ItemTooltip = UIItem_Tooltip.GetInstance();
	}

	public override void Show()
	{
		ClearLayout();
		PlayerControl.SetIsLocked(true);
		int index = 0;
		int length = GameObjectsToDisable.Length;
		while (index < length)
		{
			if ((bool)GameObjectsToDisable[index])
				GameObjectsToDisable[index].SetActive(false);
			index++;
		}

		base.Show();
		if (blur != null)
			blur.enableBlur();
		_inventory = Game.GetPlayerInfo().Inventory;
		ContextualCursor.ClearContextTextImmediate();
		ContextualCursor.ClearCursorImmediate();
	}

	public override void Hide()
	{
		isDataLoot = false;
		if (SPECIAL_DoLootCrateIfItemsUntaken)
		{
			// Any untaken item left, even a single one, produces
			// a cache.
			if (_lootContainer.GetLootPackage().Items.Count > 0)
			{
				var combatManager = CombatManager.GetInstance();
				var playerControl = PlayerControl.GetInstance();
				if ((bool)combatManager && (bool)playerControl)
				{
					Vector3 position = playerControl.gameObject.transform.position;
					// The spawn point is lowered by the player's Y offset before the cache is
					// created.
					position.y -= playerControl.playerYOffset.y;
					var lootCache = combatManager.CreateLootCache(_lootContainer.GetLootPackage(), position);
					if ((bool)lootCache)
					{
						var itemEnumerator = UnityRuntimeServices.GetEnumerator(_lootContainer.GetLootPackage().Items);
						while (itemEnumerator.MoveNext())
						{
							InventoryItem inventoryItem = (InventoryItem)itemEnumerator.Current;
							if ((bool)inventoryItem)
							{
								inventoryItem.transform.SetParent(lootCache.transform);
							}
						}
					}
				}
			}

			SPECIAL_DoLootCrateIfItemsUntaken = false;
		}

		// The cache step above still needs _lootContainer, so the container is closed and the
		// reference cleared only after it.
		ClearLayout();
		base.Hide();
		if (!(bool)ItemTooltip)
			ItemTooltip = UIItem_Tooltip.GetInstance();
		if (ItemTooltip.gameObject.activeInHierarchy)
			ItemTooltip.hideTooltip();
		if (_lootContainer != null)
			_lootContainer.Close();
		Clear();
		var lootedEnumerator = UnityRuntimeServices.GetEnumerator(looted);
		while (lootedEnumerator.MoveNext())
		{
			InventoryItem inventoryItem = (InventoryItem)lootedEnumerator.Current;
			if ((bool)inventoryItem)
			{
				PopupMessage.GetInstance().ShowMessage_Loot(inventoryItem);
			}
		}

		looted = new List<InventoryItem>();
		int index = 0;
		int length = GameObjectsToDisable.Length;
		while (index < length)
		{
			if ((bool)GameObjectsToDisable[index])
				GameObjectsToDisable[index].SetActive(true);
			index++;
		}

		if (blur != null)
			blur.disableBlur();
		// Combat loot hands control back to CombatManager without unlocking here; outside combat,
		// the lock set by Show is released only when no event is running.
		if (isCombatMode)
		{
			isCombatMode = false;
			bg.SetActive(false);
			CombatManager.GetInstance().LootComplete();
		}
		else if (!PlayerControl.GetInstance().InEvent)
		{
			bg.SetActive(false);
			PlayerControl.SetIsLocked(false);
		}
	}

	public virtual void SetLootContainer(LootContainer lootContainer)
	{
		_lootContainer = lootContainer;
		Refresh();
	}

	public override void Refresh()
	{
		if (Bank != null)
		{
			Bank.isDataLoot = isDataLoot;
			Bank.SetInventory(Game.GetPlayerInfo().Inventory);
		}

		if (_lootContainer != null)
		{
			if (ContainerName != null)
				ContainerName.text = _lootContainer.ContainerName;
			RefreshLayout();
			var lootPackage = _lootContainer.GetLootPackage();
			if (lootPackage != null)
			{
				// Credits is zeroed after TakeCredits, and the returned amount is added to the
				// player's credits and passed to the bank widget.
				int credit = lootPackage.TakeCredits();
				lootPackage.Credits = 0;
				Game.GetPlayerInfo().Inventory.Credits += credit;
				if (Bank != null && (bool)Bank.BankWidget)
					Bank.BankWidget.updateWidget(credit);
			}
		}
		else
		{
			Clear();
		}

		if ((bool)Bank)
			Bank.Refresh();
	}

	public override void Clear()
	{
		_lootContainer = null;
		_selectedIcon = null;
		if (ContainerName != null)
			ContainerName.text = string.Empty;
		ClearLayout();
	}

	private void RefreshLayout()
	{
		// The icons are rebuilt from scratch, so items removed from the package drop out of the
		// view.
		ClearLayout();
		if (!(bool)ItemTooltip)
			ItemTooltip = UIItem_Tooltip.GetInstance();
		var itemEnumerator = UnityRuntimeServices.GetEnumerator(_lootContainer.GetLootPackage().Items);
		while (itemEnumerator.MoveNext())
		{
			InventoryItem inventoryItem = (InventoryItem)itemEnumerator.Current;
			if ((bool)inventoryItem)
			{
				// The prefab must be a UIItemDraggable, or this cast throws.
				var uIItemDraggable = (UIItemDraggable)Object.Instantiate<UIItem>(ItemPrefab);
				uIItemDraggable.SetItem(inventoryItem);
				inventoryItem.uiItem = uIItemDraggable;
				uIItemDraggable.itemTooltip = ItemTooltip;
				// An empty tooltipTag leaves the prefab's own tag in place.
				if (tooltipTag != String.Empty)
					uIItemDraggable.tooltipTag = tooltipTag;
				uIItemDraggable.transform.SetParent(ItemLayout.transform);
				uIItemDraggable.transform.localScale = Vector3.one;
				var localPosition = uIItemDraggable.transform.localPosition;
				// SetParent keeps the world position by default, so scale is reset to one and
				// local z to 0 to lay the icon flat in the layout.
				localPosition.z = 0;
				uIItemDraggable.transform.localPosition = localPosition;
				// Dragging is off; the link component added below points the icon back to this
				// menu.
				uIItemDraggable.isDraggable = false;
				_itemIcons.Add(uIItemDraggable);
				uIItemDraggable.gameObject.AddComponent<UILootContainerMenuLink>().SetMenu(this);
			}
		}

		// Switching the layout group off and on makes it lay out the newly added children.
		ItemLayout.enabled = false;
		ItemLayout.enabled = true;
	}

	private void ClearLayout()
	{
		var iconEnumerator = UnityRuntimeServices.GetEnumerator(_itemIcons);
		while (iconEnumerator.MoveNext())
		{
			UIItem uIItem = (UIItem)iconEnumerator.Current;
			if ((bool)uIItem)
			{
				Object.Destroy(uIItem.gameObject);
			}
		}

		_itemIcons.Clear();
		if (!(bool)ItemTooltip)
			ItemTooltip = UIItem_Tooltip.GetInstance();
		if (ItemTooltip.gameObject.activeInHierarchy)
			ItemTooltip.hideTooltip();
	}

	public virtual void Select(UIItem icon)
	{
		_selectedIcon = icon;
	}

	public virtual void TakeItemFromIcon(UIItem icon)
	{
		// The target is the deck for data loot and the backpack otherwise; when it is full the
		// item stays in the package and an error is shown.
		if (isDataLoot)
		{
			if (_inventory.DeckIsFull())
			{
				lootError("Deck is Full");
			}
			else
			{
				TakeItem(icon.GetItem());
				CheckEmpty();
			}
		}
		else if (_inventory.IsFull())
		{
			lootError("Backpack is Full");
		}
		else
		{
			TakeItem(icon.GetItem());
			CheckEmpty();
		}
	}

	public virtual void TakeSelected()
	{
		// Unlike TakeItemFromIcon, no capacity check is made here.
		if (_selectedIcon != null)
		{
			TakeItem(_selectedIcon.GetItem());
			_selectedIcon = null;
		}

		CheckEmpty();
	}

	public virtual void AttemptAutoLoot()
	{
		// When the target fills and the container does not force giving, Show is called and the
		// rest stay in the package. Example: three items with room for one: the first is taken,
		// the second finds the target full, and two items remain.
		MusicPlayer.GetInstance().PlayUiSound("event:/ui/take_all");
		int index = 0;
		int length = GameObjectsToDisable.Length;
		while (index < length)
		{
			GameObjectsToDisable[index].SetActive(false);
			index++;
		}

		_inventory = Game.GetPlayerInfo().Inventory;
		RefreshLayout();
		ContextualCursor.ClearContextTextImmediate();
		ContextualCursor.ClearCursorImmediate();
		if (!isDataLoot)
		{
			var iconEnumerator = UnityRuntimeServices.GetEnumerator(_itemIcons);
			while (iconEnumerator.MoveNext())
			{
				UIItem uIItem = (UIItem)iconEnumerator.Current;
				if (!_inventory.IsFull())
				{
					TakeItem(uIItem.GetItem());
				}
				else if (_lootContainer.ForceAutoLootGive)
				{
					TakeItem_Force(uIItem.GetItem());
				}
				else
				{
					Show();
					return;
				}
			}
		}
		else
		{
			var iconEnumerator = UnityRuntimeServices.GetEnumerator(_itemIcons);
			while (iconEnumerator.MoveNext())
			{
				UIItem uIItem = (UIItem)iconEnumerator.Current;
				if (!_inventory.DeckIsFull())
				{
					TakeItem(uIItem.GetItem());
				}
				else if (_lootContainer.ForceAutoLootGive)
				{
					TakeItem_Force(uIItem.GetItem());
				}
				else
				{
					Show();
					return;
				}
			}
		}

		// Reached only when every icon's item was taken.
		Hide();
	}

	public virtual void TakeAll()
	{
		MusicPlayer.GetInstance().PlayUiSound("event:/ui/take_all");
		var iconEnumerator = UnityRuntimeServices.GetEnumerator(_itemIcons);
		while (iconEnumerator.MoveNext())
		{
			UIItem uIItem = (UIItem)iconEnumerator.Current;
			// Stops at the first full target; CheckEmpty then refreshes the window with the items
			// that are left.
			if (isDataLoot)
			{
				if (!_inventory.DeckIsFull())
				{
					TakeItem(uIItem.GetItem());
				}
				else
				{
					lootError("Deck is Full");
					CheckEmpty();
					return;
				}
			}
			else if (!_inventory.IsFull())
			{
				TakeItem(uIItem.GetItem());
			}
			else
			{
				lootError("Backpack is Full");
				CheckEmpty();
				return;
			}
		}

		Hide();
	}

	private void TakeItem(InventoryItem item)
	{
		// The item leaves the package first, is recorded for Hide's popups and is then added to
		// the inventory.
		_lootContainer.GetLootPackage().Remove(item);
		looted.Add(item);
		Game.GetPlayerInfo().Inventory.AddItem(item);
	}

	private void TakeItem_Force(InventoryItem item)
	{
		_lootContainer.GetLootPackage().Remove(item);
		looted.Add(item);
		// Used by AttemptAutoLoot only when the target is full and ForceAutoLootGive is set.
		Game.GetPlayerInfo().Inventory.AddItem(item, true);
	}

	private void CheckEmpty()
	{
		// An empty package closes the window; otherwise Refresh rebuilds the icons and pays out
		// any credits.
		if (_lootContainer.GetLootPackage().Items.Count < 1)
			Hide();
		else
			Refresh();
	}

	private void lootError(string message)
	{
		ErrorPanel.ShowError(message);
	}

	public virtual void NoStatCompare()
	{
		// Only icons that exist now are changed; icons built later by RefreshLayout come fresh
		// from the prefab.
		var iconEnumerator = UnityRuntimeServices.GetEnumerator(_itemIcons);
		while (iconEnumerator.MoveNext())
		{
			UIItem uIItem = (UIItem)iconEnumerator.Current;
			if ((bool)uIItem)
			{
				uIItem.DoStatCompare = false;
			}
		}
	}
}
