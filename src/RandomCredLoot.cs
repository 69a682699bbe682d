/*
 * Defines the entries that RandomCredLoot picks from. On wake, the component rewrites the
 * InventoryItem on the same object from one randomly chosen entry: name and plural, sprite, sell
 * value with an optional multiplier, description, flavor, speaker and rarity. It then regenerates
 * the item's display name.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RandomCredItem
{
    public string itemName = string.Empty;
    public Sprite sprite;
    public int sellValue;
    /// <summary>
    /// 0 leaves the sell value unchanged. A negative value m becomes 1 - m, so -0.5 multiplies the
    /// price by 1.5.
    /// </summary>
    public float sellValueMod;
    public string description = string.Empty;
    public string flavor = string.Empty;
    public string flavorSpeaker = string.Empty;
    public InventoryItem.RarityCategory rarity = InventoryItem.RarityCategory.Common;

    /// <summary>
    /// When set, this takes precedence over both the entry's own sprite and any random sprite.
    /// </summary>
    public Sprite randomSpriteOverride;
}

[Serializable]
public class RandomCredLoot : MonoBehaviour
{
    public List<RandomCredItem> items = new List<RandomCredItem>();
    public bool useRandomSprites = true;
    public List<Sprite> randomSprites = new List<Sprite>();

    private bool modded = false;
    private UnityEngine.Random rando = new UnityEngine.Random();

    public virtual void Awake () 
	{
		if(!modded)
			ApplyMod(); 
	}

    /// <summary>
    /// Sets Unity's global random seed, which also changes every later UnityEngine.Random call
    /// elsewhere. The float is truncated, so 3.7 seeds with 3.
    /// </summary>
    public virtual void SetSeed(float s)
    {
        Debug.Log(this + " seed was forced to " + s);
        UnityEngine.Random.seed = (int)s;
    }

	public virtual void ApplyMod () 
	{
        modded = true;
		InventoryItem item = gameObject.GetComponent<InventoryItem>();

        if (item && items.Count > 0)
        {
            // RandomCredItem is a class, so itemCopy refers to the list entry itself. The sprite
            // and sellValueMod assignments below change that entry for later picks.
            RandomCredItem itemCopy = items[UnityEngine.Random.Range(0, items.Count)];

			if(itemCopy.itemName != string.Empty)
			{
				item.BaseName = itemCopy.itemName;
				// this might get overridden by logic elsewhere
				item.PluralDisplayName = TextFormatter.Pluralize(itemCopy.itemName);
			}

			if(useRandomSprites && randomSprites.Count > 0)
				itemCopy.sprite = randomSprites[UnityEngine.Random.Range(0, randomSprites.Count)];

            if (itemCopy.randomSpriteOverride)
                itemCopy.sprite = itemCopy.randomSpriteOverride;

			if(itemCopy.sprite)
			{
				item.Sprites = new Sprite[1];
				item.Sprites[0] = itemCopy.sprite;
			}

			// -1 prices the item by the current mission's effective difficulty when a mission
			// exists, otherwise by the party's highest level.
			if(itemCopy.sellValue == -1)
            {
                if (Game.GetMission())
                    item.SellValue = ItemGenerator.GetInstance().GetRetailCostForItem(Game.GetMission().GetEffectiveDifficulty());
                else
				    item.SellValue = ItemGenerator.GetInstance().GetRetailCostForItem(Game.GetPlayerInfo().Party.HighestLevel());
            }
			else
				item.SellValue = itemCopy.sellValue;

			if(itemCopy.sellValueMod < 0)
				itemCopy.sellValueMod = 1f - itemCopy.sellValueMod;

			// The int cast truncates: 150 * 1.5 gives 225, and 99 * 0.5 = 49.5 becomes 49.
			if(itemCopy.sellValueMod != 0)
				item.SellValue = (int)(item.SellValue * itemCopy.sellValueMod);

			if(itemCopy.description != string.Empty)
                item.ItemMainDescription = "<i><color=#6A6A6A>" + itemCopy.description + "</color></i>";

            if (itemCopy.flavor != string.Empty)
                item.FlavorText = "<i><color=#6A6A6A>" + itemCopy.flavor + "</color></i>";

            if (itemCopy.flavorSpeaker != string.Empty)
				item.FlavorSpeaker = itemCopy.flavorSpeaker;

			item.Rarity = itemCopy.rarity;

			item.GenerateDisplayName();
        }
    }
}
