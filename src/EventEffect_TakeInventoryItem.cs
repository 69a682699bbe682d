using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Takes items from the player by explicit reference, by type and by tag; everything taken is
/// recorded in itemsTaken and optionally destroyed.
/// </summary>
[Serializable]
public class EventEffect_TakeInventoryItem : EventEffect
{
    public List<InventoryItem> takeItems;
    public List<InventoryItem.ItemType> takeItemTypes;
    public List<string> takeItemTags;
    private List<InventoryItem> itemsTaken;
    public bool includeStash;
    public Transform moveItemsTo;
    public bool destroyItems;
    
    public EventEffect_TakeInventoryItem ()
    {
        takeItems = new List<InventoryItem>();
        takeItemTypes = new List<InventoryItem.ItemType>();
        takeItemTags = new List<string>();
        itemsTaken = new List<InventoryItem>();
    }
    
    public override void TriggerEffect (EventClass caller)
    {
        var inventory = Game.GetPlayerInfo().Inventory;
        if (!inventory)
        {
            Debug.LogError("No PlayerInventory found via PlayerMain.GetInstance().Inventory - whaaaat?!");
        }

        var carryItems = new List<InventoryItem>();
        carryItems = inventory.GetItems();

        // Taken items default to being parented under this effect's own transform when no
        // destination is set.
        if (!moveItemsTo)
        {
            moveItemsTo = transform;
        }

        foreach (InventoryItem match in takeItems)
        {
            var item = match;
            if (item)
            {
                Game.GetPlayerInfo().Inventory.RemoveItem(item, moveItemsTo);
                itemsTaken.Add(item);
            }
        }

        // Each listed type removes at most one carried item, the first match; list a type twice to
        // take two.
        foreach (InventoryItem.ItemType match2 in takeItemTypes)
        {
            var item2 = match2;
            if (item2 != InventoryItem.ItemType.Null)
            {
                // Iterates the snapshot taken before removals, so the same item can match a type
                // twice if it was already removed above.
                foreach (InventoryItem item3 in carryItems)
                {
                    if (item3.Type == item2)
                    {
                        itemsTaken.Add(item3);
                        Game.GetPlayerInfo().Inventory.RemoveItem(item3, moveItemsTo);
                        break;
                    }
                }
            }
        }

        // Tag matches are collected from the stash too when includeStash is set and a stash
        // exists.
        foreach (string match3 in takeItemTags)
        {
            var item4 = match3;
            if (!String.IsNullOrEmpty(item4))
            {
                itemsTaken.AddRange(Game.GetPlayerInfo().Inventory.GetItemsWithTags(item4, true));
                if (includeStash && Game.GetPlayerInfo().Stash)
                {
                    itemsTaken.AddRange(Game.GetPlayerInfo().Stash.GetItemsWithTags(item4, true));
                }
            }
        }

        // itemsTaken is never cleared, so a repeat trigger destroys every item taken on earlier
        // runs as well.
        if (destroyItems)
        {
            foreach (InventoryItem match4 in itemsTaken)
            {
                var itemToDestroy = match4;
                if (itemToDestroy)
                {
                    GameObject.Destroy(itemToDestroy.gameObject);
                }
            }
        }
    }
}
