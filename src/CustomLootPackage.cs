/*
 * Fills a loot container with generated items, credits and copies of preset items when the scene
 * starts. Start seeds Unity's global Random from the mission seed and this object's position,
 * resolves the container and its package, then calls GetLoot once per item, one item per frame.
 * GetLoot picks a target character and class, works out a level, and rolls a quality and an item
 * type and category, weighted by class favourites when a type is set. It then clamps the level
 * with LevelCap and hands the result to the weapon, armor or shield generator. The saved global
 * seed is put back when Start finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

 
[System.Serializable]
public class CustomLootPackage : MonoBehaviour
{
	
	// treasure pack settings
	public int itemCount = 1;
	/// <summary>
	/// When false, Start asks the container for an empty package instead of adding to the one it
	/// already holds.
	/// </summary>
	public bool addToLootPackage = false;
	/// <summary>
	/// Added to the chosen character's level or to the mission difficulty before LevelCap clamps
	/// the result.
	/// </summary>
	public int levelAdjust = 0;
	/// <summary>
	/// When set, a character below the mission difficulty gets loot at the difficulty plus
	/// levelAdjust instead of at its own level.
	/// </summary>
	public bool minLevelIsMissionLevel = false;
	
	public bool lootFor_randomPartyMembers = true;
	/// <summary>
	/// Only used when itemType is set: lets the target class choose the weapon, armor or shield
	/// category.
	/// </summary>
	public bool useClassFaves = true;
	/// <summary>
	/// Checked after the random party pick, so a party member of this class replaces the random
	/// character for both level and class.
	/// </summary>
	public CharacterClass.ClassName lootFor_specificClass = CharacterClass.ClassName.Null;
	/// <summary>
	/// If no party member has lootFor_specificClass, that class still drives the category picks,
	/// while the level comes from whichever character was already picked, or else from the mission.
	/// </summary>
	public bool createForClassIfNotSelected = true;
	/// <summary>
	/// Null lets GetLoot roll weapon, shield, armor or accessory at random for each item.
	/// </summary>
	public InventoryItem.ItemType itemType = InventoryItem.ItemType.Null;
	/// <summary>
	/// Null rolls Common, Uncommon or Rare at random for each item.
	/// </summary>
	public InventoryItem.RarityCategory itemQuality = InventoryItem.RarityCategory.Null;
	/// <summary>
	/// Starting weapon category and subtype; class favourites may overwrite one or both.
	/// </summary>
	public Item_Weapon.WeaponCategory weaponType;
	public Item_Weapon.SubTypeCategory weaponSubType;
	public Item_Armor.ArmorCategory armorType;
	public Item_Shield.ShieldCategory shieldType;
	
	/// <summary>
	/// Credits are rolled only when credMin is above zero and credMax is at least credMin;
	/// otherwise the package gets 0.
	/// </summary>
	public int credMin;
	public int credMax;
	
	public LootContainer lootContainer;
	/// <summary>
	/// Resolved in Start: the assigned lootContainer, or else a LootContainer on this GameObject.
	/// </summary>
	private LootContainer lC; // actual container
	private LootPackage lootPackage; // loot package
	public List<InventoryItem> AddTheseItems = new List<InventoryItem>();
	private bool DEBUG_log = false;
	
	private Random rando = new Random();
	
	private float seed;
	
	/// <summary>
	/// Runs as a coroutine so item generation is spread over frames.
	/// </summary>
	public IEnumerator Start()
	{
		// Saved so the global generator can be put back after the mission-seeded rolls.
		int savedSeed = Random.seed;
		if (Game.GetMission())
		{
			seed = Game.GetMission().GetOriginalMissionSeed();
			// Seeding from the mission seed and this container's position makes the same container
			// roll the same credits, qualities and categories each time the mission loads.
			Random.seed = ((System.Int32)(seed)) ^ transform.position.GetHashCode();
		}
			
		lC = lootContainer;
		// With neither an assigned nor an attached container, nothing is generated, but the seed
		// is still restored at the end.
		if (!lC) lC = gameObject.GetComponent(typeof(LootContainer)) as LootContainer;
		LootPackage lP = null;
		
		InventoryItem item = null;
		
		int count = itemCount;
		int creds = 0;
		
		// The upper bound gets +1 because the int overload of Random.Range excludes its maximum;
		// credMin 10 and credMax 20 give 10 to 20 inclusive.
		if (credMin > 0 && credMax >= credMin) creds = Random.Range(credMin, credMax+1);
		
		if (DEBUG_log) print("container: "+lC);
		
		
		if (lC)
		{
			lP = lC.GetLootPackage();
			if (!addToLootPackage) 
			{
				if (DEBUG_log) print("getting empty loot package");
				lP = lC.GetEmptyLootPackage();
			}
			if (DEBUG_log) print("package: "+lP);
			// A null package skips items, credits and canned items alike.
			if (lP != null)
			{
				while (count > 0) 
				{
					if (DEBUG_log) print("get loot... ");
					item = GetLoot();
					// GetLoot returns null when the rolled type has no generator; that slot adds
					// nothing, but count still drops.
					if (item)
					{
						if (DEBUG_log) print("adding "+item+" to "+lP);
						lP.Add(item);
						item.transform.parent = gameObject.transform;
					}
					// Yields one frame per item, so an itemCount of 3 takes three frames before
					// credits and canned items are added.
					yield return null;
					count--;
					
				}
				
				
				// give creds
				lP.AddCredits(creds);
				
				
				// add canned items, clone them so they don't get bound
				foreach(InventoryItem customItem in AddTheseItems) 
				{
					// Null entries in AddTheseItems are skipped.
					if (customItem)
					{
						InventoryItem itemInstance = Instantiate(customItem);
						lP.Add(itemInstance);
						itemInstance.transform.parent = gameObject.transform;
					} 
				}
			}
				
		}
		
		// Puts back the global random state saved before seeding, so the rest of the game does not
		// follow the mission seed.
		if (Game.GetMission()) Random.seed = savedSeed;
		
	}
 
	/// <summary>
	/// Builds one item from the inspector settings; returns null unless the final type is Weapon,
	/// Armor or Shield.
	/// </summary>
	private InventoryItem GetLoot()
	{
		InventoryItem item = null;
		
		// The default of 1 also acts as "no level found", which the mission fallback below checks
		// for.
		int level = 1;
		
		PlayerCharacter whoCanIEquip = null;
		CharacterClass.ClassName CC = new CharacterClass.ClassName();
		
		// get party settings
		PlayerParty party = Game.GetPlayerInfo().Party; // player party
		
		// get character
		if (lootFor_randomPartyMembers)
		{
			// If this returns null, CC keeps its default and the level falls back to the mission.
			whoCanIEquip = party.GetRandomPartyMember();
			if (whoCanIEquip)
			{
				CC = whoCanIEquip.Class.InternalName;
				if (DEBUG_log) print("ITEM Creating loot for random character: "+whoCanIEquip);
			}
		}
		
		if (lootFor_specificClass != CharacterClass.ClassName.Null)
		{
			if (party.GetPartyMember_ByClass(lootFor_specificClass))
			{
				whoCanIEquip = party.GetPartyMember_ByClass(lootFor_specificClass);
				CC = lootFor_specificClass;
			}
			else
			if (createForClassIfNotSelected) 
			{
				CC = lootFor_specificClass;
			}
		}
		
		// get level
		if (whoCanIEquip)
		{
			// Example: member level 3, levelAdjust 1, mission difficulty 5 with
			// minLevelIsMissionLevel on gives 5 + 1 = 6, which LevelCap later lowers to 5.
			level = whoCanIEquip.GetLevel()+levelAdjust;
			// hold up to the mission level?
			if (minLevelIsMissionLevel && Game.GetMission() && Game.GetMission().Difficulty > whoCanIEquip.GetLevel())
			level = Game.GetMission().Difficulty+levelAdjust;
			
			// A level of exactly 1 is treated as no level: with a mission, the difficulty plus
			// levelAdjust replaces it below.
			if (level < 1) level = 1;
			
			if (DEBUG_log) print("ITEM of level: "+level);
		}
		
		
		// assume mission level
		if (level <= 1)
		if (Game.GetMission()) level = Game.GetMission().Difficulty+levelAdjust;
		
		
		if (itemType == InventoryItem.ItemType.Null && DEBUG_log) print("END generic item - no item type set");
		
		
		// get quality
		InventoryItem.RarityCategory q = new InventoryItem.RarityCategory();
		if (itemQuality == InventoryItem.RarityCategory.Null)
		{
		
			// Range excludes its max, so only 1 to 3 are drawn: Common, Uncommon or Rare, each
			// with a one-in-three chance.
			int selectQ = Random.Range(1, 3+1);
			switch (selectQ)
			{
				
				case 1:
					q = InventoryItem.RarityCategory.Common;
					break;
				case 2:
					q = InventoryItem.RarityCategory.Uncommon;
					break;
				case 3:
					q = InventoryItem.RarityCategory.Rare;
					break;
				case 4:
					q = InventoryItem.RarityCategory.Epic;
					break;
				case 5:
					q = InventoryItem.RarityCategory.Legendary;
					break;
			}
			
			if (DEBUG_log) print("Random quality: "+q);
		}
		else q = itemQuality;
		
		
			
		
		// determine item
		InventoryItem.ItemType selectItem = new InventoryItem.ItemType();
		
		// weapons
		Item_Weapon.WeaponCategory selectItem_WepCat = weaponType;
		// Armor and shield categories below start at their enum defaults and change only through
		// class favourites.
		Item_Weapon.SubTypeCategory selectItem_WepSubType = weaponSubType;
		
		// armor
		Item_Armor.ArmorCategory selectItem_ArmCat = new Item_Armor.ArmorCategory();
		
		// shield
		Item_Shield.ShieldCategory selectItem_ShiCat = new Item_Shield.ShieldCategory();
		
		
		// user selected a type
		if (itemType != InventoryItem.ItemType.Null) 
		{
			selectItem = itemType;
			if (DEBUG_log) print("We are definitely making a "+selectItem);
			
			// use class type favorities
			if (useClassFaves) 
			{
				if (DEBUG_log) print("Using class faves");
				// Favourites need a class; with CC Null, the categories stay as set above.
				if (CC != CharacterClass.ClassName.Null)
				{
					if (DEBUG_log) print("for a "+CC);
					switch (CC)
					{
						case CharacterClass.ClassName.Soldier:
							if (itemType == InventoryItem.ItemType.Weapon)
							{
								// Range(0,100) yields 0 to 99, so "<= 50" passes for 51 values, a
								// 51% to 49% split; every two-way class pick below uses the same
								// test.
								if (Random.Range(0,100) <= 50) selectItem_WepCat = Item_Weapon.WeaponCategory.Heavy;
								else selectItem_WepCat = Item_Weapon.WeaponCategory.Rifle;
							}
							else
							if (itemType == InventoryItem.ItemType.Armor)
							{
								if (Random.Range(0,100) <= 50) selectItem_ArmCat = Item_Armor.ArmorCategory.Heavy;
								else selectItem_ArmCat = Item_Armor.ArmorCategory.Medium;
							}
							else
							if (itemType == InventoryItem.ItemType.Shield)
							{
								if (Random.Range(0,100) <= 50) selectItem_ShiCat = Item_Shield.ShieldCategory.Heavy;
								else selectItem_ShiCat = Item_Shield.ShieldCategory.Medium;
							}
							break;
							
						case CharacterClass.ClassName.Hacker:
							if (itemType == InventoryItem.ItemType.Weapon)
							{
								if (Random.Range(0,100) <= 50) 
								{
									selectItem_WepCat = Item_Weapon.WeaponCategory.Pistol;
									selectItem_WepSubType = Item_Weapon.SubTypeCategory.Multishot;
								}
								else 
								{
									selectItem_WepCat = Item_Weapon.WeaponCategory.SMG;
									selectItem_WepSubType = Item_Weapon.SubTypeCategory.Multishot;
								}
							}
							else
							if (itemType == InventoryItem.ItemType.Armor)
							{
								if (Random.Range(0,100) <= 50) selectItem_ArmCat = Item_Armor.ArmorCategory.Lite;
								else selectItem_ArmCat = Item_Armor.ArmorCategory.Medium;
							}
							else
							if (itemType == InventoryItem.ItemType.Shield)
							{
								if (Random.Range(0,100) <= 50) selectItem_ShiCat = Item_Shield.ShieldCategory.Lite;
								else selectItem_ShiCat = Item_Shield.ShieldCategory.Medium;
							}
							break;
							
						
						// void
						case CharacterClass.ClassName.VoidPsyker:
							if (itemType == InventoryItem.ItemType.Weapon)
							{
								if (Random.Range(0,100) <= 50) selectItem_WepCat = Item_Weapon.WeaponCategory.Melee;
								else selectItem_WepCat = Item_Weapon.WeaponCategory.Pistol;
							}
							else
							if (itemType == InventoryItem.ItemType.Armor)
							selectItem_ArmCat = Item_Armor.ArmorCategory.Lite;
							else
							if (itemType == InventoryItem.ItemType.Shield)
							selectItem_ShiCat = Item_Shield.ShieldCategory.Lite;
							break;
							
						
						// force
						case CharacterClass.ClassName.ForcePsyker:
							if (itemType == InventoryItem.ItemType.Weapon)
							{
								if (Random.Range(0,100) <= 50)
								{
									selectItem_WepCat = Item_Weapon.WeaponCategory.Melee;
									selectItem_WepSubType = Item_Weapon.SubTypeCategory.Heavy;
								}
								else selectItem_WepCat = Item_Weapon.WeaponCategory.Heavy;
							}
							else
							if (itemType == InventoryItem.ItemType.Armor)
							selectItem_ArmCat = Item_Armor.ArmorCategory.Heavy;
							else
							if (itemType == InventoryItem.ItemType.Shield)
							selectItem_ShiCat = Item_Shield.ShieldCategory.Heavy;
							break;
							
						
						// engineer
						case CharacterClass.ClassName.Engineer:
							if (itemType == InventoryItem.ItemType.Weapon)
							{
								if (Random.Range(0,100) <= 50) 
								{
									selectItem_WepCat = Item_Weapon.WeaponCategory.Shotgun;
									selectItem_WepSubType = Item_Weapon.SubTypeCategory.Heavy;
								}
								else 
								{
									// For an Engineer, about half of requested weapons become
									// Medium armor, because selectItem itself is changed here.
									selectItem = InventoryItem.ItemType.Armor;
									selectItem_ArmCat = Item_Armor.ArmorCategory.Medium;
								}
							}
							else
							if (itemType == InventoryItem.ItemType.Armor)
							selectItem_ArmCat = Item_Armor.ArmorCategory.Medium;
							else
							if (itemType == InventoryItem.ItemType.Shield)
							selectItem_ShiCat = Item_Shield.ShieldCategory.Medium;
							break;
							
						
						// cyberninja
						case CharacterClass.ClassName.Cyberninja:
							if (itemType == InventoryItem.ItemType.Weapon)
							{
								if (Random.Range(0,100) <= 50) 
								{
									selectItem_WepCat = Item_Weapon.WeaponCategory.Melee;
									selectItem_WepSubType = Item_Weapon.SubTypeCategory.Multishot;
								}
								else 
								{
									selectItem_WepCat = Item_Weapon.WeaponCategory.Melee;
									selectItem_WepSubType = Item_Weapon.SubTypeCategory.Basic;
								}
							}
							else
							if (itemType == InventoryItem.ItemType.Armor)
							selectItem_ArmCat = Item_Armor.ArmorCategory.Lite;
							else
							if (itemType == InventoryItem.ItemType.Shield)
							selectItem_ShiCat = Item_Shield.ShieldCategory.Lite;
							break;
							
						
						// prototype
						case CharacterClass.ClassName.Prototype:
						// Prototype and Riggo share the same favourites.
						case CharacterClass.ClassName.Riggo:
							if (itemType == InventoryItem.ItemType.Weapon)
							{
								if (Random.Range(0,100) <= 50) selectItem_WepCat = Item_Weapon.WeaponCategory.Heavy;
								else selectItem_WepCat = Item_Weapon.WeaponCategory.Rifle;
							}
							else
							if (itemType == InventoryItem.ItemType.Armor)
							{
								selectItem_ArmCat = Item_Armor.ArmorCategory.Heavy;
							}
							else
							if (itemType == InventoryItem.ItemType.Shield)
							{
								selectItem_ShiCat = Item_Shield.ShieldCategory.Heavy;
							}
							break;
							
						
						// smuggler
						case CharacterClass.ClassName.Smuggler:
							if (itemType == InventoryItem.ItemType.Weapon)
							selectItem_WepCat = Item_Weapon.WeaponCategory.Pistol;
							else
							if (itemType == InventoryItem.ItemType.Armor)
							selectItem_ArmCat = Item_Armor.ArmorCategory.Lite;
							else
							if (itemType == InventoryItem.ItemType.Shield)
							selectItem_ShiCat = Item_Shield.ShieldCategory.Lite;
							break;
						
					}
				}
			}
		}
		// random item category
		else
		{
			// Draws 1 to 4 with equal odds; Accessory has no generator below, so about a quarter
			// of random-type rolls return null.
			int r = Random.Range(1, 4+1);
			switch (r)
			{
				case 1:
					selectItem = InventoryItem.ItemType.Weapon;
					break;
				case 2:
					selectItem = InventoryItem.ItemType.Shield;
					break;
				case 3:
					selectItem = InventoryItem.ItemType.Armor;
					break;
				case 4:
					selectItem = InventoryItem.ItemType.Accessory;
					break;
			}
			if (DEBUG_log) print ("RANDOM ITEM TYPE: "+selectItem);
		}
		
		
			
		// level cap
		level = LevelCap(level);
		
		
		
		
		// generate Weapon
		if (selectItem == InventoryItem.ItemType.Weapon && DEBUG_log)
		print ("CONFIRM Level "+level+" "+q+" "+selectItem+" ("+selectItem_WepSubType+" "+selectItem_WepCat+") for a "+CC);
		else
		// armor
		if (selectItem == InventoryItem.ItemType.Armor && DEBUG_log)
		print ("CONFIRM Level "+level+" "+q+" "+selectItem+" ("+selectItem_ArmCat+") for a "+CC);
		else
		// shield
		if (selectItem == InventoryItem.ItemType.Shield && DEBUG_log)
		print ("CONFIRM Level "+level+" "+q+" "+selectItem+" ("+selectItem_ShiCat+") for a "+CC);
		
		
		// weapon
		if (selectItem == InventoryItem.ItemType.Weapon)
		{
			// Weapons take both category and subtype; armor and shields take only a category.
			item = ItemGenerator_Weapon.GenerateWeapon(selectItem_WepCat, selectItem_WepSubType, level, q);
		}
		// armor
		else
		if (selectItem == InventoryItem.ItemType.Armor)
		{
			item = ItemGenerator_Armor.GenerateArmor(selectItem_ArmCat, level, q);
		}
		// shield
		else
		if (selectItem == InventoryItem.ItemType.Shield)
		{
			item = ItemGenerator_Shield.GenerateShield(selectItem_ShiCat, level, q);
		}
		
		
		if (DEBUG_log) print("DONE! "+item);
		
		return item;
	}
	
	
	
	
	
	/// <summary>
	/// With a mission, clamps to the range 1 to difficulty, checking the floor second: level 7 at
	/// difficulty 5 gives 5, and difficulty 0 gives 1. Without a mission, the level passes through
	/// unchanged.
	/// </summary>
	private int LevelCap(int level)
	{
		int i = level;
		if (Game.GetMission())
		{
			int m_dif = Game.GetMission().Difficulty;
			if (i > m_dif) i = m_dif;
			
			if (i < 1) i = 1;
		}
		
		return i;	
	}
}
