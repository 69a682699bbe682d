/*
 * Builds a package of generated items when the component starts and, when the event fires, shows
 * each item in a loot popup and adds it to the player's inventory. Start calls GetLoot once per
 * requested item, so loot is rolled up front and TriggerEffect only hands it out. Triggering
 * before Start has run finds no package and logs an error. GetLoot picks a party member and class,
 * derives an item level from that member, then chooses type, rarity and category, leaning on the
 * class's preferred gear when asked.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventEffect_GiveClassItem : EventEffect
{
	public bool openLootScreen;

	public string lootScreenName;

	public InventoryItem item;

	/// <summary>
	/// Number of items rolled in Start; a negative count is treated as 1, while 0 produces no items
	/// at all.
	/// </summary>
	public int itemCount;

	/// <summary>
	/// Added to the chosen character's level to get the item level; results below 1 are raised to
	/// 1.
	/// </summary>
	public int levelAdjust;

	/// <summary>
	/// When set, a random party member supplies the level and class, unless a member of
	/// lootFor_specificClass takes over.
	/// </summary>
	public bool lootFor_randomPartyMembers;

	/// <summary>
	/// Lets the resolved class steer weapon, armor and shield categories toward its preferred gear.
	/// </summary>
	public bool useClassFaves;

	/// <summary>
	/// A class to aim at; if a member of that class is in the party, they replace any randomly
	/// picked member.
	/// </summary>
	public CharacterClass.ClassName lootFor_specificClass;

	/// <summary>
	/// When the specific class has no party member, the item is still tailored to that class; the
	/// level then comes from the random member if one was picked, or stays 1.
	/// </summary>
	public bool createForClassIfNotSelected;

	/// <summary>
	/// Null means a generic random item from ItemGenerator, skipping the rarity, category and class
	/// logic.
	/// </summary>
	public InventoryItem.ItemType itemType;

	/// <summary>
	/// Null means GetLoot rolls a random rarity.
	/// </summary>
	public InventoryItem.RarityCategory itemQuality;

	/// <summary>
	/// Starting weapon category and subtype; class preferences overwrite them only where a class
	/// branch assigns them.
	/// </summary>
	public Item_Weapon.WeaponCategory weaponType;

	public Item_Weapon.SubTypeCategory weaponSubType;

	public Item_Armor.ArmorCategory armorType;

	public Item_Shield.ShieldCategory shieldType;

	/// <summary>
	/// Filled by Start and read by TriggerEffect; stays null until Start runs.
	/// </summary>
	private LootPackage lootPackage;

	private bool DEBUG_log;

	public EventEffect_GiveClassItem()
    {
		openLootScreen = true;
		lootScreenName = string.Empty;
		itemCount = 1;
		lootFor_randomPartyMembers = true;
		useClassFaves = true;
		lootFor_specificClass = CharacterClass.ClassName.Null;
		createForClassIfNotSelected = true;
		itemType = InventoryItem.ItemType.Null;
		itemQuality = InventoryItem.RarityCategory.Null;
	}

	/// <summary>
	/// Rolls itemCount items through GetLoot, keeps only non-null results and parents each under
	/// this object's transform.
	/// </summary>
	public override void Start()
    {
		InventoryItem inventoryItem = null;
		int i = itemCount;
		if (i < 0)
			i = 1;
		lootPackage = new LootPackage();
		for (; i > 0; i--)
        {
			inventoryItem = GetLoot();
			if ((bool)inventoryItem)
            {
				lootPackage.Add(inventoryItem);
				inventoryItem.transform.parent = gameObject.transform;
			}
		}
	}

	/// <summary>
	/// Resolves a character and class, then an item level, then rarity and categories, and calls
	/// the matching generator. Returns null when the final type has no generator branch, such as
	/// Accessory, and Start then skips it.
	/// </summary>
	private InventoryItem GetLoot()
    {
		InventoryItem result = null;
		int itemLevel = 1;
		PlayerCharacter playerCharacter = null;
		CharacterClass.ClassName className = CharacterClass.ClassName.Null;
		PlayerParty party = Game.GetPlayerInfo().Party;
		if (lootFor_randomPartyMembers)
        {
			playerCharacter = party.GetRandomPartyMember();
			if ((bool)playerCharacter)
            {
				// The class comes from the drawn member; if no member is returned, the class stays
				// Null and the level stays 1 unless a specific class fills them.
				className = playerCharacter.Class.InternalName;
				if (DEBUG_log)
					MonoBehaviour.print(RuntimeServices.op_Addition("ITEM Creating loot for random character: ", playerCharacter));
			}
		}
		// Checked after the random pick so a present member of the named class wins: with a Hacker
		// in the party and this set to Hacker, the Hacker's level and class are used even if
		// another member was drawn.
		if (lootFor_specificClass != CharacterClass.ClassName.Null)
			if ((bool)party.GetPartyMember_ByClass(lootFor_specificClass))
            {
				playerCharacter = party.GetPartyMember_ByClass(lootFor_specificClass);
				className = lootFor_specificClass;
			}
            else if (createForClassIfNotSelected)
            {
				className = lootFor_specificClass;
			}
		if ((bool)playerCharacter)
        {
			// Example: a level 3 member with levelAdjust -5 gives -2, raised to 1; with
			// levelAdjust 2 it gives 5.
			itemLevel = playerCharacter.GetLevel() + levelAdjust;
			if (itemLevel < 1)
				itemLevel = 1;
			if (DEBUG_log)
				MonoBehaviour.print(RuntimeServices.op_Addition("ITEM of level: ", itemLevel));
		}
		// With no type set, only the level matters; quality, categories and class are not used.
		if (this.itemType == InventoryItem.ItemType.Null)
        {
			if (DEBUG_log)
				MonoBehaviour.print("END generic item - no item type set");
			return ItemGenerator.GetRandomItem(itemLevel);
		}
		InventoryItem.RarityCategory rarityCategory = default(InventoryItem.RarityCategory);
		if (itemQuality == InventoryItem.RarityCategory.Null)
        {
			// Integer Random.Range excludes its upper bound, so this roll is 1, 2 or 3, giving
			// Common, Uncommon or Rare.
			int rarityRoll = UnityEngine.Random.Range(1, 4);
			switch (rarityRoll)
            {
			case 1:
				rarityCategory = InventoryItem.RarityCategory.Common;
				break;
			case 2:
				rarityCategory = InventoryItem.RarityCategory.Uncommon;
				break;
			case 3:
				rarityCategory = InventoryItem.RarityCategory.Rare;
				break;
			case 4:
				rarityCategory = InventoryItem.RarityCategory.Epic;
				break;
			case 5:
				rarityCategory = InventoryItem.RarityCategory.Legendary;
				break;
			}
			if (DEBUG_log)
				MonoBehaviour.print(RuntimeServices.op_Addition("Random quality: ", rarityCategory));
		}
		else
			rarityCategory = itemQuality;
		InventoryItem.ItemType itemType = default(InventoryItem.ItemType);
		// Weapon category and subtype start from the configured fields, so a class branch that
		// sets only one keeps the other; armor and shield categories start from their enum
		// defaults.
		Item_Weapon.WeaponCategory weaponCategory = weaponType;
		Item_Weapon.SubTypeCategory subTypeCategory = weaponSubType;
		Item_Armor.ArmorCategory armorCategory = default(Item_Armor.ArmorCategory);
		Item_Shield.ShieldCategory shieldCategory = default(Item_Shield.ShieldCategory);
		if (this.itemType != InventoryItem.ItemType.Null)
        {
			itemType = this.itemType;
			if (DEBUG_log)
				MonoBehaviour.print(RuntimeServices.op_Addition("We are definitely making a ", itemType));
			if (useClassFaves && DEBUG_log)
				MonoBehaviour.print("Using class faves");
			// Class preferences apply only when a class was resolved; otherwise the starting
			// categories are used as they are.
			if (useClassFaves && className != CharacterClass.ClassName.Null)
            {
				if (DEBUG_log)
					MonoBehaviour.print(RuntimeServices.op_Addition("for a ", className));
				switch (className)
                {
				case CharacterClass.ClassName.Soldier:
					// Each 50/50 roll compares Range(0, 100), which yields 0 to 99, against 50, so
					// the first option wins 51 times in 100.
					if (this.itemType == InventoryItem.ItemType.Weapon)
						if (UnityEngine.Random.Range(0, 100) <= 50)
							weaponCategory = Item_Weapon.WeaponCategory.Heavy;
						else
							weaponCategory = Item_Weapon.WeaponCategory.Rifle;
					else if (this.itemType == InventoryItem.ItemType.Armor)
						if (UnityEngine.Random.Range(0, 100) <= 50)
							armorCategory = Item_Armor.ArmorCategory.Heavy;
						else
							armorCategory = Item_Armor.ArmorCategory.Medium;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						if (UnityEngine.Random.Range(0, 100) <= 50)
							shieldCategory = Item_Shield.ShieldCategory.Heavy;
						else
							shieldCategory = Item_Shield.ShieldCategory.Medium;
					break;
				case CharacterClass.ClassName.Hacker:
					if (this.itemType == InventoryItem.ItemType.Weapon)
						if (UnityEngine.Random.Range(0, 100) <= 50)
                        {
							weaponCategory = Item_Weapon.WeaponCategory.Pistol;
							subTypeCategory = Item_Weapon.SubTypeCategory.Multishot;
						}
                        else
                        {
							weaponCategory = Item_Weapon.WeaponCategory.SMG;
							subTypeCategory = Item_Weapon.SubTypeCategory.Multishot;
						}
					else if (this.itemType == InventoryItem.ItemType.Armor)
						if (UnityEngine.Random.Range(0, 100) <= 50)
							armorCategory = Item_Armor.ArmorCategory.Lite;
						else
							armorCategory = Item_Armor.ArmorCategory.Medium;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						if (UnityEngine.Random.Range(0, 100) <= 50)
							shieldCategory = Item_Shield.ShieldCategory.Lite;
						else
							shieldCategory = Item_Shield.ShieldCategory.Medium;
					break;
				case CharacterClass.ClassName.VoidPsyker:
					if (this.itemType == InventoryItem.ItemType.Weapon)
						if (UnityEngine.Random.Range(0, 100) <= 50)
							weaponCategory = Item_Weapon.WeaponCategory.Melee;
						else
							weaponCategory = Item_Weapon.WeaponCategory.Pistol;
					else if (this.itemType == InventoryItem.ItemType.Armor)
						armorCategory = Item_Armor.ArmorCategory.Lite;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						shieldCategory = Item_Shield.ShieldCategory.Lite;
					break;
				case CharacterClass.ClassName.ForcePsyker:
					if (this.itemType == InventoryItem.ItemType.Weapon)
						if (UnityEngine.Random.Range(0, 100) <= 50)
                        {
							weaponCategory = Item_Weapon.WeaponCategory.Melee;
							subTypeCategory = Item_Weapon.SubTypeCategory.Heavy;
						}
						else
							weaponCategory = Item_Weapon.WeaponCategory.Heavy;
					else if (this.itemType == InventoryItem.ItemType.Armor)
						armorCategory = Item_Armor.ArmorCategory.Heavy;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						shieldCategory = Item_Shield.ShieldCategory.Heavy;
					break;
				case CharacterClass.ClassName.Engineer:
					if (this.itemType == InventoryItem.ItemType.Weapon)
						if (UnityEngine.Random.Range(0, 100) <= 50)
                        {
							weaponCategory = Item_Weapon.WeaponCategory.Shotgun;
							subTypeCategory = Item_Weapon.SubTypeCategory.Heavy;
						}
                        else
                        {
							// An Engineer asking for a weapon gets Medium armor on this branch:
							// the local itemType switches to Armor, so the armor generator runs
							// below.
							itemType = InventoryItem.ItemType.Armor;
							armorCategory = Item_Armor.ArmorCategory.Medium;
						}
					else if (this.itemType == InventoryItem.ItemType.Armor)
						armorCategory = Item_Armor.ArmorCategory.Medium;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						shieldCategory = Item_Shield.ShieldCategory.Medium;
					break;
				// Cyberninja weapons are always Melee; the roll only picks the subtype.
				case CharacterClass.ClassName.Cyberninja:
					if (this.itemType == InventoryItem.ItemType.Weapon)
						if (UnityEngine.Random.Range(0, 100) <= 50)
                        {
							weaponCategory = Item_Weapon.WeaponCategory.Melee;
							subTypeCategory = Item_Weapon.SubTypeCategory.Multishot;
						}
                        else
                        {
							weaponCategory = Item_Weapon.WeaponCategory.Melee;
							subTypeCategory = Item_Weapon.SubTypeCategory.Basic;
						}
					else if (this.itemType == InventoryItem.ItemType.Armor)
						armorCategory = Item_Armor.ArmorCategory.Lite;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						shieldCategory = Item_Shield.ShieldCategory.Lite;
					break;
				// Both classes share Soldier's weapon choices but always get Heavy armor and
				// shields.
				case CharacterClass.ClassName.Riggo:
				case CharacterClass.ClassName.Prototype:
					if (this.itemType == InventoryItem.ItemType.Weapon)
						if (UnityEngine.Random.Range(0, 100) <= 50)
							weaponCategory = Item_Weapon.WeaponCategory.Heavy;
						else
							weaponCategory = Item_Weapon.WeaponCategory.Rifle;
					else if (this.itemType == InventoryItem.ItemType.Armor)
						armorCategory = Item_Armor.ArmorCategory.Heavy;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						shieldCategory = Item_Shield.ShieldCategory.Heavy;
					break;
				// Smuggler choices are fixed, with no roll: Pistol weapons and Lite armor and
				// shields.
				case CharacterClass.ClassName.Smuggler:
					if (this.itemType == InventoryItem.ItemType.Weapon)
						weaponCategory = Item_Weapon.WeaponCategory.Pistol;
					else if (this.itemType == InventoryItem.ItemType.Armor)
						armorCategory = Item_Armor.ArmorCategory.Lite;
					else if (this.itemType == InventoryItem.ItemType.Shield)
						shieldCategory = Item_Shield.ShieldCategory.Lite;
					break;
				}
			}
		}
        else
        {
			int typeRoll = UnityEngine.Random.Range(1, 5);
			switch (typeRoll)
            {
			case 1:
				itemType = InventoryItem.ItemType.Weapon;
				break;
			case 2:
				itemType = InventoryItem.ItemType.Shield;
				break;
			case 3:
				itemType = InventoryItem.ItemType.Armor;
				break;
			case 4:
				itemType = InventoryItem.ItemType.Accessory;
				break;
			}
			if (DEBUG_log)
				MonoBehaviour.print(RuntimeServices.op_Addition("RANDOM ITEM TYPE: ", itemType));
		}
		if (DEBUG_log)
        {
			if (itemType == InventoryItem.ItemType.Weapon)
				MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("CONFIRM Level ", itemLevel), " "), rarityCategory), " "), itemType), " ("), subTypeCategory), " "), weaponCategory), ") for a "), className));
			if (itemType == InventoryItem.ItemType.Armor)
				MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("CONFIRM Level ", itemLevel), " "), rarityCategory), " "), itemType), " ("), armorCategory), ") for a "), className));
			if (itemType == InventoryItem.ItemType.Shield)
				MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("CONFIRM Level ", itemLevel), " "), rarityCategory), " "), itemType), " ("), shieldCategory), ") for a "), className));
		}
		// The class is handed to the generator only when resolved, so a Null class leaves whatever
		// value the generator already holds.
		if (itemType == InventoryItem.ItemType.Weapon)
        {
			if (className != CharacterClass.ClassName.Null)
				ItemGenerator_Weapon.GetInstance().FavorCharacterClass = className;
			result = ItemGenerator_Weapon.GenerateWeapon(weaponCategory, subTypeCategory, itemLevel, rarityCategory);
		}
        else if (itemType == InventoryItem.ItemType.Armor)
        {
			if (className != CharacterClass.ClassName.Null)
				ItemGenerator_Armor.GetInstance().FavorCharacterClass = className;
			result = ItemGenerator_Armor.GenerateArmor(armorCategory, itemLevel, rarityCategory);
		}
        else if (itemType == InventoryItem.ItemType.Shield)
        {
			if (className != CharacterClass.ClassName.Null)
				ItemGenerator_Shield.GetInstance().FavorCharacterClass = className;
			result = ItemGenerator_Shield.GenerateShield(shieldCategory, itemLevel, rarityCategory);
		}
		if (DEBUG_log)
			MonoBehaviour.print(RuntimeServices.op_Addition("DONE! ", result));
		return result;
	}

	/// <summary>
	/// Hands out the items rolled in Start: each non-null item is shown in the loot popup and then
	/// added to the player's inventory.
	/// </summary>
	public override void TriggerEffect(EventClass caller)
    {
		if (lootPackage != null)
        {
			InventoryItem inventoryItem;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(lootPackage.Items);
			while (enumerator.MoveNext())
            {
				object current = enumerator.Current;
				// Package items come back untyped, so anything not already an InventoryItem is
				// coerced before the cast.
				if (!(current is InventoryItem))
					current = RuntimeServices.Coerce(current, typeof(InventoryItem));
				inventoryItem = (InventoryItem)current;
				if ((bool)inventoryItem)
                {
					PopupMessage.GetInstance().ShowMessage_Loot(inventoryItem);
					UnityRuntimeServices.Update(enumerator, inventoryItem);
					Game.GetPlayerInfo().Inventory.AddItem(inventoryItem);
					UnityRuntimeServices.Update(enumerator, inventoryItem);
				}
			}
		}
        else
        {
			Debug.Log("ERROR! Attempted to add random inventory items via event, but loot package was null");
		}
	}
}
