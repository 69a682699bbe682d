/*
 * Turns the InventoryItem on the same object into randomised, auction-only loot. ApplyMod picks an
 * owner faction and a name from the configured lists, then sets rarity, sprite, sell value and a
 * rating between 1 and 5. It writes the stars and the owner into the item's main description.
 * Awake runs ApplyMod unless it has already run on this instance.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RandomAuctionLoot : MonoBehaviour
{
	/// <summary>
	/// -1 means the price is derived from the party's highest level through ItemGenerator; any
	/// other value is used as it stands.
	/// </summary>
	public int sellValue = 0;
	/// <summary>
	/// rating is used as set unless both ratingMin and ratingMax are positive, in which case it is
	/// rolled between them. Either way it is clamped to 1..5.
	/// </summary>
	public int rating;
	public int ratingMin = 0;
	public int ratingMax = 0;

    public List<string> itemNames = new List<string>();
    public InventoryItem.RarityCategory itemRarity = InventoryItem.RarityCategory.Uncommon;
    public Sprite itemSprite = null;
	private string itemFlavorText = String.Empty;
    public List<string> itemFlavorTexts = new List<string>();
    public Faction owner = null;
    public List<Faction> owners = new List<Faction>();
    public bool ignoreFaction = false;
    public bool prefixFactionName = true;

	private bool modded = false;

    public virtual void Awake () 
	{
		if(!modded)
			ApplyMod();
	}
	
	public virtual void ApplyMod () 
	{
        modded = true;
		InventoryItem item = gameObject.GetComponent<InventoryItem>();

        if (item)
        {

            // A non-empty owners list overrides any owner already set on the component.
            if (owners.Count > 0)
                owner = owners[UnityEngine.Random.Range(0, owners.Count)];

            if (itemNames.Count > 0)
				item.BaseName = itemNames[UnityEngine.Random.Range(0, itemNames.Count)];

            if (prefixFactionName && owner)
                item.BaseName = owner.GetDisplayNameShort() + " " + item.BaseName;

            item.Rarity = itemRarity;

            if (itemSprite)
            {
                item.Sprites = new Sprite[1];
                item.Sprites[0] = itemSprite;
            }

            if (itemFlavorTexts.Count > 0)
                itemFlavorText = itemFlavorTexts[UnityEngine.Random.Range(0, itemFlavorTexts.Count)];

			item.FlavorText = itemFlavorText;

            if (sellValue == -1)
                item.SellValue = ItemGenerator.GetInstance().GetRetailCostForItem(Game.GetPlayerInfo().Party.HighestLevel());
            else
                item.SellValue = sellValue;

            item.canBeSold = false;
            item.canBeTrashed = true;
            item.canBeAuctioned = true;

            if (ratingMin > 0 && ratingMax > 0)
                rating = UnityEngine.Random.Range(ratingMin, ratingMax + 1);

            rating = Mathf.Clamp(rating, 1, 5);
            item.GenLevel = rating;
            item.ItemLevel = Game.GetPlayerInfo().Party.HighestLevel();

            if(item.ItemLevel < 1)
            {
                item.ItemLevel = 1;
            }

            // Integer Range excludes the top value, so the seed is a five-digit number from 10000
            // to 99999.
            item.Seed = UnityEngine.Random.Range(10000, 100000);

            item.ItemMainDescription = "<color=#FEAF34FF>";
            // Adds one star per rating point, so a rating of 3 appends three stars inside the
            // colour tag opened above. Both branches below close that tag.
            for (int stars = rating; stars > 0; stars--)
                item.ItemMainDescription += "★";

            if (owner)
            {
                item.GenericString_A = owner.GetInternalName();
                item.ItemMainDescription += "</color><BRK><BRK>Property of " + owner.GetDisplayName() + ". ";
            }
            else
            {
                // The marker is stored only when there is no owner and ignoreFaction is set;
                // otherwise GenericString_A is left as it was.
                if (ignoreFaction)
                    item.GenericString_A = "IGNOREFACTION";
                item.ItemMainDescription += "</color>";
            }

            // this is just text
            item.FlavorText = "<i><color=#6A6A6A>Draal at the Black Market on STIX might be interested in auctioning this item for you.</color></i>";
        }
    }
}
