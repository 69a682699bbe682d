/*
 * Keeps a player's credit balance and two item lists on one component: a backpack list and a deck
 * list. Any item tagged HACK_UTILITY goes to the deck and every other item goes to the backpack.
 * Adding, inserting, removing and destroying all use that tag check, move the item's transform
 * under this component or away from it, and call the item's backpack hooks; both lists share the
 * NumberOfSlots limit. Every set or adjust clamps credits between zero and CreditsCap. Serialize
 * and Deserialize convert the balance, slot count and item data to and from a PlayerInventoryData,
 * and LoadFrom builds a new inventory object from that data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class PlayerInventory : MonoBehaviour
{
	public int Credits = 0;
	
	/// <summary>
	/// Upper bound that SetCredits and AdjustCredits clamp Credits to; the constructor assigns it
	/// again as 999999.
	/// </summary>
	private int CreditsCap = 0x000F423F;

	/// <summary>
	/// Applies to each list on its own: the backpack and the deck can each hold this many before
	/// IsFull or DeckIsFull reports true.
	/// </summary>
	public int NumberOfSlots = 40;

	/// <summary>
	/// May hold null or destroyed entries, which is why the loops below test each item before using
	/// it.
	/// </summary>
	public List<InventoryItem> _inventoryItems = new List<InventoryItem>();

	/// <summary>
	/// Holds only HACK_UTILITY items, so the deck has its own slot count apart from the backpack.
	/// </summary>
	public List<InventoryItem> _deckItems = new List<InventoryItem>();

	public virtual void MissionStart()
    {
        // The bool cast on a Unity object is false for null or destroyed entries, so only live
        // items in both lists get the mission-start call.
        foreach (InventoryItem inventoryItem in _inventoryItems)
        {
            if ((bool) inventoryItem)
            {
                inventoryItem.InventoryMissionStart();
            }
        }
        foreach (InventoryItem deckItem in _deckItems)
        {
            if ((bool) deckItem)
            {
                deckItem.InventoryMissionStart();
            }
        }
	}

	public virtual void WipeInventory()
	{
		Credits = 0;
        foreach (InventoryItem inventoryItem in _inventoryItems)
        {
            if ((bool) inventoryItem)
            {
                // Object.Destroy only removes the object at the end of the frame, so unparenting
                // first takes the item out of this hierarchy at once.
                inventoryItem.gameObject.transform.parent = null;
                UnityEngine.Object.Destroy(inventoryItem.gameObject);
            }
        }
		// The list is replaced rather than cleared, so anyone still holding the old list keeps
		// seeing the old entries.
		_inventoryItems = new List<InventoryItem>();
        foreach (InventoryItem deckItem in _deckItems)
        {
            if ((bool)deckItem)
            {
                deckItem.gameObject.transform.parent = null;
                UnityEngine.Object.Destroy(deckItem.gameObject);
            }
        }
		_deckItems = new List<InventoryItem>();
	}

	public virtual void DumpMissionItems()
    {
        // Survivors are gathered in a separate list because the list being enumerated can't be
        // changed inside its own foreach.
        var keptItems = new List<InventoryItem>();
        foreach (InventoryItem inventoryItem in _inventoryItems)
		{
            if ((bool)inventoryItem)
            {
                if (inventoryItem.isMissionItem)
                {
                    inventoryItem.transform.parent = null;
                    UnityEngine.Object.Destroy(inventoryItem.gameObject);
                }
                else
                {
                    keptItems.Add(inventoryItem);
                }
            }
        }
        // Kept items come back in their original order, and entries that were null or destroyed
        // are no longer in the rebuilt list.
        _inventoryItems = new List<InventoryItem>();
        foreach (InventoryItem keptItem in keptItems)
        {
            if ((bool)keptItem)
            {
                _inventoryItems.Add(keptItem);
            }
        }
        keptItems = new List<InventoryItem>();
        // The deck gets the same filter, reusing keptItems after it was reset on the line above.
        foreach (InventoryItem inventoryItem in _deckItems)
        {
            if ((bool)inventoryItem)
            {
                if (inventoryItem.isMissionItem)
                {
                    inventoryItem.transform.parent = null;
                    UnityEngine.Object.Destroy(inventoryItem.gameObject);
                }
                else
                {
                    keptItems.Add(inventoryItem);
                }
            }
        }
        _deckItems = new List<InventoryItem>();
        foreach (InventoryItem keptItem in keptItems)
        {
            if ((bool)keptItem)
            {
                _deckItems.Add(keptItem);
            }
        }
	}

	public virtual int GetCredits()
	{
		return Credits;
	}

	public virtual void SetCredits(int amount)
	{
		Credits = amount;
		// Example: SetCredits(-5) stores 0, and SetCredits(2000000) stores CreditsCap.
		Credits = Mathf.Clamp(Credits, 0, CreditsCap);
	}

	public virtual void AdjustCredits(int amount)
	{
		AdjustCredits(amount, true);
	}

	public virtual void AdjustCredits(int amount, bool playSound)
	{
		// A zero amount counts as spending and plays the buy sound.
		if (playSound)
		{
			if (amount > 0)
			{
				MusicPlayer.GetInstance().PlayUiSound("event:/ui/credits_added");
			}
			else
			{
				MusicPlayer.GetInstance().PlayUiSound("event:/ui/hub_buy");
			}
		}
		// Only gains are passed to AchievementControl; spending is not passed on.
		if (amount > 0)
		{
			AchievementControl.AddCredits(amount);
		}
		Credits += amount;
		// The clamp comes after adding: Credits 50 with amount -80 gives -30, which is stored as
		// 0.
		Credits = Mathf.Clamp(Credits, 0, CreditsCap);
	}

	public virtual bool AddItem(InventoryItem item)
    {
        bool result = false;
        if (!item)
        {
            return false;
        }
        if ((bool)item)
        {
            // When the item has a RandomGearLoot component, the item is swapped for whatever DoMod
            // returns, and every check below applies to that returned item.
            RandomGearLoot randomGearLoot = item.gameObject.GetComponent<RandomGearLoot>();
            if ((bool)randomGearLoot)
            {
                item = randomGearLoot.DoMod();
            }
            // An auto-sell item turns into credits, with sound and achievement credit, and is
            // reported as added without entering either list.
            if (item.AutoSellOnLoot)
            {
                AdjustCredits(item.SellValue);
                return true;
            }
            if (item.HasTag("FALLBACK_GEAR"))
            {
                Debug.Log("Destroying fallback gear: " + item.GetDisplayName());
                item.transform.parent = null;
                UnityEngine.Object.Destroy(item.gameObject);
                return true;
            }
        }
        // Both branches return false for a duplicate or a full target list. Only a real add
        // parents the item under this component and calls OnAddToBackpack.
        if (item.HasTag("HACK_UTILITY"))
        {
            if (DeckContains(item))
            {
                return result;
            }
            if (!DeckIsFull())
            {
                _deckItems.Add(item);
                item.transform.parent = transform;
                item.OnAddToBackpack();
                result = true;
            }
        }
        else
        {
            if (Contains(item))
            {
                return result;
            }
            if (!IsFull())
            {
                _inventoryItems.Add(item);
                item.transform.parent = transform;
                item.OnAddToBackpack();
                result = true;
            }
        }
        return result;
	}

	public virtual bool AddItem(InventoryItem item, bool forceGive)
    {
        // Fallback gear is destroyed even when forceGive is true; without forceGive, every other
        // item goes through the one-argument AddItem.
        if (item && item.HasTag("FALLBACK_GEAR"))
        {
            Debug.Log("Destroying fallback gear: " + item.GetDisplayName());
            item.transform.parent = null;
            UnityEngine.Object.Destroy(item.gameObject);
            return true;
        }
        if (!forceGive)
        {
            return AddItem(item);
        }
        // With forceGive the capacity limit is ignored. An item already present is logged as an
        // error but still added again, so a list can grow past NumberOfSlots.
        if (item == null)
        {
            Debug.LogError("PlayerInventory.AddItem(): Passed item was null!");
            return false;
        }
        else if (Contains(item))
        {
            Debug.LogError("PlayerInventory.AddItem(): Trying to add [" + item + "], but it's already in the inventory!");
        }
        if (item.HasTag("HACK_UTILITY"))
        {
            _deckItems.Add(item);
            item.transform.parent = transform;
            item.OnAddToBackpack();
        }
        else
        {
            _inventoryItems.Add(item);
            item.transform.parent = transform;
            item.OnAddToBackpack();
        }
        return true;
	}

    /// <summary>
    /// Slot is checked against NumberOfSlots; a slot past the current end of the list puts the item
    /// last. Example: 3 items, slot 10, 40 slots.
    /// </summary>
    public virtual bool InsertItem(InventoryItem item, int slot)
    {
        bool result = false;
        // Fallback gear is destroyed before the null check; the item test here already guards
        // against null.
        if (item && item.HasTag("FALLBACK_GEAR"))
        {
            item.transform.parent = null;
            UnityEngine.Object.Destroy(item.gameObject);
            return true;
        }
        if (item == null)
        {
            Debug.LogWarning("Passed item was null!");
            return result;
        }
        if (item.HasTag("HACK_UTILITY"))
        {
            if (DeckContains(item))
            {
                Debug.LogWarning("Trying to insert [" + item + "], but it's already in the inventory!");
                return result;
            }
            // The bound is NumberOfSlots, not the list length, so any slot from 0 to NumberOfSlots
            // - 1 passes this check.
            if (slot >= NumberOfSlots || slot < 0)
            {
                Debug.LogError("Slot # is out of bounds.  Looking for slot " + slot + " out of 0 - " + (NumberOfSlots - 1) + ".");
                return result;
            }
            if (!DeckIsFull())
            {
                // Mathf.Min keeps the index valid for List.Insert. With 5 deck items, slot 2
                // inserts at index 2 and moves the old items at 2 to 4 one place later.
                _deckItems.Insert(Mathf.Min(slot, _deckItems.Count), item);
                item.transform.parent = transform;
                item.OnAddToBackpack();
                result = true;
            }
 
        }
        else
        {
            if (Contains(item))
            {
                Debug.LogWarning("Trying to insert [" + item + "], but it's already in the inventory!");
                return result;
            }
            if (slot >= NumberOfSlots || slot < 0)
            {
                Debug.LogError("Slot # is out of bounds.  Looking for slot " + slot + " out of 0 - " + (NumberOfSlots - 1) + ".");
                return result;
            }
            if (!IsFull())
            {
                // The backpack list uses the same clamped insert.
                _inventoryItems.Insert(Mathf.Min(slot, _inventoryItems.Count), item);
                item.transform.parent = transform;
                item.OnAddToBackpack();
                result = true;
            }
        }

        return result;
	}

	/// <summary>
	/// Passing null as the target unparents the item.
	/// </summary>
	public virtual bool RemoveItem(InventoryItem item)
	{
		return RemoveItem(item, null);
	}

	/// <summary>
	/// Removes the item from whichever list its tag selects, with no membership check and no
	/// OnRemoveFromBackpack call, then destroys its GameObject.
	/// </summary>
	public virtual void DestroyItem(InventoryItem item)
	{
		if (!item)
		{
			return;
		}
		if (item.HasTag("HACK_UTILITY"))
		{
			_deckItems.Remove(item);
		}
		else
		{
			_inventoryItems.Remove(item);
		}
		item.transform.parent = null;
		UnityEngine.Object.Destroy(item.gameObject);
	}

	/// <summary>
	/// Returns false for a null or destroyed item, or for one not in its list. Otherwise the item
	/// is reparented to targetTransform and notified, but not destroyed.
	/// </summary>
	public virtual bool RemoveItem(InventoryItem item, Transform targetTransform)
    {
        int result;
        if (!item)
        {
            Debug.LogWarning("PlayerInventory.RemoveItem(): Passed item was null!");
            result = 0;
        }
        else
        {
            if (item.HasTag("HACK_UTILITY"))
            {
                if (!DeckContains(item))
                {
                    Debug.LogWarning("PlayerInventory.RemoveItem(): Passed item [" + item + "] is not in this inventory!");
                    return false;
                }
                _deckItems.Remove(item);
            }
            else
            {
                if (!Contains(item))
                {
                    Debug.LogWarning("PlayerInventory.RemoveItem(): Passed item [" + item + "] is not in this inventory!");
                    return false;
                }
                _inventoryItems.Remove(item);
            }
            item.transform.parent = targetTransform;
            item.OnRemoveFromBackpack();
            result = 1;
        }
        return result != 0;
	}

	/// <summary>
	/// Reads only the backpack list; an index out of range logs an error and returns null.
	/// </summary>
	public virtual InventoryItem GetItemInSlot(int slot)
	{
		if (slot >= _inventoryItems.Count || slot < 0)
		{
			Debug.LogError("PlayerInventory.GetSlot(): Slot # is out of bounds.  Looking for slot " + slot + " out of 0 - " + (_inventoryItems.Count - 1) + ".");
			return null;
		}
		return _inventoryItems[slot];
	}

	/// <summary>
	/// There is no bounds check: an index outside the list makes the List indexer throw
	/// ArgumentOutOfRangeException.
	/// </summary>
	public virtual void Swap(int slotA, int slotB)
	{
		InventoryItem inventoryItem = _inventoryItems[slotA];
		_inventoryItems[slotA] = _inventoryItems[slotB];
		_inventoryItems[slotB] = inventoryItem;
	}

	public virtual void DeckSwap(int slotA, int slotB)
	{
		InventoryItem inventoryItem = _deckItems[slotA];
		_deckItems[slotA] = _deckItems[slotB];
		_deckItems[slotB] = inventoryItem;
	}

	/// <summary>
	/// Searches the list the tag selects. An item in neither list gives 0, the same value as the
	/// first slot, so check Contains first when that difference matters.
	/// </summary>
	public virtual int GetSlotContaining(InventoryItem item)
	{
		int result = 0;
		if (item.HasTag("HACK_UTILITY"))
		{
			if (DeckContains(item))
			{
				result = _deckItems.IndexOf(item);
			}
		}
		else if (Contains(item))
		{
			result = _inventoryItems.IndexOf(item);
		}
		return result;
	}

	public virtual int GetDeckSlotContaining(InventoryItem item)
	{
		int result = 0;
		if (DeckContains(item))
		{
			result = _deckItems.IndexOf(item);
		}
		return result;
	}

	public virtual int GetNumOccupiedSlots()
	{
		return _inventoryItems.Count;
	}

	public virtual int DeckGetNumOccupiedSlots()
	{
		return _deckItems.Count;
	}

	/// <summary>
	/// Can be negative once a forceGive add has pushed the list past NumberOfSlots.
	/// </summary>
	public virtual int GetNumFreeSlots()
	{
		return NumberOfSlots - _inventoryItems.Count;
	}

	public virtual int DeckGetNumFreeSlots()
	{
		return NumberOfSlots - _deckItems.Count;
	}

	public virtual bool IsFull()
	{
		return _inventoryItems.Count >= NumberOfSlots;
	}

	public virtual bool DeckIsFull()
	{
		return _deckItems.Count >= NumberOfSlots;
	}

	public virtual bool IsEmpty()
	{
		return _inventoryItems.Count <= 0;
	}

	public virtual bool DeckIsEmpty()
	{
		return _deckItems.Count <= 0;
	}

	/// <summary>
	/// Returns a new list, so callers may change it freely. The != null test uses Unity's equality,
	/// so it also drops destroyed items.
	/// </summary>
	public virtual List<InventoryItem> GetItems()
	{
		List<InventoryItem> list = new List<InventoryItem>();
		for (int i = 0; i < _inventoryItems.Count; i++)
		{
			if (_inventoryItems[i] != null)
			{
				list.Add(_inventoryItems[i]);
			}
		}
		return list;
	}

	public virtual List<InventoryItem> DeckGetItems()
	{
		List<InventoryItem> list = new List<InventoryItem>();
		for (int i = 0; i < _deckItems.Count; i++)
		{
			if (_deckItems[i] != null)
			{
				list.Add(_deckItems[i]);
			}
		}
		return list;
	}

	/// <summary>
	/// Routes by tag, so a HACK_UTILITY item is looked for only in the deck and any other item only
	/// in the backpack.
	/// </summary>
	public virtual bool Contains(InventoryItem item)
	{
		return !item.HasTag("HACK_UTILITY") ? _inventoryItems.Contains(item) : _deckItems.Contains(item);
	}

	public virtual bool DeckContains(InventoryItem item)
	{
		return _deckItems.Contains(item);
	}

	/// <summary>
	/// Returns the first backpack match in list order, or null; the deck is not searched.
	/// </summary>
	public virtual InventoryItem GetItemWithTag(string s)
	{
        foreach (InventoryItem inventoryItem in _inventoryItems)
        {
            if ((bool)inventoryItem && inventoryItem.HasTag(s))
            {
                return inventoryItem;
            }
        }
		return null;
	}

	public virtual InventoryItem DeckGetItemWithTag(string s)
	{
        foreach (InventoryItem inventoryItem in _deckItems)
        {
            if ((bool)inventoryItem && inventoryItem.HasTag(s))
            {
                return inventoryItem;
            }
        }
		return null;
	}

	public virtual bool HasTag(string s)
	{
        foreach (InventoryItem inventoryItem in _inventoryItems)
        {
            if ((bool)inventoryItem && inventoryItem.HasTag(s)) {
				return true;
			}
		}
		return false;
	}

	public virtual bool DeckHasTag(string s)
	{
        foreach (InventoryItem inventoryItem in _deckItems)
        {
            if ((bool)inventoryItem && inventoryItem.HasTag(s))
            {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// A backpack match returns the live _inventoryItems list itself, not a copy, so changes made
	/// through it change the backpack. A stash match returns a second GetAllItems result, and a
	/// deck item gives null.
	/// </summary>
	public virtual List<InventoryItem> WhereIsItem(InventoryItem item)
	{
		if (!item)
		{
			return null;
		}
        foreach (InventoryItem inventoryItem in _inventoryItems)
        {
            if ((bool)inventoryItem && inventoryItem == item)
            {
                return _inventoryItems;
            }
        }
        foreach (InventoryItem stashItem in Game.GetPlayerInfo().Stash.GetAllItems())
        {
            if ((bool)stashItem && stashItem == item)
            {
                return Game.GetPlayerInfo().Stash.GetAllItems();
            }
        }
		return null;
	}

	/// <summary>
	/// Checks the backpack and then the stash, but not the deck.
	/// </summary>
	public virtual bool HasTagInStashOrInventory(string s)
	{
        foreach (InventoryItem inventoryItem in _inventoryItems)
        {
            if ((bool)inventoryItem && inventoryItem.HasTag(s))
            {
				return true;
			}
		}
        foreach (InventoryItem stashItem in Game.GetPlayerInfo().Stash.GetAllItems())
        {
            if ((bool)stashItem && stashItem.HasTag(s))
            {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Enumerates the copy from GetItems, so RemoveItem can shrink _inventoryItems during the loop
	/// without breaking the enumeration; removed items end up with no parent.
	/// </summary>
	public virtual List<InventoryItem> GetItemsWithTags(string s, bool remove)
    {
        List<InventoryItem> list = new List<InventoryItem>();
        foreach (InventoryItem inventoryItem in GetItems())
        {
            if ((bool)inventoryItem && inventoryItem.HasTag(s))
            {
                list.Add(inventoryItem);
                if (remove)
                {
                    RemoveItem(inventoryItem);
                }
            }
		}
		return list;
	}

	/// <summary>
	/// Null or empty tags are ignored, so an empty list, or one holding only blanks, returns true.
	/// Every other tag needs a matching backpack item.
	/// </summary>
	public virtual bool HasAllTags(List<string> s)
    {
        foreach (String item in s)
        {
            if (string.IsNullOrEmpty(item))
            {
                continue;
            }
            if (!(bool)GetItemWithTag(item))
            {
                return false;
            }
        }
		return true;
	}

	/// <summary>
	/// Any one backpack match returns true; an empty list, or one holding only blank tags, returns
	/// false.
	/// </summary>
	public virtual bool HasTags(List<string> s)
    {
        foreach (String item in s)
        {
            if (string.IsNullOrEmpty(item))
            {
                continue;
            }
            if ((bool)GetItemWithTag(item))
            {
                return true;
            }
        }
		return false;
	}

	/// <summary>
	/// Destroyed entries are skipped, so the saved lists can be shorter than the live ones; list
	/// order is kept.
	/// </summary>
	public virtual object Serialize()
	{
		PlayerInventoryData playerInventoryData = new PlayerInventoryData();
		playerInventoryData.Credits = Credits;
		playerInventoryData.NumberOfSlots = NumberOfSlots;
		playerInventoryData.InventoryItemDatas = new List<object>();
		playerInventoryData.DeckItemDatas = new List<object>();
		foreach (InventoryItem inventoryItem in _inventoryItems)
		{
			if ((bool)inventoryItem)
			{
				playerInventoryData.InventoryItemDatas.Add(inventoryItem.Serialize());
			}
		}
		foreach (InventoryItem deckItem in _deckItems)
		{
			if ((bool)deckItem)
			{
				playerInventoryData.DeckItemDatas.Add(deckItem.Serialize());
			}
		}
		return playerInventoryData;
	}

	public virtual void Deserialize(object dataObject)
	{
		// dataObject must be a PlayerInventoryData: the as cast gives null for anything else, and
		// the next line reads from it.
		PlayerInventoryData playerInventoryData = dataObject as PlayerInventoryData;
		Credits = playerInventoryData.Credits;
		// NumberOfSlots is set before items are re-added, so the capacity checks in AddItem use
		// the loaded limit.
		NumberOfSlots = playerInventoryData.NumberOfSlots;
		// The old lists are replaced without destroying their items.
		_inventoryItems = new List<InventoryItem>();
		_deckItems = new List<InventoryItem>();
		foreach (object item in playerInventoryData.InventoryItemDatas)
		{
			// Items from both saved lists go through AddItem, so each lands in the list its tag
			// selects. Auto-sell, fallback-gear and RandomGearLoot handling run again at load, and
			// duplicates or items beyond capacity are not added.
			AddItem(InventoryItem.LoadFrom(item));
		}
		foreach (object deckItemData in playerInventoryData.DeckItemDatas)
		{
			AddItem(InventoryItem.LoadFrom(deckItemData));
		}
	}

	public static PlayerInventory LoadFrom(object dataObject)
	{
		// A new GameObject named Inventory holds the component, and Deserialize runs right after
		// AddComponent.
		GameObject gameObject = new GameObject("Inventory");
		PlayerInventory playerInventory = gameObject.AddComponent<PlayerInventory>();
		playerInventory.Deserialize(dataObject);
		return playerInventory;
	}

	public PlayerInventory()
	{
		// Repeats the field defaults, with CreditsCap written as 999999.
		CreditsCap = 999999;
		NumberOfSlots = 40;
		_inventoryItems = new List<InventoryItem>();
		_deckItems = new List<InventoryItem>();
	}

	public virtual void Main()
	{
	}
}

/// <summary>
/// Serializable holder for stash data: a slot count that defaults to 32 and three lists of item
/// data objects.
/// </summary>
[Serializable]
internal class PlayerStashData
{
	public int NumberOfSlots = 32;

	public List<object> InventoryItemDatas = new List<object>();

	public List<object> InventoryItemDatasA = new List<object>();

	public List<object> InventoryItemDatasB = new List<object>();
}
