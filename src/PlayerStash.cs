/*
 * Holds the player's stash as three item lists (tabs), one of them selected by activeStash, and
 * moves items between the selected tab and the player's inventory in response to pointer events
 * from the stash and backpack UI. Most adds, removes, lookups and capacity checks switch on
 * activeStash, so they act on the selected tab only, while GetAllItems, HasTag, WipeStash and
 * Serialize walk all three tabs. activeInventory is an alias for the selected list and is what the
 * stash UI reads. SetActiveStash and the add, insert and remove methods keep it pointed at that
 * list. Serialize and Deserialize convert to and from a PlayerStashData with one entry list per
 * tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

[Serializable]
public class PlayerStash : MonoBehaviour
{
    /// <summary>
    /// Capacity of each tab. IsFull and InsertItem compare the selected tab against it, and
    /// Deserialize sets it back to 32.
    /// </summary>
    public int NumberOfSlots = 32;

    /// <summary>
    /// activeStash values 0, 1 and 2 select these three tabs in order. WipeStash and Deserialize
    /// replace them with new lists, so any outside reference to an old list stops seeing later
    /// changes.
    /// </summary>
    public List<InventoryItem> _inventoryItems = new List<InventoryItem>();
    public List<InventoryItem> _inventoryItemsA = new List<InventoryItem>();
    public List<InventoryItem> _inventoryItemsB = new List<InventoryItem>();

    /// <summary>
    /// Fetched from Game.GetPlayerInfo() the first time ShowStash or a drop handler needs it.
    /// </summary>
    PlayerInventory playerInventory;
    public UIBackpack backpack;
    public UIBackpackStash uiBackpackStash;

    StashData stashData;

    /// <summary>
    /// The same list object as the selected tab, and it is also handed to the stash UI, so Swap and
    /// other in-place edits show on the next Refresh.
    /// </summary>
    public List<InventoryItem> activeInventory;
    /// <summary>
    /// Expected to be 0, 1 or 2. Other values match no case in the switches below: the lists are
    /// left untouched, Contains returns false and IsFull returns true.
    /// </summary>
    public int activeStash = 0;

    /// <summary>
    /// Selects tab i and hands the matching list to the stash UI before redrawing it. For an i
    /// outside 0..2, activeStash still changes but activeInventory keeps its old list.
    /// </summary>
    public virtual void SetActiveStash(int i)
    {
        activeStash = i;
        switch (i)
        {
            case 0: activeInventory = _inventoryItems; break;
            case 1: activeInventory = _inventoryItemsA; break;
            case 2: activeInventory = _inventoryItemsB; break;
        }
        uiBackpackStash.activeInventory = activeInventory;
        uiBackpackStash.Refresh();
    }

    /// <summary>
    /// Stores activeInventory back into the current tab's field. This only has an effect when
    /// activeInventory points at some list other than that tab's, since it is normally the same
    /// list.
    /// </summary>
    public virtual void WriteToStash()
    {
        switch (activeStash)
        {
            case 0: _inventoryItems = activeInventory; break;
            case 1: _inventoryItemsA = activeInventory; break;
            case 2: _inventoryItemsB = activeInventory; break;
        }
        uiBackpackStash.activeInventory = activeInventory;
        uiBackpackStash.Refresh();
    }

    /// <summary>
    /// Exchanges two entries in place on the selected tab. Both indices must be below
    /// activeInventory.Count or the list indexer throws; swapping 0 and 2 of [a,b,c] gives [c,b,a].
    /// </summary>
    public virtual void Swap(int slotA, int slotB)
    {
        InventoryItem placeholder = activeInventory[slotA];
        activeInventory[slotA] = activeInventory[slotB];
        activeInventory[slotB] = placeholder;
    }

    public virtual void Refresh()
    {
        // Unity objects test false when unassigned or destroyed, so a missing panel is skipped
        // rather than throwing.
        if(uiBackpackStash)
			uiBackpackStash.Refresh();

        if(backpack)
			backpack.Refresh();
    }

    /// <summary>
    /// Destroys the game object of every non-null item on all three tabs, then gives each tab a new
    /// empty list.
    /// </summary>
    public virtual void WipeStash()
    {
        foreach(InventoryItem item in _inventoryItems)
        {
            if (item)
            {
                // Destroy only takes effect at the end of the frame, so unparenting first detaches
                // the item from the stash straight away.
                item.gameObject.transform.parent = null;
                Destroy(item.gameObject);
            }
        }
        foreach(InventoryItem item in _inventoryItemsA)
        {
            if(item)
            {
                item.gameObject.transform.parent = null;
                Destroy(item.gameObject);
            }
        }
        foreach(InventoryItem item in _inventoryItemsB)
        {
            if(item)
            {
                item.gameObject.transform.parent = null;
                Destroy(item.gameObject);
            }
        }
        _inventoryItems = new List<InventoryItem>();
        _inventoryItemsA = new List<InventoryItem>();
        _inventoryItemsB = new List<InventoryItem>();
    }

    // Logistical functions

    public virtual void ShowStash()
    {
        // Resolves the player inventory if needed, redraws the stash, then binds the backpack
        // panel to that inventory before redrawing it.
        if (!playerInventory)
			playerInventory = Game.GetPlayerInfo().Inventory;

		if (uiBackpackStash)
			uiBackpackStash.Refresh();
		if (backpack)
		{
			backpack.SetInventory(playerInventory);
			backpack.Refresh();
		}
    }

    // Internal functions

    private InventoryItem GetHoverItem(PointerEventData data)
    {
        // The item comes from the dragged object, not the object under the pointer. The method
        // returns null when nothing is being dragged or the dragged object has no UIItem.
        GameObject go = data.pointerDrag;

        if (go == null)
            return null;

        UIItem uiItem = go.GetComponent<UIItem>();

        if (uiItem == null)
            return null;

        return uiItem.GetItem();
    }

    public virtual void OnClickItem(PointerEventData data)
    {
        switch (data.button)
        {
            case PointerEventData.InputButton.Left:
                break;
            // A right-click passes the same event to the drop handler, so GetHoverItem reads its
            // pointerDrag exactly as for a real drop.
            case PointerEventData.InputButton.Right:
                AcceptDroppedItem(data);
                break;
            case PointerEventData.InputButton.Middle:
                break;
        }
    }

    /// <summary>
    /// Moves a dragged item from the player's inventory into the selected tab. The tab must have
    /// room, the item must not already be on it, and the inventory's RemoveItem (given this
    /// transform) must succeed. Only then is the item added and both panels redrawn.
    /// </summary>
    public virtual void AcceptDroppedItem(BaseEventData data)
    {
        if (data is PointerEventData)
        {
            var cast = data as PointerEventData;
            InventoryItem dropItem = GetHoverItem(cast);
            if (dropItem)
            {
                // A crated item is not moved. If the dragged UI object carries a crate, unlocking
                // starts as a coroutine on this component and the handler returns.
                if (dropItem.GetIsCrated() )
                {
                    GameObject go = (data as PointerEventData).pointerDrag;
                    if(go)
                    {
                        UIItemDraggable miid = go.GetComponent<UIItemDraggable>();
                        if (miid && miid.crate)
                        {
                            StartCoroutine(miid.crate.UnlockTheCrate());
                            return;
                        }
                    }
                }

                // marks this item as having been moved into the stash. mainly for use with credchits.
                dropItem.isInStash = true;
            }
            
			if (!playerInventory)
				playerInventory = Game.GetPlayerInfo().Inventory;

            if (playerInventory && !IsFull() && !Contains(dropItem))
            {
                // The item is added to the stash only after the inventory accepts the removal, so
                // a failed removal leaves the stash unchanged.
                if (playerInventory.RemoveItem(dropItem, transform))
                {
                    AddItem(dropItem);
                    uiBackpackStash.Refresh();
                    backpack.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// Reverses AcceptDroppedItem. The inventory must have room, must not already hold the item,
    /// and must accept it through AddItem. Only after that is the item removed from the selected
    /// tab and reparented to the inventory's transform.
    /// </summary>
    public virtual void DropFromStashToBackpack(BaseEventData data)
    {
        if (data is PointerEventData)
        {
            var cast = data as PointerEventData;
            InventoryItem dropItem = GetHoverItem(cast);

            if (!playerInventory)
                playerInventory = Game.GetPlayerInfo().Inventory;
            if (playerInventory && !playerInventory.IsFull() && !playerInventory.Contains(dropItem))
            {
                if (playerInventory.AddItem(dropItem))
                {
                    RemoveItem(dropItem, playerInventory.transform);
                    uiBackpackStash.Refresh();
                    backpack.Refresh();
                }
            }
        }
    }

	/// <summary>
	/// Add an item to the active stash.
	/// </summary>
	/// <remarks>This won't work if the stash is full.</remarks>
	/// <param name="item">The item being added.</param>
	/// <returns>Whether we successfully added the item.</returns>
    public virtual bool AddItem(InventoryItem item)
    {
		// Checks run in order: null, already on this tab, room. Only the first failing check logs,
		// and a full tab returns false silently. On success the item goes to the end of the
		// selected tab, becomes a child of this object and gets OnAddToBackpack.
		bool itemAdded = false;

		// value check
		if (item == null)
			Debug.LogError("PlayerStash.AddItem(): Passed item was null!");
		// duplication check
		else if (Contains(item))
			Debug.LogError("PlayerStash.AddItem(): Trying to add [" + item + "], but it's already in the inventory!");
		// space check
		else if (!IsFull())
		{
			switch(activeStash)
            {
                case 0: _inventoryItems.Add(item); activeInventory = _inventoryItems; break;
                case 1: _inventoryItemsA.Add(item); activeInventory = _inventoryItemsA; break;
                case 2: _inventoryItemsB.Add(item); activeInventory = _inventoryItemsB; break;
            }
            item.transform.parent = this.transform;
			item.OnAddToBackpack();

			itemAdded = true;
		}

        return itemAdded;
    }
	/// <summary>
	/// With forceGive the room check is skipped, so a tab can grow past NumberOfSlots; the null and
	/// duplicate checks still apply. Without forceGive this behaves exactly like AddItem(item).
	/// </summary>
	public virtual bool AddItem(InventoryItem item, bool forceGive)
    {
		bool itemAdded = false;

		if (!forceGive)
			itemAdded = AddItem(item);
		else
		{
			// value check
			if (item == null)
				Debug.LogError("PlayerStash.AddItem(): Passed item was null!");
			// duplication check
			else if (Contains(item))
				Debug.LogError("PlayerStash.AddItem(): Trying to add [" + item + "], but it's already in the inventory!");
			else
			{
            switch (activeStash)
            {
                case 0: _inventoryItems.Add(item); activeInventory = _inventoryItems; break;
                case 1: _inventoryItemsA.Add(item); activeInventory = _inventoryItemsA; break;
                case 2: _inventoryItemsB.Add(item); activeInventory = _inventoryItemsB; break;
            }
            item.transform.parent = this.transform;
			item.OnAddToBackpack();

			itemAdded = true;
			}
		}

        return itemAdded;
    }

    /// <summary>
    /// slot must lie within 0 to NumberOfSlots - 1; a slot past the tab's current count puts the
    /// item last.
    /// </summary>
    public virtual bool InsertItem(InventoryItem item, int slot)
    {
		bool itemInserted = false;

		// value check
		if (item == null)
			Debug.LogWarning("Passed item was null!");
		// duplication check
		else if (Contains(item))
			Debug.LogWarning("Trying to insert [" + item + "], but it's already in the inventory!");
		// slot value check
		else if (slot >= NumberOfSlots || slot < 0)
			Debug.LogError("Slot # is out of bounds.  Looking for slot " + slot + " out of 0 - " + (NumberOfSlots - 1) + ".");
		// space check
		else if (!IsFull())
		{
            // List.Insert throws for an index past Count, so Mathf.Min clamps the slot. Inserting
            // at slot 10 into a tab of 4 items places the item at index 4, the end.
            switch (activeStash)
            {
                case 0: _inventoryItems.Insert(Mathf.Min(slot, _inventoryItems.Count), item); activeInventory = _inventoryItems; break;
                case 1: _inventoryItemsA.Insert(Mathf.Min(slot, _inventoryItemsA.Count), item); activeInventory = _inventoryItemsA; break;
                case 2: _inventoryItemsB.Insert(Mathf.Min(slot, _inventoryItemsB.Count), item); activeInventory = _inventoryItemsB; break;
            }
            item.transform.parent = this.transform;
			item.OnAddToBackpack();

			itemInserted = true;
		}

        return itemInserted;
    }

	public virtual bool RemoveItem(InventoryItem item)
	{
		// A null target leaves the removed item unparented at the scene root.
		return RemoveItem(item, null);
	}

    public virtual bool RemoveItem(InventoryItem item, Transform targetTransform)
    {
		bool itemRemoved = false;

		// value check
		if (item == null)
			Debug.LogWarning("PlayerStash.RemoveItem(): Passed item was null!");
		// existence check
		else if (!Contains(item))
			Debug.LogWarning("PlayerStash.RemoveItem(): Passed item [" + item + "] is not in this inventory!");
		else
		{
            // Only the selected tab is searched by the Contains check above, so an item sitting on
            // another tab is reported as not in this inventory. Removed items are reparented to
            // targetTransform and receive OnRemoveFromBackpack.
            switch (activeStash)
            {
                case 0: _inventoryItems.Remove(item); activeInventory = _inventoryItems; break;
                case 1: _inventoryItemsA.Remove(item); activeInventory = _inventoryItemsA; break;
                case 2: _inventoryItemsB.Remove(item); activeInventory = _inventoryItemsB; break;
            }
            item.transform.parent = targetTransform;
			item.OnRemoveFromBackpack();

			itemRemoved = true;
		}

        return itemRemoved;
    }

    public virtual InventoryItem GetItemInSlot(int slot)
    {
        // Bounds are checked against activeInventory, but the item is read from the tab chosen by
        // activeStash. The two agree while activeInventory points at the selected tab; on an empty
        // tab every slot logs and returns null.
        if (slot >= activeInventory.Count || slot < 0)
        {
            Debug.LogError("PlayerStash.GetSlot(): Slot # is out of bounds.  Looking for slot " + slot + " out of 0 - " + (activeInventory.Count - 1) + ".");

            return null;
        }
        switch (activeStash)
        {
            case 0: return _inventoryItems[slot];
            case 1: return _inventoryItemsA[slot];
            case 2: return _inventoryItemsB[slot];
        }
        return null;
    }

	public virtual int GetSlotContaining(InventoryItem item)
	{
        // new int() is 0, so an item missing from the selected tab reports slot 0, the same as an
        // item that really is first. Callers need Contains to tell the two apart.
        int itemSlot = new int(); // default to 0; 
        if (Contains(item))
        {
            switch (activeStash)
            {
                case 0: itemSlot = _inventoryItems.IndexOf(item); break;
                case 1: itemSlot = _inventoryItemsA.IndexOf(item); break;
                case 2: itemSlot = _inventoryItemsB.IndexOf(item); break;
            }
        }

        return itemSlot;
	}

    public virtual int GetNumOccupiedSlots()
    {
        // Count includes any null entries in the tab.
        switch (activeStash)
        {
            case 0: return _inventoryItems.Count;
            case 1: return _inventoryItemsA.Count;
            case 2: return _inventoryItemsB.Count;
        }
        return 0;
    }

	public virtual int GetNumFreeSlots()
    {
        return NumberOfSlots - _inventoryItems.Count;
    }

	/// <summary>
	/// Whether the active stash is full. Yes/No only.
	/// </summary>
	/// <returns>Is the stash full?</returns>
    public virtual bool IsFull()
    {
        // A tab is full once its count reaches NumberOfSlots; with 32 slots, 32 items is full. An
        // activeStash outside 0..2 falls through and counts as full, which blocks AddItem and
        // InsertItem.
        switch (activeStash)
        {
            case 0: return (_inventoryItems.Count >= NumberOfSlots);
            case 1: return (_inventoryItemsA.Count >= NumberOfSlots);
            case 2: if (_inventoryItemsB.Count < NumberOfSlots) return false;
                    break;
        }
        return true;
    }

    public virtual bool IsEmpty()
    {
        // Reads activeInventory directly rather than switching on activeStash, and null entries
        // count as items.
        return activeInventory.Count <= 0;
    }


    public virtual List<InventoryItem> GetItems()
    {
        List<InventoryItem> returnItems = new List<InventoryItem>();
        // As a side effect this re-points activeInventory at the selected tab. The result is a new
        // list with nulls left out, so editing it does not change the stash.
        switch (activeStash)
        {
            case 0: activeInventory = _inventoryItems; break;
            case 1: activeInventory = _inventoryItemsA; break;
            case 2: activeInventory = _inventoryItemsB; break;
        }
        for (int i = 0; i < activeInventory.Count; i++)
        {
            if (activeInventory[i] != null)
                returnItems.Add(activeInventory[i]);
        }

        return returnItems;
    }

    public virtual List<InventoryItem> GetAllItems()
    {
        // Joins the tabs in order 0, A, B and skips nulls. The result is a new list, so callers
        // may change the stash while looping over it.
        List<InventoryItem> returnItems = new List<InventoryItem>();
        for (int i = 0; i < _inventoryItems.Count; i++)
            if (_inventoryItems[i] != null)
                returnItems.Add(_inventoryItems[i]);
        for (int i = 0; i < _inventoryItemsA.Count; i++)
            if (_inventoryItemsA[i] != null)
                returnItems.Add(_inventoryItemsA[i]);
        for (int i = 0; i < _inventoryItemsB.Count; i++)
            if (_inventoryItemsB[i] != null)
                returnItems.Add(_inventoryItemsB[i]);

        return returnItems;
    }

    public virtual bool Contains(InventoryItem item)
    {
        // Only the selected tab is searched, so the duplicate checks in AddItem and InsertItem do
        // not stop the same item from being on two different tabs.
        switch (activeStash)
        {
            case 0: return _inventoryItems.Contains(item);
            case 1: return _inventoryItemsA.Contains(item);
            case 2: return _inventoryItemsB.Contains(item);
        }
        return false;
    }

    public virtual bool HasTag(String s)
    {
        // Checks the items of all stashes.
        foreach (InventoryItem item in GetAllItems())
        {
            if (item && item.HasTag(s))
            {
                return true;
            }
        }

        return false;
    }

    public virtual List<InventoryItem> GetItemsWithTags(String s, bool remove)
    {

        // The returned list holds every tagged item from all tabs. With remove set, each match
        // also goes through RemoveItem(item), which searches only the selected tab and unparents
        // whatever it removes.
        List<InventoryItem> list = new List<InventoryItem>();

        // Checks the items of all stashes.
        foreach (InventoryItem item in GetAllItems())
        {
            if (item && item.HasTag(s))
            {
                list.Add(item);
                if (remove)
                {
                    RemoveItem(item);
                }
            }
        }

        return list;
    }


    public virtual System.Object Serialize()
    {
        // Each tab's non-null items are serialized in tab order into that tab's own list, so
        // Deserialize can refill the same tabs.
        PlayerStashData stashData = new PlayerStashData();

        stashData.NumberOfSlots = this.NumberOfSlots;
        stashData.InventoryItemDatas = new List<System.Object>();

        
        InventoryItem item = null;
        foreach (InventoryItem element in _inventoryItems)
        {
            item = element;

            if (item)
            {
                stashData.InventoryItemDatas.Add(item.Serialize());
            }
        }
        foreach (InventoryItem element in _inventoryItemsA)
        {
            item = element;

            if (item)
            {
                stashData.InventoryItemDatasA.Add(item.Serialize());
            }
        }
        foreach (InventoryItem element in _inventoryItemsB)
        {
            item = element;

            if (item)
            {
                stashData.InventoryItemDatasB.Add(item.Serialize());
            }
        }

        return stashData;
    }

    

    public virtual void Deserialize(System.Object dataObject)
    {
        PlayerStashData stashData = dataObject as PlayerStashData;

        // Null or wrong-typed data falls back to an empty PlayerStashData, which gives three empty
        // tabs.
        if (stashData == null)
            stashData = new PlayerStashData();

        // Capacity is set to 32 before loading, and each tab is filled through AddItem. An entry
        // beyond 32 in one tab is not added, and an entry that LoadFrom turns into null is logged
        // and skipped.
        NumberOfSlots = 32;
		_inventoryItems = new List<InventoryItem>();
        _inventoryItemsA = new List<InventoryItem>();
        _inventoryItemsB = new List<InventoryItem>();

        System.Object serializedItem = null;

        // activeStash and activeInventory are set together before each loop, because AddItem's
        // Contains and IsFull checks and its target list all follow activeStash.
        activeInventory = _inventoryItems;
        activeStash = 0;
        if (stashData.InventoryItemDatas != null)
        {
            foreach (System.Object element in stashData.InventoryItemDatas)
            {
                serializedItem = element;
                AddItem(InventoryItem.LoadFrom(serializedItem));
            }
        }

        activeInventory = _inventoryItemsA;
        activeStash = 1;
        if (stashData.InventoryItemDatasA != null)
        {
            foreach (System.Object element in stashData.InventoryItemDatasA)
            {
                serializedItem = element;
                AddItem(InventoryItem.LoadFrom(serializedItem));
            }
        }

        activeInventory = _inventoryItemsB;
        activeStash = 2;
        if (stashData.InventoryItemDatasB != null)
        {
            foreach (System.Object element in stashData.InventoryItemDatasB)
            {
                serializedItem = element;
                AddItem(InventoryItem.LoadFrom(serializedItem));
            }
        }

        activeInventory = _inventoryItems;
    }

    public static PlayerStash LoadFrom(System.Object dataObject)
    {
        // Creates a new scene object carrying a fresh stash and loads the data into it. Its UI and
        // inventory references start unassigned.
        GameObject stashObject = new GameObject("PlayerStash");
        PlayerStash stash = stashObject.AddComponent<PlayerStash>();

        stash.Deserialize(dataObject);

        return stash;
    }
}
