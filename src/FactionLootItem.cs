/*
 * Turns a stealable prop into a confirm-to-steal interaction. Start rolls the item's name, flavor
 * text and star rating from the mission seed and picks an owning faction. OnInteractWithProp then
 * shows the pre-built FactionLootItemEvent popup and locks the player. The popup's buttons route
 * back here. Button_ConfirmLoot builds an InventoryItem, queues a reputation loss with the owner
 * and destroys the prop. Button_Cancel hides the popup and unlocks the player. The popup, the
 * cached player reference and the running seed are shared between these steps, so Start must run
 * before any interaction.
 */
using UnityEngine;
using Boo.Lang.Runtime;
using System;
using System.Collections.Generic;
using UnityScript.Lang;
using System.Linq;

[System.Serializable]
public class FactionLootItem : MonoBehaviour
{
	public GameObject displayPrefab;
	public int sellValue;
	public int repChange;
	/// <summary>
	/// Star rating: Start adds difficulty rolls to it and clamps it to 1..5, and the result sets
	/// the popup stars, the item's GenLevel and the reputation cost.
	/// </summary>
	public int rating = 1;
	public bool diffModsRating = true;
	[System.NonSerialized]
	private string itemName;
	public List<string> itemNames = new List<string>();
	public InventoryItem.RarityCategory itemRarity = InventoryItem.RarityCategory.Uncommon;
	public InventoryItem itemPrefab;
	public Sprite itemSprite;
	[System.NonSerialized]
	private string itemFlavorText = string.Empty;
	public List<string> itemFlavorTexts = new List<string>();
	public Faction owner;
	public bool ignoreFaction;
	public bool adoptTargetFaction = true;
	public bool useAssignerIfNoTarget = true;
	public bool prefixFactionName = true;
	public FactionLootItemEvent @event;
	[System.NonSerialized]
	private FactionLootItemEvent popup;
	public ContextualCursor cc;
	[System.NonSerialized]
	private PlayerControl pc;
	[System.NonSerialized]
	private Mission mission;
	[System.NonSerialized]
	private UnityEngine.Random rando = new UnityEngine.Random();
	[System.NonSerialized]
	private float seed;

	/// <summary>
	/// Registers with the map object only when one exists at construction time.
	/// </summary>
	public FactionLootItem() : base()
	{
		if (Game.GetMapFoo())
		{
			Game.GetMapFoo().RegisterComponent(this, "FactionLootItem");
		}
	}

