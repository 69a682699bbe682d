using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Builds armor items: picks a category, rolls rarity, then fills absorption, resistances, price,
/// upgrades, maker, sprites and name in that order. Every FORCE_ value and FavorCharacterClass is
/// cleared at the end of each iGenerateArmor run, so they only affect the next item made.
/// </summary>
[System.Serializable]
public class ItemGenerator_Armor : MonoBehaviour {

// VARIABLES
//=======================================
//=======================================

private int ItemLevels = 5; //10 ? // influences how much item level is scaled between rarities
private int BaseSellValue = 5; // added value to item after being calculated for rarity ( was 50 for 10 levels per rarity)

// MODIFIERS
private int rarityMod_Legendary = 4; // level bonus towards top levels for item rarity
private int rarityMod_Epic 		= 3;
private int rarityMod_Rare 		= 2;
private int rarityMod_Uncommon 	= 1;
private int rarityMod_Common 	= 0; // no bonus.

// RARITIES
private int ODDS_Common 		= 9000;
private int ODDS_CommonLevelNerf = 100;		// every level summed is equal to this mod removed from odds for commons.
private int ODDS_Uncommon 		= 9000;		// extra added
private int ODDS_Rare 			= 900;		// extra rarity added by treasure find will be added to these numbers if T-F is greater than 0!
private int ODDS_Epic 			= 90;
private int ODDS_Legendary		= 9;
private int ODDS_Sum; // used to calculate odds in editor

int ODDS_Armor_Lite 			= 100;
int ODDS_Armor_Medium 			= 100;
int ODDS_Armor_Heavy 			= 100;

// ABSORBTION VALUES
//============================
Vector2 Protection_Armor_Lite 		= new Vector2(0.05f, 0.1f);
Vector2 Protection_Armor_Medium 	= new Vector2(0.15f, 0.2f);
Vector2 Protection_Armor_Heavy 		= new Vector2(0.25f, 0.3f);

//RESISTABCES
//============================
float Resist_Base_Common 	= 0.02f;
float Resist_Base_Uncommon 	= 0.02f;
float Resist_Base_Rare 		= 0.05f;
float Resist_Base_Epic 		= 0.06f;
float Resist_Base_Legendary = 0.07f;
int ResistModCap = 3; // integer is many divisions player level is divided by to reach level bonus to stat, higher = weaker.

// RESIST CHANCES BY TYPE
float chance_elemental			= 5; // if resist rolled
float chance_elementalCap		= 100;
float chance_energy 			= 5; // multiplies by items level
float chance_energyCap 			= 80;
float chance_fire 				= 4;
float chance_fireCap 			= 70;
float chance_cryo 				= 2;
float chance_cryoCap 			= 50;
float chance_chemical 			= 3;
float chance_chemicalCap 		= 60;
float chance_nanite 			= 2;
float chance_naniteCap 			= 50;
float chance_void 				= 1;
float chance_voidCap 			= 30;

// ARMOR CLASS BONUSES
//============================
float Armor_Heavy_CritResist_Common 	= 0.1f;
float Armor_Heavy_CritResist_Uncommon 	= 0.2f;
float Armor_Heavy_CritResist_Rare 		= 0.3f;
float Armor_Heavy_CritResist_Epic 		= 0.5f;
float Armor_Heavy_CritResist_Legendary 	= 0.75f;

int Armor_Medium_Maneuver_Common 		= 5;
int Armor_Medium_Maneuver_Uncommon 		= 10;
int Armor_Medium_Maneuver_Rare 			= 15;
int Armor_Medium_Maneuver_Epic 			= 20;
int Armor_Medium_Maneuver_Legendary 	= 30;

float Armor_Light_Damage_Common 		= 0.03f;
float Armor_Light_Damage_Uncommon 		= 0.05f;
float Armor_Light_Damage_Rare 			= 0.08f;
float Armor_Light_Damage_Epic 			= 0.1f;
float Armor_Light_Damage_Legendary 		= 0.15f;

// RARITY ABSORBTION
//============================
float Common_Armor_Nerf_Min				= 0.0f;
float Common_Armor_Nerf_Max				= 0.1f;
float Rare_Armor_Boost_Min				= 0.03f;
float Rare_Armor_Boost_Max				= 0.05f;
float Epic_Armor_Boost_Min				= 0.06f;
float Epic_Armor_Boost_Max				= 0.08f;
float Legendary_Armor_Boost_Min			= 0.1f;
float Legendary_Armor_Boost_Max			= 0.1f;

//dodge mods
int DodgePenalty_Heavy					= 20;
int TuPenalty_Heavy						= 0;

int DodgeBase_Lite						= 10;
int DodgeBase_Medium 					= 5;

public int BonusUpgradeChance  			= 50;
//Item Upgrade Tables:

public UpgradeTable[] Base_UpgradeTables;
public UpgradeTable[] Affix_UpgradeTables;
public UpgradeTable[] Epic_UpgradeTables;
public UpgradeTable[] Legendary_UpgradeTables;
public UpgradeTable[] Unique_UpgradeTables;
public ItemUpgrade DEBUG_Upgrade;

// make armor
public ManufacturerList[] Manufacturers_Lite;
public ManufacturerList[] Manufacturers_Medium;
public ManufacturerList[] Manufacturers_Heavy;

public ItemTemplate_Armor[] Templates_Armor_Lite; // this array contains class arrays for each rarity
public ItemTemplate_Armor[] Templates_Armor_Medium; // this array contains class arrays for each rarity
public ItemTemplate_Armor[] Templates_Armor_Heavy; // this array contains class arrays for each rarity

public int Seed;

public Item_Armor.ArmorCategory DEBUG_lastArmorCatUsed;
public int DEBUG_lastGenLevelUsed;
public IconGenerator_Armor iconGen;

//DEBUG:
public int DEBUG_rollCount;
public int DEBUG_lastRoll;
public float DEBUG_legendary_drops;
public float DEBUG_legendary_dropRate;
public float DEBUG_epic_drops;
public float DEBUG_epic_dropRate;
public float DEBUG_rare_drops;
public float DEBUG_rare_dropRate;
public float DEBUG_uncommon_drops;
public float DEBUG_uncommon_dropRate;
public float DEBUG_common_drops;
public float DEBUG_common_dropRate;

public int testLevel = 1;
public bool DEBUG_MakeSpecificClass = false;
public Item_Armor.ArmorCategory MakeArmorOfClass;
public bool MakeSpecificRarity = false;
public InventoryItem.RarityCategory SpecificRarity;

public bool DEBUG_DeleteUnless = false;
public InventoryItem.RarityCategory DEBUG_RarityIs;

public CharacterClass.ClassName FavorCharacterClass = CharacterClass.ClassName.Null;

// don't make commons when this is true, (used for additional drops)
bool NoCommonCrap = false;

// when true, legendary generation does not tag a party member (used for throwaway items)
bool SkipLegendaryTag = false;

//====================================
// *** FORCE PARAMETERS ****
// Use these to force your own parameters to the GenerateAmor message instead of random generation.
// They must not be accessed manually, as they reset after every run!!
//=======================================
string FORCE_Manufacturer = "";		// use the item tag name of the manufacturer to use
bool FORCE_Type_On = false;						// force the type of armor
Item_Armor.ArmorCategory FORCE_Type = Item_Armor.ArmorCategory.Lite;
string FORCE_Color = "";						// use defs used in icon generators
InventoryItem.RarityCategory FORCE_Quality = InventoryItem.RarityCategory.Null;				// force quality ID (rarity ID)
string FORCE_Name = "";							// use name set to item instead of rolling for one, exact name


private ItemGenerator IG;

public float absorbModifier = 1f;
public string UniqueItemPath;
protected Dictionary<int, InventoryItem> UniqueItems = new Dictionary<int, InventoryItem>();
public InventoryItem[] ArmorItems;

public virtual void SetFavorCharacterClass(CharacterClass.ClassName p)
{
	FavorCharacterClass = p;
}

public virtual void ResetAllForces()
{
	FORCE_Manufacturer = "";
	FORCE_Type_On = false;
	FORCE_Color = "";
	FORCE_Quality = InventoryItem.RarityCategory.Null;
	FORCE_Name = "";
}

public virtual void Set_FORCE_Name(string s)
{
	FORCE_Name = s;
}

public virtual void Set_FORCE_Quality(InventoryItem.RarityCategory s)
{
	FORCE_Quality = s;
}

public virtual void Set_FORCE_Color(string s)
{
	FORCE_Color = s;
}

public virtual void Set_FORCE_Type(Item_Armor.ArmorCategory s)
{
	FORCE_Type = s;
	FORCE_Type_On = true;
}

public virtual void Set_FORCE_Manufacturer(string s)
{
	FORCE_Manufacturer = s;
}

public virtual void Awake()
{
	iconGen = gameObject.GetComponent<IconGenerator_Armor>();
	
	if(!IG) // ig is still null on awake when returning to town after evac
		IG = ItemGenerator.GetInstance();
	
	DEBUG_rollCount = 0;
	IndexUniqueItems();
	
	// The starting seed comes from the current millisecond, so only 1000 different start values
	// exist.
	System.DateTime myDateTime = System.DateTime.Now;  
    Seed = myDateTime.Millisecond;
}

public virtual void ScaleLegacyItem(InventoryItem s)
{
	Item_Armor a = s as Item_Armor;
	var pInfo = Game.GetPlayerInfo();
	
	if(pInfo)
	{
		// A required level of -1 or below gets the party's highest level. Otherwise it is shifted
		// by 30 per playthrough past the first and kept within 1..100.
		if(a.RequiredLevel <= -1)
			a.RequiredLevel = pInfo.Party.HighestLevel();
		else
		{
			a.RequiredLevel += (30 * pInfo.GetPlaythroughIndex()) - 30;
			a.RequiredLevel = Mathf.Clamp(a.RequiredLevel, 1, 100); // don't exceed 100
		}	
			
		if(a.HasTag("UNIQUE_LEGENDARY"))
		{
			// Unique legendaries ignore the shift above and are set from the playthrough alone:
			// index 1 gives 35, and index 3 gives 95+10 = 105, outside the 1..100 clamp.
			a.RequiredLevel = (pInfo.GetPlaythroughIndex() * 30) + 5;
			
			if(pInfo.GetPlaythroughIndex() >= 3)
				a.RequiredLevel += 10;
			
			print("Scaled UNIQUE_LEGENDARY item to level " + a.RequiredLevel);
		}
			
	}
	
	// A throwaway item is generated at the scaled level to supply fresh stats. Protection and
	// modifiers are replaced, but resistances are added onto the old values, and the temporary
	// object is destroyed afterwards.
	GetInstance().SkipLegendaryTag = true;
	var newItem = GenerateArmor(a.Category, a.RequiredLevel, a.Rarity) as Item_Armor;
	GetInstance().SkipLegendaryTag = false;
	if(a.SellValue < 0)
		a.SellValue = newItem.SellValue;
	
	a.DamageReduction = newItem.DamageReduction;
	a.DodgeChance = newItem.DodgeChance;
	a.CritResistance = newItem.CritResistance;
	a.Mod_Maneuver = newItem.Mod_Maneuver;
	a.Mod_Damage = newItem.Mod_Damage;
	a.Mod_CritResist = newItem.Mod_CritResist;
	// Cryo is not carried over here.
	a.Resist_Energy += newItem.Resist_Energy;
	a.Resist_Fire += newItem.Resist_Fire;
	a.Resist_Chemical += newItem.Resist_Chemical;
	a.Resist_Nanite += newItem.Resist_Nanite;
	a.Resist_Void += newItem.Resist_Void;
	
	Destroy(newItem.gameObject);
}

private Sprite[] GetArmorSprites(Item_Armor i, Item_Armor.ArmorCategory type, InventoryItem.RarityCategory rarity)
{
	if(FORCE_Color != "")
		return iconGen.GetArmorSprites(i, type, rarity, FORCE_Color);
		
	return iconGen.GetArmorSprites(i, type, rarity);
}

public virtual void iStoreSeed()
{
	Seed += 1;
	Random.seed = Seed;
}

public static ItemUpgrade RegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
{
	return GetInstance().iRegenerateUpgrade(item, index, upgradeSlot);
}

private string GetName(Item_Armor armor)
{
	ItemTemplate_Armor template = null;
	ItemTemplate_Armor[] temps = null;
	Item_Armor.ArmorCategory type;
	
	//how this works:  first, we find the item-class armor template of the armor type, then we search that armor templates' rarities which works for any level item.
	// there are separate item-class templates for each of lite/med/heavy, despite them being functionally identical.
	var rarity = armor.Rarity;
	type = armor.Category;
	
	if(type == Item_Armor.ArmorCategory.Lite)
		temps = Templates_Armor_Lite;
	else if(type == Item_Armor.ArmorCategory.Medium)
		temps = Templates_Armor_Medium;
	else if(type == Item_Armor.ArmorCategory.Heavy)
		temps = Templates_Armor_Heavy;
	
	List<ItemTemplate_Armor> newTemps = new List<ItemTemplate_Armor>();
	// Keeps only templates that list this rarity. The name pick needs at least one match, because
	// an empty result leaves nothing to choose from.
	foreach(ItemTemplate_Armor ui in temps)
	{
		foreach(InventoryItem.RarityCategory uaa in ui.rarities)
		{
			if(uaa == armor.Rarity)
				newTemps.Add(ui);
		}
	}
	
	temps = newTemps.ToArray();

	template = temps[Random.Range(0, temps.Length)];
	
	return template.names[ Random.Range(0, template.names.Length)];
}

public virtual ItemUpgrade GetUpgradeByName(InventoryItem item, string name)
{
	
	ItemUpgrade up = null;
	
	Item_Armor armor = item as Item_Armor;
	//if unique manufacturer, search it for upgrade first
	var uniqueMans = IG.GetManufacturers();
	
	// A manufacturer's own upgrades are searched before the shared tables. If no table has the
	// name, the result falls back to DEBUG_Upgrade.
	foreach(var ui in uniqueMans)
	{
		if(ui && ui.ManufacturerTag == item.ManufacturerTag)
		{
			up = ui.GetUpgradeByName(name);
			if(up != null)
				return up;
		}
	}
	if(up == null)
		up = SearchTables(Base_UpgradeTables, name);
	if(up == null)
		up = SearchTables(Affix_UpgradeTables, name);
	if(up == null)
		up = SearchTables(Epic_UpgradeTables, name);
	if(up == null)
		up = SearchTables(Legendary_UpgradeTables, name);
	if(up == null)
		up = SearchTables(Unique_UpgradeTables, name);
	if(up == null)
	{
		Debug.Log("Could not find upgrade for item: " + item + " with name of " + name + " worn by " + item.GetOwner(), item.gameObject);
		up = DEBUG_Upgrade;
	}
	
	return up;
}

private ItemUpgrade SearchTables(UpgradeTable[] t, string name)
{
	ItemUpgrade upgrade = null;
	foreach(UpgradeTable ui in t)
	{
		if(ui)
		{
			upgrade = ui.FindUpgrade(name);
			if(upgrade != null)
				return upgrade;
		}
	}
	return null;
}

/// <summary>
/// Rebuilds one saved upgrade from its table index. Slot 0 is base, 1 manufacturer, 2 affix, 3 epic
/// and 4 legendary; any other slot returns null.
/// </summary>
private ItemUpgrade iRegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
{ // this is used when player logs into game, re-creating their equipt upgrade slots.
	UpgradeTable[] table = null;
	var upgrade = null as ItemUpgrade;
	Item_Armor armor = item as Item_Armor;
	switch(upgradeSlot)
	{
	case 0:
		table = Base_UpgradeTables;
		break;

	case 1:
		upgrade = iRegenerateUpgrade_Manufacturer(armor, index );
		break;
	case 2:
		table = Affix_UpgradeTables;
		break;
	case 3:
		table = Epic_UpgradeTables;
		break;
	case 4:
		table = Legendary_UpgradeTables;
		break;
	}
	
	if(table != null)
	{
		foreach(UpgradeTable ui in table)
		{
			if(armor.Category == ui.Armor_Category)
			{
				upgrade = ui.SelectUpgrade(armor.Rarity, index);
				break;
			}
		}
	}
	return upgrade;
}

private ItemUpgrade iRegenerateUpgrade_Manufacturer(Item_Armor armor, int index)
{
	
	// The rarity's integer value indexes the manufacturer arrays directly, so each array needs one
	// entry per rarity, in enum order.
	int lttc = (int)armor.Rarity; // roll for the rarity table to pull from
	ItemUpgrade upgrade = null;
	ManufacturerList table = null;
	
	Item_Armor.ArmorCategory type = armor.Category;
	
	// just put switch statements here and return a value..
	if(type == Item_Armor.ArmorCategory.Lite)
		table = Manufacturers_Lite[lttc]; // pull rarity mod from array
	if(type == Item_Armor.ArmorCategory.Medium)
		table = Manufacturers_Medium[lttc]; // pull rarity mod from array
	if(type == Item_Armor.ArmorCategory.Heavy)
		table = Manufacturers_Heavy[lttc]; // pull rarity mod from array
	
	
	foreach(ManufacturerListItem ui in table.manufacturers)
	{
		if(ui.manufacturer.ManufacturerTag == armor.ManufacturerTag)
		{
			upgrade = ui.manufacturer.RegenerateUpgrade(armor, (index));
			break;
		}
	}
	if(upgrade == null)
		Debug.LogError("Failed to recreate item upgrade on: " + armor+ " using manTag: " + armor.ManufacturerTag + " index: " + index, armor.gameObject);
	return upgrade;
	
}
public static InventoryItem GenerateArmor(Item_Armor.ArmorCategory cat, int level, InventoryItem.RarityCategory rarity)
{	
	GetInstance().iStoreSeed();
	return GetInstance().iGenerateArmor(cat, level, rarity);
}

public static InventoryItem GenerateArmor_Random(int level, InventoryItem.RarityCategory rarity)
{
	return GetInstance().iGenerateArmor_Random(level, rarity);
}

public static InventoryItem GenerateArmor_FromSeed(Item_Armor.ArmorCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
{
	return GetInstance().iGenerateArmor_FromSeed(cat, level, seed, rarity);
}

private InventoryItem iGenerateArmor_Random(int level, InventoryItem.RarityCategory rarity)
{
	GetInstance().iStoreSeed();
	
	Item_Armor.ArmorCategory c = Item_Armor.ArmorCategory.Null;
	
	// The int overload excludes the upper bound, so the roll is 1..3, one per armor category.
	int roll = Random.Range(1, 4);
	switch(roll)
	{
		case 1:
			c = Item_Armor.ArmorCategory.Lite;
			break;
		case 2:
			c = Item_Armor.ArmorCategory.Medium;
			break;
		case 3:
			c = Item_Armor.ArmorCategory.Heavy;
			break;
	}
		
		
	return GetInstance().iGenerateArmor(c, level, rarity);
}

public virtual void ForceSeed(int i)
{
	Seed = i;
	iStoreSeed();
}

public virtual InventoryItem GenerateArmor_Good(int level)
{
	Item_Armor.ArmorCategory c = Item_Armor.ArmorCategory.Null;
	
	int roll = Random.Range(1, 4);
	switch(roll)
	{
		case 1:
			c = Item_Armor.ArmorCategory.Lite;
			break;
		case 2:
			c = Item_Armor.ArmorCategory.Medium;
			break;
		case 3:
			c = Item_Armor.ArmorCategory.Heavy;
			break;
	}
	
	NoCommonCrap = true;
	return GetInstance().iGenerateArmor(c, level, InventoryItem.RarityCategory.Null);
}
private InventoryItem iGenerateArmor(Item_Armor.ArmorCategory cat, int level, InventoryItem.RarityCategory rarity)
{
	if(level < 1)
		level = 1;
	
	var itemObj = new GameObject("armor");
	
		
	Item_Armor itemArm = itemObj.AddComponent<Item_Armor>();
	itemArm.Type = InventoryItem.ItemType.Armor;
	itemArm.Seed = Seed;
	
	if(cat == Item_Armor.ArmorCategory.Null)
	{
		int r = Random.Range(1, 4);
		
		switch(r)
		{
			case 1:
				cat = Item_Armor.ArmorCategory.Lite;
			break;
			
			case 2:
				cat = Item_Armor.ArmorCategory.Medium;
			break;
			
			case 3:
				cat = Item_Armor.ArmorCategory.Heavy;
			break;
		}
	}
		
	itemArm.Category = cat;
	
	itemArm.GenLevel = level;
	
	if(DEBUG_MakeSpecificClass)
		itemArm.Category = MakeArmorOfClass;
	if(FORCE_Type_On)
		itemArm.Category = FORCE_Type;
	
	DEBUG_lastArmorCatUsed = cat;
	
	itemArm.RequiredLevel = level;
	
	// Rarity is always rolled first, even when a rarity is passed in, so the random sequence and
	// the drop counters move the same way for every call. Later lines override it: the rarity
	// argument, then the editor setting, then FORCE_Quality, which wins.
	itemArm.Rarity = GetRandomRarity();
	
	if(rarity != InventoryItem.RarityCategory.Null)
		itemArm.Rarity = rarity;
		
	if(MakeSpecificRarity == true)
	{
		itemArm.Rarity = SpecificRarity;
		if(!Application.isEditor)
			MakeSpecificRarity = false;
	}
	
	if(FORCE_Quality != InventoryItem.RarityCategory.Null)
		itemArm.Rarity = FORCE_Quality;
	
	//if its legendary and making armor with other param, only give legendary armor to those
	
	if(itemArm.Rarity == InventoryItem.RarityCategory.Legendary && !SkipLegendaryTag)
	{
		var player = null as PlayerCharacter;

		var pCharactersAlive = new List<PlayerCharacter>(); // they're alive
		
		var pCharacters = new List<PlayerCharacter>();
		
		if(Game.GetMission())
		{
			pCharactersAlive = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		}
		else
		{
			 pCharactersAlive = Game.GetPlayerInfo().Party.AllCharacters;
		}
			 
		foreach(PlayerCharacter pc in pCharactersAlive)
		{			
			if(pc && pc.GetIsPlayer() && !pc.HasTag("LEGENDARY_ARMOR"))
			{
				pCharacters.Add(pc);
			}
		}
		
		if(pCharacters.Count > 0)
			player = pCharacters[Random.Range(0, pCharacters.Count)];
		else
			player = Game.GetPlayerInfo().Party.GetRandomPartyMember();
		
		if(player)
		{ 
			player.AddTag("LEGENDARY_ARMOR");
			GetInstance().SetFavorCharacterClass(player.Class.InternalName);
		}
		
	}
	
	int TempRarityLevelMod = GetRarityLevelMod(itemArm.Rarity);
	// ItemLevel spreads each generation level over ItemLevels steps. Example: level 3, Rare (mod
	// 2), ItemLevels 5: (3+2)*5-5 = 20, plus Random.Range(1,5) gives 21..24, since the int upper
	// bound is exclusive.
	itemArm.ItemLevel = ((level + TempRarityLevelMod) * (ItemLevels) - (ItemLevels));
	itemArm.ItemLevel += Random.Range(1, ItemLevels);
	if(itemArm.ItemLevel < 1)
		itemArm.ItemLevel = 1;
		
	// Absorption and resistances use level plus the rarity mod, so rarer items scale as if they
	// were a few levels higher than the level they require.
	itemArm = GenerateAbsorption(itemArm, level + TempRarityLevelMod);
	itemArm = GenerateResistances(itemArm, level + TempRarityLevelMod);
	
	var witch = (int)itemArm.Rarity;
	// Price is the retail cost for the level times 5% per rarity step, plus BaseSellValue.
	// Example: retail 1000, rarity index 2 gives 1000*0.15+5 = 155.
	itemArm.SellValue = (int)((IG.GetRetailCostForItem(level) * ((witch + 1) * 0.05f)) + BaseSellValue);
	if(itemArm.SellValue < 1)
		itemArm.SellValue = 1;
	
	// The base upgrade must come before GenerateManufacturer and before the affix, epic and
	// legendary upgrades. Saved items are rebuilt per slot through iRegenerateUpgrade, whose slot
	// numbers follow this order.
	itemArm = GenerateUpgrade(itemArm, Base_UpgradeTables);
	
	
	
	itemArm = GenerateManufacturer(itemArm);
	
	if(itemArm.Rarity != InventoryItem.RarityCategory.Common)
	{
		if(itemArm.Rarity == InventoryItem.RarityCategory.Uncommon)
		{
			// Uncommons get an affix only on a BonusUpgradeChance roll. Rare and above always get
			// one.
			if(CheckForBonusUpgrade())
				itemArm = GenerateUpgrade(itemArm, Affix_UpgradeTables);
		}
		else
		{
			itemArm = GenerateUpgrade(itemArm, Affix_UpgradeTables);
		}
	}
		
	if(itemArm.Rarity == InventoryItem.RarityCategory.Epic || itemArm.Rarity == InventoryItem.RarityCategory.Legendary)
		itemArm = GenerateUpgrade(itemArm, Epic_UpgradeTables);
	if(itemArm.Rarity == InventoryItem.RarityCategory.Legendary)
		itemArm = GenerateUpgrade(itemArm, Legendary_UpgradeTables);
	
	// generate item sprites
	itemArm.Sprites = GetArmorSprites(itemArm, itemArm.Category, itemArm.Rarity);
	
	
	//create a name using templates for level cap and sprite catergory.
	
	itemArm.BaseName = GetName(itemArm);
	
	itemArm.GenerateDisplayName();
	
	if(FORCE_Name != "")
		itemArm.OverrideDisplayName(FORCE_Name);
	
	// Only the GameObject is destroyed, and that happens at end of frame, so the caller still
	// receives the reference.
	if(DEBUG_DeleteUnless == true)
	{
		if(itemArm.Rarity != DEBUG_RarityIs)
			Destroy(itemArm.gameObject);
	}

	itemArm.VersionFlag = Game.GetItemVersionFlag();
	
	ResetAllForces();
	
	FavorCharacterClass = CharacterClass.ClassName.Null;
	return itemArm;
}

private Item_Armor GenerateResistances(Item_Armor armor, int lvl)
{
	// The gate uses the int overload, so the roll is 1..99. At level 20 or higher (20*5 = 100
	// against the cap of 100) the gate always opens.
	float roll = Random.Range(1,100);
	float c;
	c = lvl * chance_elemental;
	if(c > chance_elementalCap)
		c = chance_elementalCap;
	if(roll <= c)
	{
		float bResist = 0;
		var MaxInt = 0;
		var resistCount = 0;
		// first find base resist, then its rarity, then for increasing levels, "scale" its bonus down for percentages, but don't go below 2%
		switch(armor.Rarity)
		{
			case InventoryItem.RarityCategory.Common:
				bResist = Resist_Base_Common;
				MaxInt = 1;
				break;
			
			case InventoryItem.RarityCategory.Uncommon:
				bResist = Resist_Base_Uncommon;
				MaxInt = 2;
				break;
			
			case InventoryItem.RarityCategory.Rare:
				bResist = Resist_Base_Rare;
				MaxInt = 3;
				break;
			
			case InventoryItem.RarityCategory.Epic:
				bResist = Resist_Base_Epic;
				MaxInt = 5;
				break;
			
			case InventoryItem.RarityCategory.Legendary:
				bResist = Resist_Base_Legendary;
				MaxInt = 5;
				break;
		}
		
		// first scale item level by 1/10th, or 10%, eg: level 50 = 5% lower resist, 100 = 10% lower resist
		var scaled = LevelScaling.ScaleResistance(bResist, ResistModCap, Mathf.Clamp(lvl, 1, CharacterLeveling.GetLevelCap()), null, ElementType.Null);
		
		// Each type rolls its own 0..100 float against chance*level, capped per type. Example at
		// level 10: energy 50%, fire 40%, cryo 20%.
		roll = Random.Range(0.0f, 100.0f);
		
		c = chance_energy * lvl;
		if(c > chance_energyCap)
			c = chance_energyCap;
			
		if(roll < c)
		{
			resistCount++;
			armor.Resist_Energy = scaled;
		}
		
		if(resistCount >= MaxInt)
			return armor;
		
		roll = Random.Range(0.0f, 100.0f);
		c = chance_fire * lvl;
		
		if(c > chance_fireCap)
			c = chance_fireCap;
			
		if(roll < c)
		{
			resistCount++;
			armor.Resist_Fire = scaled;
		}
		
		if(resistCount >= MaxInt)
			return armor;
			
		roll = Random.Range(0.0f, 100.0f);
		c = chance_cryo * lvl;
		
		if(c > chance_cryoCap)
			c = chance_cryoCap;
		
		if(roll < c)
		{
			resistCount++;
			armor.Resist_Cryo = scaled;
		}
		
		if(resistCount >= MaxInt)
			return armor;
		
		
		roll = Random.Range(0.0f, 100.0f);	
		c = chance_chemical * lvl;
		
		if(c > chance_chemicalCap)
			c = chance_chemicalCap;
			
		if(roll < c)
		{
			resistCount++;
			armor.Resist_Chemical = scaled;
		}
		
		if(resistCount >= MaxInt)
			return armor;
		
		
		roll = Random.Range(0.0f, 100.0f);
		c = chance_nanite * lvl;
		
		if(c > chance_naniteCap)
			c = chance_naniteCap;
			
		if(roll < c)
		{
			resistCount++;
			armor.Resist_Nanite = scaled;
		}
		
		if(resistCount >= MaxInt)
			return armor;
		
		
		roll = Random.Range(0.0f, 100.0f);
		c = chance_void * lvl;
		
		if(c > chance_voidCap)
			c = chance_voidCap;
			
		if(roll < c)
		{
			resistCount++;
			armor.Resist_Void = scaled;
		}
	}
	return armor;
}

private Item_Armor GenerateUpgrade(Item_Armor armor, UpgradeTable[] table)
{
	var a = armor;
	var success = false;
	
	foreach(UpgradeTable ui in table)
	{
		if(armor.Category == ui.Armor_Category)
		{
			var i = ui.GetUpgradeIndex(armor, armor.Rarity);
			
			//for a class favoring upgrades, first make a roll without it so we get good, percentage correct% rolls as is, without unused rolls of bad upgrades messing up percentages for armorclass(light med heavy), then
			// use those rolls to potentially get corect upgrades, etc...
			if(FavorCharacterClass != CharacterClass.ClassName.Null)
			{
				var potential = ui.SelectUpgrade(armor.Rarity, i);
				if(potential && potential.FavorsClass != CharacterClass.ClassName.Null && potential.FavorsClass != FavorCharacterClass )
					i = ui.GetUpgradeIndexFor(FavorCharacterClass, armor.Rarity, i);
			}
			
			armor.AddUpgrade(ui.SelectUpgrade(armor.Rarity, i), i);
			success = true;
			break;
		}
	}
	if(!success)
		Debug.Log("Could not find upgrade on table: " + table + " for item: " + armor);
	
	return a;
}

private Item_Armor GenerateManufacturer(Item_Armor armor)
{
	// Same rarity-indexed lookup as in iRegenerateUpgrade_Manufacturer. The chosen manufacturer
	// modifies the item in place.
	var witch = (int)armor.Rarity; // roll for the rarity table to pull from
	var newArmor = armor;
	var table = null as ManufacturerList;
	
	Item_Armor.ArmorCategory type = armor.Category;
	
	// just put switch statements here and return a value..
	if(type == Item_Armor.ArmorCategory.Lite)
		table = Manufacturers_Lite[witch]; // pull rarity mod from array
	if(type == Item_Armor.ArmorCategory.Medium)
		table = Manufacturers_Medium[witch]; // pull rarity mod from array
	if(type == Item_Armor.ArmorCategory.Heavy)
		table = Manufacturers_Heavy[witch]; // pull rarity mod from array
	
	
	var plants = null as Manufacturer;
	// if we are "FORCING" a manufacturer set in item generator then use that instead...
	if(FORCE_Manufacturer != "") // if we passed a manufacturer tag to the item generation message, use that instead of rolling a random one.
	{	
		foreach(ManufacturerListItem ui in table.manufacturers)
		{
			if(ui != null)
			{
				if(ui.manufacturer.ManufacturerTag == FORCE_Manufacturer)
				{
					plants = ui.manufacturer;
					break;
				}
			}
		}
		
		if(plants == null)
		{
			plants = PickManufacturer(table);
			
			
			Debug.LogError("Could not find manufacturer " + FORCE_Manufacturer + " for item " + armor, armor.gameObject);
		}
		FORCE_Manufacturer = "";
	}
	else
	{
		plants = PickManufacturer(table);
	}
	plants.ModifyItem(armor);
	
	return newArmor;
}

private Manufacturer PickManufacturer(ManufacturerList list)
{
	int roll;
	var total = 0;
	Manufacturer wit = null;
	var currentWeight = 0;
	
	// Weights are summed first, and the roll from 0 to total-1 is then walked in list order. Bands
	// are inclusive at both ends, so a roll on a boundary goes to the earlier maker.
	for(var i = 0; i < list.manufacturers.Length;i++)
		total += list.manufacturers[i].weight;
	
	roll = Random.Range(0,total);
	
	for(var i = 0; i < list.manufacturers.Length;i++)
	{
		if(roll >= currentWeight && roll <= currentWeight + list.manufacturers[i].weight)
		{
			wit = list.manufacturers[i].manufacturer;
			break;
		}
		currentWeight += list.manufacturers[i].weight;
	}
	
	return wit;
}

private Item_Armor GenerateAbsorption(Item_Armor armor, int level)
{
	var protVal = armor;
	var damage = LevelScaling.CalculateDamageMean(level);
	
	// Example: absorbModifier 1, level cap 50, level 25 gives 0.5, so a damage mean of 40 becomes
	// 60. The result is the damage one armor piece is sized against.
	var adjustedLevel = absorbModifier / CharacterLeveling.GetLevelCap() * level;
	
	damage = (int)(damage + (damage * adjustedLevel));
	
	if(damage < 1)
		damage = 1;
	
	// MIN - MAX values, picks values within range:
	float absorb = 0;
	switch(armor.Category)
	{
		case Item_Armor.ArmorCategory.Lite:
			absorb = Random.Range(Protection_Armor_Lite.x, Protection_Armor_Lite.y);
			armor.DodgeChance = DodgeBase_Lite;
			break;
			
		case Item_Armor.ArmorCategory.Medium:
			absorb = Random.Range(Protection_Armor_Medium.x, Protection_Armor_Medium.y);
			armor.DodgeChance = DodgeBase_Medium;
			break;
		
		case Item_Armor.ArmorCategory.Heavy:	
			absorb = Random.Range(Protection_Armor_Heavy.x, Protection_Armor_Heavy.y);
			armor.DodgeChance = -DodgePenalty_Heavy;
			break;
	}

	// subtract/add rarity mod based on item rarity, then this value will end up being used for damage absorbsion
	switch(armor.Rarity)
	{
		case InventoryItem.RarityCategory.Common:
			absorb -= Random.Range(Common_Armor_Nerf_Min, Common_Armor_Nerf_Max); // random maybe bad..
			// The floor is the lowest light-armor value for every category. A common heavy piece
			// can therefore lose up to the whole nerf, but it never drops below 0.05.
			if(absorb < Protection_Armor_Lite.x) // catches either min or max
				absorb = Protection_Armor_Lite.x;
			break;
		
		case InventoryItem.RarityCategory.Rare:
			absorb += Random.Range(Rare_Armor_Boost_Min, Rare_Armor_Boost_Max);
			break;
		
		case InventoryItem.RarityCategory.Epic:
			absorb += Random.Range(Epic_Armor_Boost_Min, Epic_Armor_Boost_Max);
			break;
		
		case InventoryItem.RarityCategory.Legendary:
			absorb += Random.Range(Legendary_Armor_Boost_Min, Legendary_Armor_Boost_Max);
			break;
	
	}
	
	switch(armor.Category) // bonuses that weren't modifier based..
	{
		case Item_Armor.ArmorCategory.Medium:
		
			switch(armor.Rarity)
			{
				case InventoryItem.RarityCategory.Common:
					armor.Mod_Maneuver = Armor_Medium_Maneuver_Common;
					break;
				
				case InventoryItem.RarityCategory.Uncommon:
					armor.Mod_Maneuver = Armor_Medium_Maneuver_Uncommon;
					break;
				
				case InventoryItem.RarityCategory.Rare:
					armor.Mod_Maneuver = Armor_Medium_Maneuver_Rare;
					break;
				
				case InventoryItem.RarityCategory.Epic:
					armor.Mod_Maneuver = Armor_Medium_Maneuver_Epic;
					break;
				
				case InventoryItem.RarityCategory.Legendary:
					armor.Mod_Maneuver = Armor_Medium_Maneuver_Legendary;
					break;
			}
			break;
	
		case Item_Armor.ArmorCategory.Lite:
			switch(armor.Rarity)
			{
				case InventoryItem.RarityCategory.Common:
					armor.Mod_Damage = Armor_Light_Damage_Common;
					break;
				
				case InventoryItem.RarityCategory.Uncommon:
					armor.Mod_Damage = Armor_Light_Damage_Uncommon;
					break;
				
				case InventoryItem.RarityCategory.Rare:
					armor.Mod_Damage = Armor_Light_Damage_Rare;
					break;
				
				case InventoryItem.RarityCategory.Epic:
					armor.Mod_Damage = Armor_Light_Damage_Epic;
					break;
				
				case InventoryItem.RarityCategory.Legendary:
					armor.Mod_Damage = Armor_Light_Damage_Legendary;
					break;
			}
			break;
		
		case Item_Armor.ArmorCategory.Heavy:
		
			switch(armor.Rarity)
			{
				case InventoryItem.RarityCategory.Common:
					armor.Mod_CritResist = Armor_Heavy_CritResist_Common;
					break;
				
				case InventoryItem.RarityCategory.Uncommon:
					armor.Mod_CritResist = Armor_Heavy_CritResist_Uncommon;
					break;
				
				case InventoryItem.RarityCategory.Rare:
					armor.Mod_CritResist = Armor_Heavy_CritResist_Rare;
					break;
				
				case InventoryItem.RarityCategory.Epic:
					armor.Mod_CritResist = Armor_Heavy_CritResist_Epic;
					break;
				
				case InventoryItem.RarityCategory.Legendary:
					armor.Mod_CritResist = Armor_Heavy_CritResist_Legendary;
					break;
			}
			break;
	}
	
	
	// Example: absorb 0.2 against damage 60 gives 12; Ceil keeps any nonzero absorb at least 1.
	armor.DamageReduction = Mathf.Ceil(absorb * damage);
	
	return protVal;
}

//----------------------------------------

// Rarity Function
private InventoryItem.RarityCategory GetRandomRarity()
{
	InventoryItem.RarityCategory rc = default(InventoryItem.RarityCategory);
	DEBUG_rollCount++;
	
	ODDS_Sum = 0;
	
	// Each summed party level removes ODDS_CommonLevelNerf from the common weight. With party
	// levels summing to 90 this reaches 0 and the clamp below raises it back to 1.
	var comm = ODDS_Common - (ODDS_CommonLevelNerf * Game.GetPlayerInfo().Party.SumLevel());
	
	if(comm < 1)
		comm = 1;
	
	// noCommon crap
	if(NoCommonCrap == true)
	{
		// Zero common weight removes commons from the roll entirely; the flag is cleared right
		// away so only the one item asked for by GenerateArmor_Good skips commons.
		comm = 0;
		NoCommonCrap = false;
	}
	
	
	var unco = ODDS_Uncommon;
	
	
	var rare = ODDS_Rare;
	// Treasure find scales rare, epic and legendary weights proportionally; e.g. a find of 0.5
	// turns 900 into 1350. Uncommon and common are never scaled.
	rare = (int)(rare + (rare * Game.GetPlayerInfo().Party.GetTreasureFind()));
	
	var epic = ODDS_Epic;
	epic = (int)(epic + (epic * Game.GetPlayerInfo().Party.GetTreasureFind()));
		
	var legend = ODDS_Legendary;
	legend = (int)(legend + (legend * Game.GetPlayerInfo().Party.GetTreasureFind()));
	
	ODDS_Sum = comm + unco + rare + epic + legend; // used only for debugging :)
	
	// Roll range is 0 to sum-1. Legendary takes 0..legend inclusive, so it gets one more slot than
	// its weight, and each later band starts after the previous top. Example with no treasure
	// find, party level sum 10, comm = 9000 - 1000 = 8000: sum = 8000+9000+900+90+9 = 17999,
	// legendary covers 0..9, epic 10..99.
	var r = Random.Range(0,((comm + unco + rare + epic + legend)));
	DEBUG_lastRoll = r;
	
	int currentMax = 0;
	// just all a bunch of absolute bullshit numbers, it works with eachother, so this is fine, keep in mind rarities don't need to be in any kind of order, comm can be worth most mods, etc...
	
	
	if(r >= currentMax && r <= currentMax +  legend)
	{
		rc = InventoryItem.RarityCategory.Legendary;
		DEBUG_legendary_drops += 1;
		print ("*** LEGENDARRRRRRY!!! ***");
		print (DEBUG_rollCount + " : " + rc);
	}
	else
	{
		currentMax +=  legend;
		
		if(r > currentMax && r <= currentMax + epic)
		{
			rc = InventoryItem.RarityCategory.Epic;
			DEBUG_epic_drops += 1;
		}
		else
		{
			currentMax += epic;
			if(r > currentMax && r <= currentMax + rare)
			{
				rc = InventoryItem.RarityCategory.Rare;
				DEBUG_rare_drops += 1;
			}
			else
			{
				currentMax += rare;
				if(r > currentMax && r <= currentMax + unco)
				{
					rc = InventoryItem.RarityCategory.Uncommon;
					DEBUG_uncommon_drops += 1;
				}
				else
				{
					currentMax += unco;
					if(r > currentMax && r <= currentMax + comm)
					{
						rc = InventoryItem.RarityCategory.Common;
						DEBUG_common_drops += 1;
					}
					else
					{
						currentMax += comm;
					}
				}
			}
		}
	}
			
	if(DEBUG_rollCount > 0)
	{
		DEBUG_legendary_dropRate = DEBUG_legendary_drops / DEBUG_rollCount;
		DEBUG_epic_dropRate = DEBUG_epic_drops / DEBUG_rollCount;
		DEBUG_rare_dropRate = DEBUG_rare_drops / DEBUG_rollCount;
		DEBUG_uncommon_dropRate = DEBUG_uncommon_drops / DEBUG_rollCount;
		DEBUG_common_dropRate = DEBUG_common_drops / DEBUG_rollCount;
	}
	
	return rc;
}


private int GetRarityLevelMod(InventoryItem.RarityCategory armRarity)
{
	var Mod = 0;
	
	// just put switch statements here and return a value..
	switch(armRarity)
	{
		case InventoryItem.RarityCategory.Legendary:
			Mod = rarityMod_Legendary; // pull rarity mod from array
			break;
		case InventoryItem.RarityCategory.Epic:
			Mod = rarityMod_Epic; // pull rarity mod from array
			break;
		case InventoryItem.RarityCategory.Rare:
			Mod = rarityMod_Rare; // pull rarity mod from array
			break;
		case InventoryItem.RarityCategory.Uncommon:
			Mod = rarityMod_Uncommon; // pull rarity mod from array
			break;
		case InventoryItem.RarityCategory.Common:
			Mod = rarityMod_Common; // pull rarity mod from array
			break;
	}
	return Mod;
}

private InventoryItem iGenerateArmor_FromSeed(Item_Armor.ArmorCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
{
	
	// Negative seeds are reserved for unique items: they are cloned from the indexed prefabs
	// instead of being generated.
	if(seed < 0)
		return GetUniqueItem_ById(seed);
	
	// Setting both the engine seed and Seed makes a stored seed rebuild the same rolls.
	// GenerateArmor instead moves Seed forward by one before each new item.
	Random.seed = seed;
	Seed = seed;
	return GetInstance().iGenerateArmor(cat, level, rarity);
}

private bool CheckForBonusUpgrade()
{
	// 1..99 inclusive, so a BonusUpgradeChance of 50 passes on 50 of 99 results.
	var chance = Random.Range(1, 100);
	
	return (chance <= BonusUpgradeChance);
}

protected virtual void IndexUniqueItems()
{
	if(UniqueItemPath != null)
	{
		UniqueItems = new Dictionary<int, InventoryItem>(); // flush dictionary
		
		if(ArmorItems == null)
			ArmorItems = Resources.LoadAll<InventoryItem>(UniqueItemPath);
		
		for(var i=0; i<ArmorItems.Length; i++)
		{
			// Only negative seeds are indexed, matching the check in iGenerateArmor_FromSeed. For
			// duplicate ids the first item loaded is kept.
			if(ArmorItems[i].Seed < 0)
			{
				if(UniqueItems.ContainsKey(ArmorItems[i].Seed))
				{
					continue;
				}
				else
				{
					UniqueItems.Add(ArmorItems[i].Seed, ArmorItems[i]);
				}
			}
		}
	}
}

// used in iGenerateArmor_FromSeed()
protected virtual Item_Armor GetUniqueItem_ById(int id)
{
	Item_Armor item = null;
	if (UniqueItems.ContainsKey(id))
		item = Instantiate(UniqueItems[id]).GetComponent<Item_Armor>();
	else
		Debug.Log("GetUniqueItem_ById could not find item with id of: " + id);
			
	return item;
}


[System.NonSerialized]
private static ItemGenerator_Armor _instance = null;
public static ItemGenerator_Armor GetInstance()
{
	// The first component found is cached and reused for later calls. If none exists, callers get
	// null.
	if(_instance == null)
	{
		_instance = FindObjectOfType<ItemGenerator_Armor>();
		
		if(_instance == null)
			Debug.LogError("ItemGenerator_Armor.GetInstance(): No ItemGenerator_Armor component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
	}
		
    return _instance;
}

}
