/*
 * Runs a shop panel: it builds or restores the vendor's stock, draws it as purchasable icons, buys
 * the player's junk in bulk and keeps a buyback list. displayItems gets a LootPackage through
 * GetLootPackage. That package is either stock saved on PlayerInfo under vendorType or new stock
 * generated from LootTable with the mission seed. displayItems adds markup to new stock and passes
 * the list to RefreshItemGrid. _itemList points either at the package's items or at the sell
 * panel's buyback list, and a purchase removes the item from whichever list it holds. Prices are
 * paid in credits, or in a progression key when specialCurrency is set, and vendorType "hackshop"
 * works on the deck instead of the backpack.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class UIVendor : MonoBehaviour
{
	public UnityEngine.UI.Text vendorText;
	public UIVendor VendorPanel;
	public UIBackpack backpackPanel;
	public LootTable LootTable;
	/// <summary>
	/// MinItems and MaxItems are passed as the item count range to every LootTable generation call.
	/// </summary>
	public int MinItems = 7;
	public int MaxItems = 7;
	public bool useRandomLoot;
	public int lootLevel = 5;
	public SellItemIcon sellPanel;
	public float priceMarkup = 0.5f;
	public int minMarkup = 5;
	public UIItem_Tooltip ItemToolTip;
	public UnityEngine.UI.GridLayoutGroup itemGrid;
	public UIItem ItemIconPrefab;
	public GameObject dragContainer;
	/// <summary>
	/// Icons currently in the grid; ClearItemGrid destroys them and empties this list before each
	/// rebuild.
	/// </summary>
	protected System.Collections.Generic.List<UIItemPurchase> _itemIcons = (new System.Collections.Generic.List<UIItemPurchase>());
	protected LootPackage _lootPackage;
	protected PlayerInventory _playerInventory;
	/// <summary>
	/// The list the grid shows: the loot package's items, or the buyback list after itemBuyBack.
	/// </summary>
	protected System.Collections.Generic.List<InventoryItem> _itemList;
	public string vendorType = String.Empty;
	public UIBackpack backpackMenu;
	public string tooltipTag = String.Empty;
	public UnityEngine.UI.Text noInventoryText;
	public bool vendorBuysItems = true;
	public bool vendorAllowsBuyBack = true;
	public GameObject sellItemButton;
	public GameObject buyBackButton;
	public bool isMissionVendor;
	public GameObject autoVendorButton;
	/// <summary>
	/// Set while DoAutoVendor runs so a second request is ignored.
	/// </summary>
	protected bool isAutoVendoring;
	int autoVendorCreds;
	public ShowSimpleTooltip AutoVendor_showSimpleTooltip;
	protected PlayerInfo pi;
	public string specialCurrency = String.Empty;
	public string specialCurrencyName = String.Empty;
	public Sprite specialCurrencySprite;
	public string specialCurrencyText = String.Empty;
	public bool refreshInventoryOnPurchase;
	public bool isEonTrader;
	/// <summary>
	/// Holds the mission generation seed once stock is loaded or generated; -1 until then.
	/// </summary>
	protected float storeSeed = -1;
	/// <summary>
	/// Set only by GetLootPackage when it restores saved stock, so displayItems skips the markup
	/// step for those items.
	/// </summary>
	protected bool loadingInventory;
	public bool stockModified;
	public bool stockEmpty;
	public bool missionVendorDoesNotRestock = true;
	PopupMessage PM;

	public virtual bool GetStockModified()
	{
		return stockModified;
	}

	public virtual bool GetStockEmpty()
	{
		return stockEmpty;
	}

	/// <summary>
	/// Serializes the loot package's items when a package exists, otherwise _itemList; null entries
	/// are skipped.
	/// </summary>
	public virtual List<object> GetShopSaveData()
	{
		System.Collections.Generic.List<object> list = (new System.Collections.Generic.List<object>());
		foreach ( var item in (_lootPackage != null ? _lootPackage.Items : _itemList) )
		{
				if (item)
				{
					list.Add(item.Serialize());
				}
		}

		return (list);
	}

	public virtual void OnEnable()
	{
		if (!pi)
			{
				pi = Game.GetPlayerInfo();
			}

		if (backpackMenu)
		{
			backpackMenu.doCompare = true;

			if (tooltipTag != String.Empty)
			{
				backpackMenu.tooltipTag = tooltipTag;
			}
		}


		// Sell controls are switched only for mission vendors; other vendors keep whatever state
		// the scene gives them.
		if (isMissionVendor)
		{
			if (backpackMenu && sellPanel)
			{
				backpackMenu.sellPanel = sellPanel;
			}

			if (!vendorBuysItems)
			{
				if (autoVendorButton)
				{
					autoVendorButton.SetActive(false);
				}

				if(sellItemButton)
				{
					sellItemButton.SetActive(false);
				}

				if (sellPanel)
				{
					sellPanel.gameObject.SetActive(false);
				}
			}
			else
			{
				if (autoVendorButton)
				{
					autoVendorButton.SetActive(true);
				}

				if (sellItemButton)
				{
					sellItemButton.SetActive(true);
				}

				if (sellPanel)
				{
					sellPanel.gameObject.SetActive(true);
				}
			}
		}

		if (!vendorAllowsBuyBack)
		{
			if (buyBackButton)
			{
				buyBackButton.SetActive(false);
			}
		}

		// A hub vendor's stock is built as its panel opens (a mission vendor's by ShowVendor), so a
		// sale made before the list is looked at refreshes a built list.
		if (!isMissionVendor) displayItems();
	}

	/// <summary>
	/// Totals the sell value of sellable, uncrated junk for the auto-vendor tooltip, and dims every
	/// other uncrated item to 0.2 opacity so the junk stands out.
	/// </summary>
	public virtual void CalculateAutoVendorValue()
	{
		bool tru = true;
		if (AutoVendor_showSimpleTooltip)
		{
			if (!pi)
			{
				pi = Game.GetPlayerInfo();
			}

			if (!_playerInventory)
			{
				_playerInventory = pi.Inventory;
			}

			int price = 0;
			System.Collections.Generic.List<InventoryItem> itemsCheck = null;
			// "hackshop" vendors deal in deck items; all others use the backpack.
			if (vendorType == "hackshop")
			{
				itemsCheck = _playerInventory.DeckGetItems();
			}
			else
			{
				itemsCheck = _playerInventory.GetItems();
			}

			foreach ( var item in itemsCheck )
			{
				if (item)
				{
					if (item.Type == InventoryItem.ItemType.Junk && item.canBeSold == tru && !item.GetIsCrated())
					{
						price += item.SellValue;
					}
					else
					{
						if ( item.uiItem && !item.GetIsCrated())
						{
							item.uiItem.FadeIcon(0.2f);
						}
					}
				}
			}

			AutoVendor_showSimpleTooltip.tip = "Total value : " + price + " Credits";
			AutoVendor_showSimpleTooltip.Show();
		}
	}

	/// <summary>
	/// Undoes the dimming from CalculateAutoVendorValue by setting every item icon back to full
	/// opacity.
	/// </summary>
	public virtual void ClearAutoVendor()
	{
		if (!pi)
		{
			pi = Game.GetPlayerInfo();
		}

		if (!_playerInventory)
		{
			_playerInventory = pi.Inventory;
		}

		int price = 0;
		System.Collections.Generic.List<InventoryItem> itemsCheck = null;
		if (vendorType == "hackshop")
		{
			itemsCheck = _playerInventory.DeckGetItems();
		}
		else
		{
			itemsCheck = _playerInventory.GetItems();
		}

		foreach ( var item in itemsCheck )
		{
			if (item && item.uiItem)
			{
				item.uiItem.FadeIcon(1f);
			}
		}
	}

	public virtual void AutoVendorJunk()
	{
		// Vendors that take a special currency never auto-sell.
		if (specialCurrency != String.Empty)
		{
			return;
		}

		if (!pi)
		{
			pi = Game.GetPlayerInfo();
		}

		if (!_playerInventory)
		{
			_playerInventory = pi.Inventory;
		}

		// StartCoroutine cannot run on an inactive object, so the request is dropped.
		if ( !gameObject.activeInHierarchy)
		{
			return;
		}

		if (isAutoVendoring)
		{
			return;
		}

		StartCoroutine(DoAutoVendor());
	}

	/// <summary>
	/// Sells all sellable, uncrated junk at once: it gathers and dims the items, waits 0.2 s, then
	/// moves them into the buyback list and pays the total.
	/// </summary>
	private IEnumerator DoAutoVendor()
	{
		bool tru = true;
		if (!vendorBuysItems)
		{
			yield break;
		}

		isAutoVendoring = true;
		autoVendorCreds = 0;
		System.Collections.Generic.List<InventoryItem> toRemove = (new System.Collections.Generic.List<InventoryItem>());
		System.Collections.Generic.List<InventoryItem> itemsCheck = null;
		if (vendorType == "hackshop")
		{
			itemsCheck = _playerInventory.DeckGetItems();
		}
		else
		{
			itemsCheck = _playerInventory.GetItems();
		}

		// Items are collected first and only removed in the second loop, after the pause, while
		// their dimmed icons are still visible.
		foreach ( var item in itemsCheck )
		{
			if (item && item.Type == InventoryItem.ItemType.Junk && item.canBeSold == tru && !item.GetIsCrated())
			{
				autoVendorCreds += item.SellValue;
				if (item.uiItem)
				{
					item.uiItem.FadeIcon(0.2f);
				}

				toRemove.Add(item);
			}
		}

		yield return (new UnityEngine.WaitForSeconds(0.2f));
		foreach ( var item in toRemove )
		{
			if (item)
			{
				_playerInventory.RemoveItem(item);
				item.isInShop = true;
				// Inserting at index 0 puts the most recently sold items at the front of the
				// buyback list.
				sellPanel.buybackItems.Insert(0, item);
				item.transform.parent = this.transform;
				item.OnDiscard();
			}
		}

		// Credits are paid once for the whole batch, and only when at least one item was sold.
		if (toRemove.Count > 0)
		{
			MusicPlayer.GetInstance().PlayUiSound("event:/ui/hub_sell");
			_playerInventory.AdjustCredits(autoVendorCreds, false);
			backpackMenu.BankWidget.updateWidget(autoVendorCreds);
			backpackMenu.Refresh();
			RefreshItemGrid();
		}

		autoVendorCreds = 0;
		isAutoVendoring = false;
	}

	/// <summary>
	/// Destroys the package's item objects and drops the package, so the next displayItems builds
	/// or restores stock again.
	/// </summary>
	public virtual void WipeInventory()
	{
		if (_lootPackage != null)
		{
			foreach ( var item in _lootPackage.Items )
			{
				if (item)
				{
					UnityEngine.Object.Destroy(item.gameObject);
				}
			}
		}

		_lootPackage = null;
	}

	public virtual void SetLootPackage(LootPackage p)
	{
		_lootPackage = p;
	}

	/// <summary>
	/// Registers this vendor on PlayerInfo under vendorType, loads stock only when no package
	/// exists yet, then points _itemList at the package and redraws.
	/// </summary>
	public virtual void displayItems()
	{
		if (!pi)
		{
			pi = Game.GetPlayerInfo();
		}

		_playerInventory = pi.Inventory;
		pi.SetShopRef(vendorType, this);
		if (_lootPackage == null)
		{
			GetLootPackage();
			if (!loadingInventory)
			{
				foreach ( var item in _lootPackage.Items )
				{
					if (specialCurrency == String.Empty)
					{
						// Markup is a fraction of the base value with a floor. At 0.5, a value of
						// 40 gets 20 and lists at 60. A value of 6 gets 3, which is raised to
						// minMarkup 5, so it lists at 11.
						item.VendorMarkup = (int)(item.SellValue * priceMarkup);
						if (item.VendorMarkup < minMarkup)
						{
							item.VendorMarkup = minMarkup;
						}

						// SellValue now holds the buy price; purchaseLoot subtracts VendorMarkup
						// again once the item is bought.
						item.SellValue = item.SellValue + item.VendorMarkup;
					}
				}
			}

			loadingInventory = false;
		}

		_itemList = _lootPackage.Items;
		RefreshItemGrid();
	}

	public virtual LootPackage GetVendorLootPackage()
	{
		return (_lootPackage);
	}

	/// <summary>
	/// Fills _lootPackage from saved stock if PlayerInfo has any for vendorType; otherwise it
	/// generates new stock.
	/// </summary>
	public virtual void GetLootPackage()
	{
		if (!pi)
		{
			pi = Game.GetPlayerInfo();
		}

		if (pi.HasSavedInventoryFor(vendorType))
		{
			UnityEngine.Debug.Log("Found saved inventory for " + this.gameObject + " on PlayerInfo - loading it");
			loadingInventory = true;
			stockModified = true;
			storeSeed = Game.GetPlayerInfo().GetMissionGenSeed();
			_lootPackage = new LootPackage();
			foreach ( var item in pi.GetSavedInventoryFor(vendorType) )
			{
				if (item)
				{
					_lootPackage.Add(item);
				}
			}

			foreach ( var item in _lootPackage.Items )
			{
				if (item)
				{
					item.transform.SetParent(this.transform);
				}
			}

			// The saved lists are cleared after loading, so saved stock is restored only once.
			pi.EmptyShopList(vendorType);
			pi.ClearShopItems(vendorType);
			if (_lootPackage.Items.Count == 0)
			{
				stockEmpty = true;
				pi.EmptyStock(vendorType);
			}
		}
		else
		{
			stockModified = false;
			// Generated stock uses the mission seed, and each seeded branch forces it on LootTable
			// first, so the same seed yields the same stock. Branches are tried in order: special
			// currency, named vendorType other than "medbay", fixed loot, then procedural loot.
			storeSeed = pi.GetMissionGenSeed();
			if (specialCurrency != String.Empty)
			{
				if (!isEonTrader)
				{
					_lootPackage = LootTable.GetSpecialVendorLootPackage();
				}
				else
				{
					LootTable.ForceSeed(storeSeed);

					_lootPackage = ItemGenerator.GetInstance().GetEonTraderItems(storeSeed, pi.Party.HighestLevel());
				}
			}
			else if (vendorType != String.Empty && vendorType != "medbay")
			{
				LootTable.ForceSeed(storeSeed);
				_lootPackage = LootTable.GenerateVendorLootPackage(MinItems, MaxItems, vendorType);
			}
			else if (!useRandomLoot)
			{
				LootTable.ForceSeed(storeSeed);
				_lootPackage = LootTable.GenerateLootPackage(MinItems, MaxItems, lootLevel);
			}
			else
			{
				LootTable.ForceSeed(storeSeed);
				_lootPackage = LootTable.GenerateProceduralLootPackage(MinItems, MaxItems, lootLevel);
			}
		}

		// Every stocked item is parented under the vendor's transform.
		foreach ( var item in _lootPackage.Items )
		{
			if (item)
			{
				item.transform.SetParent(this.transform);
			}
		}
	}

	/// <summary>
	/// Shows the sell panel's buyback list instead of the stock; purchases then remove items from
	/// that list.
	/// </summary>
	public virtual void itemBuyBack()
	{
		_itemList = sellPanel.buybackItems;
		RefreshItemGrid();
	}

	public virtual void RefreshItemGrid()
	{
		// The grid is rebuilt from scratch on every call rather than updated in place.
		ClearItemGrid();
		System.Collections.Generic.List<InventoryItem> itemSet = _itemList;
		foreach ( var item in itemSet )
		{
			item.isInShop = true;
			// The cast requires ItemIconPrefab to carry a UIItemPurchase component.
			UIItemPurchase uiit = (UIItemPurchase)UnityEngine.Object.Instantiate(ItemIconPrefab);
			uiit.SetItem(item);
			uiit.itemTooltip = ItemToolTip;
			uiit.transform.SetParent(itemGrid.transform);
			uiit.itemVendor = VendorPanel;
			uiit.dragContainer = dragContainer;
			uiit.transform.localScale = Vector3.one;
			// Z is zeroed after reparenting so icons sit flat in the grid's plane.
			Vector3 vec = uiit.transform.localPosition;
			vec.z = 0;
			uiit.transform.localPosition = vec;
			if (specialCurrencySprite)
			{
				uiit.specialCurrencySprite = specialCurrencySprite;
				uiit.specialCurrencyText = specialCurrencyText;
			}

			_itemIcons.Add(uiit);
		}

		if (noInventoryText)
		{
			noInventoryText.gameObject.SetActive(false);
			if (itemSet.Count == 0)
			{
				noInventoryText.gameObject.SetActive(true);
			}
		}

		if (backpackPanel)
		{
			backpackPanel.Refresh();
		}

		// Turning the layout group off and on makes it lay out the newly added icons.
		itemGrid.enabled = false;
		itemGrid.enabled = true;
	}

	/// <summary>
	/// Buys one shop item, checking ownership, free space and funds in that order. It charges
	/// credits or the special currency and updates the displays.
	/// </summary>
	public virtual void purchaseLoot(InventoryItem item)
	{
		bool tru = true;
		if (item)
		{
			if (!pi)
			{
				pi = Game.GetPlayerInfo();
			}

			if (!_playerInventory)
			{
				_playerInventory = pi.Inventory;
			}

			// Items already held by the player, or with any owner, are not sold.
			if ( _playerInventory.Contains(item) )
			{
				return;
			}

			if ( item._owner != null)
			{
				return;
			}

			if (vendorType == "hackshop")
			{
				if (_playerInventory.DeckIsFull() == tru)
				{
					sellError("Deck is Full");
					return;
				}
			}
			else
			{
				if (_playerInventory.IsFull() == tru)
				{
					sellError("Backpack is Full");
					return;
				}
			}

			int price = item.SellValue;
			if (specialCurrency == String.Empty)
			{
				if (price <= _playerInventory.Credits)
				{
					MusicPlayer.GetInstance().PlayUiSound("event:/ui/hub_buy");
					_itemList.Remove(item);
					// Markup is removed so the item goes back to its base value. A 60-credit
					// listing with 20 markup costs 60, and the bought item keeps 40.
					item.SellValue = item.SellValue - item.VendorMarkup;
					item.VendorMarkup = 0;
					_playerInventory.AdjustCredits(-price, false);
					_playerInventory.AddItem(item);
					RefreshItemGrid();
					backpackPanel.Refresh();
					backpackPanel.BankWidget.updateWidget(-price);
					ItemToolTip.hideTooltip();
					stockModified = true;
					// Stock counts as empty only when the list being emptied is the package
					// itself; emptying the buyback list does not count.
					if (_itemList.Count == 0 && _lootPackage != null && _itemList == _lootPackage.Items)
					{
						stockEmpty = true;
						pi.EmptyStock(vendorType);
						if (Game.GetMission() && missionVendorDoesNotRestock)
						{
							if (MissionVendorMenu.GetInstance())
							{
								MissionVendorMenu.GetInstance().VendorIsEmpty();
							}
						}
					}
				}
				else
				{
					sellError("Not Enough Credits");
				}
			}
			else
			{
				// A missing currency key gives the same message as too little currency.
				if (pi.Progression.HasKey(specialCurrency))
				{
					if (price <= pi.Progression.GetKey(specialCurrency))
					{
						MusicPlayer.GetInstance().PlayUiSound("event:/ui/hub_buy");
						_itemList.Remove(item);
						// Items bought with special currency carry no sell value afterwards.
						item.SellValue = 0;
						item.VendorMarkup = 0;
						pi.Progression.AdjustKey(specialCurrency, -price);
						_playerInventory.AddItem(item);
						if (refreshInventoryOnPurchase == tru)
						{
							// With refreshInventoryOnPurchase, the remaining stock is destroyed
							// and displayItems then loads or generates a new package.
							WipeInventory();
						}

						displayItems();
						backpackPanel.Refresh();
						if (!PM)
						{
							PM = PopupMessage.GetInstance();
						}

						if (PM)
						{
							PM.ShowMessage_CurrencySpend(-price, specialCurrencyName);
						}
						ItemToolTip.hideTooltip();
					}
					else
					{
						sellError("Need " + price + " " + specialCurrencyName);
					}
				}
				else
				{
					sellError("Need " + price + " " + specialCurrencyName);
				}
			}
		}
	}

	protected virtual void sellError( string message)
	{
		ErrorPanel.ShowError(message);
	}

	protected virtual void ClearItemGrid()
	{
		foreach ( var item in _itemIcons )
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}

		_itemIcons.Clear();
	}

	public virtual void OnDisable()
	{
		// Clearing the flag keeps an auto-vendor coroutine cut short by deactivation from blocking
		// later AutoVendorJunk calls.
		isAutoVendoring = false;
		if (dragContainer != null)
		{
			// Only the first child of the drag container, if any, is destroyed.
			if (dragContainer.transform.childCount > 0)
			{
				var t = dragContainer.transform.GetChild(0);
				UnityEngine.Object.Destroy(t.gameObject);
			}
		}
	}
}