	public virtual void Start()
	{
		if (typeof(Game) != null)
		{
			if (Game.GetMission())
			{
				// Seeding Unity's global generator from the mission's original seed makes the
				// rolls below repeat for the same mission.
				seed = Game.GetMission().GetOriginalMissionSeed();
				UnityEngine.Random.seed = (int)seed;
			}
			else
			{
				// Without a mission the seed comes from the clock and the global generator is not
				// reseeded here.
				seed = Time.time;
			}
		}
		if (@event)
		{
			// Created once, parented to the prop and hidden until the player interacts.
			popup = UnityEngine.Object.Instantiate(@event, transform.position, Quaternion.identity);
			popup.transform.SetParent(gameObject.transform);
			popup.Caller = this;
			popup.gameObject.SetActive(false);
		}
		if (displayPrefab)
		{
			GameObject displayObj = UnityEngine.Object.Instantiate(displayPrefab);
			displayObj.transform.SetParent(gameObject.transform);
		}
		if (!(bool)mission)
		{
			mission = Game.GetMission();
		}
		// An owner already set in the inspector is kept; otherwise the target faction is tried
		// first, then the assigning faction if the result is still empty.
		if (!ignoreFaction && !(bool)owner)
		{
			if (adoptTargetFaction)
			{
				owner = mission.TargetFaction;
			}
			if (!(bool)owner && useAssignerIfNoTarget)
			{
				owner = mission.AssigningFaction;
			}
		}
		if (itemNames.Count > 0)
		{
			// Each draw is followed by reseeding with the running seed and incrementing it, so
			// later draws start from seed, seed+1, seed+2 in turn.
			itemName = itemNames[UnityEngine.Random.Range(0, itemNames.Count)];
			UnityEngine.Random.seed = (int)seed;
			seed++;
		}
		if (itemFlavorTexts.Count > 0)
		{
			itemFlavorText = itemFlavorTexts[UnityEngine.Random.Range(0, itemFlavorTexts.Count)];
			UnityEngine.Random.seed = (int)seed;
			seed++;
		}
		// With no names listed itemName is still null here, so the result is the faction name
		// followed by a space.
		if (prefixFactionName && (bool)owner)
		{
			itemName = ((owner.GetDisplayName() + " ") + itemName);
		}
		if ((bool)cc)
		{
			cc.ContextText = itemName;
		}
		if (diffModsRating)
		{
			if (Game.GetDifficulty() > 0)
			{
				// Example: base 1 with difficulty 2 adds 0..2, and a DifficultyMod of 1 adds 0..1,
				// giving 1..4 before the clamp.
				rating += UnityEngine.Random.Range(0, Game.GetDifficulty() + 1);
				UnityEngine.Random.seed = (int)seed;
				seed++;
			}
			if (mission.DifficultyMod > 0)
			{
				rating += UnityEngine.Random.Range(0, mission.DifficultyMod + 1);
				UnityEngine.Random.seed = (int)seed;
				seed++;
			}
		}
		rating = Mathf.Clamp(rating, 1, 5);
		// Cost is twice the rating as a loss: rating 3 gives -6, so the range is -2 to -10.
		repChange = -(rating * 2);
		// popup is only created when @event is assigned.
		if ((bool)popup)
		{
			popup.gameObject.name = "Popup: " + itemName;
		}
	}

