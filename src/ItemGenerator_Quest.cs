/*
 * Loads every InventoryItem asset under a Resources folder when Awake runs and caches those with a
 * negative Seed, keyed by that seed. The static GenerateItem_FromSeed finds the scene's component
 * through GetInstance and returns a fresh clone of the cached item whose seed matches.
 * Non-negative seeds and unknown ids only log and yield null. Lookups before Awake find an empty
 * cache.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Boo.Lang;

[Serializable]
public class ItemGenerator_Quest : MonoBehaviour
{
    public InventoryItem[] QuestItems;

    public IconGenerator iconGen;

    private string UniqueItemPath = "Inventory/Items/Quest";
    protected Dictionary<int, InventoryItem> UniqueItems = new Dictionary<int, InventoryItem>();

    /// <summary>
    /// Set by the first GetInstance call that finds a component; while it stays null, each call
    /// searches the scene again.
    /// </summary>
    [NonSerialized] static ItemGenerator_Quest _instance = null;

    public virtual void Awake()
    {
        IndexUniqueItems();
    }

    public static InventoryItem GenerateItem_FromSeed(int seed, InventoryItem.ItemType type)
    {
        return GetInstance().iGenerateItem_FromSeed(seed, type);
    }

    private InventoryItem iGenerateItem_FromSeed(int seed, InventoryItem.ItemType type)
    {
        InventoryItem item;

        // Only negative seeds name quest items, so zero counts as positive here.
        if (seed < 0)
        {
            item = GetQuestItem_ById(seed, type);
        } else
        {

            Debug.Log("ItemGenerator_Unique passed a POSITIVE id for item gen - should be negative: " + seed);
            item = null;
        }

        return item;
    }

    protected virtual void IndexUniqueItems()
    {
        UniqueItems = new Dictionary<int, InventoryItem>();

        QuestItems = Resources.LoadAll<InventoryItem>(UniqueItemPath);

        // Creates a cache of all unique items by Seed
        foreach (InventoryItem item in QuestItems)
        {
            // check if it's a valid unique item, and not already in cache
            if (item.Seed < 0)
            {
                // With duplicate seeds the first loaded item wins, and the check keeps Add from
                // throwing.
                if (UniqueItems.ContainsKey(item.Seed))
                {
                    continue;
                }
                UniqueItems.Add(item.Seed, item);
            }
        }
    }

    protected virtual InventoryItem GetQuestItem_ById(int id, InventoryItem.ItemType type)
    {
        InventoryItem item = null;

        if (UniqueItems.ContainsKey(id))
        {
            // Each call clones the cached asset, so callers get a copy rather than the cached
            // asset.
            item = MonoBehaviour.Instantiate(UniqueItems[id]).GetComponent<InventoryItem>();
        }
        else
        {
            Debug.Log("GetUniqueItem_ById could not find item of type " + type + " with id of: " + id);
        }

        return item;
    }

    public static ItemGenerator_Quest GetInstance()
    {
        // Find instance of manager on scene and assign it to instance variable.
        if (_instance == null)
        {
            _instance = (ItemGenerator_Quest)FindObjectOfType(typeof(ItemGenerator_Quest));
            // After this log the method returns null.
            if (_instance == null) Debug.LogError("ItemGenerator_Quest.GetInstance(): No ItemGenerator_Quest component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }
        return _instance;
    }
}
