/*
 * Provides inventory item icons loaded from Resources folders. The sprite arrays are filled lazily
 * by SpriteLoad on the first hack or name lookup, guarded by the loaded flag. BuildHackSprite
 * composes a random layered icon for hack items by slot type, and BuildHackProgSprite picks a
 * program icon from an inspector-assigned array. The name lookups search the arrays in a fixed
 * order and fall back to DEBUG_Sprite when nothing matches. GetInstance finds the scene's
 * component and caches it for callers.
 */
using UnityEngine;
using System;
using UnityScript.Lang;

[System.Serializable]
public class IconGenerator : MonoBehaviour
{
	public Sprite[] Sprites;
	public Sprite[] Sprites_Utility;
	public Sprite[] Sprites_Junk;
	public Sprite[] Sprites_Accessory;
	public Sprite[] Sprites_Quest;
	public Sprite DEBUG_Sprite;
	[System.NonSerialized]
	private string SpritePath = "Inventory/Items/Unique/UniqueIcons/";
	[System.NonSerialized]
	private string SpritePath_Utility = "Inventory/Items/Utility/UtilityIcons/";
	[System.NonSerialized]
	private string SpritePath_Junk = "Inventory/Items/Junk/JunkIcons/";
	[System.NonSerialized]
	private string SpritePath_Accessory = "Inventory/Items/Accessory/AccessoryIcons/";
	[System.NonSerialized]
	private string SpritePath_Quest = "Inventory/Items/Quest/QuestIcons/";
	public Sprite[] Sprites_Hack_Red;
	[System.NonSerialized]
	private string SpritePath_Hack_Red = "Inventory/Items/Hack/HackIconsRed/";
	public Sprite[] Sprites_Hack_Green;
	[System.NonSerialized]
	private string SpritePath_Hack_Green = "Inventory/Items/Hack/HackIconsGreen/";
	public Sprite[] Sprites_Hack_Orange;
	[System.NonSerialized]
	private string SpritePath_Hack_Orange = "Inventory/Items/Hack/HackIconsOrange/";
	public Sprite[] Sprites_Hack_Blue;
	[System.NonSerialized]
	private string SpritePath_Hack_Blue = "Inventory/Items/Hack/HackIconsBlue/";
	public Sprite[] Sprites_Hack_B;
	[System.NonSerialized]
	private string SpritePath_Hack_B = "Inventory/Items/Hack/HackIconsB/";
	public Sprite[] Sprites_Hack_C;
	[System.NonSerialized]
	private string SpritePath_Hack_C = "Inventory/Items/Hack/HackIconsC/";
	public Sprite[] Sprites_Hack_Other;
	[System.NonSerialized]
	private string SpritePath_Hack_Other = "Inventory/Items/Hack/HackIconsOther/";
	[System.NonSerialized]
	private bool loaded;
	/// <summary>
	/// Not touched by SpriteLoad, so it must be filled in the inspector with at least four sprites
	/// for BuildHackProgSprite.
	/// </summary>
	public Sprite[] Sprites_Hack_Progs;
	[NonSerialized]
	private static IconGenerator _instance;

	/// <summary>
	/// Replaces every listed array, overwriting any inspector values, and runs at most once through
	/// the loaded flag.
	/// </summary>
	private void SpriteLoad()
	{
		Sprites = Resources.LoadAll<Sprite>(SpritePath);
		Sprites_Utility = Resources.LoadAll<Sprite>(SpritePath_Utility);
		Sprites_Junk = Resources.LoadAll<Sprite>(SpritePath_Junk);
		Sprites_Accessory = Resources.LoadAll<Sprite>(SpritePath_Accessory);
		Sprites_Quest = Resources.LoadAll<Sprite>(SpritePath_Quest);
		Sprites_Hack_Red = Resources.LoadAll<Sprite>(SpritePath_Hack_Red);
		Sprites_Hack_Green = Resources.LoadAll<Sprite>(SpritePath_Hack_Green);
		Sprites_Hack_Orange = Resources.LoadAll<Sprite>(SpritePath_Hack_Orange);
		Sprites_Hack_Blue = Resources.LoadAll<Sprite>(SpritePath_Hack_Blue);
		Sprites_Hack_Other = Resources.LoadAll<Sprite>(SpritePath_Hack_Other);
		Sprites_Hack_B = Resources.LoadAll<Sprite>(SpritePath_Hack_B);
		Sprites_Hack_C = Resources.LoadAll<Sprite>(SpritePath_Hack_C);
	}

	/// <summary>
	/// Does not trigger SpriteLoad. Only slot 0 of the four is set, and any unknown type keeps the
	/// index 0 icon.
	/// </summary>
	public virtual void BuildHackProgSprite(InventoryItem item, string type)
	{
		if (!(bool)item)
		{
			return;
		}
		item.Sprites = new Sprite[4];
		item.Sprites[0] = Sprites_Hack_Progs[0];
		switch (type)
		{
		case "security":
			item.Sprites[0] = Sprites_Hack_Progs[1];
			break;
		case "corruption":
			item.Sprites[0] = Sprites_Hack_Progs[2];
			break;
		case "deception":
			item.Sprites[0] = Sprites_Hack_Progs[3];
			break;
		}
	}

