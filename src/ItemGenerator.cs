/*
 * Hands out inventory items from one scene-wide component. Random gear is chosen by rolling 0-99
 * against cumulative thresholds and passed to the weapon, armor, shield, accessory and utility
 * sub-generators, while hack programs and hack utilities are assembled here directly. It also
 * fills container loot packages, grants special essence items and rebuilds saved items from their
 * type and seed. Static entry points resolve the component through GetInstance, which finds it in
 * the scene on first use, and forward to private i-prefixed twins. Most generators shift the
 * global UnityEngine.Random.seed before rolling, so results depend on that shared state; ForceSeed
 * and GetEonTraderItems set it outright for repeatable output.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class ItemGenerator : MonoBehaviour
{
    /// <summary>
    /// Decides how often a GenerateCredLoot slot becomes a generated random item instead of a pool
    /// pick. The check is Range(0, 100) &lt;= RandomItemChance, so the default 30 accepts rolls 0
    /// to 30, which is 31 of the 100 outcomes.
    /// </summary>
    public int RandomItemChance = 30;

    /// <summary>
    /// Sub-generator references assigned in the scene. The instance fields serve the Good,
    /// legacy-scaling, upgrade and sprite paths, while the random, category and seed paths call
    /// static members on the sub-generator classes instead. iconGen also builds hack sprites and is
    /// looked up lazily only in GetSpriteByName.
    /// </summary>
    public ItemGenerator_Weapon weaponGen;
    public ItemGenerator_Armor armorGen;
    public ItemGenerator_Shield shieldGen;
    public ItemGenerator_Accessory accessoryGen;
    public ItemGenerator_Utility utilityGen;
    public ItemGenerator_Unique uniqueGen;
    public ItemGenerator_Quest questGen;
    public IconGenerator iconGen;

    public int testLevel = 1;
    public int testSeed = -1;

    public UnityEngine.Random randi = new UnityEngine.Random();

    /// <summary>
    /// GetManufacturers returns this array reference itself, so callers see and can change the same
    /// array.
    /// </summary>
    public Manufacturer[] Manufacturers;

    /// <summary>
    /// Only GetRandomItem(int) checks these flags, in the order weapon, shield, armor, accessory,
    /// utility, so the first true flag wins; every other item path ignores them.
    /// </summary>
    public bool DEBUG_AlwaysMakeWeapon;
    public bool DEBUG_AlwaysMakeShield;
    public bool DEBUG_AlwaysMakeArmor;
    public bool DEBUG_AlwaysMakeAccessory;
    public bool DEBUG_AlwaysMakeUtility;
    /// <summary>
    /// Prefab cloned by DEBUG_MakeThisItem; nothing happens while it is unset.
    /// </summary>
    public InventoryItem DEBUG_MakeThisExactItem;
    /// <summary>
    /// Returned by GetSpriteByName when the item's type matches none of its cases.
    /// </summary>
    public Sprite DEBUG_Sprite;
    /// <summary>
    /// Returned by GetUpgradeByName for accessories and for unmatched types.
    /// </summary>
    public ItemUpgrade DEBUG_ItemUpgrade;

    /// <summary>
    /// Cumulative upper bounds for a roll of 0 to 99 in iGetRandomItem(level, rarity). Each band
    /// runs from the previous bound plus one up to its own bound, so the values must ascend. With
    /// the defaults, weapon takes 0-30 (31 outcomes), armor 31-60, shield 61-90, accessory 91-95
    /// and utility 96-99 (4 outcomes, since 100 is never rolled). A roll of 93 yields an accessory.
    /// </summary>
    public int Range_Weapon = 30;
    public int Range_Armor = 60;
    public int Range_Shield = 90;
    public int Range_Accessory = 95;
    public int Range_Utility = 100;

    public int DEBUG_RandomItem_Level = 1;
    public InventoryItem.RarityCategory DEBUG_RandomItem_Rarity;

    /// <summary>
    /// Cloned by iGenerateNPCAccessory, which only renames the copy.
    /// </summary>
    public InventoryItem NPCAccessoryPrefab;

    /// <summary>
    /// Granted by GiveVoidEssence. Its first tag is what the ownership check looks for, so the
    /// prefab needs at least one tag.
    /// </summary>
    public InventoryItem VoidEssence;
    /// <summary>
    /// Popup handle fetched on first use by the Give methods and reused afterwards.
    /// </summary>
    PopupMessage PM;
    /// <summary>
    /// Granted like VoidEssence and gated by its own first tag.
    /// </summary>
    public InventoryItem ForceEssence;
    /// <summary>
    /// Granted by GiveChaoticHaiku, which runs no ownership check, so each call adds another copy.
    /// </summary>
    public InventoryItem ChaoticHaiku;

    /// <summary>
    /// GetRepairKit clones this prefab on every call.
    /// </summary>
    public InventoryItem repairKit;

    /// <summary>
    /// Base nouns for GetUtilityName, one array per utility type; "other" and any unlisted type
    /// draw from UtilityNames_Other. Any array a call reaches must hold at least one entry, because
    /// an empty one makes the index out of range.
    /// </summary>
    public string[] UtilityNames_Weapon;
    public string[] UtilityNames_Armor;
    public string[] UtilityNames_Shield;
    public string[] UtilityNames_Accessory;
    public string[] UtilityNames_Other;


    /// <summary>
    /// Prefix words chosen by rarity and prepended to the noun with no separator.
    /// </summary>
    public string[] UtilityNames_Common;
    public string[] UtilityNames_Uncommon;
    public string[] UtilityNames_Rare;
    public string[] UtilityNames_Epic;
    public string[] UtilityNames_Legendary;

    /// <summary>
    /// Hacking controller fetched on the first GenerateRandomHackProgram call and cached.
    /// </summary>
    HackingControl HC;

    /// <summary>
    /// Internal program names handed out since the last ResetLastProgs. GenerateRandomHackProgram
    /// redraws any name found here, and adds new names only while isHackVendorGen is set.
    /// </summary>
    List<string> lastProgs = new List<string>();

    public bool isHackVendorGen;

    /// <summary>
    /// GetRetailCostForItem computes (level + ItemValueMod) * ItemValueMult. With 10 and 5, a level
    /// 10 item costs (10 + 5) * 10 = 150.
    /// </summary>
    public int ItemValueMult = 10;
    public int ItemValueMod = 5;

    /// <summary>
    /// Base loot pool for containers that use generic loot, and the pool of last resort when every
    /// other source added nothing.
    /// </summary>
    public LootTable GenericCredLoot;
    /// <summary>
    /// Optional extra pool, appended only beside the generic loot and only when it has entries.
    /// </summary>
    public LootTable IncludeThisLoot;

    /// <summary>
    /// Resources folder loaded by IndexJunkItems when JunkItems was not assigned.
    /// </summary>
    string JunkItemPath = "Inventory/Items/Junk";
    public InventoryItem[] JunkItems;

    /// <summary>
    /// Junk prefabs keyed by their negative Seed. Filled in Awake and read by GetJunkItem_ById to
    /// rebuild saved junk.
    /// </summary>
    protected Dictionary<int, InventoryItem> JunkItemsDic = new Dictionary<int, InventoryItem>();

    /// <summary>
    /// Singleton cache filled lazily by GetInstance; every static entry point goes through it.
    /// </summary>
    [System.NonSerialized]
    private static ItemGenerator _instance;

    /// <summary>
    /// Get name for hackUtility by type and qual
    /// </summary>
    /// <param name="type">can be "weapon", "armor", "shield", "accessory" or "other"</param>
    /// <param name="quality">can be "poor", "common", "uncommon", "rare", "epic", or "legendary"</param>
    public virtual string GetUtilityName(string type, InventoryItem.RarityCategory quality)
    {
        // The placeholder is always replaced, because the first switch's default branch takes
        // every type string not listed, null included.
        string nName = "Util";

        switch (type)
        {
            case "weapon":
                nName = UtilityNames_Weapon[UnityEngine.Random.Range(0, UtilityNames_Weapon.Length)];
                break;
            case "armor":
                nName = UtilityNames_Armor[UnityEngine.Random.Range(0, UtilityNames_Armor.Length)];
                break;
            case "shield":
                nName = UtilityNames_Shield[UnityEngine.Random.Range(0, UtilityNames_Shield.Length)];
                break;
            case "accessory":
                nName = UtilityNames_Accessory[UnityEngine.Random.Range(0, UtilityNames_Accessory.Length)];
                break;
            default:
                nName = UtilityNames_Other[UnityEngine.Random.Range(0, UtilityNames_Other.Length)];
                break;
        }

        // Any rarity without a case, Null among them, leaves the noun without a prefix. A Rare
        // armor utility becomes a random UtilityNames_Rare word directly followed by a random
        // UtilityNames_Armor word.
        switch (quality)
        {
            case InventoryItem.RarityCategory.Common:
                nName = UtilityNames_Common[UnityEngine.Random.Range(0, UtilityNames_Common.Length)] + nName;
                break;
            case InventoryItem.RarityCategory.Uncommon:
                nName = UtilityNames_Uncommon[UnityEngine.Random.Range(0, UtilityNames_Uncommon.Length)] + nName;
                break;
            case InventoryItem.RarityCategory.Rare:
                nName = UtilityNames_Rare[UnityEngine.Random.Range(0, UtilityNames_Rare.Length)] + nName;
                break;
            case InventoryItem.RarityCategory.Epic:
                nName = UtilityNames_Epic[UnityEngine.Random.Range(0, UtilityNames_Epic.Length)] + nName;
                break;
            case InventoryItem.RarityCategory.Legendary:
                nName = UtilityNames_Legendary[UnityEngine.Random.Range(0, UtilityNames_Legendary.Length)] + nName;
                break;
            default:
                break;
        }

        return nName;
    }

    /// <summary>
    /// Call this before generating a hack vendor's stock. It empties the duplicate list and turns
    /// recording on, so programs in one stock run don't repeat.
    /// </summary>
    public virtual void ResetLastProgs()
    {
        lastProgs = new List<string>();
        isHackVendorGen = true;
    }

    /// <summary>
    /// Builds an installable hack program. The level is shifted for the playthrough and clamped,
    /// then mapped to one of five rarity tiers that also sets the sell value. A random program
    /// family then supplies the internal name, icon and tag, and the tier number is appended to the
    /// name last.
    /// </summary>
    public virtual InventoryItem GenerateRandomHackProgram(int level)
    {
        if (!HC) HC = HackingControl.GetInstance();

        // ItemScript names the component type added here, matching the "Item_Installable" case of
        // AddItemComponent.
        InventoryItem HackProg = new GameObject("Installer").AddComponent<Item_Installable>();

        HackProg.Type = InventoryItem.ItemType.Consumable;
        HackProg.ItemScript = "Item_Installable";

        // Shifts the shared global seed by one before any roll, as most generators here do.
        UnityEngine.Random.seed += 1;

        //addjust level for playthroughs
        PlayerInfo p = Game.GetPlayerInfo();

        // Levels run 1 to 30 within each playthrough: playthrough 2 subtracts 30 and playthrough 3
        // subtracts 60 before the clamp. Level 45 on playthrough 2 gives 15; level 20 on
        // playthrough 3 gives -40, clamped to 1; level 40 on playthrough 1 is clamped to 30.
        if (p.GetPlaythroughIndex() == 2) level -= 30; //pl 2
        if (p.GetPlaythroughIndex() == 3) level -= 60; //pl 3

        level = Mathf.Clamp(level, 1, 30);

        HackProg.AddTag("HACK_UTILITY");
        HackProg.AddTag("HACK_INSTALLER");

        // Both are set from the clamped level before level is reused below as a tier number.
        HackProg.GenLevel = level;
        HackProg.RequiredLevel = level;

        int rarity = 0;

        // Each six-level band maps to one rarity, and after the clamp every level lands in exactly
        // one branch. Sell value is the level's retail cost times a tenth of (rarity enum value +
        // 1), truncated. Level then becomes the tier 1 to 5 used as the name suffix. Level 14
        // lands in Rare, with a default retail cost of (14 + 5) * 10 = 190 and tier 3.
        if (level <= 6)
        {
            HackProg.Rarity = InventoryItem.RarityCategory.Common;
            rarity = (int)HackProg.Rarity;
            HackProg.SellValue = (int)(GetRetailCostForItem(level) * ((rarity + 1) * 0.10f));
            level = 1;
        }
        else if (level >= 7 && level <= 12)
        {
            HackProg.Rarity = InventoryItem.RarityCategory.Uncommon;
            rarity = (int)HackProg.Rarity;
            HackProg.SellValue = (int)(GetRetailCostForItem(level) * ((rarity + 1) * 0.10f));
            level = 2;
        }
        else if (level >= 13 && level <= 18)
        {
            HackProg.Rarity = InventoryItem.RarityCategory.Rare;
            rarity = (int)HackProg.Rarity;
            HackProg.SellValue = (int)(GetRetailCostForItem(level) * ((rarity + 1) * 0.10f));
            level = 3;
        }
        else if (level >= 19 && level <= 24)
        {
            HackProg.Rarity = InventoryItem.RarityCategory.Epic;
            rarity = (int)HackProg.Rarity;
            HackProg.SellValue = (int)(GetRetailCostForItem(level) * ((rarity + 1) * 0.10f));
            level = 4;
        }
        else if (level >= 25)
        {
            HackProg.Rarity = InventoryItem.RarityCategory.Legendary;
            rarity = (int)HackProg.Rarity;
            HackProg.SellValue = (int)(GetRetailCostForItem(level) * ((rarity + 1) * 0.10f));
            level = 5;
        }

        // Keeps the sell price at 1 or more after the truncating cast.
        if (HackProg.SellValue < 1) HackProg.SellValue = 1;

        // Integer Range excludes its upper bound, so 0, 1 and 2 each pick one program family with
        // equal odds.
        int IconIndex = UnityEngine.Random.Range(0, 3);

        string pName = string.Empty;

        switch (IconIndex)
        {
            case 0:
                // The redraw loop ends only when HackingControl returns a name absent from
                // lastProgs, so the family must offer names beyond those already recorded.
                // GenericString_A holds the bare name while the sprite is built; the tier suffix
                // is added afterwards.
                pName = HC.GetRandomProgInternalName("security");
                while (lastProgs.Contains(pName)) pName = HC.GetRandomProgInternalName("security");
                HackProg.GenericString_A = pName;
                iconGen.BuildHackProgSprite(HackProg, "security");
                HackProg.AddTag("PROG_SECURITY");
                break;
            case 1:
                pName = HC.GetRandomProgInternalName("corruption");
                while (lastProgs.Contains(pName)) pName = HC.GetRandomProgInternalName("corruption");
                HackProg.GenericString_A = pName;
                iconGen.BuildHackProgSprite(HackProg, "corruption");
                HackProg.AddTag("PROG_CORRUPTION");
                break;
            case 2:
                pName = HC.GetRandomProgInternalName("deception");
                while (lastProgs.Contains(pName)) pName = HC.GetRandomProgInternalName("deception");
                HackProg.GenericString_A = pName;
                iconGen.BuildHackProgSprite(HackProg, "deception");
                HackProg.AddTag("PROG_DECEPTION");
                break;
        }

        // The bare name is recorded without its tier suffix, so the same program at another tier
        // also counts as a repeat.
        if (isHackVendorGen) lastProgs.Add(pName);

        // A Rare program with internal name N ends up as N_3, using the tier computed above.
        HackProg.GenericString_A += "_" + level;

        // Runs last so the display name sees the rarity, tags and suffixed internal name.
        HackProg.GenerateDisplayName();

        return HackProg;
    }

    /// <summary>
    /// Generate a random hackUtility with level
    /// </summary>
    /// <param name="level">Level.</param>
    public virtual InventoryItem GenerateRandomHackUtility(int level)
    {
        // Null rarity lets GenerateHackUtility roll its own rarity.
        return GenerateRandomHackUtility(level, InventoryItem.RarityCategory.Null);
    }

    /// <summary>
    /// Picks the utility type uniformly and forwards level and rarity unchanged.
    /// </summary>
    public virtual InventoryItem GenerateRandomHackUtility(int level, InventoryItem.RarityCategory rarity)
    {

        InventoryItem HackUtility = null;

        UnityEngine.Random.seed += 1;

        // Integer Range(1, 5) yields 1 to 4, one value per type, 25% each.
        int rChance = UnityEngine.Random.Range(1, 5);

        switch (rChance)
        {
            case 1:
                HackUtility = GenerateHackUtility("weapon", level, rarity);
                break;
            case 2:
                HackUtility = GenerateHackUtility("armor", level, rarity);
                break;
            case 3:
                HackUtility = GenerateHackUtility("shield", level, rarity);
                break;
            case 4:
                HackUtility = GenerateHackUtility("accessory", level, rarity);
                break;
            default:
                HackUtility = GenerateHackUtility("weapon", level, rarity);
                break;
        }
        return HackUtility;
    }

    /// <summary>
    /// Builds a hack utility of the given type: a bare item component on a new object, a
    /// playthrough-shifted level, a rolled or forced rarity, a two-part name, a sell value, and
    /// stat mods whose bands rise with rarity and scale with level. type must be "weapon", "armor",
    /// "shield" or "accessory", because the later steps use the component created in this switch.
    /// </summary>
    public virtual InventoryItem GenerateHackUtility(string type, int level, InventoryItem.RarityCategory rarity)
    {
        InventoryItem HackUtility = null;

        GameObject HackUtilityObj = new GameObject("Utility");

        switch (type)
        {
            case "weapon":
                Item_Weapon HackUtility_Weapon = HackUtilityObj.AddComponent<Item_Weapon>();
                HackUtility_Weapon.Type = InventoryItem.ItemType.Weapon;
                HackUtility_Weapon.Category = Item_Weapon.WeaponCategory.Pistol;
                HackUtility_Weapon.SubType = Item_Weapon.SubTypeCategory.Basic;

                HackUtility = HackUtility_Weapon;
                break;
            case "armor":
                Item_Armor HackUtility_Armor = HackUtilityObj.AddComponent<Item_Armor>();

                HackUtility_Armor.Type = InventoryItem.ItemType.Armor;
                HackUtility_Armor.Category = Item_Armor.ArmorCategory.Lite;

                HackUtility = HackUtility_Armor;
                break;
            case "shield":
                Item_Shield HackUtility_Shield = HackUtilityObj.AddComponent<Item_Shield>();

                HackUtility_Shield.Type = InventoryItem.ItemType.Shield;
                HackUtility_Shield.Category = Item_Shield.ShieldCategory.Lite;

                HackUtility = HackUtility_Shield;
                break;
            case "accessory":
                Item_Accessory HackUtility_Accessory = HackUtilityObj.AddComponent<Item_Accessory>();

                HackUtility_Accessory.Type = InventoryItem.ItemType.Accessory;

                HackUtility_Accessory.Seed = 999;

                HackUtility = HackUtility_Accessory;
                break;
        }

        //addjust level for playthroughs
        PlayerInfo p = Game.GetPlayerInfo();

        // Same playthrough shift and 1-30 clamp as hack programs; level 35 on playthrough 2
        // becomes 5.
        if (p.GetPlaythroughIndex() == 2) level -= 30; //pl 2
        if (p.GetPlaythroughIndex() == 3) level -= 60; //pl 3

        level = Mathf.Clamp(level, 1, 30);

        // The sprite depends only on the type, so it is built before the rarity is known.
        iconGen.BuildHackSprite(HackUtility, type);

        HackUtility.AddTag("HACK_UTILITY");

        HackUtility.GenLevel = level;
        HackUtility.RequiredLevel = level;

        // The rarity roll runs even when the caller forces a rarity, so it still consumes a random
        // draw; a non-Null argument then overrides it.
        HackUtility.Rarity = weaponGen.GetRandomRarity();

        if (rarity != InventoryItem.RarityCategory.Null) HackUtility.Rarity = rarity;

        // Named from the final rarity so the prefix matches the rarity that was kept.
        HackUtility.BaseName = GetUtilityName(type, HackUtility.Rarity);

        HackUtility.GenerateDisplayName();

        // Half the hack program rate: retail cost times 5% of (rarity value + 1). At level 10 with
        // default multipliers the retail cost is 150, so each rarity step adds 7.5 before
        // truncation.
        int rq = (int)HackUtility.Rarity;
        HackUtility.SellValue = (int)(GetRetailCostForItem(level) * ((rq + 1) * 0.05f));

        if (HackUtility.SellValue < 1) HackUtility.SellValue = 1;


        // Each rarity draws from a band that starts where the previous band ends, then multiplies
        // by level and rounds. Legendary takes the top of the Epic band with no roll. A Common
        // level 10 weapon with a damage draw of 2.37 gets Mod_Damage 24.
        if (type == "weapon")
        {
            switch (HackUtility.Rarity)
            {
                case InventoryItem.RarityCategory.Common:
                    HackUtility.Mod_Damage = Mathf.Round(UnityEngine.Random.Range(1f, 3f) * level);
                    HackUtility.Mod_Crit = Mathf.Round(UnityEngine.Random.Range(5f, 10f) * level);
                    break;
                case InventoryItem.RarityCategory.Uncommon:
                    HackUtility.Mod_Damage = Mathf.Round(UnityEngine.Random.Range(3f, 5f) * level);
                    HackUtility.Mod_Crit = Mathf.Round(UnityEngine.Random.Range(10f, 15f) * level);
                    break;
                case InventoryItem.RarityCategory.Rare:
                    HackUtility.Mod_Damage = Mathf.Round(UnityEngine.Random.Range(5f, 8f) * level);
                    HackUtility.Mod_Crit = Mathf.Round(UnityEngine.Random.Range(15f, 20f) * level);
                    break;
                case InventoryItem.RarityCategory.Epic:
                    HackUtility.Mod_Damage = Mathf.Round(UnityEngine.Random.Range(8f, 10f) * level);
                    HackUtility.Mod_Crit = Mathf.Round(UnityEngine.Random.Range(20f, 30f) * level);
                    break;
                case InventoryItem.RarityCategory.Legendary:
                    HackUtility.Mod_Damage = (10 * level);
                    HackUtility.Mod_Crit = (30 * level);
                    break;
            }
        }
        else if (type == "armor")
        {
            // Armor follows the same pattern with health and block; a Legendary at level 10 gives
            // 1000 health and 300 block.
            switch (HackUtility.Rarity)
            {
                case InventoryItem.RarityCategory.Common:
                    HackUtility.Mod_Health = Mathf.Round(UnityEngine.Random.Range(20f, 40f) * level);
                    HackUtility.Mod_ArmorBlock = Mathf.Round(UnityEngine.Random.Range(5f, 10f) * level);
                    break;
                case InventoryItem.RarityCategory.Uncommon:
                    HackUtility.Mod_Health = Mathf.Round(UnityEngine.Random.Range(40f, 60f) * level);
                    HackUtility.Mod_ArmorBlock = Mathf.Round(UnityEngine.Random.Range(10f, 15f) * level);
                    break;
                case InventoryItem.RarityCategory.Rare:
                    HackUtility.Mod_Health = Mathf.Round(UnityEngine.Random.Range(60f, 80f) * level);
                    HackUtility.Mod_ArmorBlock = Mathf.Round(UnityEngine.Random.Range(15f, 20f) * level);
                    break;
                case InventoryItem.RarityCategory.Epic:
                    HackUtility.Mod_Health = Mathf.Round(UnityEngine.Random.Range(80f, 100f) * level);
                    HackUtility.Mod_ArmorBlock = Mathf.Round(UnityEngine.Random.Range(20f, 30f) * level);
                    break;
                case InventoryItem.RarityCategory.Legendary:
                    HackUtility.Mod_Health = (100 * level);
                    HackUtility.Mod_ArmorBlock = (30 * level);
                    break;
            }
        }
        else if (type == "shield")
        {
            // Threat and dodge use the same bands as the weapon's damage and crit.
            switch (HackUtility.Rarity)
            {
                case InventoryItem.RarityCategory.Common:

                    HackUtility.Mod_Threat = Mathf.Round(UnityEngine.Random.Range(1f, 3f) * level);
                    HackUtility.Mod_Dodge = Mathf.Round(UnityEngine.Random.Range(5f, 10f) * level);
                    break;
                case InventoryItem.RarityCategory.Uncommon:
                    HackUtility.Mod_Threat = Mathf.Round(UnityEngine.Random.Range(3f, 5f) * level);
                    HackUtility.Mod_Dodge = Mathf.Round(UnityEngine.Random.Range(10f, 15f) * level);
                    break;
                case InventoryItem.RarityCategory.Rare:
                    HackUtility.Mod_Threat = Mathf.Round(UnityEngine.Random.Range(5f, 8f) * level);
                    HackUtility.Mod_Dodge = Mathf.Round(UnityEngine.Random.Range(15f, 20f) * level);
                    break;
                case InventoryItem.RarityCategory.Epic:
                    HackUtility.Mod_Threat = Mathf.Round(UnityEngine.Random.Range(8f, 10f) * level);
                    HackUtility.Mod_Dodge = Mathf.Round(UnityEngine.Random.Range(20f, 30f) * level);
                    break;
                case InventoryItem.RarityCategory.Legendary:
                    HackUtility.Mod_Threat = (10 * level);
                    HackUtility.Mod_Dodge = (30 * level);
                    break;
                default:
                    break;
            }
            // Small positive threat is raised to 5. A Common level 1 shield rolls 1 to 3 threat
            // and ends at 5, while a threat of zero is left alone.
            if (HackUtility.Mod_Threat > 0 && HackUtility.Mod_Threat < 5) HackUtility.Mod_Threat = 5;
        }
        else if (type == "accessory")
        {
            // Two independent draws of 1 to 3. The first chooses damage, health or threat; the
            // second chooses crit, block or dodge. For the five listed rarities, an accessory
            // therefore gets one stat from each group.
            int rStatChance1 = UnityEngine.Random.Range(1, 4);
            int rStatChance2 = UnityEngine.Random.Range(1, 4);

            switch (HackUtility.Rarity)
            {
                case InventoryItem.RarityCategory.Common:

                    // Accessory values are half those of the matching weapon, armor or shield
                    // bands, rounded up. A Common level 5 accessory with a damage draw of 2.2
                    // gives 2.2 * 5 / 2 = 5.5, which ceils to 6.
                    if (rStatChance1 == 1)
                        HackUtility.Mod_Damage = Mathf.Ceil(UnityEngine.Random.Range(1f, 3f) * level / 2);
                    else if (rStatChance1 == 2)
                        HackUtility.Mod_Health = Mathf.Ceil(UnityEngine.Random.Range(20f, 40f) * level / 2);
                    else if (rStatChance1 == 3)
                        HackUtility.Mod_Threat = Mathf.Ceil(UnityEngine.Random.Range(1f, 3f) * level / 2);

                    if (rStatChance2 == 1)
                        HackUtility.Mod_Crit = Mathf.Ceil(UnityEngine.Random.Range(5f, 10f) * level / 2);
                    else if (rStatChance2 == 2)
                        HackUtility.Mod_ArmorBlock = Mathf.Ceil(UnityEngine.Random.Range(5f, 10f) * level / 2);
                    else if (rStatChance2 == 3)
                        HackUtility.Mod_Dodge = Mathf.Ceil(UnityEngine.Random.Range(5f, 10f) * level / 2);

                    break;
                case InventoryItem.RarityCategory.Uncommon:

                    if (rStatChance1 == 1)
                        HackUtility.Mod_Damage = Mathf.Ceil(UnityEngine.Random.Range(3f, 5f) * level / 2);
                    else if (rStatChance1 == 2)
                        HackUtility.Mod_Health = Mathf.Ceil(UnityEngine.Random.Range(40f, 60f) * level / 2);
                    else if (rStatChance1 == 3)
                        HackUtility.Mod_Threat = Mathf.Ceil(UnityEngine.Random.Range(3f, 5f) * level / 2);

                    if (rStatChance2 == 1)
                        HackUtility.Mod_Crit = Mathf.Ceil(UnityEngine.Random.Range(10f, 15f) * level / 2);
                    else if (rStatChance2 == 2)
                        HackUtility.Mod_ArmorBlock = Mathf.Ceil(UnityEngine.Random.Range(10f, 15f) * level / 2);
                    else if (rStatChance2 == 3)
                        HackUtility.Mod_Dodge = Mathf.Ceil(UnityEngine.Random.Range(10f, 15f) * level / 2);

                    break;
                case InventoryItem.RarityCategory.Rare:

                    if (rStatChance1 == 1)
                        HackUtility.Mod_Damage = Mathf.Ceil(UnityEngine.Random.Range(5f, 8f) * level / 2);
                    else if (rStatChance1 == 2)
                        HackUtility.Mod_Health = Mathf.Ceil(UnityEngine.Random.Range(60f, 80f) * level / 2);
                    else if (rStatChance1 == 3)
                        HackUtility.Mod_Threat = Mathf.Ceil(UnityEngine.Random.Range(5f, 8f) * level / 2);

                    if (rStatChance2 == 1)
                        HackUtility.Mod_Crit = Mathf.Ceil(UnityEngine.Random.Range(15f, 20f) * level / 2);
                    else if (rStatChance2 == 2)
                        HackUtility.Mod_ArmorBlock = Mathf.Ceil(UnityEngine.Random.Range(15f, 20f) * level / 2);
                    else if (rStatChance2 == 3)
                        HackUtility.Mod_Dodge = Mathf.Ceil(UnityEngine.Random.Range(15f, 20f) * level / 2);

                    break;
                case InventoryItem.RarityCategory.Epic:

                    if (rStatChance1 == 1)
                        HackUtility.Mod_Damage = Mathf.Ceil(UnityEngine.Random.Range(8f, 10f) * level / 2);
                    else if (rStatChance1 == 2)
                        HackUtility.Mod_Health = Mathf.Ceil(UnityEngine.Random.Range(80f, 100f) * level / 2);
                    else if (rStatChance1 == 3)
                        HackUtility.Mod_Threat = Mathf.Ceil(UnityEngine.Random.Range(8f, 10f) * level / 2);

                    if (rStatChance2 == 1)
                        HackUtility.Mod_Crit = Mathf.Ceil(UnityEngine.Random.Range(20f, 30f) * level / 2);
                    else if (rStatChance2 == 2)
                        HackUtility.Mod_ArmorBlock = Mathf.Ceil(UnityEngine.Random.Range(20f, 30f) * level / 2);
                    else if (rStatChance2 == 3)
                        HackUtility.Mod_Dodge = Mathf.Ceil(UnityEngine.Random.Range(20f, 30f) * level / 2);

                    break;
                case InventoryItem.RarityCategory.Legendary:

                    // Legendary uses integer division, but 10, 100 and 30 times any level are
                    // even, so halving never truncates: level 7 gives damage 35, health 350 and
                    // crit 105.
                    if (rStatChance1 == 1)
                        HackUtility.Mod_Damage = (10 * level) / 2;
                    else if (rStatChance1 == 2)
                        HackUtility.Mod_Health = (100 * level) / 2;
                    else if (rStatChance1 == 3)
                        HackUtility.Mod_Threat = (10 * level) / 2;

                    if (rStatChance2 == 1)
                        HackUtility.Mod_Crit = (30 * level) / 2;
                    else if (rStatChance2 == 2)
                        HackUtility.Mod_ArmorBlock = (30 * level) / 2;
                    else if (rStatChance2 == 3)
                        HackUtility.Mod_Dodge = (30 * level) / 2;

                    break;
                default:
                    break;
            }
        }

        return HackUtility;
    }

    /// <summary>
    /// Each call returns a new clone; the prefab itself is never handed out.
    /// </summary>
    public virtual InventoryItem GetRepairKit()
    {
        return GameObject.Instantiate(repairKit);
    }

    /// <summary>
    /// Grants the essence only while neither the stash nor the inventory holds its first tag, and
    /// skips when any argument or the prefab is null. The clone records the character's name in
    /// GenericString_B before it is added and announced with a loot popup.
    /// </summary>
    public virtual void GiveVoidEssence(PlayerInventory pi, Character c)
    {
        if (VoidEssence != null && pi != null && !pi.HasTagInStashOrInventory(VoidEssence.Tags[0]) && c != null)
        {
            InventoryItem I = GameObject.Instantiate(VoidEssence);
            if (I != null)
            {
                I.GenericString_B = c.GetName();
                pi.AddItem(I, true);
                if (!PM) PM = PopupMessage.GetInstance();
                if (PM) PM.ShowMessage_Loot(I);
            }
        }
    }

    /// <summary>
    /// Same rules as GiveVoidEssence, keyed on ForceEssence's first tag.
    /// </summary>
    public virtual void GiveForceEssence(PlayerInventory pi, Character c)
    {
        if (ForceEssence != null && pi != null && !pi.HasTagInStashOrInventory(ForceEssence.Tags[0]) && c != null)
        {
            InventoryItem I = GameObject.Instantiate(ForceEssence);
            if (I != null)
            {
                I.GenericString_B = c.GetName();
                pi.AddItem(I, true);
                if (!PM) PM = PopupMessage.GetInstance();
                if (PM) PM.ShowMessage_Loot(I);
            }
        }
    }

    /// <summary>
    /// Unlike the essence grants, no ownership test runs, so repeated calls keep adding haiku.
    /// </summary>
    public virtual void GiveChaoticHaiku(PlayerInventory pi, Character c)
    {
        if (ChaoticHaiku != null && pi != null && c != null)
        {
            InventoryItem I = GameObject.Instantiate(ChaoticHaiku);
            if (I != null)
            {
                I.GenericString_B = c.GetName();
                pi.AddItem(I, true);
                if (!PM) PM = PopupMessage.GetInstance();
                if (PM) PM.ShowMessage_Loot(I);
            }
        }
    }

    /// <summary>
    /// Maps an ItemScript name to the component type to attach. An unknown name is logged and falls
    /// back to a plain InventoryItem, so callers always receive a component.
    /// </summary>
    public virtual InventoryItem AddItemComponent(GameObject item, string s)
    {
        InventoryItem component = null;
        switch (s)
        {
            case "Item_Anch":
                component = item.AddComponent<Item_Anch>();
                break;
            case "Item_ApplySyndrome":
                component = item.AddComponent<Item_ApplySyndrome>();
                break;
            case "Item_Consumable":
                component = item.AddComponent<Item_Consumable>();
                break;
            case "Item_Consumable_Combat_Attack":
                component = item.AddComponent<Item_Consumable_Combat_Attack>();
                break;
            case "Item_Consumable_Explore":
                component = item.AddComponent<Item_Consumable_Explore>();
                break;
            case "Item_Medkit":
                component = item.AddComponent<Item_Medkit>();
                break;
            case "Item_SyndromeCure":
                component = item.AddComponent<Item_SyndromeCure>();
                break;
            case "Item_Enhancement":
                component = item.AddComponent<Item_Enhancement>();
                break;
            case "Item_Installable":
                component = item.AddComponent<Item_Installable>();
                break;
            default:
                Debug.Log(item + " Could find component to match ItemScript name of : " + s, item);
                component = item.AddComponent<InventoryItem>();
                break;
        }

        return component;
    }

    /// <summary>
    /// Levels below 1 are priced as level 1. With the defaults, level 0 costs (1 + 5) * 10 = 60 and
    /// level 30 costs 350.
    /// </summary>
    public virtual int GetRetailCostForItem(int lvl)
    {
        if (lvl < 1) lvl = 1;

        return (lvl + ItemValueMod) * ItemValueMult;
    }

    public virtual LootPackage GenerateCredLoot(LootContainer lc, int min, int max)
    {
        return GenerateCredLoot(lc, min, max, null);
    }

    /// <summary>
    /// Sets the global seed outright, so the next rolls anywhere in the game follow from it.
    /// </summary>
    public virtual void ForceSeed(int i)
    {
        UnityEngine.Random.seed = i;
    }

    /// <summary>
    /// Fills a loot package for a container. It gathers a pool from an optional include table, the
    /// generic tables and the current map theme, then draws between min and max items. Each item is
    /// either a freshly generated random item or a clone of a pool entry. lc must be non-null.
    /// </summary>
    public virtual LootPackage GenerateCredLoot(LootContainer lc, int min, int max, LootTable include)
    {
        LootPackage loot = new LootPackage();

        List<InventoryItem> LootPool = new List<InventoryItem>();

        UnityEngine.Random.seed += 1;
        //assign our known loot
        if (include) LootPool.AddRange(include.Loot);

        // IncludeThisLoot joins only when the container asks for generic loot.
        if (lc.LOOT_UseGenericLoot)
        {
            LootPool.AddRange(GenericCredLoot.Loot);
            if (IncludeThisLoot && IncludeThisLoot.Loot.Count > 0) LootPool.AddRange(IncludeThisLoot.Loot);
        }

        if (lc.LOOT_UseMapThemeLoot)
        {
            MapTheme theme;
            theme = null;

            //attempt to get the room override theme first
            if (PlayerControl.GetInstance())
            {
                // A room override theme is preferred. When there is no player control instance or
                // no current room, theme stays null and the map's default theme is used below.
                Room b = PlayerControl.GetCurrentRoom();
                if (b)
                {
                    theme = Game.GetMap().GetRoomThemeOverride(b.Properties.RoomTheme);
                    if (theme != null && theme.lootTable && theme.lootTable.Loot.Count > 0) LootPool.AddRange(theme.lootTable.Loot);
                }
            }

            //if not we can just sub in the default theme
            if (theme == null)
            {
                // Reached only when no override theme was found; an override theme with an empty
                // loot table still blocks the default theme.
                theme = Game.GetMap().Theme;
                if (theme != null && theme.lootTable && theme.lootTable.Loot.Count > 0) LootPool.AddRange(theme.lootTable.Loot);
            }
        }

        //If we still have not anything to pull from, we can use the generic loot as a last ditch
        if (LootPool.Count == 0) LootPool.AddRange(GenericCredLoot.Loot);
        // The +1 makes max inclusive: min 1 and max 3 yield 1, 2 or 3 items. A count of zero or
        // less returns an empty package.
        int Chance = UnityEngine.Random.Range(min, max + 1);

        UnityEngine.Random.seed += 1;

        InventoryItem I = null;

        while (Chance > 0)
        {
            //Check if it is a random item
            if (UnityEngine.Random.Range(0, 100) <= RandomItemChance)
            {
                // Level comes from the mission's effective difficulty, or from a random party
                // level outside missions. This overload of GetRandomItem skips the
                // DEBUG_AlwaysMake flags.
                if (Game.GetMission())
                    I = ItemGenerator.GetRandomItem(Game.GetMission().GetEffectiveDifficulty(), InventoryItem.RarityCategory.Null);
                else
                    I = ItemGenerator.GetRandomItem(Game.GetPlayerInfo().Party.GetRandomLevel(), InventoryItem.RarityCategory.Null);
            }
            else
            {
                // Pool entries are cloned, never handed out directly. The generic fallback keeps
                // the pool non-empty as long as GenericCredLoot has loot.
                I = GameObject.Instantiate(LootPool[UnityEngine.Random.Range(0, LootPool.Count)]).GetComponent<InventoryItem>();
            }
            // Shifts the global seed once per slot before the next draw.
            UnityEngine.Random.seed += 1;
            loot.Add(I);
            Chance--;
        }

        return loot;
    }

    /// <summary>
    /// Routes sprite lookups. Non-junk hack utilities and the simple item types go to the main icon
    /// generator, and weapons, armor and shields go to their sub-generator's icon generator. Any
    /// other type gets DEBUG_Sprite after a log line.
    /// </summary>
    public virtual Sprite GetSpriteByName(InventoryItem item, string name)
    {
        Sprite sprite = DEBUG_Sprite;

        // Assigned lazily here; the hack generators use iconGen without this lookup.
        if (!iconGen) iconGen = IconGenerator.GetInstance();

        // Junk is excluded here, so junk tagged as a hack utility takes the Junk case below
        // instead.
        if (item.HasTag("HACK_UTILITY") && item.Type != InventoryItem.ItemType.Junk)
        {
            return iconGen.GetSpriteByName(item, name);
        }
        else

            switch (item.Type)
            {
                case InventoryItem.ItemType.Weapon:
                    sprite = weaponGen.iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Armor:
                    sprite = armorGen.iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Shield:
                    sprite = shieldGen.iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Accessory:
                    sprite = iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Medkit:
                    sprite = iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.AutoCipher:
                    sprite = iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Unique:
                    sprite = iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Quest:
                    sprite = iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Junk:
                    sprite = iconGen.GetSpriteByName(item, name);
                    break;
                case InventoryItem.ItemType.Consumable:
                    sprite = iconGen.GetSpriteByName(item, name);
                    break;
                default:
                    Debug.Log("Could not find a match to regenerate item upgrade of type: " + item.Type + " with name: " + name);
                    break;
            }
        return sprite;
    }

    public virtual Manufacturer[] GetManufacturers()
    {
        return Manufacturers;
    }

    /// <summary>
    /// Accessories fall through returning DEBUG_ItemUpgrade with no log; other unmatched types log
    /// and return it too.
    /// </summary>
    public virtual ItemUpgrade GetUpgradeByName(InventoryItem item, string name)
    {
        ItemUpgrade Upgrade = DEBUG_ItemUpgrade;

        switch (item.Type)
        {
            case InventoryItem.ItemType.Weapon:
                Upgrade = weaponGen.GetUpgradeByName(item, name);
                break;
            case InventoryItem.ItemType.Armor:
                Upgrade = armorGen.GetUpgradeByName(item, name);
                break;
            case InventoryItem.ItemType.Shield:
                Upgrade = shieldGen.GetUpgradeByName(item, name);
                break;
            case InventoryItem.ItemType.Accessory:
                break;
            default:
                Debug.Log("Could not find a match to regenerate item upgrade of type: " + item.Type + " with name: " + name);
                break;
        }

        return Upgrade;
    }


    /// <summary>
    /// Debug.
    /// </summary>
    public virtual void DEBUG_MakeThisItem()
    {
        // Nothing happens unless the inspector field is set.
        if (DEBUG_MakeThisExactItem)
        {
            InventoryItem I = GameObject.Instantiate(DEBUG_MakeThisExactItem);

            // Restores the prefab's name, because Instantiate appends "(Clone)" to it.
            I.name = DEBUG_MakeThisExactItem.name;

            // Parents the copy under the generator before it goes into the player's inventory.
            I.transform.parent = this.transform;

            Game.GetPlayerInfo().Inventory.AddItem(I);
        }
    }

    /// <summary>
    /// Indexes junk items, then seeds the global random state from the current millisecond, so a
    /// session starts from one of 1000 seeds (0 to 999).
    /// </summary>
    public virtual void Awake()
    {
        IndexJunkItems();
        UnityEngine.Random.seed = System.DateTime.Now.Millisecond;
    }

    /// <summary>
    /// Gets a random item
    /// </summary>
    /// <returns>A random item.</returns>
    /// <param name="level">Level.</param>
    public static InventoryItem GetRandomItem(int level, InventoryItem.RarityCategory rarity)
    {
        // Static entry with an explicit rarity; unlike GetRandomItem(int), it ignores the
        // DEBUG_AlwaysMake flags.
        return GetInstance().iGetRandomItem(level, rarity);
    }

    /// <summary>
    /// Rolls 0 to 99 against the Range_ thresholds. Accessories and utility items ignore level and
    /// rarity. The final else runs only if the thresholds stop below 99.
    /// </summary>
    private InventoryItem iGetRandomItem(int level, InventoryItem.RarityCategory rarity)
    {
        InventoryItem Item = null;

        UnityEngine.Random.seed += 1;

        int i = UnityEngine.Random.Range(0, 100);

        if (i <= Range_Weapon)
        {
            Item = GenerateWeapon_Random(level, rarity);
        }
        else if (i > Range_Weapon && i <= Range_Armor)
        {
            Item = GenerateArmor_Random(level, rarity);
        }
        else if (i > Range_Armor && i <= Range_Shield)
        {
            Item = GenerateShield_Random(level, rarity);
        }
        else if (i > Range_Shield && i <= Range_Accessory)
        {
            Item = ItemGenerator_Accessory.GetInstance().GetRandomAccessory();
        }
        else if (i > Range_Accessory && i <= Range_Utility)
        {
            Item = ItemGenerator_Utility.GetInstance().GetRandomItem();
        }
        else
        {
            Item = GenerateWeapon_Random(level, rarity);
        }
        return Item;
    }

    /// <summary>
    /// Builds a six-item trader stock from seed. For each item it reseeds for a rarity roll,
    /// reseeds again for a type roll, and forces the chosen sub-generator's seed before generating.
    /// The seed advances three per item, so seed 100 uses 101 and 102 for the first item and 104
    /// and 105 for the second.
    /// </summary>
    public virtual LootPackage GetEonTraderItems(float seed, int level)
    {
        LootPackage items = new LootPackage();

        int j = 6;
        InventoryItem item = null;
        UnityEngine.Random rdi = new UnityEngine.Random();

        UnityEngine.Random.seed = (int)seed;

        while (j > 0)
        {
            j -= 1;
            seed += 1;

            UnityEngine.Random.seed = (int)seed;
            // Rolls of 0 to 30 (31%) give an Epic item priced at 25; the rest give Rare items
            // priced at 15.
            int R = UnityEngine.Random.Range(0, 100);

            if (R <= 30)
            {
                seed += 1;
                UnityEngine.Random.seed = (int)seed;
                // Integer Range(1, 4) yields 1 to 3, so weapon, armor and shield are equally
                // likely.
                R = UnityEngine.Random.Range(1, 4);
                switch (R)
                {
                    case 1:
                        // The sub-generator seed equals the seed just used for the type roll;
                        // advancing seed after it keeps the next item's rolls apart.
                        ItemGenerator_Weapon.GetInstance().ForceSeed((int)seed);
                        seed += 1;
                        item = GenerateWeapon_Random(level, InventoryItem.RarityCategory.Epic);
                        break;
                    case 2:
                        ItemGenerator_Armor.GetInstance().ForceSeed((int)seed);
                        seed += 1;
                        item = GenerateArmor_Random(level, InventoryItem.RarityCategory.Epic);
                        break;
                    case 3:
                        ItemGenerator_Shield.GetInstance().ForceSeed((int)seed);
                        seed += 1;
                        item = GenerateShield_Random(level, InventoryItem.RarityCategory.Epic);
                        break;
                    default:
                        break;
                }
                item.SellValue = 25;
            }
            else
            {
                seed += 1;
                UnityEngine.Random.seed = (int)seed;
                R = UnityEngine.Random.Range(1, 4);
                switch (R)
                {
                    case 1:
                        ItemGenerator_Weapon.GetInstance().ForceSeed((int)seed);
                        seed += 1;
                        item = GenerateWeapon_Random(level, InventoryItem.RarityCategory.Rare);
                        break;
                    case 2:
                        ItemGenerator_Armor.GetInstance().ForceSeed((int)seed);
                        seed += 1;
                        item = GenerateArmor_Random(level, InventoryItem.RarityCategory.Rare);
                        break;
                    case 3:
                        ItemGenerator_Shield.GetInstance().ForceSeed((int)seed);
                        seed += 1;
                        item = GenerateShield_Random(level, InventoryItem.RarityCategory.Rare);
                        break;
                    default:
                        break;
                }
                item.SellValue = 15;
            }

            items.Add(item);
        }

        return items;
    }

    public static InventoryItem GetGoodItem()
    {
        return GetInstance().iGetGoodItem();
    }

    /// <summary>
    /// Level is the mission's effective difficulty, or the party's highest level outside a mission.
    /// The type is 1 to 3 with equal odds and goes to the instance sub-generators' Good methods.
    /// </summary>
    private InventoryItem iGetGoodItem()
    {
        InventoryItem Item = null;
        UnityEngine.Random.seed += 1;

        int maxlvl = 1;

        if (Game.GetMission())
        {
            maxlvl = Game.GetMission().GetEffectiveDifficulty();
        }
        else
        {
            maxlvl = Game.GetPlayerInfo().Party.HighestLevel();
        }

        int i = UnityEngine.Random.Range(1, 4);
        UnityEngine.Random.seed += 1;
        switch (i)
        {
            case 1:
                Item = GenerateWeapon_Good(maxlvl);
                break;
            case 2:
                Item = GenerateArmor_Good(maxlvl);
                break;
            case 3:
                Item = GenerateShield_Good(maxlvl);
                break;
            default:
                Item = GenerateWeapon_Good(maxlvl);
                break;
        }

        return Item;
    }

    /// <summary>
    /// Gets a random item
    /// </summary>
    /// <returns>A random item.</returns>
    /// <param name="level">Level.</param>
    public static InventoryItem GetRandomItem(int level)
    {
        // Debug flags take priority in this order; only when all are off does the call fall
        // through to the threshold roll with no forced rarity.
        if (GetInstance().DEBUG_AlwaysMakeWeapon) return GenerateWeapon_Random(level, InventoryItem.RarityCategory.Null);
        if (GetInstance().DEBUG_AlwaysMakeShield) return GenerateShield_Random(level, InventoryItem.RarityCategory.Null);
        if (GetInstance().DEBUG_AlwaysMakeArmor) return GenerateArmor_Random(level, InventoryItem.RarityCategory.Null);
        if (GetInstance().DEBUG_AlwaysMakeAccessory) return GetRandomAccessory();
        if (GetInstance().DEBUG_AlwaysMakeUtility) return GetRandomUtilityItem();

        return GetInstance().iGetRandomItem(level, InventoryItem.RarityCategory.Null);
    }

    /// <summary>
    /// Generates a random NPC accessory
    /// </summary>
    /// <returns>A random NPC accessory.</returns>
    /// <param name="f">F.</param>
    public static InventoryItem GenerateNPCAccessory(Faction f)
    {
        return GetInstance().iGenerateNPCAccessory(f);
    }

    /// <summary>
    /// f must be non-null. The badge keeps the prefab's stats and only gains a display name made
    /// from the faction's short name plus " ID Badge".
    /// </summary>
    private InventoryItem iGenerateNPCAccessory(Faction f)
    {
        InventoryItem Accessory = GameObject.Instantiate(NPCAccessoryPrefab);
        Accessory.DisplayName = f.GetDisplayNameShort() + " ID Badge";

        return Accessory;
    }

    public static InventoryItem GetVendorItem(string type)
    {
        // Picks vendor stock by vendor key, always at the party's highest level. "talrie" gives a
        // utility item and "talrie_acc" an accessory. The hack shops give programs or utilities at
        // the highest level plus -1 to 3; at highest level 10 that is 9 to 13, before the
        // playthrough shift and clamp. Unknown keys behave like "talrie".
        switch (type)
        {
            case "talrie":
                return GetInstance().GetStoreItem(Game.GetPlayerInfo().Party.HighestLevel(), false);
            case "talrie_acc":
                return GetInstance().GetStoreItem(Game.GetPlayerInfo().Party.HighestLevel(), true);
            case "hackshop_prog":
                UnityEngine.Random.seed += 1;
                int aa = UnityEngine.Random.Range(-1, 4);
                return GetInstance().GenerateRandomHackProgram(Game.GetPlayerInfo().Party.HighestLevel() + aa);
            case "hackshop":
                UnityEngine.Random.seed += 1;
                int ab = UnityEngine.Random.Range(-1, 4);
                return GetInstance().GenerateRandomHackUtility(Game.GetPlayerInfo().Party.HighestLevel() + ab);
            default:
                return GetInstance().GetStoreItem(Game.GetPlayerInfo().Party.HighestLevel(), false);
        }
    }

    //Mainly being used by talrie, handle said interactoions here
    public static InventoryItem GetRandomItem(int level, string type)
    {
        // Only the two talrie keys are special here; any other string falls back to the threshold
        // roll at the given level with no forced rarity.
        switch (type)
        {
            case "talrie":
                return GetInstance().GetStoreItem(level, false);
            case "talrie_acc":
                return GetInstance().GetStoreItem(level, true);
            default:
                return GetInstance().iGetRandomItem(level, InventoryItem.RarityCategory.Null);
        }
    }


    /// <summary>
    /// Seeds the accessory generator from the freshly bumped global seed on both branches, then
    /// returns an accessory or a utility item.
    /// </summary>
    private InventoryItem GetStoreItem(int level, bool isAccessory)
    {
        InventoryItem Item = null;

        UnityEngine.Random.seed += 1;
        ItemGenerator_Accessory.GetInstance().ForceSeed(UnityEngine.Random.seed);

        if (isAccessory)
        {
            Item = ItemGenerator_Accessory.GetInstance().GetRandomAccessory();
        }
        else
        {
            Item = ItemGenerator_Utility.GetInstance().GetRandomItem();
        }

        return Item;
    }

    /// <summary>
    /// Equal-odds variant: Range(1, 6) gives 1 to 5, 20% per type. The seed is bumped after the
    /// roll rather than before it.
    /// </summary>
    private InventoryItem iGetRandomItem(int level)
    {
        InventoryItem Item = null;

        int i = UnityEngine.Random.Range(1, 6);
        UnityEngine.Random.seed += 1;
        switch (i)
        {
            case 1:
                Item = GenerateWeapon_Random(level, InventoryItem.RarityCategory.Null);
                break;
            case 2:
                Item = GenerateArmor_Random(level, InventoryItem.RarityCategory.Null);
                break;
            case 3:
                Item = GenerateShield_Random(level, InventoryItem.RarityCategory.Null);
                break;
            case 4:
                Item = ItemGenerator_Accessory.GetInstance().GetRandomAccessory();
                break;
            case 5:
                Item = ItemGenerator_Utility.GetInstance().GetRandomItem();
                break;
            default:
                Item = GenerateWeapon_Random(level, InventoryItem.RarityCategory.Null);
                break;
        }

        return Item;
    }


    /// <summary>
    /// Gets a random utility item. These are limited use, but also usually more situational, etc.
    /// </summary>
    /// <returns>A random utility item.</returns>
    public static InventoryItem GetRandomUtilityItem()
    {
        return ItemGenerator_Utility.GetInstance().GetRandomItem();
    }

    /// <summary>
    /// Gets a random accessory.
    /// </summary>
    /// <returns>A random accessory.</returns>
    public static InventoryItem GetRandomAccessory()
    {
        return ItemGenerator_Accessory.GetInstance().GetRandomAccessory();
    }

    /// <summary>
    /// Regenerates the upgrades
    /// </summary>
    /// <returns>The upgrade.</returns>
    /// <param name="item">Item.</param>
    /// <param name="index">Index.</param>
    /// <param name="upgradeSlot">Upgrade slot.</param>
    public static ItemUpgrade RegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
    {
        return GetInstance().iRegenerateUpgrade(item, index, upgradeSlot);
    }

    /// <summary>
    /// Dispatches by item type to the matching sub-generator class; other types are logged and
    /// yield null.
    /// </summary>
    private ItemUpgrade iRegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
    {
        ItemUpgrade Upgrade = null;

        switch (item.Type)
        {
            case InventoryItem.ItemType.Weapon:
                Upgrade = ItemGenerator_Weapon.RegenerateUpgrade(item, index, upgradeSlot);
                break;
            case InventoryItem.ItemType.Armor:
                Upgrade = ItemGenerator_Armor.RegenerateUpgrade(item, index, upgradeSlot);
                break;
            case InventoryItem.ItemType.Shield:
                Upgrade = ItemGenerator_Shield.RegenerateUpgrade(item, index, upgradeSlot);
                break;
            default:
                Debug.Log("Could not find a match to regenerate upgrade of type: " + item.Type + " " + index);
                break;
        }

        return Upgrade;
    }

    public static void ScaleLegacyItem(InventoryItem item)
    {
        GetInstance().iScaleLegacyItem(item);
    }

    /// <summary>
    /// Forwards to the instance sub-generators; other types are only logged and left unchanged.
    /// </summary>
    private void iScaleLegacyItem(InventoryItem item)
    {

        switch (item.Type)
        {
            case InventoryItem.ItemType.Weapon:
                weaponGen.ScaleLegacyItem(item);
                break;
            case InventoryItem.ItemType.Armor:
                armorGen.ScaleLegacyItem(item);
                break;
            case InventoryItem.ItemType.Shield:
                shieldGen.ScaleLegacyItem(item);
                break;
            default:
                Debug.Log("Could not find a determine item type to scale legacy item: " + item + " type: " + item.Type);
                break;
        }
    }

    /// <summary>
    /// Regenerates an item from a seed.
    /// </summary>
    /// <returns>The item fro mseed.</returns>
    /// <param name="item">Item.</param>
    /// <param name="level">Level.</param>
    /// <param name="seed">Seed.</param>
    public static InventoryItem GenerateItem_FromSeed(InventoryItem item, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateItem_FromSeed(item, level, seed, rarity);
    }

    /// <summary>
    /// Replaces a saved item by regenerating it from seed. Gear categories are read from the old
    /// item before its object is destroyed, so callers must drop their reference and use the
    /// returned item. Accessory, unique and quest rebuilds ignore level and rarity, and junk uses
    /// the seed as its lookup id. Unmatched types are not destroyed and yield null.
    /// </summary>
    private InventoryItem iGenerateItem_FromSeed(InventoryItem item, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        InventoryItem NewItem = null;
        switch (item.Type)
        {
            case InventoryItem.ItemType.Weapon:
                Item_Weapon.WeaponCategory cat = ((Item_Weapon)item).Category;
                GameObject.Destroy(item.gameObject);
                NewItem = iGenerateWeapon_FromSeed(cat, level, seed, rarity);
                break;
            case InventoryItem.ItemType.Armor:
                Item_Armor.ArmorCategory tat = ((Item_Armor)item).Category;
                GameObject.Destroy(item.gameObject);
                NewItem = iGenerateArmor_FromSeed(tat, level, seed, rarity);
                break;
            case InventoryItem.ItemType.Shield:
                Item_Shield.ShieldCategory ord = ((Item_Shield)item).Category;
                GameObject.Destroy(item.gameObject);
                NewItem = iGenerateShield_FromSeed(ord, level, seed, rarity);
                break;
            case InventoryItem.ItemType.Accessory:
                GameObject.Destroy(item.gameObject);
                NewItem = iGenerateAccessory_FromSeed(seed, InventoryItem.ItemType.Accessory);
                break;
            case InventoryItem.ItemType.Unique:
                GameObject.Destroy(item.gameObject);
                NewItem = iGenerateUniqueItem_FromSeed(seed, InventoryItem.ItemType.Unique);
                break;
            case InventoryItem.ItemType.Quest:
                GameObject.Destroy(item.gameObject);
                NewItem = iGenerateQuestItem_FromSeed(seed, InventoryItem.ItemType.Quest);
                break;
            case InventoryItem.ItemType.Junk:
                GameObject.Destroy(item.gameObject);
                NewItem = iGenerateJunkItem_FromSeed(seed);
                break;
            default:
                Debug.Log("Could not find a match to regenerate item of type: " + item.Type);
                break;
        }

        return NewItem;
    }

    /// <summary>
    /// The junk seed doubles as the dictionary key, so only negative seeds can match.
    /// </summary>
    private InventoryItem iGenerateJunkItem_FromSeed(int seed)
    {
        return GetJunkItem_ById(seed);
    }

    private InventoryItem iGenerateQuestItem_FromSeed(int seed, InventoryItem.ItemType type)
    {
        InventoryItem NewItem = null;

        NewItem = ItemGenerator_Quest.GenerateItem_FromSeed(seed, type);

        return NewItem;
    }

    public static InventoryItem GenerateQuestItem_FromSeed(int seed, InventoryItem.ItemType type)
    {
        return GetInstance().iGenerateQuestItem_FromSeed(seed, type);
    }

    private InventoryItem iGenerateUniqueItem_FromSeed(int seed, InventoryItem.ItemType type)
    {
        InventoryItem NewItem = null;

        NewItem = ItemGenerator_Unique.GenerateItem_FromSeed(seed, type);

        return NewItem;
    }

    public static InventoryItem GenerateUniqueItem_FromSeed(int seed, InventoryItem.ItemType type)
    {
        return GetInstance().iGenerateUniqueItem_FromSeed(seed, type);
    }

    private InventoryItem iGenerateAccessory_FromSeed(int seed, InventoryItem.ItemType type)
    {
        InventoryItem NewItem = null;

        NewItem = ItemGenerator_Accessory.GenerateItem_FromSeed(seed, type);

        return NewItem;
    }

    public static InventoryItem GenerateAccessory_FromSeed(int seed, InventoryItem.ItemType type)
    {
        return GetInstance().iGenerateAccessory_FromSeed(seed, type);
    }

    /// <summary>
    /// Generates the weapon.
    /// </summary>
    /// <returns>The weapon.</returns>
    /// <param name="cat">Cat.</param>
    /// <param name="level">Level.</param>
    public static InventoryItem GenerateWeapon(Item_Weapon.WeaponCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateWeapon(cat, level, rarity);
    }

    /// <summary>
    /// Generates the weapon random.
    /// </summary>
    /// <returns>The weapon random.</returns>
    /// <param name="level">Level.</param>
    public static InventoryItem GenerateWeapon_Random(int level, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateWeapon_Random(level, rarity);
    }

    public static InventoryItem GenerateWeapon_Good(int level)
    {
        return GetInstance().iGenerateWeapon_Good(level);
    }


    /// <summary>
    /// Generates the weapon from seed.
    /// </summary>
    /// <returns>The weapon from seed.</returns>
    /// <param name="cat">Cat.</param>
    /// <param name="level">Level.</param>
    /// <param name="seed">Seed.</param>
    public static InventoryItem GenerateWeapon_FromSeed(Item_Weapon.WeaponCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateWeapon_FromSeed(cat, level, seed, rarity);
    }

    /// <summary>
    /// The plain, random and seeded paths call static members of the sub-generator class, while the
    /// Good path below uses the assigned weaponGen instance.
    /// </summary>
    private InventoryItem iGenerateWeapon(Item_Weapon.WeaponCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Weapon.GenerateWeapon(cat, level, rarity);
    }

    private InventoryItem iGenerateWeapon_Good(int level)
    {
        return weaponGen.GenerateWeapon_Good(level);
    }

    private InventoryItem iGenerateWeapon_Random(int level, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Weapon.GenerateWeapon_Random(level, rarity);
    }

    private InventoryItem iGenerateWeapon_FromSeed(Item_Weapon.WeaponCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Weapon.GenerateWeapon_FromSeed(cat, level, seed, rarity);
    }

    /// <summary>
    /// Generates the armor.
    /// </summary>
    /// <returns>The armor.</returns>
    /// <param name="cat">Cat.</param>
    /// <param name="level">Level.</param>
    public static InventoryItem GenerateArmor(Item_Armor.ArmorCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateArmor(cat, level, rarity);
    }

    /// <summary>
    /// Generates the armor random.
    /// </summary>
    /// <returns>The armor random.</returns>
    /// <param name="level">Level.</param>
    public static InventoryItem GenerateArmor_Random(int level, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateArmor_Random(level, rarity);
    }

    public static InventoryItem GenerateArmor_Good(int level)
    {
        return GetInstance().iGenerateArmor_Good(level);
    }

    /// <summary>
    /// Generates the armor from seed.
    /// </summary>
    /// <returns>The armor from seed.</returns>
    /// <param name="cat">Cat.</param>
    /// <param name="level">Level.</param>
    /// <param name="seed">Seed.</param>
    public static InventoryItem GenerateArmor_FromSeed(Item_Armor.ArmorCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateArmor_FromSeed(cat, level, seed, rarity);
    }

    /// <summary>
    /// Same split as weapons: armorGen serves only the Good path.
    /// </summary>
    private InventoryItem iGenerateArmor(Item_Armor.ArmorCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Armor.GenerateArmor(cat, level, rarity);
    }

    private InventoryItem iGenerateArmor_Random(int level, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Armor.GenerateArmor_Random(level, rarity);
    }

    private InventoryItem iGenerateArmor_Good(int level)
    {
        return armorGen.GenerateArmor_Good(level);
    }

    private InventoryItem iGenerateArmor_FromSeed(Item_Armor.ArmorCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Armor.GenerateArmor_FromSeed(cat, level, seed, rarity);
    }

    /// <summary>
    /// Generates the shield.
    /// </summary>
    /// <returns>The shield.</returns>
    /// <param name="cat">Cat.</param>
    /// <param name="level">Level.</param>
    public static InventoryItem GenerateShield(Item_Shield.ShieldCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateShield(cat, level, rarity);
    }

    /// <summary>
    /// Generates the shield random.
    /// </summary>
    /// <returns>The shield random.</returns>
    /// <param name="level">Level.</param>
    public static InventoryItem GenerateShield_Random(int level, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateShield_Random(level, rarity);
    }

    public static InventoryItem GenerateShield_Good(int level)
    {
        return GetInstance().iGenerateShield_Good(level);
    }

    /// <summary>
    /// Generates the shield from seed.
    /// </summary>
    /// <returns>The shield from seed.</returns>
    /// <param name="cat">Cat.</param>
    /// <param name="level">Level.</param>
    /// <param name="seed">Seed.</param>
    public static InventoryItem GenerateShield_FromSeed(Item_Shield.ShieldCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateShield_FromSeed(cat, level, seed, rarity);
    }

    /// <summary>
    /// Same split as weapons: shieldGen serves only the Good path.
    /// </summary>
    private InventoryItem iGenerateShield(Item_Shield.ShieldCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Shield.GenerateShield(cat, level, rarity);
    }

    private InventoryItem iGenerateShield_Random(int level, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Shield.GenerateShield_Random(level, rarity);
    }

    private InventoryItem iGenerateShield_Good(int level)
    {
        return shieldGen.GenerateShield_Good(level);
    }

    private InventoryItem iGenerateShield_FromSeed(Item_Shield.ShieldCategory cat, int level, int seed, InventoryItem.RarityCategory rarity)
    {
        return ItemGenerator_Shield.GenerateShield_FromSeed(cat, level, seed, rarity);
    }


    /// <summary>
    /// Only negative Seed values are indexed. On duplicates the first item loaded wins and later
    /// ones are skipped, and non-negative entries can't be rebuilt by id. A null JunkItems is
    /// filled from Resources, but an assigned array is used as it is.
    /// </summary>
    protected virtual void IndexJunkItems()
    {
        JunkItemsDic = new Dictionary<int, InventoryItem>();

        if (JunkItems == null) JunkItems = Resources.LoadAll<InventoryItem>(JunkItemPath);

        foreach (InventoryItem ui in JunkItems)
        {
            if (ui.Seed < 0)
            {
                //these ids a system controlled junky ids and should be unique to the system
                if (JunkItemsDic.ContainsKey(ui.Seed))
                {
                    continue;
                }
                JunkItemsDic.Add(ui.Seed, ui);
            }
        }
    }

    /// <summary>
    /// Returns a new clone so the stored prefab stays untouched; unknown ids log and return null.
    /// </summary>
    protected virtual InventoryItem GetJunkItem_ById(int id)
    {
        InventoryItem I = null;

        if (JunkItemsDic.ContainsKey(id))
            I = GameObject.Instantiate(JunkItemsDic[id]).GetComponent<InventoryItem>();
        else
            Debug.Log("GetJunkItem_ById could not find item of type with id of: " + id);

        return I;
    }

    /// <summary>
    /// Finds the scene's ItemGenerator on first use and caches it; with none present it logs an
    /// error and returns null.
    /// </summary>
    public static ItemGenerator GetInstance()
    {
        if (_instance == null)
        {
            _instance = (ItemGenerator)FindObjectOfType(typeof(ItemGenerator));
            if (_instance == null) Debug.LogError("ItemGenerator.GetInstance(): No ItemGenerator component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
        }
        return _instance;
    }
}
