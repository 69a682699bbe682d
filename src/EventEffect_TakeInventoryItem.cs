/*
 * Takes items away from the player when the effect fires, from three sources: the listed item
 * objects, the first carried item of each listed type, and every item matching each listed tag.
 * Named and typed items are removed from the inventory to moveItemsTo, which falls back to this
 * component's own transform. Tag matches come from the inventory, and also from the stash when
 * includeStash is set and a stash exists. Everything gathered lands in itemsTaken, which
 * destroyItems then uses to destroy the game objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EventEffect_TakeInventoryItem : EventEffect
{
    public List<InventoryItem> takeItems;
    public List<InventoryItem.ItemType> takeItemTypes;
    public List<string> takeItemTags;
    /// <summary>
    /// Accumulates every item this effect has gathered and feeds the destroy pass at the end of
    /// TriggerEffect.
    /// </summary>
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

        // Without an assigned destination, removed items are handed to this effect's own
        // transform.
        if (!moveItemsTo)
        {
            moveItemsTo = transform;
        }

        foreach (InventoryItem item in takeItems)
        {
            if (item)
            {
                Game.GetPlayerInfo().Inventory.RemoveItem(item, moveItemsTo);
                itemsTaken.Add(item);
            }
        }

        // Types equal to Null are skipped; for the others, only the first carried match is taken,
        // and the break ends iteration right after RemoveItem changes the inventory.
        foreach (InventoryItem.ItemType itemType in takeItemTypes)
        {
            if (itemType != InventoryItem.ItemType.Null)
            {
                foreach (InventoryItem carried in carryItems)
                {
                    if (carried.Type == itemType)
                    {
                        itemsTaken.Add(carried);
                        Game.GetPlayerInfo().Inventory.RemoveItem(carried, moveItemsTo);
                        break;
                    }
                }
            }
        }

        foreach (string itemTag in takeItemTags)
        {
            if (!String.IsNullOrEmpty(itemTag))
            {
                // Items found by tag are added to itemsTaken here rather than through RemoveItem.
                itemsTaken.AddRange(Game.GetPlayerInfo().Inventory.GetItemsWithTags(itemTag, true));
                if (includeStash && Game.GetPlayerInfo().Stash)
                {
                    itemsTaken.AddRange(Game.GetPlayerInfo().Stash.GetItemsWithTags(itemTag, true));
                }
            }
        }

        if (destroyItems)
        {
            // Covers items from all three sources, skipping any entry Unity already reports as
            // destroyed.
            foreach (InventoryItem itemToDestroy in itemsTaken)
            {
                if (itemToDestroy)
                {
                    GameObject.Destroy(itemToDestroy.gameObject);
                }
            }
        }
    }
}