	public virtual void OnInteractWithProp()
	{
		popup.gameObject.SetActive(true);
		popup.gameObject.transform.SetParent(null);
		ContextualCursor.ClearImmediate();
		if (!(bool)pc)
		{
			pc = PlayerControl.GetInstance();
		}
		if ((bool)pc)
		{
			PlayerControl.SetIsLocked(true);
			pc.ResetContextCursor();
			pc.UpdateGameState("event");
			Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(), false);
		}
		popup.SetRating(rating);
		popup.SetTitleText(itemName);
		// Only items rated above 1 get the auction hint.
		if (rating > 1)
		{
			popup.SetValueText("You could auction this item at the Black Market.");
		}
		if ((bool)owner)
		{
			// Rating was clamped to 1..5 in Start, so one case matches.
			switch (rating)
			{
			case 1:
				popup.SetText("Stealing this will have a minor impact on your rep with\n" + owner.GetDisplayName() + ".");
				break;
			case 2:
				popup.SetText("Stealing this will have a small impact on your rep with\n" + owner.GetDisplayName() + ".");
				break;
			case 3:
				popup.SetText("Stealing this will negatively affect your rep with\n" + owner.GetDisplayName() + ".");
				break;
			case 4:
				popup.SetText("Stealing this will have a large impact on your rep with\n" + owner.GetDisplayName() + ".");
				break;
			case 5:
				popup.SetText("Stealing this will have a major impact on your rep with\n" + owner.GetDisplayName() + ".");
				break;
			}
		}
		else
		{
			popup.SetText(string.Empty);
		}
	}

	/// <summary>
	/// On a full backpack only an error is shown, and the prop and popup stay so the player can
	/// cancel or retry.
	/// </summary>
	public virtual void Button_ConfirmLoot()
	{
		InventoryItem newItem = UnityEngine.Object.Instantiate(itemPrefab).GetComponent<InventoryItem>();
		PlayerInventory inventory = Game.GetPlayerInfo().Inventory;
		if (inventory.IsFull())
		{
			ErrorPanel.ShowError("Backpack is Full");
		}
		else
		{
			newItem.BaseName = itemName;
			newItem.canBeSold = false;
			newItem.canBeTrashed = true;
			newItem.canBeAuctioned = true;
			newItem.GenLevel = rating;
			// Item level follows the mission's effective difficulty, floored at 1.
			newItem.ItemLevel = Game.GetMission().GetEffectiveDifficulty();
			if (newItem.ItemLevel < 1)
			{
				newItem.ItemLevel = 1;
			}
			newItem.SellValue = sellValue;
			// Integer Range excludes the upper bound, so the seed is 10000..99999.
			newItem.Seed = UnityEngine.Random.Range(10000, 100000);
			UnityEngine.Random.seed = (int)seed;
			seed++;
			if ((bool)itemSprite)
			{
				newItem.Sprites = new Sprite[1];
				newItem.Sprites[0] = itemSprite;
			}
			newItem.Rarity = itemRarity;
			newItem.ItemMainDescription = "<color=#FEAF34FF>";
			// Example: rating 3 appends three stars inside the colour tag.
			int i = rating;
			while (i > 0)
			{
				i--;
				newItem.ItemMainDescription = newItem.ItemMainDescription + "★";
			}
			if ((bool)owner)
			{
				// The owner's internal name is stored alongside the display text.
				newItem.GenericString_A = owner.GetInternalName();
				newItem.ItemMainDescription = newItem.ItemMainDescription + "</color><BRK><BRK>Property of " + owner.GetDisplayName() + ". ";
			}
			else
			{
				newItem.ItemMainDescription = newItem.ItemMainDescription + "</color>";
			}
			newItem.FlavorText = "<i><color=#6A6A6A>Draal at the Black Market on STIX might be interested in auctioning this item for you.</color></i>";
			newItem.GenerateDisplayName();
			// After Start repChange is at most -2, so the owner check is what usually decides
			// this.
			if ((bool)owner && repChange != 0)
			{
				Game.GetPlayerInfo().CueChange_Add(owner, repChange);
			}
			inventory.AddItem(newItem);
			PopupMessage.GetInstance().ShowMessage_Loot(newItem);
			if ((bool)owner)
			{
				PopupMessage.GetInstance().ShowMessage_Rep(owner, repChange);
			}
			// The popup was detached during interaction, so it is destroyed explicitly before the
			// prop itself.
			UnlockPlayer();
			if ((bool)popup.gameObject)
			{
				UnityEngine.Object.Destroy(popup.gameObject);
			}
			AchievementControl.StoleHighValueItem();
			UnityEngine.Object.Destroy(gameObject);
		}
	}

	/// <summary>
	/// Skips logging while leaving the mission or quitting; otherwise it records the destruction on
	/// the map if one exists.
	/// </summary>
	public virtual void OnDestroy()
	{
		if (typeof(Game) != null && (Game.IsLeavingMission == true || Game.IsQuitting == true))
		{
			return;
		}
		if (typeof(Game) != null && (bool)Game.GetMap())
		{
			Game.GetMap().LogDestruction(gameObject, this);
		}
	}

	/// <summary>
	/// Acts only if a player controller was found during interaction.
	/// </summary>
	private void UnlockPlayer()
	{
		if ((bool)pc)
		{
			Game.Traps_DoUpdate(PlayerControl.GetCurrentRoom(), true);
			PlayerControl.SetIsLocked(false);
			pc.ResetContextCursor();
			pc.EventToggle(false);
			pc.UpdateGameState("explore");
		}
	}

	/// <summary>
	/// Re-parents and hides the popup so a later interaction can reopen it.
	/// </summary>
	public virtual void Button_Cancel()
	{
		popup.gameObject.transform.SetParent(gameObject.transform);
		popup.gameObject.SetActive(false);
		UnlockPlayer();
	}
}
