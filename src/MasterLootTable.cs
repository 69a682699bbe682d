/*
 * Scene singleton that builds LootPackage instances from its own Loot list plus a random credit
 * amount. Awake registers the first instance and removes any later duplicate component;
 * GetInstance returns the registered one or logs an error. It never reseeds Random, so its draws
 * follow the current global seed state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class MasterLootTable : MonoBehaviour
{
	public List<InventoryItem> Loot = new List<InventoryItem>();

	public int MaxCreditsPerPackage = 1000;

	public bool AllowDuplicates = true;

	public virtual void Awake ()
	{
		CheckSingletonStatus();
	}

	public virtual LootPackage GenerateLootPackage (int minItems, int maxItems)
	{
		LootPackage lootpack = new LootPackage();
		lootpack.Items = GenerateLootPackageItems(Loot, minItems, maxItems);
		lootpack.Credits = GenerateLootPackageCredits();
		return lootpack;
	}

	private List<InventoryItem> GenerateLootPackageItems (List<InventoryItem> lootList, int minItems, int maxItems)
	{
		List<InventoryItem> lootPack = new List<InventoryItem>();

		// First off, determine how many items to give.
		// Both min and max are inclusive.
		int numItems = Random.Range(minItems, maxItems + 1);
		int i;

		// If we are allowing duplicates, OR if we want more items than the loot pool provides
		if (AllowDuplicates || numItems > lootList.Count)
		{
			for (i = 0; i < numItems; i++)
			{
				lootPack.Add(GetRandomItem(lootList));
			}
		}
		else
		{
			// Otherwise, we need to find unique indexes
			int[] uniqueIndexes = GenerateUniqueIndexes(numItems, lootList.Count);
			for (i = 0; i < numItems; i++)
			{
				// Pull the item from list, instantiate it.
				InventoryItem item = Instantiate(lootList[uniqueIndexes[i]]).GetComponent<InventoryItem>();
				item.OnGenerate();
				lootPack.Add(item);
			}
		}
		return lootPack;
	}

	private InventoryItem GetRandomItem(List<InventoryItem> lootList)
	{
		InventoryItem item = null;
		// Random.Range with int bounds already returns an int below lootList.Count, so rounding
		// leaves it unchanged.
		int itemIndex = Mathf.RoundToInt(Random.Range(0, lootList.Count));
		item = Instantiate(lootList[itemIndex]);
		item.OnGenerate();
		return item;
	}

	/// <summary>
	/// Same selection sampling as in LootTable but without changing the seed: no index is taken
	/// twice and the array ends up ascending.
	/// </summary>
	private int[] GenerateUniqueIndexes(int numSamples, int maxNum)
	{
		int[] retList = new int[numSamples];
		int samplesLeft = numSamples;

		for (int i = maxNum; i > 0; i--)
		{
			float prob = samplesLeft / (float)i;
			if (Random.value < prob)
				retList[--samplesLeft] = i-1;
			if (samplesLeft == 0)
				break;
		}

		if (samplesLeft != 0)
			retList[0]=0;

		return retList;
	}

	private int GenerateLootPackageCredits()
	{
		// Random.value spans 0 to 1, so credits run from 0 up to MaxCreditsPerPackage; 0.4567 with
		// the default 1000 truncates to 456.
		return (int)(Random.value * MaxCreditsPerPackage);
	}

    private void CheckSingletonStatus()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Debug.LogWarning("MasterLootTable.CheckSingletonStatus(): Found multiple instances.  Destroying this one: (" + this + ").");
            // Only this component is destroyed, not its GameObject.
            Destroy(this);
        }
    }

    [System.NonSerialized]
    private static MasterLootTable _instance;
    public static MasterLootTable GetInstance()
    {
        if (_instance == null)
            Debug.LogError("MasterLootTable.GetInstance(): No MasterLootTable found!  This is a singleton, but we don't instantiate these at runtime yet.  Make sure there's exactly one in the scene somewhere if it's being used!");
        return _instance;
    }
}