	public virtual void BuildHackSprite(InventoryItem item, string type)
	{
		if (!(bool)item)
		{
			return;
		}
		if (!loaded)
		{
			SpriteLoad();
			loaded = true;
		}
		// Slot 0 is a base colour chosen by type (for example "shield" uses the green set), slots
		// 1 and 2 are random overlays, and slot 3 stays null.
		item.Sprites = new Sprite[4];
		switch (type)
		{
		case "weapon":
			// Each set must hold at least one sprite for these random indexes to be valid.
			item.Sprites[0] = Sprites_Hack_Red[UnityEngine.Random.Range(0, Sprites_Hack_Red.Length)];
			break;
		case "shield":
			item.Sprites[0] = Sprites_Hack_Green[UnityEngine.Random.Range(0, Sprites_Hack_Green.Length)];
			break;
		case "armor":
			item.Sprites[0] = Sprites_Hack_Orange[UnityEngine.Random.Range(0, Sprites_Hack_Orange.Length)];
			break;
		case "accessory":
			item.Sprites[0] = Sprites_Hack_Blue[UnityEngine.Random.Range(0, Sprites_Hack_Blue.Length)];
			break;
		default:
			item.Sprites[0] = Sprites_Hack_Other[UnityEngine.Random.Range(0, Sprites_Hack_Other.Length)];
			break;
		}
		item.Sprites[1] = Sprites_Hack_B[UnityEngine.Random.Range(0, Sprites_Hack_B.Length)];
		item.Sprites[2] = Sprites_Hack_C[UnityEngine.Random.Range(0, Sprites_Hack_C.Length)];
	}

	/// <summary>
	/// Returns the first name match from the colour and overlay sets in the order Other, Red,
	/// Green, Orange, Blue, B, C, then tries the utility icons. Otherwise it logs the error and
	/// returns DEBUG_Sprite; item is used only in that message.
	/// </summary>
	public virtual Sprite GetHackSpriteByName(InventoryItem item, string name)
	{
		Sprite sprite = null;
		if (!loaded)
		{
			SpriteLoad();
			loaded = true;
		}
		foreach (Sprite candidate in Sprites_Hack_Other)
		{
			if (candidate.name == name)
			{
				return candidate;
			}
		}
		foreach (Sprite candidate in Sprites_Hack_Red)
		{
			if (candidate.name == name)
			{
				return candidate;
			}
		}
		foreach (Sprite candidate in Sprites_Hack_Green)
		{
			if (candidate.name == name)
			{
				return candidate;
			}
		}
		foreach (Sprite candidate in Sprites_Hack_Orange)
		{
			if (candidate.name == name)
			{
				return candidate;
			}
		}
		foreach (Sprite candidate in Sprites_Hack_Blue)
		{
			if (candidate.name == name)
			{
				return candidate;
			}
		}
		foreach (Sprite candidate in Sprites_Hack_B)
		{
			if (candidate.name == name)
			{
				return candidate;
			}
		}
		foreach (Sprite candidate in Sprites_Hack_C)
		{
			if (candidate.name == name)
			{
				return candidate;
			}
		}
		foreach (Sprite candidate in Sprites_Utility)
		{
			if (candidate.name == name)
			{
				sprite = candidate;
				break;
			}
		}
		if (sprite == null)
		{
			Debug.LogError("Could not find sprite for item: " + item + " with sprite name of: " + name, gameObject);
			sprite = DEBUG_Sprite;
		}
		return sprite;
	}

	/// <summary>
	/// Hack utility items that are neither fallback gear nor junk use the hack lookup instead.
	/// </summary>
	public virtual Sprite GetSpriteByName(InventoryItem item, string name)
	{
		Sprite sprite = null;
		if (!loaded)
		{
			SpriteLoad();
			loaded = true;
		}
		if ((bool)item && item.HasTag("HACK_UTILITY") == true && !item.HasTag("FALLBACK_GEAR") && item.Type != InventoryItem.ItemType.Junk)
		{
			return GetHackSpriteByName(item, name);
		}
		// Each later array overrides an earlier match, so a name found in both the accessory and
		// quest sets returns the quest sprite.
		foreach (Sprite candidate in Sprites_Accessory)
		{
			if (candidate.name == name)
			{
				sprite = candidate;
				break;
			}
		}
		foreach (Sprite candidate in Sprites)
		{
			if (candidate.name == name)
			{
				sprite = candidate;
				break;
			}
		}
		foreach (Sprite candidate in Sprites_Utility)
		{
			if (candidate.name == name)
			{
				sprite = candidate;
				break;
			}
		}
		foreach (Sprite candidate in Sprites_Junk)
		{
			if (candidate.name == name)
			{
				sprite = candidate;
				break;
			}
		}
		foreach (Sprite candidate in Sprites_Quest)
		{
			if (candidate.name == name)
			{
				sprite = candidate;
				break;
			}
		}
		if (sprite == null)
		{
			Debug.LogError("Could not find sprite for item: " + item + " with sprite name of: " + name, gameObject);
			sprite = DEBUG_Sprite;
		}
		return sprite;
	}

	/// <summary>
	/// Returns null after logging if no component is found, and the search repeats on each later
	/// call until one exists.
	/// </summary>
	public static IconGenerator GetInstance()
	{
		if (_instance == null)
		{
			_instance = (IconGenerator)UnityEngine.Object.FindObjectOfType(typeof(IconGenerator));
			if (_instance == null)
			{
				Debug.LogError("IconGenerator.GetInstance(): No IconGenerator component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
			}
		}
		return _instance;
	}
}
