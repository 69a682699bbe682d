/*
 * Picks layered armor icons from inspector-configured sprite batches. GetArmorSprites stores the
 * requested weight class and rarity in fields, then GetSprites filters that class's batches by
 * rarity and optional colour scheme. It picks one batch at random and draws one sprite from each
 * part list. GetSpriteByName finds a named sprite by searching the batches of the item's class,
 * then the unique sprites, and finally falls back to a debug sprite.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// One themed set of layers; parts_0 to parts_2 each need a sprite to draw from, and parts_3 holds
/// the optional attachment.
/// </summary>
[System.Serializable]
public class SpriteBatch_Armor
{
	public string name = "ARMOR BATCH NAME HERE";
	public string colorScheme = string.Empty;
	public InventoryItem.RarityCategory[] rarities;
	public Item_Armor.ArmorCategory[] types;
	public Sprite[] parts_0;
	public Sprite[] parts_1;
	public Sprite[] parts_2;
	public Sprite[] parts_3;
}

[System.Serializable]
public class IconGenerator_Armor : MonoBehaviour
{
	/// <summary>
	/// The roll is 1..100 and the attachment is added when the roll is at least this value, so 50
	/// gives a 51 in 100 chance.
	/// </summary>
	public int attachChance = 50;
	public SpriteBatch_Armor[] Light_Batches;
	public SpriteBatch_Armor[] Medium_Batches;
	public SpriteBatch_Armor[] Heavy_Batches;
	[System.NonSerialized]
	private Item_Armor.ArmorCategory _type;
	[System.NonSerialized]
	private InventoryItem.RarityCategory _rarity;
	public Sprite[] UniqueSprites;
	public Sprite DEBUG_Armor_Sprite;

	public virtual Sprite[] GetArmorSprites(InventoryItem item, Item_Armor.ArmorCategory type, InventoryItem.RarityCategory rarity)
	{
		return GetArmorSprites(item, type, rarity, string.Empty);
	}

	/// <summary>
	/// An empty colour scheme accepts batches of any scheme.
	/// </summary>
	public virtual Sprite[] GetArmorSprites(InventoryItem item, Item_Armor.ArmorCategory type, InventoryItem.RarityCategory rarity, string c)
	{
		Sprite[] sprites = null;
		_type = type;
		_rarity = rarity;
		sprites = GetSprites(c);
		return sprites;
	}

	/// <summary>
	/// Expects an Item_Armor; its category decides which batch list is searched first.
	/// </summary>
	public virtual Sprite GetSpriteByName(InventoryItem i, string name)
	{
		Item_Armor item_Armor = i as Item_Armor;
		Sprite sprite = null;
		if (item_Armor.Category == Item_Armor.ArmorCategory.Lite)
		{
			sprite = CheckBatch(Light_Batches, name);
		}
		if (item_Armor.Category == Item_Armor.ArmorCategory.Medium)
		{
			sprite = CheckBatch(Medium_Batches, name);
		}
		if (item_Armor.Category == Item_Armor.ArmorCategory.Heavy)
		{
			sprite = CheckBatch(Heavy_Batches, name);
		}
		if (sprite == null)
		{
			foreach (Sprite candidate in UniqueSprites)
			{
				if (candidate.name == name)
				{
					sprite = candidate;
					break;
				}
			}
			if (sprite == null)
			{
				Debug.LogError("Could not find sprite in: " + item_Armor.Category + " Armor with name: " + name + " for item " + item_Armor.DisplayName);
				sprite = DEBUG_Armor_Sprite;
			}
		}
		return sprite;
	}

	/// <summary>
	/// Skips null part lists and null sprites, and returns the first match across batches in array
	/// order, or null.
	/// </summary>
	private Sprite CheckBatch(SpriteBatch_Armor[] a, string n)
	{
		foreach (SpriteBatch_Armor batch in a)
		{
			if (batch.parts_0 != null)
			{
				foreach (Sprite part in batch.parts_0)
				{
					if ((bool)part && part.name == n)
					{
						return part;
					}
				}
			}
			if (batch.parts_1 != null)
			{
				foreach (Sprite part in batch.parts_1)
				{
					if ((bool)part && part.name == n)
					{
						return part;
					}
				}
			}
			if (batch.parts_2 != null)
			{
				foreach (Sprite part in batch.parts_2)
				{
					if ((bool)part && part.name == n)
					{
						return part;
					}
				}
			}
			if (batch.parts_3 != null)
			{
				foreach (Sprite part in batch.parts_3)
				{
					if ((bool)part && part.name == n)
					{
						return part;
					}
				}
			}
		}
		return null;
	}

	private Sprite[] GetSprites(string c)
	{
		Sprite[] sprites = null;
		sprites = new Sprite[4];
		SpriteBatch_Armor spriteBatch_Armor = null;
		SpriteBatch_Armor[] batches = null;
		switch (_type)
		{
		case Item_Armor.ArmorCategory.Lite:
			batches = Light_Batches;
			break;
		case Item_Armor.ArmorCategory.Medium:
			batches = Medium_Batches;
			break;
		case Item_Armor.ArmorCategory.Heavy:
			batches = Heavy_Batches;
			break;
		}
		UnityScript.Lang.Array matches = new UnityScript.Lang.Array();
		// A batch that lists the matching rarity twice is pushed twice, doubling its chance of
		// being picked; at least one batch must match.
		foreach (SpriteBatch_Armor batch in batches)
		{
			foreach (InventoryItem.RarityCategory rarityCategory in batch.rarities)
			{
				if (rarityCategory == _rarity)
				{
					if (c == string.Empty)
					{
						matches.Push(batch);
					}
					else if (batch.colorScheme == c)
					{
						matches.Push(batch);
					}
				}
			}
		}
		SpriteBatch_Armor[] candidates = matches.ToBuiltin(typeof(SpriteBatch_Armor)) as SpriteBatch_Armor[];
		spriteBatch_Armor = candidates[UnityEngine.Random.Range(0, candidates.Length)];
		sprites[0] = spriteBatch_Armor.parts_0[UnityEngine.Random.Range(0, spriteBatch_Armor.parts_0.Length)];
		sprites[1] = spriteBatch_Armor.parts_1[UnityEngine.Random.Range(0, spriteBatch_Armor.parts_1.Length)];
		sprites[2] = spriteBatch_Armor.parts_2[UnityEngine.Random.Range(0, spriteBatch_Armor.parts_2.Length)];
		// When the batch has no attachment sprites, slot 3 is left null.
		if (spriteBatch_Armor.parts_3.Length >= 1)
		{
			if (UnityEngine.Random.Range(1, 101) >= attachChance)
			{
				sprites[3] = spriteBatch_Armor.parts_3[UnityEngine.Random.Range(0, spriteBatch_Armor.parts_3.Length)];
			}
			else
			{
				sprites[3] = null;
			}
		}
		return sprites;
	}

	public virtual void Main()
	{
	}
}
