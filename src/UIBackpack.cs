/*
 * Shows a player inventory as a grid of draggable item icons, with credit, special-currency and
 * capacity readouts; the subclass shows the active stash page instead. OnEnable binds the player's
 * inventory through SetInventory, which calls Refresh. Refresh updates the text widgets and calls
 * RefreshItemGrid, which runs ClearItemGrid and then creates and wires one icon per item.
 * Destroying an item takes two steps: SetDestroyItem stores the item and opens a confirm window,
 * then BTN_ConfirmDestroy or BTN_CancelDestroy finishes or resets it. Drag and click events are
 * forwarded to Listeners by SendMessage, and the static _instance is the last backpack whose base
 * OnEnable ran.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

[Serializable]
public class UIBackpack : MonoBehaviour
{
    public Text CreditsText;
    public Text CapacityText;
    public PipBar CapacityPipBar;
    public GridLayoutGroup ItemGrid;
    public UIItem ItemIconPrefab;
    public UIItem_Tooltip ItemToolTip;
    public string tooltipTag = String.Empty;
    public Menu_Vendor vendorPanel;
    public Menu_CharacterInventory loadoutPanel;
    public Menu_Deck deckPanel;
    /// <summary>
    /// Holds the icons built by the last RefreshItemGrid. ClearItemGrid destroys their GameObjects
    /// and replaces the list.
    /// </summary>
    public List<UIItem> _itemIcons = new List<UIItem>();
    public DiscardItemIcon DiscardIcon;
    /// <summary>
    /// Each non-null entry gets OnBeginDragItem, OnEndDragItem and OnClickItem by SendMessage. An
    /// entry that is this component's own GameObject is skipped with a warning.
    /// </summary>
    public GameObject[] Listeners = new GameObject[0];
    public UI_BankWidget BankWidget;
    public GameObject dragContainer;
    public GameObject errorPanel;
    public Text errorText;
    public PlayerInventory _inventory;
    private PlayerInfo pi;
    public GameObject backpack;
    public GameObject characters;
    public PlayerStash stash;
    /// <summary>
    /// Copied onto every item's isInLoadout each time the grid is rebuilt.
    /// </summary>
    public bool isInLoadout = false;
    /// <summary>
    /// When this or isDataLoot is set, the grid uses DeckGetItems and the capacity text uses
    /// DeckGetNumOccupiedSlots in place of the normal item list and count.
    /// </summary>
    public bool isDeckInventory = false;
    /// <summary>
    /// When set, Awake leaves the confirm window under its current parent.
    /// </summary>
    public bool isLoot = false;
    public bool isDataLoot = false;
    public bool doCompare = true;
    /// <summary>
    /// When not empty, CreditsText shows the progression key with this name in place of inventory
    /// credits.
    /// </summary>
    public string specialCurrency = string.Empty;
    public Text lunarCoin_txt;
    public Text skullCandy_txt;
    public Text eonCube_txt;
    public GameObject confirmWindow;
    public Text confirmText;
    /// <summary>
    /// The item waiting for confirmation; it is null when nothing is pending.
    /// </summary>
    InventoryItem destroyItem;
    PlayerInventory PINV;
    MusicPlayer MP;
    public SellItemIcon sellPanel;
    public InventorySort iSort;

    [NonSerialized]
    public static UIBackpack _instance;

    public virtual void Awake()
    {
        // Moves the confirm window up one level to its grandparent. Passing false keeps its local
        // position, rotation and scale rather than its world ones.
        if (confirmWindow != null && !isLoot)
        {
            confirmWindow.transform.SetParent(confirmWindow.transform.parent.parent, false);
        }
    }

    /// <summary>
    /// A null or destroyed item is ignored. An item whose GetOwner is non-null is refused, so the
    /// window never opens for it.
    /// </summary>
    public virtual void SetDestroyItem(InventoryItem i)
    {
        if (i)
        {
            if (i.GetOwner() != null)
            {
                return;
            }
            destroyItem = i;
            confirmWindow.SetActive(true);
            confirmText.text = "Permanently destroy\n" + i.GetDisplayName() + "?\nThis cannot be undone.";
        }
    }

    /// <summary>
    /// Does nothing if nothing is pending. PINV and MP are looked up lazily and cached on first
    /// use.
    /// </summary>
    public virtual void BTN_ConfirmDestroy()
    {
        if (!destroyItem)
        {
            return;
        }
        if (!PINV)
        {
            PINV = (Game.GetPlayerInfo()).Inventory;
        }
        if ((PINV && destroyItem))
        {
            // The item is removed only if the inventory holds it. An item outside the inventory
            // still gets OnDiscard and is destroyed.
            if ((PINV.Contains(destroyItem)))
            {
                PINV.RemoveItem(destroyItem);
            }
            // Unity's Destroy takes effect at the end of the frame, so the object is still usable
            // inside OnDiscard.
            destroyItem.OnDiscard();
            Destroy(destroyItem.gameObject);
            if (!MP)
            {
                MP = (MusicPlayer.GetInstance());
            }
            if ((MP))
            {
                MP.PlayUiSound("event:/ui/hub_trash");
            }
        }
        // BTN_CancelDestroy clears destroyItem, hides the window and refreshes, so Refresh runs
        // twice on this path.
        BTN_CancelDestroy();
        Refresh();
    }

    /// <summary>
    /// Goes straight to destruction without SetDestroyItem's owner check or the confirm window.
    /// </summary>
    public virtual void BypassTrash(InventoryItem i)
    {
        destroyItem = i;
        BTN_ConfirmDestroy();
    }

    public virtual void BTN_CancelDestroy()
    {
        destroyItem = null;
        if (confirmWindow)
        {
            confirmWindow.SetActive(false);
        }
        Refresh();
    }

    /// <summary>
    /// The inventory is bound only if none is set yet. SetInventory refreshes, but re-enabling with
    /// an inventory already bound does not refresh here.
    /// </summary>
    public virtual void OnEnable()
    {
        if (!pi)
        {
            pi = Game.GetPlayerInfo();
        }
        if (!(_inventory))
        {
            SetInventory((Game.GetPlayerInfo()).Inventory);
        }
        if (!(ItemToolTip))
        {
            ItemToolTip = (UIItem_Tooltip.GetInstance());
        }
        if ((backpack))
        {
            backpack.SetActive(true);
        }
        if ((characters))
        {
            characters.SetActive(false);
        }
        // Only the base OnEnable registers the instance. The stash subclass's override never sets
        // it.
        _instance = this;
    }

    /// <summary>
    /// BTN_CancelDestroy calls Refresh, which rebuilds the grid, and ClearItemGrid then destroys
    /// those icons again.
    /// </summary>
    public virtual void OnDisable()
    {
        isDataLoot = false;
        if (ItemToolTip != null)
        {
            ItemToolTip.hideTooltip();
        }
        BTN_CancelDestroy();
        ClearItemGrid();
        // The instance is cleared only when it still points here, so disabling an older backpack
        // leaves a newer registration in place.
        if (UIBackpack.GetInstance() == this)
        {
            _instance = null;
        }
    }

    public virtual void SetInventory(PlayerInventory inventory)
    {
        _inventory = inventory;
        Refresh();
    }

    public virtual PlayerInventory GetInventory()
    {
        return _inventory;
    }

    /// <summary>
    /// A null inventory falls through to Clear. Otherwise every readout is rebuilt from the
    /// inventory and the player's progression keys.
    /// </summary>
    public virtual void Refresh()
    {
        if (_inventory != null)
        {
            if (CreditsText != null)
            {
                if ((specialCurrency == string.Empty))
                {
                    // Large amounts are capped for display. For example, 1234567890 credits shows
                    // as "999,999,999+".
                    if (_inventory.Credits > 999999999)
                    {
                        CreditsText.text = TextFormatter.AddCommas(999999999) + "+";
                    }
                    else
                    {
                        CreditsText.text = TextFormatter.AddCommas(_inventory.Credits);
                    }
                    CreditsText.enabled = true;
                }
                else
                {
                    if (!(pi))
                    {
                        pi = (Game.GetPlayerInfo());
                    }
                    if ((pi.Progression.HasKey(specialCurrency)))
                    {
                        if ((pi.Progression.GetKey(specialCurrency) > 999999999))
                        {
                            CreditsText.text = ("x " + TextFormatter.AddCommas(999999999)) + "+";
                        }
                        else
                        {
                            CreditsText.text = ("x " + TextFormatter.AddCommas((pi.Progression.GetKey(specialCurrency))));
                        }
                    }
                    else
                    {
                        // A missing key shows a bare "0" without the "x " prefix used when the key
                        // exists.
                        CreditsText.text = "0";
                    }
                    CreditsText.enabled = true;
                }
            }
            if (!(pi))
            {
                pi = Game.GetPlayerInfo();
            }
            if (((bool)eonCube_txt))
            {
                // Each extra currency row is hidden first and shown only when its progression key
                // exists.
                eonCube_txt.transform.parent.gameObject.SetActive(false);
                if (pi.Progression.HasKey("CURR_EON_CUBE"))
                {
                    eonCube_txt.text = ("x " + TextFormatter.AddCommas(pi.Progression.GetKey("CURR_EON_CUBE"))) + " Eon Cube";
                    eonCube_txt.transform.parent.gameObject.SetActive(true);
                }
            }
            if (((bool)lunarCoin_txt))
            {
                lunarCoin_txt.transform.parent.gameObject.SetActive(false);
                if (pi.Progression.HasKey("LNY_COIN"))
                {
                    lunarCoin_txt.text = ("x " + TextFormatter.AddCommas(pi.Progression.GetKey("LNY_COIN"))) + " Lunar Coin";
                    lunarCoin_txt.transform.parent.gameObject.SetActive(true);
                }
            }
            if (((bool)skullCandy_txt))
            {
                skullCandy_txt.transform.parent.gameObject.SetActive(false);
                if (pi.Progression.HasKey("HAL_CANDY"))
                {
                    skullCandy_txt.text = ("x " + TextFormatter.AddCommas(pi.Progression.GetKey("HAL_CANDY"))) + " Skull Candy";
                    skullCandy_txt.transform.parent.gameObject.SetActive(true);
                }
            }
            if (CapacityText != null)
            {
                if ((isDeckInventory || isDataLoot))
                {
                    // Both counts are zero-padded to two digits. For example, 7 occupied deck
                    // slots out of 30 shows "07/30".
                    CapacityText.text = TextFormatter.AddLeadingZeroes((_inventory.DeckGetNumOccupiedSlots() + string.Empty), 2) + "/" + TextFormatter.AddLeadingZeroes((_inventory.NumberOfSlots + string.Empty), 2);
                }
                else
                {
                    CapacityText.text = TextFormatter.AddLeadingZeroes((_inventory.GetNumOccupiedSlots() + string.Empty), 2) + "/" + TextFormatter.AddLeadingZeroes((_inventory.NumberOfSlots + string.Empty), 2);
                }
                CapacityText.enabled = true;
            }
            if (CapacityPipBar != null)
            {
                // The pip bar always uses GetNumOccupiedSlots, even in deck or data-loot mode.
                CapacityPipBar.SetValue(_inventory.GetNumOccupiedSlots(), _inventory.NumberOfSlots);
                CapacityPipBar.gameObject.SetActive(true);
            }
            if (ItemGrid != null)
            {
                RefreshItemGrid();
            }
            if (ItemToolTip != null)
            {
                ItemToolTip.hideTooltip();
            }
        }
        else
        {
            Clear();
        }
    }

    /// <summary>
    /// Also nulls _inventory, so the next OnEnable binds the player inventory again. The extra
    /// currency rows are left as they were.
    /// </summary>
    public virtual void Clear()
    {
        _inventory = null;
        if (CreditsText != null)
        {
            CreditsText.text = string.Empty;
            CreditsText.enabled = false;
        }
        if (CapacityText != null)
        {
            CapacityText.text = string.Empty;
            CapacityText.enabled = false;
        }
        if (CapacityPipBar != null)
        {
            CapacityPipBar.SetValue(0, 0);
            CapacityPipBar.gameObject.SetActive(false);
        }
        if (ItemGrid != null)
        {
            ClearItemGrid();
        }
    }

    /// <summary>
    /// Requires a non-null _inventory and ItemGrid. Refresh checks both before calling this.
    /// </summary>
    public virtual void RefreshItemGrid()
    {
        ClearItemGrid();
        List<InventoryItem> Inventory = null;
        if ((isDeckInventory || isDataLoot))
        {
            Inventory = _inventory.DeckGetItems();
        }
        else
        {
            Inventory = _inventory.GetItems();
        }
        foreach (InventoryItem i in Inventory)
        {
            i.isInLoadout = isInLoadout;
            // The prefab must be a UIItemDraggable, or this cast throws InvalidCastException.
            UIItemDraggable nitemDraggable = (UIItemDraggable)Instantiate(ItemIconPrefab);
            if (!(doCompare))
            {
                nitemDraggable.DoStatCompare = false;
            }
            if ((sellPanel))
            {
                nitemDraggable._sellPanel = sellPanel;
            }
            nitemDraggable.SetItem(i);
            // Hints are set only when tooltipTag is not empty. Crated items get the loot hint,
            // deck and data-loot items get the load hint, and the rest get tooltipTag.
            if (tooltipTag != string.Empty)
            {
                if (i.GetIsCrated())
                {
                    nitemDraggable.tooltipTag = "Right-click to loot";
                }
                else
                {
                    if ((isDeckInventory || isDataLoot))
                        nitemDraggable.tooltipTag = "Right-click to load";
                    else
                        nitemDraggable.tooltipTag = tooltipTag;
                }
            }
            nitemDraggable.itemTooltip = ItemToolTip;
            nitemDraggable.transform.SetParent(ItemGrid.transform, false);
            // The added UIBackpackIconLink points back at this backpack.
            nitemDraggable.gameObject.AddComponent<UIBackpackIconLink>().Backpack = this;
            nitemDraggable.uiBackpack = this;
            _itemIcons.Add(nitemDraggable);
            if (vendorPanel != null)
            {
                nitemDraggable.setVendorMenu(vendorPanel);
            }
            if (dragContainer != null)
            {
                nitemDraggable.dragContainer = dragContainer;
            }
            if (loadoutPanel != null)
            {
                nitemDraggable.loadoutPanel = loadoutPanel;
            }
            if (deckPanel != null)
            {
                nitemDraggable.deckPanel = deckPanel;
            }
        }
        // Turning the GridLayoutGroup off and on marks its layout dirty, so the newly parented
        // icons are arranged.
        ItemGrid.enabled = false;
        ItemGrid.enabled = true;
        if (iSort != null)
        {
            // The filter gets _inventory._inventoryItems even in deck mode, where the icons came
            // from DeckGetItems.
            iSort.CheckFilter(_inventory._inventoryItems, _itemIcons);
        }
    }

    public virtual void ClearItemGrid()
    {
        foreach (UIItem i in _itemIcons)
        {
            Destroy(i.gameObject);
        }
        // Only the first child of dragContainer is destroyed.
        if ((dragContainer != null) && dragContainer.transform.childCount > 0)
        {
            Transform t = dragContainer.transform.GetChild(0);
            Destroy(t.gameObject);
        }
        // A new list is assigned rather than clearing the old one, so any caller holding the
        // previous list keeps its destroyed entries.
        _itemIcons = new List<UIItem>();
    }

    /// <summary>
    /// Lights the discard target for the length of the drag. OnEndDragItem turns it off again.
    /// </summary>
    public virtual void OnBeginDragItem(UIItem item)
    {
        if (DiscardIcon != null)
        {
            DiscardIcon.Enable();
        }
        GameObject ui;
        foreach (GameObject ui_loopVar in Listeners)
        {
            ui = ui_loopVar;
            if (ui)
            {
                // Sending to our own object would re-enter this method, which the warning calls an
                // infinite loop.
                if (ui.gameObject == gameObject)
                {
                    Debug.LogWarning("Attempting to SendMessage to our own gameobject.  This would cause an infinite loop!");
                }
                else
                {
                    ui.SendMessage("OnBeginDragItem", item, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public virtual void OnEndDragItem(UIItem item)
    {
        if (DiscardIcon != null)
        {
            DiscardIcon.Disable();
        }
        GameObject ui;
        foreach (GameObject ui_loopVar in Listeners)
        {
            ui = ui_loopVar;
            if (ui)
            {
                if (ui == gameObject)
                {
                    Debug.LogWarning("Attempting to SendMessage to our own gameobject.  This would cause an infinite loop!");
                }
                else
                {
                    ui.SendMessage("OnEndDragItem", item, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// The linked stash handles the click first, then each listener receives it.
    /// </summary>
    public virtual void OnClickItem(PointerEventData data)
    {
        if ((stash))
        {
            stash.OnClickItem(data);
        }
        GameObject ui;
        foreach (GameObject ui_loopVar in Listeners)
        {
            ui = ui_loopVar;
            if (ui)
            {
                if (ui == gameObject)
                {
                    Debug.LogWarning("Attempting to SendMessage to our own gameobject.  This would cause an infinite loop!");
                }
                else
                {
                    ui.SendMessage("OnClickItem", data, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    /// <summary>
    /// Returns the registered backpack, or null if none is enabled.
    /// </summary>
    public static UIBackpack GetInstance()
    {
        if (_instance != null)
        {
            return _instance;
        }
        return null;
    }
}

/// <summary>
/// Shows one page of the player's PlayerStash in place of the inventory and links that stash to a
/// separate player backpack, uibackpack.
/// </summary>
[Serializable]
public class UIBackpackStash : UIBackpack
{
    public PlayerStash inventoryStash;
    /// <summary>
    /// The player's backpack panel. OnEnable gives it the stash and gives the stash a reference
    /// back to it.
    /// </summary>
    public UIBackpack uibackpack;
    public List<InventoryItem> activeInventory;
    public RectTransform StashButton0;
    public RectTransform StashButton1;
    public RectTransform StashButton2;

    /// <summary>
    /// All three buttons shrink to 0.8 scale, and only the chosen one returns to full size. An
    /// index outside 0–2 is still passed to SetActiveStash but leaves every button small.
    /// </summary>
    public virtual void BTN_SetActiveStash(int i)
    {
        inventoryStash.SetActiveStash(i);
        StashButton0.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        StashButton1.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        StashButton2.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        switch (i)
        {
            case 0:
                StashButton0.localScale = Vector3.one;
                break;
            case 1:
                StashButton1.localScale = Vector3.one;
                break;
            case 2:
                StashButton2.localScale = Vector3.one;
                break;
        }
    }

    /// <summary>
    /// Does not call the base method, so pi, _inventory and _instance are not set here. ShowStash
    /// runs before page 0 is selected, so every enable starts on page 0.
    /// </summary>
    public override void OnEnable()
    {
        inventoryStash = (Game.GetPlayerInfo()).Stash;
        if ((inventoryStash))
        {
            uibackpack.stash = inventoryStash;
            inventoryStash.uiBackpackStash = this;
            inventoryStash.backpack = uibackpack;
            inventoryStash.ShowStash();
            BTN_SetActiveStash(0);
        }
        if (!(ItemToolTip))
        {
            ItemToolTip = (UIItem_Tooltip.GetInstance());
        }
        if ((backpack))
        {
            backpack.SetActive(true);
        }
        if ((characters))
        {
            characters.SetActive(false);
        }
    }

    /// <summary>
    /// Unlike the base, this does not hide the tooltip, cancel a pending destroy, reset isDataLoot
    /// or unregister _instance.
    /// </summary>
    public override void OnDisable()
    {
        ClearItemGrid();
    }

    public virtual PlayerStash Stash_GetInventory()
    {
        return inventoryStash;
    }

    /// <summary>
    /// Forwards to the stash, and does nothing when there is no stash.
    /// </summary>
    public virtual void AcceptDroppedItem(BaseEventData data)
    {
        if ((inventoryStash))
        {
            inventoryStash.AcceptDroppedItem(data);
        }
    }

    public virtual void DropFromStashToBackpack(BaseEventData data)
    {
        if ((inventoryStash))
        {
            inventoryStash.DropFromStashToBackpack(data);
        }
    }

    /// <summary>
    /// Updates only capacity, grid and tooltip; credits and currencies are left untouched. Without
    /// a stash, base.Clear nulls _inventory and hides the text.
    /// </summary>
    public override void Refresh()
    {
        if ((inventoryStash))
        {
            if ((CapacityText))
            {
                CapacityText.text = TextFormatter.AddLeadingZeroes((inventoryStash.GetNumOccupiedSlots() + string.Empty), 2) + "/" + TextFormatter.AddLeadingZeroes((inventoryStash.NumberOfSlots + string.Empty), 2);
                CapacityText.enabled = true;
            }
            if ((ItemGrid))
            {
                RefreshItemGrid();
            }
            if ((ItemToolTip))
            {
                ItemToolTip.hideTooltip();
            }
        }
        else
        {
            base.Clear();
        }
    }

    /// <summary>
    /// Requires inventoryStash to be set. Refresh checks this, but a direct call does not.
    /// </summary>
    public override void RefreshItemGrid()
    {
        ClearItemGrid();
        activeInventory = inventoryStash.GetItems();
        foreach (InventoryItem i in activeInventory)
        {
            // Marks every shown item as in the stash. Vendor, deck, sell-panel and compare
            // settings are not applied to these icons.
            i.isInStash = true;
            UIItemDraggable nitemDraggable = (UIItemDraggable)Instantiate(ItemIconPrefab);
            nitemDraggable.SetItem(i);
            if (tooltipTag != string.Empty)
            {
                nitemDraggable.tooltipTag = tooltipTag;
            }
            nitemDraggable.itemTooltip = ItemToolTip;
            nitemDraggable.transform.SetParent(ItemGrid.transform, false);
            // Stash icons get a UIStashIconLink to the stash instead of a backpack link.
            nitemDraggable.gameObject.AddComponent<UIStashIconLink>().Stash = inventoryStash;
            nitemDraggable.uiBackpack = this;
            _itemIcons.Add(nitemDraggable);
            if (dragContainer != null)
            {
                nitemDraggable.dragContainer = dragContainer;
            }
            if (loadoutPanel != null)
            {
                nitemDraggable.loadoutPanel = loadoutPanel;
            }
        }
        ItemGrid.enabled = false;
        ItemGrid.enabled = true;
        if (iSort != null)
        {
            iSort.CheckFilter(activeInventory, _itemIcons);
        }
    }

    public override void ClearItemGrid()
    {
        foreach (UIItem i in _itemIcons)
        {
            Destroy(i.gameObject);
        }
        if ((dragContainer != null) && dragContainer.transform.childCount > 0)
        {
            Transform t = dragContainer.transform.GetChild(0);
            Destroy(t.gameObject);
        }
        // Empties the existing list instead of replacing it, so other holders of the list see it
        // empty.
        _itemIcons.Clear();
    }
}
