/*
 * Builds LootPackage instances of items and credits, either from this asset's Loot list or from
 * ItemGenerator by level, type or vendor. All draws use Unity's global Random, and most steps add
 * one to Random.seed after a draw, so results depend on the seed set beforehand (for example by
 * ForceSeed) and on the exact order and number of calls. Items built through the private helpers
 * get OnGenerate before they are packed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[System.Serializable]
public class LootTable : ScriptableObject
{
	public List<InventoryItem> Loot = new List<InventoryItem>();
	
	public int MinCredits;
	public int MaxCredits;
	
	public bool AllowDuplicates;
	
	[System.NonSerialized]
	public static float forceSeed;

	/// <summary>
	/// Stores the value and reseeds Random with its integer part, so 42.9 seeds 42.
	/// </summary>
	public static void ForceSeed(float f)
	{
		LootTable.forceSeed = f;
		Random.seed = (int)LootTable.forceSeed;
	}

	/// <summary>
	/// Returns null on an empty list instead of drawing; otherwise draws one item and passes level
	/// 1.
	/// </summary>
	public virtual InventoryItem GetRandomItem()
	{
		if (Loot.Count <= 0)
			return null;
		else
			return GetRandomItem(Loot, 1);
	}

	/// <summary>
	/// Copies every non-null Loot entry in list order, with no randomness and no credits set.
	/// </summary>
	public virtual LootPackage GetSpecialVendorLootPackage()
	{
		LootPackage lootpack = new LootPackage();
		InventoryItem ii;
		InventoryItem tempItem;
		foreach (var item in Loot)
		{
			ii = item;
			if (ii)
			{
				tempItem = Instantiate(ii);
				tempItem.OnGenerate();
				
				lootpack.Add(tempItem);
			}
		}
		return lootpack;
	}

	/// <summary>
	/// Items are drawn before credits; swapping the two calls would change both results for a given
	/// seed.
	/// </summary>
	public virtual LootPackage GenerateLootPackage(int minItems, int maxItems, int level)
	{
		LootPackage lootpack = new LootPackage();
		lootpack.Items = GenerateLootPackageItems(Loot, minItems, maxItems, level);
		lootpack.Credits = GenerateLootPackageCredits();
		return lootpack;
	}

	public static LootPackage GenerateGoodLootPackage(int minItems, int maxItems)
	{
		LootPackage lootpack = new LootPackage();
		lootpack.Items = GenerateGoodLootPackageItems(minItems, maxItems);
		return lootpack;
	}

	public static LootPackage GenerateProceduralLootPackage(int minItems, int maxItems, int level)
	{
		LootPackage lootpack = new LootPackage();
		lootpack.Items = GenerateProceduralLootPackageItems(minItems, maxItems, level);
		return lootpack;
	}
	
	public static LootPackage GenerateProceduralLootPackage(int minItems, int maxItems, int level, string type)
	{
		LootPackage lootpack = new LootPackage();
		lootpack.Items = GenerateProceduralLootPackageItems(minItems, maxItems, level, type);
		return lootpack;
	}
	
	public static LootPackage GenerateVendorLootPackage(int minItems, int maxItems, string type)
	{
		LootPackage lootpack = new LootPackage();
		int plvl = Game.GetPlayerInfo().Party.HighestLevel();
		
		ItemGenerator generator = ItemGenerator.GetInstance();
		int i;
		
		// The talrie and hackshop types ignore minItems and maxItems and always give 12 items, 4
		// of the first vendor type and then 8 of the second, after reseeding the generator from
		// the current global seed.
		if (type == "talrie")
		{
			generator.ForceSeed(Random.seed);
			for (i = 3; i >= 0; i--)
			{
				lootpack.Items.Add(ItemGenerator.GetVendorItem("talrie_acc"));
			}
			for (i = 7; i >= 0; i--)
			{
				lootpack.Items.Add(ItemGenerator.GetVendorItem("talrie"));
			}
			return lootpack;
		} 
		else if (type == "hackshop")
		{
			generator.ForceSeed(Random.seed);
			generator.ResetLastProgs();
			for (i = 3; i >= 0; i--)
			{
				lootpack.Items.Add(ItemGenerator.GetVendorItem("hackshop_prog"));
			}
			generator.isHackVendorGen = false;
			for (i = 7; i >= 0; i--)
			{
				lootpack.Items.Add(ItemGenerator.GetVendorItem("hackshop"));
			}
			return lootpack;
		}
		else
		{
			lootpack.Items = GenerateVendorLootPackageItems(minItems, maxItems, type);
			return lootpack;
		}
	}
	
	private static List<InventoryItem> GenerateGoodLootPackageItems(int minItems, int maxItems)
	{
		List<InventoryItem> lootList = new List<InventoryItem>();

		// Random.Range with ints excludes its upper bound, hence the +1: min 2 and max 4 give 2, 3
		// or 4.
		int numItems = Random.Range(minItems, maxItems + 1);
		Random.seed++;
		for (int i = 0; i < numItems; i++)
		{
			lootList.Add(GetGoodItem());
		}

		return lootList;
	}

	private static List<InventoryItem> GenerateProceduralLootPackageItems(int minItems, int maxItems, int level)
	{
		List<InventoryItem> lootList = new List<InventoryItem>();

		int numItems = Random.Range(minItems, maxItems + 1);
		Random.seed++;
		for (int i = 0; i < numItems; i++)
		{
			lootList.Add(GetProceduralItem(level));
		}

		return lootList;
	}
	
	private static List<InventoryItem> GenerateProceduralLootPackageItems(int minItems, int maxItems, int level, string type)
	{
		List<InventoryItem> lootList = new List<InventoryItem>();

		int numItems = Random.Range(minItems, maxItems + 1);
		Random.seed++;
		for (int i = 0; i < numItems; i++)
		{
			lootList.Add(GetProceduralItem(level, type));
		}

		return lootList;
	}

	private static List<InventoryItem> GenerateVendorLootPackageItems(int minItems, int maxItems, string type)
	{
		List<InventoryItem> lootList = new List<InventoryItem>();

		int numItems = Random.Range(minItems, maxItems + 1);
		Random.seed++;
		for (int i = 0; i < numItems; i++)
		{
			lootList.Add(GetVendorItem(type));
		}

		return lootList;
	}
	
	private List<InventoryItem> GenerateLootPackageItems(List<InventoryItem> lootList, int minItems, int maxItems, int level)
	{
		List<InventoryItem> lootPack = new List<InventoryItem>();

		// First off, determine how many items to give.
		// Both min and max are inclusive.
		int numItems = Random.Range(minItems, maxItems + 1);
		Random.seed++;
		InventoryItem item = null;
		RandomGearLoot randGear = null;

		// If we are allowing duplicates, OR if we want more items than the loot pool provides
		if (AllowDuplicates || numItems > lootList.Count)
		{
			for (int i = 0; i < numItems; i++)
			{
				// In this branch the same Loot entry can be picked more than once.
				item = GetRandomItem(lootList, level);
				Random.seed++;
				lootPack.Add(item);
			}
		}
		else
		{
			// Otherwise, we need to find unique indexes
			int[] uniqueIndexes = GenerateUniqueIndexes(numItems, lootList.Count);
			for (int i = 0; i < numItems; i++)
			{
				// Pull the item from loot list, instantiate it.
				if (lootList[uniqueIndexes[i]])
				{ 
					item = Instantiate(lootList[uniqueIndexes[i]]);
					// A RandomGearLoot component swaps the instance for the result of DoMod before
					// OnGenerate runs.
					randGear = item.gameObject.GetComponent<RandomGearLoot>();
					if (randGear)
					{ 
						item = randGear.DoMod();
					}
					item.OnGenerate();
					lootPack.Add(item);
				}
			}
		}
		return lootPack;
	}

	private static InventoryItem GetRandomItem(List<InventoryItem> lootList, int level)
	{
		InventoryItem item = null;
		RandomGearLoot randGear = null;

		int itemIndex = Random.Range(0, lootList.Count);
		Random.seed++;
		item = Instantiate(lootList[itemIndex]);
		randGear = item.gameObject.GetComponent<RandomGearLoot>();
		if (randGear)
		{
			item = randGear.DoMod();
		}
		
		item.OnGenerate();
		
		return item;
	}

	private static InventoryItem GetGoodItem()
	{
		InventoryItem item = null;

		item = ItemGenerator.GetGoodItem();
		item.OnGenerate();
		
		return item;
	}

	private static InventoryItem GetProceduralItem(int level)
	{
		InventoryItem item = null;

		item = ItemGenerator.GetRandomItem(level);
		item.OnGenerate();
		
		return item;
	}
	
	private static InventoryItem GetProceduralItem(int level, string type)
	{
		InventoryItem item = null;

		item = ItemGenerator.GetRandomItem(level, type);
		item.OnGenerate();
		
		return item;
	}
	
	private static InventoryItem GetVendorItem(string type)
	{
		InventoryItem item = null;

		item = ItemGenerator.GetVendorItem(type);
		item.OnGenerate();
		
		return item;
	}
	
	/// <summary>
	/// Unlike the one-argument overload, this goes through ItemGenerator.GetRandomItem with a
	/// level.
	/// </summary>
	private static InventoryItem GetVendorItem(int level, string type)
	{
		InventoryItem item = null;

		item = ItemGenerator.GetRandomItem(level, type);
		item.OnGenerate();
		
		return item;
	}
	
	
	/// <summary>
	/// Selection sampling: walks candidates from maxNum-1 down to 0, taking each with probability
	/// samplesLeft/i, so no index is taken twice. Picks fill the array from the back, which leaves
	/// it ascending. With numSamples 2 and maxNum 4, i=4 has chance 2/4; if taken, index 3 goes to
	/// slot 1 and i=3 then has chance 1/3.
	/// </summary>
	private int[] GenerateUniqueIndexes(int numSamples, int maxNum)
	{
		int[] retList = new int[numSamples];
		int samplesLeft = numSamples;

		for (int i = maxNum; i > 0; i--)
		{
			float prob = samplesLeft / (float)i;
			Random.seed++;
			if (Random.value < prob)
				retList[--samplesLeft] = i - 1;
			if (samplesLeft == 0)
				break;
		}

		if (samplesLeft != 0)
			retList[0] = 0;

		return retList;
	}

	/// <summary>
	/// The seed is bumped before the draw and both bounds are inclusive, so MinCredits 10 and
	/// MaxCredits 20 can give 20.
	/// </summary>
	private int GenerateLootPackageCredits()
	{
		Random.seed++;
		return Random.Range(MinCredits, MaxCredits + 1);
	}
}
