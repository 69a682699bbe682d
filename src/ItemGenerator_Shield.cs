/*
 * Builds randomized shield items from a single ItemGenerator_Shield component in the scene, which
 * GetInstance finds. The static entry points advance or set Seed, reseed UnityEngine.Random, and
 * call iGenerateShield. That method creates a new GameObject with an Item_Shield and fills in
 * category, rarity, item level, absorption, resistances, sell value, upgrades, manufacturer,
 * sprites and name in that order, all drawing from the shared global random state. Each shield is
 * stamped with Seed, so regenerating from that seed with the same inputs and party state repeats
 * the same rolls, and upgrades keep indices that iRegenerateUpgrade turns back into upgrades. The
 * FORCE_ setters, NoCommonCrap and FavorCharacterClass are one-shot settings used up by the next
 * generation, while negative seeds name hand-made unique items loaded from Resources.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class ItemGenerator_Shield : MonoBehaviour
{
    /// <summary>
    /// Step size of the item-level scale: iGenerateShield maps each effective level to a band of
    /// this many item levels, so effective level 12 gives 12 * 5 - 5 = 55 plus a roll of 1 to 4.
    /// </summary>
    private int ItemLevels = 5;

    /// <summary>
    /// Flat amount added to the rarity-scaled share of the retail cost when iGenerateShield sets
    /// SellValue.
    /// </summary>
    private int BaseSellValue = 5;

    /// <summary>
    /// Levels added to the requested level for each rarity through GetRarityLevelMod; the sum
    /// drives item level, absorption and resistances, but not RequiredLevel or SellValue.
    /// </summary>
    private int rarityMod_Legendary = 4;

    private int rarityMod_Epic = 3;

    private int rarityMod_Rare = 2;

    private int rarityMod_Uncommon = 1;

    private int rarityMod_Common = 0;

    /// <summary>
    /// Relative weights for GetRandomRarity; only their ratios matter, since the roll is taken over
    /// their sum.
    /// </summary>
    private int ODDS_Common = 9000;

    /// <summary>
    /// Weight taken from ODDS_Common for every point of summed party level, so a party totalling 30
    /// levels drops Common from 9000 to 6000; the result stays at least 1 unless NoCommonCrap
    /// zeroes it.
    /// </summary>
    private int ODDS_CommonLevelNerf = 100;

    private int ODDS_Uncommon = 9000;

    private int ODDS_Rare = 900;

    private int ODDS_Epic = 90;

    private int ODDS_Legendary = 9;

    /// <summary>
    /// Total of the adjusted weights, rebuilt at the start of every GetRandomRarity call.
    /// </summary>
    private int ODDS_Sum;

    private int ODDS_Shield_Lite = 100;

    private int ODDS_Shield_Medium = 100;

    private int ODDS_Shield_Heavy = 100;

    /// <summary>
    /// Range (x = min, y = max) of the protection fraction rolled for each category;
    /// GenerateAbsorption multiplies it, plus any rarity boost, by the scaled damage mean.
    /// </summary>
    private Vector2 Protection_Shield_Lite = new Vector2(0.1f, 0.15f);

    private Vector2 Protection_Shield_Medium = new Vector2(0.2f, 0.25f);

    private Vector2 Protection_Shield_Heavy = new Vector2(0.3f, 0.4f);

    /// <summary>
    /// Base resistance per rarity, passed to LevelScaling.ScaleResistance; every element a shield
    /// receives shares the one scaled value.
    /// </summary>
    private float Resist_Base_Common = 0.02f;

    private float Resist_Base_Uncommon = 0.02f;

    private float Resist_Base_Rare = 0.05f;

    private float Resist_Base_Epic = 0.06f;

    private float Resist_Base_Legendary = 0.07f;

    /// <summary>
    /// Passed through as the second argument of LevelScaling.ScaleResistance.
    /// </summary>
    private int ResistModCap = 3;

    /// <summary>
    /// Percent chance per effective level that GenerateResistances tries any element at all, capped
    /// by chance_elementalCap; at level 10 the gate is 50, and from level 20 on it is 100.
    /// </summary>
    private float chance_elemental = 5f;

    private float chance_elementalCap = 100f;

    /// <summary>
    /// Per-element percent chance per effective level, each with its own cap; energy at 5 per level
    /// reaches its cap of 80 at level 16, while void at 1 per level needs level 30 to reach 30.
    /// </summary>
    private float chance_energy = 5f;

    private float chance_energyCap = 80f;

    private float chance_fire = 4f;

    private float chance_fireCap = 70f;

    private float chance_cryo = 2f;

    private float chance_cryoCap = 50f;

    private float chance_chemical = 3f;

    private float chance_chemicalCap = 60f;

    private float chance_nanite = 2f;

    private float chance_naniteCap = 50f;

    private float chance_void = 1f;

    private float chance_voidCap = 30f;

    private float Common_Shield_Nerf_Min = 0.05f;

    private float Common_Shield_Nerf_Max = 0.1f;

    /// <summary>
    /// Extra protection fraction rolled between these bounds and added for Rare, Epic and Legendary
    /// shields; Common and Uncommon get no boost in GenerateAbsorption.
    /// </summary>
    private float Rare_Shield_Boost_Min = 0.05f;

    private float Rare_Shield_Boost_Max = 0.1f;

    private float Epic_Shield_Boost_Min = 0.15f;

    private float Epic_Shield_Boost_Max = 0.2f;

    private float Legendary_Shield_Boost_Min = 0.25f;

    private float Legendary_Shield_Boost_Max = 0.3f;

    /// <summary>
    /// Per-rarity values copied into Mod_ShieldGuard, on Heavy shields only.
    /// </summary>
    private float Shield_Heavy_ShieldGuard_Common = 0.1f;

    private float Shield_Heavy_ShieldGuard_Uncommon = 0.2f;

    private float Shield_Heavy_ShieldGuard_Rare = 0.5f;

    private float Shield_Heavy_ShieldGuard_Epic = 0.8f;

    private float Shield_Heavy_ShieldGuard_Legendary = 1f;

    /// <summary>
    /// Per-rarity values copied into Mod_ShieldPower, on Medium shields only.
    /// </summary>
    private float Shield_Medium_ShieldPower_Common = 0.01f;

    private float Shield_Medium_ShieldPower_Uncommon = 0.03f;

    private float Shield_Medium_ShieldPower_Rare = 0.05f;

    private float Shield_Medium_ShieldPower_Epic = 0.08f;

    private float Shield_Medium_ShieldPower_Legendary = 0.1f;

    /// <summary>
    /// Per-rarity values copied into Mod_ShieldRegen, on Lite shields only; unlike the other two
    /// sets, these fall as rarity rises.
    /// </summary>
    private int Shield_Light_ShieldRegen_Common = 350;

    private int Shield_Light_ShieldRegen_Uncommon = 325;

    private int Shield_Light_ShieldRegen_Rare = 300;

    private int Shield_Light_ShieldRegen_Epic = 275;

    private int Shield_Light_ShieldRegen_Legendary = 250;

    /// <summary>
    /// Percent threshold in CheckForBonusUpgrade for an Uncommon shield to get an affix upgrade as
    /// well.
    /// </summary>
    private int BonusUpgradeChance = 30;

    /// <summary>
    /// Each array holds tables keyed by Shield_Category, and generation and regeneration use the
    /// first table whose category matches the shield. The base, affix, epic and legendary tables
    /// correspond to upgrade slots 0, 2, 3 and 4 in iRegenerateUpgrade.
    /// </summary>
    public UpgradeTable[] Base_UpgradeTables;

    public UpgradeTable[] Affix_UpgradeTables;

    public UpgradeTable[] Epic_UpgradeTables;

    public UpgradeTable[] Legendary_UpgradeTables;

    /// <summary>
    /// Reached only by name through GetUpgradeByName; no generation step draws from these tables.
    /// </summary>
    public UpgradeTable[] Unique_UpgradeTables;

    /// <summary>
    /// Fallback returned by GetUpgradeByName when no manufacturer or table knows the requested
    /// name.
    /// </summary>
    public ItemUpgrade DEBUG_Upgrade;

    /// <summary>
    /// For each shield category, one list per rarity, indexed by the rarity's integer value;
    /// GenerateManufacturer and iRegenerateUpgrade_Manufacturer both index them this way.
    /// </summary>
    public ManufacturerList[] Manufacturers_Lite;

    public ManufacturerList[] Manufacturers_Medium;

    public ManufacturerList[] Manufacturers_Heavy;

    /// <summary>
    /// Name pools per category; GetName keeps only the templates whose rarities include the
    /// shield's rarity.
    /// </summary>
    public ItemTemplate_Shield[] Templates_Shield_Lite;

    public ItemTemplate_Shield[] Templates_Shield_Medium;

    public ItemTemplate_Shield[] Templates_Shield_Heavy;

    /// <summary>
    /// Current seed; Awake starts it at the current millisecond (0 to 999), and iStoreSeed adds one
    /// before each reseed.
    /// </summary>
    public int Seed;

    public Item_Shield.ShieldCategory DEBUG_lastShieldCatUsed;

    public int DEBUG_lastGenLevelUsed;

    public IconGenerator_Shield iconGen;

    /// <summary>
    /// Counters that GetRandomRarity updates on every call; each rate is that rarity's drop count
    /// divided by DEBUG_rollCount, which Awake resets while the drop counts are not reset.
    /// </summary>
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

    /// <summary>
    /// When set, every generated shield takes MakeShieldOfClass as its category until the flag is
    /// cleared; FORCE_Type still overrides it.
    /// </summary>
    public bool DEBUG_MakeShieldOfClass;

    public Item_Shield.ShieldCategory MakeShieldOfClass;

    /// <summary>
    /// Forces SpecificRarity on the next shield; outside the editor iGenerateShield clears the flag
    /// after one use, while in the editor it stays on.
    /// </summary>
    public bool MakeSpecificRarity;

    public InventoryItem.RarityCategory SpecificRarity;

    /// <summary>
    /// When set, any generated shield whose rarity differs from DEBUG_RarityIs has its GameObject
    /// destroyed, though the reference is still returned.
    /// </summary>
    public bool DEBUG_DeleteUnless;

    public InventoryItem.RarityCategory DEBUG_RarityIs;

    /// <summary>
    /// Class that GenerateUpgrade steers upgrade picks toward; iGenerateShield sets it back to Null
    /// when it finishes, so a value applies to one shield.
    /// </summary>
    public CharacterClass.ClassName FavorCharacterClass = CharacterClass.ClassName.Null;

    /// <summary>
    /// One-shot flag that gives Common a weight of zero in GetRandomRarity, which clears it as it
    /// reads it.
    /// </summary>
    private bool NoCommonCrap;

    // When true, legendary generation does not tag a party member (used for throwaway items).
    private bool SkipLegendaryTag;

    /// <summary>
    /// One-shot overrides for the next shield; an empty string or Null means no override, and
    /// ResetAllForces clears them all at the end of iGenerateShield.
    /// </summary>
    private string FORCE_Manufacturer = string.Empty;

    /// <summary>
    /// Set only by Set_FORCE_Type; FORCE_Type is read only while this is true.
    /// </summary>
    private bool FORCE_Type_On;

    private Item_Shield.ShieldCategory FORCE_Type;

    private string FORCE_Color = string.Empty;

    private InventoryItem.RarityCategory FORCE_Quality = InventoryItem.RarityCategory.Null;

    private string FORCE_Name = string.Empty;

    /// <summary>
    /// Shared ItemGenerator, resolved in Awake and used for the manufacturer list in
    /// GetUpgradeByName and for the retail cost in iGenerateShield.
    /// </summary>
    private ItemGenerator IG;

    /// <summary>
    /// Scales how much level adds to the damage mean in GenerateAbsorption; at 1 the boost reaches
    /// +100% at the level cap.
    /// </summary>
    public float absorbModifier = 1f;

    /// <summary>
    /// Resources folder for unique items; IndexUniqueItems does nothing while this is null.
    /// </summary>
    public string UniqueItemPath;

    /// <summary>
    /// Unique items keyed by their negative Seed, filled by IndexUniqueItems and read by
    /// GetUniqueItem_ById.
    /// </summary>
    protected Dictionary<int, InventoryItem> UniqueItems = new Dictionary<int, InventoryItem>();

    /// <summary>
    /// Loaded from UniqueItemPath only while null, so an array already assigned is used as given.
    /// </summary>
    public InventoryItem[] ShieldItems;

    [NonSerialized]
    private static ItemGenerator_Shield _instance;

    /// <summary>
    /// Takes effect for the next generation only, because iGenerateShield sets the field back to
    /// Null on return.
    /// </summary>
    public virtual void SetFavorCharacterClass(CharacterClass.ClassName p)
    {
        FavorCharacterClass = p;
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

    /// <summary>
    /// Also raises FORCE_Type_On, which ResetAllForces lowers once the next shield is built.
    /// </summary>
    public virtual void Set_FORCE_Type(Item_Shield.ShieldCategory s)
    {
        FORCE_Type = s;
        FORCE_Type_On = true;
    }

    public virtual void Set_FORCE_Manufacturer(string s)
    {
        FORCE_Manufacturer = s;
    }

    /// <summary>
    /// Runs at the end of every iGenerateShield, so each force applies to exactly one shield.
    /// </summary>
    public virtual void ResetAllForces()
    {
        FORCE_Manufacturer = string.Empty;
        FORCE_Type_On = false;
        FORCE_Color = string.Empty;
        FORCE_Quality = InventoryItem.RarityCategory.Null;
        FORCE_Name = string.Empty;
    }

    /// <summary>
    /// Resolves the shared ItemGenerator, builds the unique-item index and seeds from the clock, so
    /// procedural results differ between runs until ForceSeed or a seeded call is used.
    /// </summary>
    public virtual void Awake()
    {
        if (!IG)
        {
            IG = ItemGenerator.GetInstance();
        }
        DEBUG_rollCount = 0;
        IndexUniqueItems();
        DateTime now = DateTime.Now;
        Seed = now.Millisecond;
    }

    /// <summary>
    /// Rebuilds an existing shield's numbers for the current playthrough. It first adjusts
    /// RequiredLevel, then generates a throwaway shield with the same category, level and rarity
    /// and copies its DamageReduction and MaxCapacity onto the old item, with SellValue copied only
    /// when the stored one is negative. The old item keeps its own upgrades, name and resistances.
    /// </summary>
    public virtual void ScaleLegacyItem(InventoryItem i)
    {
        Item_Shield item_Shield = i as Item_Shield;
        PlayerInfo playerInfo = Game.GetPlayerInfo();
        // Without player info the level is left as stored, and only the regeneration below runs.
        if ((bool)playerInfo)
        {
            // A stored level of -1 or lower means the shield has no level yet, so it takes the
            // party's highest level.
            if (item_Shield.RequiredLevel <= -1)
            {
                item_Shield.RequiredLevel = playerInfo.Party.HighestLevel();
            }
            else
            {
                // Adds 30 for each playthrough index above 1: level 20 at index 2 becomes 20 + 60
                // - 30 = 50, which is then clamped to 1..100.
                item_Shield.RequiredLevel += 30 * playerInfo.GetPlaythroughIndex() - 30;
                item_Shield.RequiredLevel = Mathf.Clamp(item_Shield.RequiredLevel, 1, 100);
            }
            // Unique legendaries replace the level with index * 30 + 5, plus 10 from index 3 on;
            // index 3 gives 95 + 10 = 105, since this runs after the clamp.
            if (item_Shield.HasTag("UNIQUE_LEGENDARY"))
            {
                item_Shield.RequiredLevel = playerInfo.GetPlaythroughIndex() * 30 + 5;
                if (playerInfo.GetPlaythroughIndex() >= 3)
                {
                    item_Shield.RequiredLevel += 10;
                }
                Debug.Log("Scaled UNIQUE_LEGENDARY item to level " + item_Shield.RequiredLevel);
            }
        }
        // For a Legendary item the flag stops the throwaway from tagging a party member or setting
        // a favored class. The call does not use iStoreSeed, so it draws from the current random
        // state, and it uses up any pending forces.
        SkipLegendaryTag = true;
        Item_Shield regenerated = (Item_Shield)iGenerateShield(item_Shield.Category, item_Shield.RequiredLevel, item_Shield.Rarity);
        SkipLegendaryTag = false;
        if (item_Shield.SellValue < 0)
        {
            item_Shield.SellValue = regenerated.SellValue;
        }
        item_Shield.DamageReduction = regenerated.DamageReduction;
        item_Shield.MaxCapacity = regenerated.MaxCapacity;
        // The throwaway exists only to supply numbers, so its GameObject is destroyed once they
        // are copied.
        UnityEngine.Object.Destroy(regenerated.gameObject);
    }

    private Sprite[] GetShieldSprites(Item_Shield i, Item_Shield.ShieldCategory type, InventoryItem.RarityCategory rarity)
    {
        // A non-empty FORCE_Color selects the overload that takes a color; otherwise the icon
        // generator picks from category and rarity.
        return (!(FORCE_Color != string.Empty)) ? iconGen.GetShieldSprites(i, type, rarity) : iconGen.GetShieldSprites(i, type, rarity, FORCE_Color);
    }

    /// <summary>
    /// Advances Seed by one and reseeds the global UnityEngine.Random with it, so consecutive
    /// generations get consecutive seeds, and the seed stamped on a shield can rebuild it.
    /// </summary>
    public virtual void iStoreSeed()
    {
        Seed++;
        UnityEngine.Random.seed = Seed;
    }

    /// <summary>
    /// Picks a base name in two random steps: first among the category's templates whose rarities
    /// contain the shield's rarity, then among that template's names. A template that lists the
    /// same rarity twice is pushed twice, which doubles its chance.
    /// </summary>
    private string GetName(Item_Shield shield)
    {
        ItemTemplate_Shield itemTemplate_Shield = null;
        ItemTemplate_Shield[] templates = null;
        InventoryItem.RarityCategory rarity = shield.Rarity;
        Item_Shield.ShieldCategory category = shield.Category;
        switch (category)
        {
            case Item_Shield.ShieldCategory.Lite:
                templates = Templates_Shield_Lite;
                break;
            case Item_Shield.ShieldCategory.Medium:
                templates = Templates_Shield_Medium;
                break;
            case Item_Shield.ShieldCategory.Heavy:
                templates = Templates_Shield_Heavy;
                break;
        }
        UnityScript.Lang.Array matchList = new UnityScript.Lang.Array();
        foreach (ItemTemplate_Shield template in templates)
        {
            itemTemplate_Shield = template;
            InventoryItem.RarityCategory[] rarities = itemTemplate_Shield.rarities;
            foreach (InventoryItem.RarityCategory rarityCategory in rarities)
            {
                if (rarityCategory == shield.Rarity)
                {
                    matchList.Push(itemTemplate_Shield);
                }
            }
        }
        ItemTemplate_Shield[] matches = matchList.ToBuiltin(typeof(ItemTemplate_Shield)) as ItemTemplate_Shield[];
        itemTemplate_Shield = matches[UnityEngine.Random.Range(0, matches.Length)];
        return itemTemplate_Shield.names[UnityEngine.Random.Range(0, itemTemplate_Shield.names.Length)];
    }

    /// <summary>
    /// Resolves an upgrade by name, checking in order the manufacturers whose tag matches the item,
    /// then the base, affix, epic, legendary and unique tables; the first hit wins. Manufacturers
    /// come from the shared ItemGenerator rather than the category lists, and when nothing matches
    /// it logs and returns DEBUG_Upgrade.
    /// </summary>
    public virtual ItemUpgrade GetUpgradeByName(InventoryItem item, string name)
    {
        ItemUpgrade itemUpgrade = null;
        Item_Shield item_Shield = item as Item_Shield;
        Manufacturer[] manufacturers = IG.GetManufacturers();
        foreach (Manufacturer manufacturer in manufacturers)
        {
            // A matching tag that yields no upgrade does not end the loop, so a later manufacturer
            // with the same tag can still answer.
            if ((bool)manufacturer && manufacturer.ManufacturerTag == item.ManufacturerTag)
            {
                itemUpgrade = manufacturer.GetUpgradeByName(name);
                if (itemUpgrade != null)
                {
                    break;
                }
            }
        }
        if (itemUpgrade == null)
        {
            itemUpgrade = SearchTables(Base_UpgradeTables, name);
        }
        if (itemUpgrade == null)
        {
            itemUpgrade = SearchTables(Affix_UpgradeTables, name);
        }
        if (itemUpgrade == null)
        {
            itemUpgrade = SearchTables(Epic_UpgradeTables, name);
        }
        if (itemUpgrade == null)
        {
            itemUpgrade = SearchTables(Legendary_UpgradeTables, name);
        }
        if (itemUpgrade == null)
        {
            itemUpgrade = SearchTables(Unique_UpgradeTables, name);
        }
        if (itemUpgrade == null)
        {
            Debug.Log("Could not find upgrade for item: " + item + " with name of " + name);
            itemUpgrade = DEBUG_Upgrade;
        }
        return itemUpgrade;
    }

    /// <summary>
    /// Returns the first match in array order and skips unassigned or destroyed tables; null means
    /// none of them knows the name.
    /// </summary>
    private ItemUpgrade SearchTables(UpgradeTable[] t, string name)
    {
        ItemUpgrade itemUpgrade = null;
        foreach (UpgradeTable upgradeTable in t)
        {
            if ((bool)upgradeTable)
            {
                itemUpgrade = upgradeTable.FindUpgrade(name);
                if (itemUpgrade != null)
                {
                    return itemUpgrade;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Rebuilds an upgrade from the index and slot recorded when the item was generated.
    /// </summary>
    public static ItemUpgrade RegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
    {
        return GetInstance().iRegenerateUpgrade(item, index, upgradeSlot);
    }

    /// <summary>
    /// Slot numbers follow the order in which iGenerateShield adds upgrades: 0 base table, 1
    /// manufacturer, 2 affix, 3 epic, 4 legendary, and any other slot returns null. For table
    /// slots, the first table matching the shield's category is asked for the entry at index for
    /// the shield's rarity, the same call GenerateUpgrade makes.
    /// </summary>
    private ItemUpgrade iRegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
    {
        UpgradeTable[] tables = null;
        ItemUpgrade itemUpgrade = null;
        Item_Shield shield = item as Item_Shield;
        switch (upgradeSlot)
        {
            case 0:
                tables = Base_UpgradeTables;
                break;
            case 1:
                itemUpgrade = iRegenerateUpgrade_Manufacturer(shield, index);
                break;
            case 2:
                tables = Affix_UpgradeTables;
                break;
            case 3:
                tables = Epic_UpgradeTables;
                break;
            case 4:
                tables = Legendary_UpgradeTables;
                break;
        }
        if (tables != null)
        {
            foreach (UpgradeTable upgradeTable in tables)
            {
                if (shield.Category == upgradeTable.Shield_Category)
                {
                    itemUpgrade = upgradeTable.SelectUpgrade(shield.Rarity, index);
                    break;
                }
            }
        }
        return itemUpgrade;
    }

    /// <summary>
    /// Takes the list for the shield's category and rarity, finds the entry whose manufacturer tag
    /// equals the shield's, and lets that manufacturer rebuild the upgrade; the index arrives boxed
    /// and is unboxed to int for that call.
    /// </summary>
    private ItemUpgrade iRegenerateUpgrade_Manufacturer(Item_Shield shield, object index)
    {
        int rarity = (int)shield.Rarity;
        ItemUpgrade result = null;
        ManufacturerList manufacturerList = null;
        Item_Shield.ShieldCategory category = shield.Category;
        switch (category)
        {
            case Item_Shield.ShieldCategory.Lite:
                manufacturerList = Manufacturers_Lite[rarity];
                break;
            case Item_Shield.ShieldCategory.Medium:
                manufacturerList = Manufacturers_Medium[rarity];
                break;
            case Item_Shield.ShieldCategory.Heavy:
                manufacturerList = Manufacturers_Heavy[rarity];
                break;
        }
        ManufacturerListItem[] manufacturers = manufacturerList.manufacturers;
        foreach (ManufacturerListItem manufacturerListItem in manufacturers)
        {
            if (manufacturerListItem.manufacturer.ManufacturerTag == shield.ManufacturerTag)
            {
                result = manufacturerListItem.manufacturer.RegenerateUpgrade(shield, RuntimeServices.UnboxInt32(index));
                break;
            }
            if (result == null)
            {
                Debug.Log("Failed to recreate item upgrade on: " + shield + " using manTag: " + shield.ManufacturerTag + " index: " + index);
            }
        }
        return result;
    }

    /// <summary>
    /// Advances the seed before generating, so each call gets a fresh seed that is recorded on the
    /// shield.
    /// </summary>
    public static InventoryItem GenerateShield(Item_Shield.ShieldCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        GetInstance().iStoreSeed();
        return GetInstance().iGenerateShield(cat, level, rarity);
    }

    /// <summary>
    /// This path advances Seed three times: here, in iGenerateShield_Random and again in
    /// GenerateShield. From Seed 10 the shield is stamped 13, and because the category is rolled
    /// before that last reseed, replaying seed 13 needs that category passed in.
    /// </summary>
    public static InventoryItem GenerateShield_Random(int level, InventoryItem.RarityCategory rarity)
    {
        GetInstance().iStoreSeed();
        return GetInstance().iGenerateShield_Random(level, rarity);
    }

    /// <summary>
    /// Does not advance Seed; the given seed is used as is.
    /// </summary>
    public static InventoryItem GenerateShield_FromSeed(Item_Shield.ShieldCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateShield_FromSeed(cat, level, seed, rarity);
    }

    private InventoryItem iGenerateShield_Random(int level, InventoryItem.RarityCategory rarity)
    {
        GetInstance().iStoreSeed();
        Item_Shield.ShieldCategory cat = Item_Shield.ShieldCategory.Null;
        // Int Range excludes its upper bound, so the roll is 1, 2 or 3 and each category has a
        // one-in-three chance.
        switch (UnityEngine.Random.Range(1, 4))
        {
            case 1:
                cat = Item_Shield.ShieldCategory.Lite;
                break;
            case 2:
                cat = Item_Shield.ShieldCategory.Medium;
                break;
            case 3:
                cat = Item_Shield.ShieldCategory.Heavy;
                break;
        }
        return GenerateShield(cat, level, rarity);
    }

    /// <summary>
    /// Sets Seed and reseeds at once through iStoreSeed, which adds one: ForceSeed(100) leaves Seed
    /// at 101, and a following GenerateShield stamps 102.
    /// </summary>
    public virtual void ForceSeed(int i)
    {
        Seed = i;
        iStoreSeed();
    }

    /// <summary>
    /// Makes a shield of random category with Common excluded: NoCommonCrap zeroes Common's weight,
    /// and passing rarity Null leaves the roll in charge unless MakeSpecificRarity or FORCE_Quality
    /// is set. It does not call iStoreSeed, so its rolls continue from the current random state.
    /// </summary>
    public virtual InventoryItem GenerateShield_Good(int level)
    {
        Item_Shield.ShieldCategory cat = Item_Shield.ShieldCategory.Null;
        switch (UnityEngine.Random.Range(1, 4))
        {
            case 1:
                cat = Item_Shield.ShieldCategory.Lite;
                break;
            case 2:
                cat = Item_Shield.ShieldCategory.Medium;
                break;
            case 3:
                cat = Item_Shield.ShieldCategory.Heavy;
                break;
        }
        NoCommonCrap = true;
        return GetInstance().iGenerateShield(cat, level, InventoryItem.RarityCategory.Null);
    }

    private InventoryItem iGenerateShield(Item_Shield.ShieldCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        ItemGenerator_Shield itemGenerator_Shield = this;
        // Levels below 1 are raised to 1 before anything reads them.
        if (level < 1)
        {
            level = 1;
        }
        // Each call creates a new GameObject named "shield", which the caller then owns.
        GameObject gameObject = new GameObject("shield");
        Item_Shield item_Shield = gameObject.AddComponent<Item_Shield>();
        item_Shield.Type = InventoryItem.ItemType.Shield;
        item_Shield.Seed = Seed;
        // A Null category is resolved by a 1..3 roll, taken before the rarity roll, so it shifts
        // every later draw.
        if (cat == Item_Shield.ShieldCategory.Null)
        {
            switch (UnityEngine.Random.Range(1, 4))
            {
                case 1:
                    cat = Item_Shield.ShieldCategory.Lite;
                    break;
                case 2:
                    cat = Item_Shield.ShieldCategory.Medium;
                    break;
                case 3:
                    cat = Item_Shield.ShieldCategory.Heavy;
                    break;
            }
        }
        // Category precedence from lowest to highest is argument or roll, DEBUG_MakeShieldOfClass,
        // then FORCE_Type. FORCE_Type sets only the item's Category, so DEBUG_lastShieldCatUsed
        // records the earlier value, while everything after reads item_Shield.Category.
        if (DEBUG_MakeShieldOfClass)
        {
            cat = MakeShieldOfClass;
        }
        item_Shield.Category = cat;
        item_Shield.GenLevel = level;
        if (FORCE_Type_On)
        {
            item_Shield.Category = FORCE_Type;
        }
        DEBUG_lastShieldCatUsed = cat;
        item_Shield.RequiredLevel = level;
        // The random rarity is always rolled, even when overridden, so the roll counters advance
        // and NoCommonCrap is cleared on every call. A non-Null argument, then MakeSpecificRarity,
        // then FORCE_Quality replace it in turn, and the last one set wins.
        item_Shield.Rarity = itemGenerator_Shield.GetRandomRarity();
        if (rarity != InventoryItem.RarityCategory.Null)
        {
            item_Shield.Rarity = rarity;
        }
        if (MakeSpecificRarity == true)
        {
            item_Shield.Rarity = SpecificRarity;
            if (!Application.isEditor)
            {
                MakeSpecificRarity = false;
            }
        }
        if (FORCE_Quality != InventoryItem.RarityCategory.Null)
        {
            item_Shield.Rarity = FORCE_Quality;
        }
        // A Legendary shield is assigned to one party member. During a mission only selected
        // characters count, otherwise all of them do, and one player character without the
        // LEGENDARY_SHIELD tag is picked at random, with any random member as the fallback when
        // none remain. The pick is tagged and its class becomes the favored class, so the upgrade
        // rolls below lean toward it.
        if (item_Shield.Rarity == InventoryItem.RarityCategory.Legendary && !SkipLegendaryTag)
        {
            PlayerCharacter favoredCharacter = null;
            List<PlayerCharacter> partyCharacters = new List<PlayerCharacter>();
            List<PlayerCharacter> eligibleCharacters = new List<PlayerCharacter>();
            if ((bool)Game.GetMission())
            {
                partyCharacters = Game.GetPlayerInfo().Party.GetSelectedCharacters();
            }
            else
            {
                partyCharacters = Game.GetPlayerInfo().Party.AllCharacters;
            }
            foreach (PlayerCharacter playerCharacter in partyCharacters)
            {
                if ((bool)playerCharacter && playerCharacter.GetIsPlayer() && !playerCharacter.HasTag("LEGENDARY_SHIELD"))
                {
                    eligibleCharacters.Add(playerCharacter);
                }
            }
            if (eligibleCharacters.Count > 0)
            {
                favoredCharacter = eligibleCharacters[UnityEngine.Random.Range(0, eligibleCharacters.Count)];
            }
            else
            {
                favoredCharacter = Game.GetPlayerInfo().Party.GetRandomPartyMember();
            }
            if ((bool)favoredCharacter)
            {
                favoredCharacter.AddTag("LEGENDARY_SHIELD");
                GetInstance().SetFavorCharacterClass(favoredCharacter.Class.InternalName);
            }
        }
        // Level 10 Rare adds 2, giving 12 * 5 - 5 = 55, and Range(1, 5) then adds 1 to 4 for
        // 56..59. With level at least 1 and no negative mod, the result is already at least 1.
        int rarityLevelMod = itemGenerator_Shield.GetRarityLevelMod(item_Shield.Rarity);
        item_Shield.ItemLevel = (level + rarityLevelMod) * ItemLevels - ItemLevels;
        item_Shield.ItemLevel += UnityEngine.Random.Range(1, ItemLevels);
        if (item_Shield.ItemLevel < 1)
        {
            item_Shield.ItemLevel = 1;
        }
        // Absorption and resistances use the rarity-boosted level, while RequiredLevel and
        // SellValue use the plain level.
        item_Shield = itemGenerator_Shield.GenerateAbsorption(item_Shield, level + rarityLevelMod);
        item_Shield = itemGenerator_Shield.GenerateResistances(item_Shield, level + rarityLevelMod);
        int rarityIndex = (int)item_Shield.Rarity;
        // Takes 5% of the level's retail cost per step of (rarity index + 1), then adds
        // BaseSellValue: a retail cost of 1000 at rarity index 2 gives 1000 * 0.15 + 5 = 155.
        item_Shield.SellValue = (int)(IG.GetRetailCostForItem(level) * ((rarityIndex + 1) * 0.05f) + BaseSellValue);
        if (item_Shield.SellValue < 1)
        {
            item_Shield.SellValue = 1;
        }
        // Upgrades come in a fixed order that matches iRegenerateUpgrade's slots. Every shield
        // gets a base upgrade, then its manufacturer modifies it. Uncommon gets an affix on a
        // successful CheckForBonusUpgrade, and every rarity other than Common and Uncommon always
        // gets one. Epic and Legendary add an epic upgrade, and Legendary adds a legendary one.
        item_Shield = itemGenerator_Shield.GenerateUpgrade(item_Shield, Base_UpgradeTables);
        item_Shield = itemGenerator_Shield.GenerateManufacturer(item_Shield);
        if (item_Shield.Rarity != InventoryItem.RarityCategory.Common)
        {
            if (item_Shield.Rarity == InventoryItem.RarityCategory.Uncommon)
            {
                if (itemGenerator_Shield.CheckForBonusUpgrade() == true)
                {
                    item_Shield = itemGenerator_Shield.GenerateUpgrade(item_Shield, Affix_UpgradeTables);
                }
            }
            else
            {
                item_Shield = itemGenerator_Shield.GenerateUpgrade(item_Shield, Affix_UpgradeTables);
            }
        }
        if (item_Shield.Rarity == InventoryItem.RarityCategory.Epic || item_Shield.Rarity == InventoryItem.RarityCategory.Legendary)
        {
            item_Shield = itemGenerator_Shield.GenerateUpgrade(item_Shield, Epic_UpgradeTables);
        }
        if (item_Shield.Rarity == InventoryItem.RarityCategory.Legendary)
        {
            item_Shield = itemGenerator_Shield.GenerateUpgrade(item_Shield, Legendary_UpgradeTables);
        }
        // Sprites and base name are chosen after the stats; GenerateDisplayName must follow
        // BaseName, and a FORCE_Name replaces its result.
        item_Shield.Sprites = itemGenerator_Shield.GetShieldSprites(item_Shield, item_Shield.Category, item_Shield.Rarity);
        item_Shield.BaseName = itemGenerator_Shield.GetName(item_Shield);
        item_Shield.GenerateDisplayName();
        if (FORCE_Name != string.Empty)
        {
            item_Shield.OverrideDisplayName(FORCE_Name);
        }
        // Object.Destroy takes effect later in the frame, so the caller still receives the item
        // reference.
        if (DEBUG_DeleteUnless == true)
        {
            if (item_Shield.Rarity != DEBUG_RarityIs)
            {
                UnityEngine.Object.Destroy(item_Shield.gameObject);
            }
        }
        item_Shield.VersionFlag = Game.GetItemVersionFlag();
        // Clears every one-shot override and the favored class so they cannot carry into the next
        // shield; GenerateManufacturer may already have cleared FORCE_Manufacturer.
        ResetAllForces();
        FavorCharacterClass = CharacterClass.ClassName.Null;
        return item_Shield;
    }

    /// <summary>
    /// Decides whether a shield gets elemental resistances, and which: one gate roll against lvl *
    /// chance_elemental, then the per-element rolls. Int Range(1, 100) yields 1..99, so at level 4
    /// a gate of 20 passes on 20 of 99 values. The chances use the unclamped level; only the
    /// resistance value uses the level clamped to 1..level cap.
    /// </summary>
    private Item_Shield GenerateResistances(Item_Shield shield, int lvl)
    {
        int gateRoll = UnityEngine.Random.Range(1, 100);
        float elementalChance = lvl * chance_elemental;
        if (elementalChance > chance_elementalCap)
        {
            elementalChance = chance_elementalCap;
        }
        if (gateRoll <= elementalChance)
        {
            // baseResist is the base resistance value, maxSlots the most element slots this rarity may fill,
            // and filledSlots the slots filled so far.
            float baseResist = 0f;
            int maxSlots = 0;
            int filledSlots = 0;
            InventoryItem.RarityCategory rarity = shield.Rarity;
            switch (rarity)
            {
                case InventoryItem.RarityCategory.Common:
                    baseResist = Resist_Base_Common;
                    maxSlots = 1;
                    break;
                case InventoryItem.RarityCategory.Uncommon:
                    baseResist = Resist_Base_Uncommon;
                    maxSlots = 2;
                    break;
                case InventoryItem.RarityCategory.Rare:
                    baseResist = Resist_Base_Rare;
                    maxSlots = 3;
                    break;
                case InventoryItem.RarityCategory.Epic:
                    baseResist = Resist_Base_Epic;
                    maxSlots = 5;
                    break;
                case InventoryItem.RarityCategory.Legendary:
                    baseResist = Resist_Base_Legendary;
                    maxSlots = 5;
                    break;
            }
            float scaledResist = LevelScaling.ScaleResistance(baseResist, ResistModCap, Mathf.Clamp(lvl, 1, CharacterLeveling.GetLevelCap()), null, ElementType.Null);
            float roll = UnityEngine.Random.Range(0f, 100f);
            // Elements are tried in a fixed order: energy, fire, cryo, chemical, nanite, void.
            // Each has its own per-level chance and cap, and rolling stops once maxSlots slots are
            // filled. This means earlier elements are favoured and Common shields get at most one.
            float elementChance = chance_energy * lvl;
            if (elementChance > chance_energyCap)
            {
                elementChance = chance_energyCap;
            }
            // At level 8 energy's chance is 40, so any roll below 40 fills the energy slot with
            // scaledResist.
            if (roll < elementChance)
            {
                filledSlots++;
                shield.Resist_Energy = scaledResist;
            }
            // For Common, maxSlots is 1, so the first filled element returns at once; for Epic and
            // Legendary, 5 slots among 6 elements means only void can be cut off.
            if (filledSlots >= maxSlots)
            {
                return shield;
            }
            roll = UnityEngine.Random.Range(0f, 100f);
            elementChance = chance_fire * lvl;
            if (elementChance > chance_fireCap)
            {
                elementChance = chance_fireCap;
            }
            if (roll < elementChance)
            {
                filledSlots++;
                shield.Resist_Fire = scaledResist;
            }
            if (filledSlots >= maxSlots)
            {
                return shield;
            }
            roll = UnityEngine.Random.Range(0f, 100f);
            elementChance = chance_cryo * lvl;
            if (elementChance > chance_cryoCap)
            {
                elementChance = chance_cryoCap;
            }
            if (roll < elementChance)
            {
                filledSlots++;
                shield.Resist_Cryo = scaledResist;
            }
            if (filledSlots >= maxSlots)
            {
                return shield;
            }
            roll = UnityEngine.Random.Range(0f, 100f);
            elementChance = chance_chemical * lvl;
            if (elementChance > chance_chemicalCap)
            {
                elementChance = chance_chemicalCap;
            }
            if (roll < elementChance)
            {
                filledSlots++;
                shield.Resist_Chemical = scaledResist;
            }
            if (filledSlots >= maxSlots)
            {
                return shield;
            }
            roll = UnityEngine.Random.Range(0f, 100f);
            elementChance = chance_nanite * lvl;
            if (elementChance > chance_naniteCap)
            {
                elementChance = chance_naniteCap;
            }
            if (roll < elementChance)
            {
                filledSlots++;
                shield.Resist_Nanite = scaledResist;
            }
            if (filledSlots >= maxSlots)
            {
                return shield;
            }
            roll = UnityEngine.Random.Range(0f, 100f);
            elementChance = chance_void * lvl;
            if (elementChance > chance_voidCap)
            {
                elementChance = chance_voidCap;
            }
            if (roll < elementChance)
            {
                filledSlots++;
                shield.Resist_Void = scaledResist;
            }
        }
        // The shield is changed in place; it is returned to fit the caller's assignment.
        return shield;
    }

    /// <summary>
    /// Adds one upgrade from the first table matching the shield's category. The table proposes an
    /// index for the rarity. When a favored class is set and that upgrade favors some other class,
    /// the table is asked for a replacement index for the favored class; upgrades that favor no
    /// class are kept. The index is stored with the upgrade so iRegenerateUpgrade can rebuild it
    /// later.
    /// </summary>
    private Item_Shield GenerateUpgrade(Item_Shield shield, UpgradeTable[] table)
    {
        Item_Shield result = shield;
        bool upgradeAdded = false;
        foreach (UpgradeTable upgradeTable in table)
        {
            if (shield.Category == upgradeTable.Shield_Category)
            {
                int upgradeIndex = upgradeTable.GetUpgradeIndex(shield, shield.Rarity);
                if (FavorCharacterClass != CharacterClass.ClassName.Null)
                {
                    ItemUpgrade itemUpgrade = upgradeTable.SelectUpgrade(shield.Rarity, upgradeIndex);
                    if ((bool)itemUpgrade && itemUpgrade.FavorsClass != CharacterClass.ClassName.Null && itemUpgrade.FavorsClass != FavorCharacterClass)
                    {
                        upgradeIndex = upgradeTable.GetUpgradeIndexFor(FavorCharacterClass, shield.Rarity, upgradeIndex);
                    }
                }
                shield.AddUpgrade(upgradeTable.SelectUpgrade(shield.Rarity, upgradeIndex), upgradeIndex);
                upgradeAdded = true;
                break;
            }
        }
        if (!upgradeAdded)
        {
            // With no table for the category, this set adds no upgrade and the gap is only logged.
            Debug.Log("Could not find upgrade on table: " + table + " for item: " + shield);
        }
        return result;
    }

    /// <summary>
    /// Chooses a manufacturer from the category's list for the shield's rarity and lets it modify
    /// the shield. A forced tag is searched for first; if it is absent, the weighted pick is used
    /// and an error is logged. FORCE_Manufacturer is cleared here in both cases, so it affects only
    /// this shield.
    /// </summary>
    private Item_Shield GenerateManufacturer(Item_Shield shield)
    {
        int rarity = (int)shield.Rarity;
        Item_Shield result = shield;
        ManufacturerList manufacturerList = null;
        Item_Shield.ShieldCategory category = shield.Category;
        switch (category)
        {
            case Item_Shield.ShieldCategory.Lite:
                manufacturerList = Manufacturers_Lite[rarity];
                break;
            case Item_Shield.ShieldCategory.Medium:
                manufacturerList = Manufacturers_Medium[rarity];
                break;
            case Item_Shield.ShieldCategory.Heavy:
                manufacturerList = Manufacturers_Heavy[rarity];
                break;
        }
        Manufacturer manufacturer = null;
        if (FORCE_Manufacturer != string.Empty)
        {
            ManufacturerListItem[] manufacturers = manufacturerList.manufacturers;
            foreach (ManufacturerListItem manufacturerListItem in manufacturers)
            {
                if (manufacturerListItem != null && manufacturerListItem.manufacturer.ManufacturerTag == FORCE_Manufacturer)
                {
                    manufacturer = manufacturerListItem.manufacturer;
                    break;
                }
            }
            if (manufacturer == null)
            {
                manufacturer = PickManufacturer(manufacturerList);
                Debug.LogError("Could not find manufacturer " + FORCE_Manufacturer + " for item " + shield, shield.gameObject);
            }
            FORCE_Manufacturer = string.Empty;
        }
        else
        {
            manufacturer = PickManufacturer(manufacturerList);
        }
        manufacturer.ModifyItem(shield);
        return result;
    }

    /// <summary>
    /// Weighted pick: the weights are summed and a roll in [0, total) is walked across consecutive
    /// bands. Each band includes both ends, so a roll equal to a boundary goes to the earlier
    /// entry.
    /// </summary>
    private Manufacturer PickManufacturer(ManufacturerList list)
    {
        Manufacturer result = null;
        int i = 0;
        int total = 0;
        int currentWeight = 0;
        for (; i < list.manufacturers.Length; i++)
        {
            total += list.manufacturers[i].weight;
        }
        int roll = UnityEngine.Random.Range(0, total);
        i = 0;
        while (i < list.manufacturers.Length)
        {
            if (roll >= currentWeight && roll <= currentWeight + list.manufacturers[i].weight)
            {
                result = list.manufacturers[i].manufacturer;
                break;
            }
            currentWeight += list.manufacturers[i].weight;
            i++;
        }
        return result;
    }

    /// <summary>
    /// Raises the level's damage mean by absorbModifier / level cap * level; with a cap of 100,
    /// level 50 adds 50% and turns 200 into 300. That value is multiplied by a protection fraction
    /// from the category range plus any rarity boost, and the product is rounded up.
    /// </summary>
    private Item_Shield GenerateAbsorption(Item_Shield shield, int level)
    {
        Item_Shield result = shield;
        int scaledDamage = LevelScaling.CalculateDamageMean(level);
        float absorbBoost = absorbModifier / CharacterLeveling.GetLevelCap() * level;
        scaledDamage = (int)(scaledDamage + scaledDamage * absorbBoost);
        if (scaledDamage < 1)
        {
            scaledDamage = 1;
        }
        float protection = 0f;
        int capacity = 0;
        Item_Shield.ShieldCategory category = shield.Category;
        switch (category)
        {
            case Item_Shield.ShieldCategory.Lite:
                protection = UnityEngine.Random.Range(Protection_Shield_Lite.x, Protection_Shield_Lite.y);
                capacity = 5;
                break;
            case Item_Shield.ShieldCategory.Medium:
                protection = UnityEngine.Random.Range(Protection_Shield_Medium.x, Protection_Shield_Medium.y);
                capacity = 4;
                break;
            case Item_Shield.ShieldCategory.Heavy:
                protection = UnityEngine.Random.Range(Protection_Shield_Heavy.x, Protection_Shield_Heavy.y);
                capacity = 3;
                break;
        }
        // Capacity is 5 for Lite, 4 for Medium and 3 for Heavy; the floor of 1 covers a category
        // outside these three, which leaves capacity at 0. CurrentCapacity then starts full.
        shield.MaxCapacity = capacity;
        if (shield.MaxCapacity < 1)
        {
            shield.MaxCapacity = 1;
        }
        shield.CurrentCapacity = shield.MaxCapacity;
        InventoryItem.RarityCategory rarity = shield.Rarity;
        switch (rarity)
        {
            case InventoryItem.RarityCategory.Rare:
                protection += UnityEngine.Random.Range(Rare_Shield_Boost_Min, Rare_Shield_Boost_Max);
                break;
            case InventoryItem.RarityCategory.Epic:
                protection += UnityEngine.Random.Range(Epic_Shield_Boost_Min, Epic_Shield_Boost_Max);
                break;
            case InventoryItem.RarityCategory.Legendary:
                protection += UnityEngine.Random.Range(Legendary_Shield_Boost_Min, Legendary_Shield_Boost_Max);
                break;
        }
        // Each category sets only its own modifier: Medium gets Mod_ShieldPower, Lite
        // Mod_ShieldRegen, Heavy Mod_ShieldGuard.
        switch (shield.Category)
        {
            case Item_Shield.ShieldCategory.Medium:
            {
                switch (shield.Rarity)
                {
                    case InventoryItem.RarityCategory.Common:
                        shield.Mod_ShieldPower = Shield_Medium_ShieldPower_Common;
                        break;
                    case InventoryItem.RarityCategory.Uncommon:
                        shield.Mod_ShieldPower = Shield_Medium_ShieldPower_Uncommon;
                        break;
                    case InventoryItem.RarityCategory.Rare:
                        shield.Mod_ShieldPower = Shield_Medium_ShieldPower_Rare;
                        break;
                    case InventoryItem.RarityCategory.Epic:
                        shield.Mod_ShieldPower = Shield_Medium_ShieldPower_Epic;
                        break;
                    case InventoryItem.RarityCategory.Legendary:
                        shield.Mod_ShieldPower = Shield_Medium_ShieldPower_Legendary;
                        break;
                }
                break;
            }
            case Item_Shield.ShieldCategory.Lite:
            {
                switch (shield.Rarity)
                {
                    case InventoryItem.RarityCategory.Common:
                        shield.Mod_ShieldRegen = Shield_Light_ShieldRegen_Common;
                        break;
                    case InventoryItem.RarityCategory.Uncommon:
                        shield.Mod_ShieldRegen = Shield_Light_ShieldRegen_Uncommon;
                        break;
                    case InventoryItem.RarityCategory.Rare:
                        shield.Mod_ShieldRegen = Shield_Light_ShieldRegen_Rare;
                        break;
                    case InventoryItem.RarityCategory.Epic:
                        shield.Mod_ShieldRegen = Shield_Light_ShieldRegen_Epic;
                        break;
                    case InventoryItem.RarityCategory.Legendary:
                        shield.Mod_ShieldRegen = Shield_Light_ShieldRegen_Legendary;
                        break;
                }
                break;
            }
            case Item_Shield.ShieldCategory.Heavy:
            {
                switch (shield.Rarity)
                {
                    case InventoryItem.RarityCategory.Common:
                        shield.Mod_ShieldGuard = Shield_Heavy_ShieldGuard_Common;
                        break;
                    case InventoryItem.RarityCategory.Uncommon:
                        shield.Mod_ShieldGuard = Shield_Heavy_ShieldGuard_Uncommon;
                        break;
                    case InventoryItem.RarityCategory.Rare:
                        shield.Mod_ShieldGuard = Shield_Heavy_ShieldGuard_Rare;
                        break;
                    case InventoryItem.RarityCategory.Epic:
                        shield.Mod_ShieldGuard = Shield_Heavy_ShieldGuard_Epic;
                        break;
                    case InventoryItem.RarityCategory.Legendary:
                        shield.Mod_ShieldGuard = Shield_Heavy_ShieldGuard_Legendary;
                        break;
                }
                break;
            }
        }
        // A protection of 0.33 against a scaled damage of 250 gives 82.5, which rounds up to 83.
        shield.DamageReduction = Mathf.Ceil(protection * scaledDamage);
        return result;
    }

    /// <summary>
    /// Picks a rarity by weighted roll. Common's weight falls with summed party level, or drops to
    /// zero under NoCommonCrap. The Rare, Epic and Legendary weights grow with the party's treasure
    /// find, so a find of 0.5 lifts Rare from 900 to 1350. The int casts truncate, so Legendary at
    /// a find of 0.3 becomes 9 + 2.7 = 11.7, stored as 11.
    /// </summary>
    private InventoryItem.RarityCategory GetRandomRarity()
    {
        DEBUG_rollCount++;
        InventoryItem.RarityCategory result = default(InventoryItem.RarityCategory);
        ODDS_Sum = 0;
        int commonOdds = ODDS_Common;
        commonOdds -= ODDS_CommonLevelNerf * Game.GetPlayerInfo().Party.SumLevel();
        if (commonOdds < 1)
        {
            commonOdds = 1;
        }
        if (NoCommonCrap == true)
        {
            commonOdds = 0;
            NoCommonCrap = false;
        }
        int uncommonOdds = ODDS_Uncommon;
        int rareOdds = ODDS_Rare;
        rareOdds = (int)(rareOdds + rareOdds * Game.GetPlayerInfo().Party.GetTreasureFind());
        int epicOdds = ODDS_Epic;
        epicOdds = (int)(epicOdds + epicOdds * Game.GetPlayerInfo().Party.GetTreasureFind());
        int legendaryOdds = ODDS_Legendary;
        legendaryOdds = (int)(legendaryOdds + legendaryOdds * Game.GetPlayerInfo().Party.GetTreasureFind());
        ODDS_Sum = commonOdds + uncommonOdds + rareOdds + epicOdds + legendaryOdds;
        // Roll is in [0, ODDS_Sum). The legendary band includes both ends, so it takes legendaryOdds + 1
        // values; every later band starts above the previous top. With 9000/9000/900/90/9 and no
        // treasure find or level nerf, the sum is 18999 and Common covers 9910..18998.
        int roll = UnityEngine.Random.Range(0, ODDS_Sum);
        DEBUG_lastRoll = roll;
        int bandStart = 0;
        if (roll >= bandStart && roll <= bandStart + legendaryOdds)
        {
            result = InventoryItem.RarityCategory.Legendary;
            DEBUG_legendary_drops++;
        }
        else
        {
            bandStart += legendaryOdds;
            if (roll > bandStart && roll <= bandStart + epicOdds)
            {
                result = InventoryItem.RarityCategory.Epic;
                DEBUG_epic_drops++;
            }
            else
            {
                bandStart += epicOdds;
                if (roll > bandStart && roll <= bandStart + rareOdds)
                {
                    result = InventoryItem.RarityCategory.Rare;
                    DEBUG_rare_drops++;
                }
                else
                {
                    bandStart += rareOdds;
                    if (roll > bandStart && roll <= bandStart + uncommonOdds)
                    {
                        result = InventoryItem.RarityCategory.Uncommon;
                        DEBUG_uncommon_drops++;
                    }
                    else
                    {
                        bandStart += uncommonOdds;
                        if (roll > bandStart && roll <= bandStart + commonOdds)
                        {
                            result = InventoryItem.RarityCategory.Common;
                            DEBUG_common_drops++;
                        }
                        else
                        {
                            bandStart += commonOdds;
                        }
                    }
                }
            }
        }
        // Running rates over every roll since Awake reset the roll count.
        DEBUG_legendary_dropRate = DEBUG_legendary_drops / DEBUG_rollCount;
        DEBUG_epic_dropRate = DEBUG_epic_drops / DEBUG_rollCount;
        DEBUG_rare_dropRate = DEBUG_rare_drops / DEBUG_rollCount;
        DEBUG_uncommon_dropRate = DEBUG_uncommon_drops / DEBUG_rollCount;
        DEBUG_common_dropRate = DEBUG_common_drops / DEBUG_rollCount;
        return result;
    }

    /// <summary>
    /// Maps a rarity to its level bonus; Null or any unlisted value gets 0.
    /// </summary>
    private int GetRarityLevelMod(InventoryItem.RarityCategory armRarity)
    {
        int result = 0;
        InventoryItem.RarityCategory rarityCategory = armRarity;
        switch (rarityCategory)
        {
            case InventoryItem.RarityCategory.Legendary:
                result = rarityMod_Legendary;
                break;
            case InventoryItem.RarityCategory.Epic:
                result = rarityMod_Epic;
                break;
            case InventoryItem.RarityCategory.Rare:
                result = rarityMod_Rare;
                break;
            case InventoryItem.RarityCategory.Uncommon:
                result = rarityMod_Uncommon;
                break;
            case InventoryItem.RarityCategory.Common:
                result = rarityMod_Common;
                break;
        }
        return result;
    }

    /// <summary>
    /// Negative seeds are ids of hand-made unique items, and category, level and rarity are ignored
    /// for them. Zero and positive seeds reseed the random state and set Seed directly, without
    /// iStoreSeed's increment, so the rebuilt shield is stamped with the same seed it came from.
    /// </summary>
    private InventoryItem iGenerateShield_FromSeed(Item_Shield.ShieldCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        InventoryItem result;
        if (seed < 0)
        {
            result = GetUniqueItem_ById(seed);
        }
        else
        {
            UnityEngine.Random.seed = seed;
            Seed = seed;
            result = GetInstance().iGenerateShield(cat, level, rarity);
        }
        return result;
    }

    private bool CheckForBonusUpgrade()
    {
        // Int Range(1, 100) yields 1..99, so with a threshold of 30 the bonus hits on 30 of 99
        // values, about 30.3%.
        return (UnityEngine.Random.Range(1, 100) <= BonusUpgradeChance) ? true : false;
    }

    /// <summary>
    /// Indexes only items with a negative Seed and keeps the first item for any duplicate seed;
    /// zero and positive seeds are procedural and are skipped. Each run starts a new dictionary,
    /// dropping any earlier index.
    /// </summary>
    protected virtual void IndexUniqueItems()
    {
        if (UniqueItemPath != null)
        {
            UniqueItems = new Dictionary<int, InventoryItem>();
            if (ShieldItems == null)
            {
                ShieldItems = Resources.LoadAll<InventoryItem>(UniqueItemPath);
            }
            InventoryItem[] shieldItems = ShieldItems;
            foreach (InventoryItem inventoryItem in shieldItems)
            {
                if (inventoryItem.Seed >= 0)
                {
                    continue;
                }
                if (UniqueItems.ContainsKey(inventoryItem.Seed))
                {
                    continue;
                }
                UniqueItems.Add(inventoryItem.Seed, inventoryItem);
            }
        }
    }

    /// <summary>
    /// Returns a fresh instantiated copy, so the stored asset itself is never handed out; an
    /// unknown id is logged and gives null.
    /// </summary>
    protected virtual Item_Shield GetUniqueItem_ById(int id)
    {
        Item_Shield result = null;
        if (UniqueItems.ContainsKey(id))
        {
            result = UnityEngine.Object.Instantiate(UniqueItems[id]).GetComponent<Item_Shield>();
        }
        else
        {
            Debug.Log("GetUniqueItem_ById could not find item with id of: " + id);
        }
        return result;
    }

    /// <summary>
    /// Searches the scene on first use and caches the result; Unity's null check on a destroyed
    /// object makes a later call search again. If no component exists, it logs an error and returns
    /// null.
    /// </summary>
    public static ItemGenerator_Shield GetInstance()
    {
        if (_instance == null)
        {
            _instance = (ItemGenerator_Shield)UnityEngine.Object.FindObjectOfType(typeof(ItemGenerator_Shield));
            if (_instance == null)
            {
                Debug.LogError("ItemGenerator_Shield.GetInstance(): No ItemGenerator_Shield component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
            }
        }
        return _instance;
    }
}
