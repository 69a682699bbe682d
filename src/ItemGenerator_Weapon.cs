/*
 * Builds random weapon items as new GameObjects that carry an Item_Weapon component, and rebuilds
 * parts of saved weapons. A generation call picks a category and a rarity by weighted rolls. It
 * then derives item level, TU cost, damage, accuracy, crit and sell value from the level and
 * per-category constants. After that it runs a category-specific subtype variation, an optional
 * elemental roll, the upgrade tables, a manufacturer, and the sprite, name, effect and sound
 * picks. Public statics reach the scene instance found by GetInstance, and the next generation
 * consumes the force setters, MakeSpecific flags and FavorCharacterClass, clearing most of them.
 * Seed handling reseeds Unity's global random generator so that a stored weapon seed replays the
 * same draws, while negative seeds name hand-made unique items loaded from Resources.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;
using Array = UnityScript.Lang.Array;

/// <summary>
/// MonoBehaviour that holds every tuning constant for weapon generation. Unity does not serialize
/// private fields that lack an attribute, so only the public fields below can be set in the
/// inspector.
/// </summary>
[Serializable]
public class ItemGenerator_Weapon : MonoBehaviour
{
    /// <summary>
    /// Item level spans ItemLevels steps per character level: ItemLevel is (level + rarity mod) * 5
    /// - 5, plus a roll of 1 to 5.
    /// </summary>
    private int ItemLevels = 5;
    private float WeaponDamageBase = 20f;
    /// <summary>
    /// Scratch value overwritten on every generation with the mean damage for the rarity-adjusted
    /// level, so it holds the last weapon's figure.
    /// </summary>
    private int MeanDmg = 0;
    /// <summary>
    /// Base TU figure for every category, scaled by the category mod in GetTuCost; 200 / 5 gives 40
    /// steps of five TU.
    /// </summary>
    private int TuMedian = 200;
    /// <summary>
    /// Fractional spread around the category mod for TU cost: a rifle's mod of 1 becomes a
    /// multiplier somewhere in 0.9..1.1.
    /// </summary>
    private float TuDeviation = 0.1f;
    private int AccuracyMod;
    /// <summary>
    /// Accuracy from GetWeaponAccuracy is clamped into MinAccuracy..MaxAccuracy before any subtype
    /// penalty is applied, so a multishot penalty can push it below 70: 70 loses Round(3.5) = 4 and
    /// becomes 66.
    /// </summary>
    private int MinAccuracy = 70;
    private int MaxAccuracy = 90;
    /// <summary>
    /// Each crit increment roll is multiplied by this and then rounded with Mathf.Round, which
    /// sends .5 to the even integer: 7.5 becomes 8 and 12.5 becomes 12.
    /// </summary>
    private float CriticalMod = 2.5f;
    /// <summary>
    /// Flat amount added after the rarity-scaled retail cost in the sell value formula.
    /// </summary>
    private int BaseSellValue = 5;
    /// <summary>
    /// Levels added to the generation level per rarity. They feed both item level and the damage
    /// lookup, so a level 10 Rare uses level 12 and a level 10 Common uses level 9.
    /// </summary>
    private int rarityMod_Legendary = 6;
    private int rarityMod_Epic = 4;
    private int rarityMod_Rare = 2;
    private int rarityMod_Uncommon = 0;
    private int rarityMod_Common = -1;
    /// <summary>
    /// Percent chance that a Common weapon skips a given upgrade table; rolled separately on each
    /// GenerateUpgrade call.
    /// </summary>
    private int commonNoUpdateChance = 50;
    /// <summary>
    /// Gates both the elemental roll, which runs for non-Common weapons only, and the elemental
    /// renaming of the base name.
    /// </summary>
    public bool doElementalGen;
    /// <summary>
    /// The elemental chance is this many percent per level of the rarity-adjusted level, capped at
    /// chance_elementalCap.
    /// </summary>
    public float chance_elemental = 3f;
    public float chance_elementalCap = 80f;
    /// <summary>
    /// Per-element thresholds, each given in percent per level with its own cap, tested in
    /// GenerateElemental against one shared roll of 0..100.
    /// </summary>
    public float chance_energy = 2.5f;
    public float chance_energyCap = 75f;
    public float chance_fire = 2f;
    public float chance_fireCap = 65f;
    public float chance_cryo = 1f;
    public float chance_cryoCap = 50f;
    public float chance_chemical = 1.5f;
    public float chance_chemicalCap = 55f;
    public float chance_nanite = 1f;
    public float chance_naniteCap = 45f;
    public float chance_void = 0.5f;
    public float chance_voidCap = 30f;
    /// <summary>
    /// Category weights for GetRandomWeaponCategory; together they sum to 490.
    /// </summary>
    private int ODDS_Pistol = 100;
    private int ODDS_SMG = 65;
    private int ODDS_Rifle = 80;
    private int ODDS_Melee = 120;
    private int ODDS_Shotgun = 75;
    private int ODDS_Heavy = 50;
    /// <summary>
    /// Common and uncommon weights are reduced by their LevelNerf times the party's summed level,
    /// with extra reductions per difficulty step; see GetRandomRarity.
    /// </summary>
    private int ODDS_Common = 9000;
    private int ODDS_CommonLevelNerf = 50;
    private int ODDS_Uncommon = 9000;
    private int ODDS_UncommonLevelNerf = 50;
    /// <summary>
    /// Rare, epic and legendary weights grow by the party's treasure find fraction in
    /// GetRandomRarity.
    /// </summary>
    private int ODDS_Rare = 900;
    private int ODDS_Epic = 90;
    private int ODDS_Legendary = 8;
    /// <summary>
    /// The subtype enums use their values as roll weights, not as identifiers, so changing a value
    /// changes how often that subtype appears for its category.
    /// </summary>
    [Serializable]
    private enum ShotgunType
    {
        Basic = 100,
        Heavy = 80,
        Multishot = 50
    }

    [Serializable]
    private enum SMGType
    {
        Basic = 100,
        Heavy = 50,
        Multishot = 200
    }

    [Serializable]
    private enum RifleType
    {
        Basic = 100,
        Heavy = 50,
        Multishot = 80
    }

    [Serializable]
    private enum PistolType
    {
        Basic = 99,
        Heavy = 100,
        Multishot = 101
    }

    [Serializable]
    private enum MeleeType
    {
        Basic = 99,
        Heavy = 100,
        Multishot = 101
    }

    [Serializable]
    private enum HeavyType
    {
        Basic = 200,
        Heavy = 50,
        Multishot = 100
    }

    /// <summary>
    /// Total weight of the most recent rarity roll, recomputed on every GetRandomRarity call.
    /// </summary>
    private int ODDS_Sum = 0;
    /// <summary>
    /// Category multiplier used twice: on mean damage and on TU cost, both through GetWeaponGenMod.
    /// </summary>
    private float Pistol_Mod = 0.75f;
    /// <summary>
    /// Fraction removed from pistol min and max damage once the base damage is set; SMG_Nerf works
    /// the same way for SMGs.
    /// </summary>
    private float Pistol_Nerf = 0.2f;
    private Vector2 Pistol_ModRange = new Vector2(6f, 7f);
    /// <summary>
    /// With zero deviation GetDamageDeviation returns 0, so a pistol starts with equal min and max
    /// damage.
    /// </summary>
    private float Pistol_DmgDeviation = 0f;
    private int Pistol_AccuracyBase = 85;
    private int Pistol_AccuracyIncreaseMax = 5;
    private int Pistol_CriticalBase = 5;
    private int Pistol_CriticalIncreaseMax = 2;
    /// <summary>
    /// Shot counts are drawn with the float overload of Random.Range and then truncated by the int
    /// cast.
    /// </summary>
    private Vector2 Pistol_ShotCount = new Vector2(1f, 1f);
    private float Pistol_ShotDelay = 0.1f;
    /// <summary>
    /// Heavy subtype multipliers: damage grows by dmgMod, and TU grows by GetTuCost of the current
    /// TU with tuCostMod.
    /// </summary>
    private float Pistol_heavy_dmgMod = 0.2f;
    private float Pistol_heavy_tuCostMod = 0.2f;
    private float Pistol_heavy_ShotDelay = 0.1f;
    /// <summary>
    /// Multishot adds the rounded float roll in this range to the base shot count, which is 1 or 2
    /// extra shots.
    /// </summary>
    private Vector2 Pistol_multi_shotMod = new Vector2(1f, 2f);
    private float Pistol_multi_tuCostMod = -0.1f;
    private float Pistol_multi_ShotDelay = 0.063f;
    /// <summary>
    /// Zeroing values per rarity, written to Mod_Zeroing at the end of GenerateVariation_Pistol.
    /// </summary>
    private int Pistol_Zeroing_Common = 1;
    private int Pistol_Zeroing_Uncommon = 2;
    private int Pistol_Zeroing_Rare = 3;
    private int Pistol_Zeroing_Epic = 4;
    private int Pistol_Zeroing_Legendary = 5;
    /// <summary>
    /// Pistols get this dodge modifier whatever their subtype.
    /// </summary>
    private int Pistol_DodgeMod = 5;
    private float SMG_Mod = 0.85f;
    private float SMG_Nerf = 0.1f;
    private Vector2 SMG_ModRange = new Vector2(5f, 9f);
    private float SMG_DmgDeviation = 0.3f;
    private int SMG_AccuracyBase = 75;
    private int SMG_AccuracyIncreaseMax = 2;
    private int SMG_CriticalBase = 5;
    private int SMG_CriticalIncreaseMax = 2;
    private Vector2 SMG_ShotCount = new Vector2(3f, 3f);
    private float SMG_ShotDelay = 0.075f;
    private float SMG_heavy_dmgMod = 0.1f;
    private float SMG_heavy_tuCostMod = 0.1f;
    /// <summary>
    /// Heavy SMGs take this value as their whole crit chance; it replaces the rolled crit rather
    /// than adding to it.
    /// </summary>
    private float SMG_heavy_critLock;
    private float SMG_heavy_ShotDelay = 0.088f;
    private Vector2 SMG_multi_shotMod = new Vector2(1f, 2f);
    private float SMG_multi_accuracyMod = -0.05f;
    private float SMG_multi_ShotDelay = 0.062f;
    /// <summary>
    /// Per-rarity values that GenerateVariation_SMG writes into Mod_ArmorDestroy.
    /// </summary>
    private float SMG_ArmorPierce_Common = 0.01f;
    private float SMG_ArmorPierce_Uncommon = 0.02f;
    private float SMG_ArmorPierce_Rare = 0.03f;
    private float SMG_ArmorPierce_Epic = 0.05f;
    private float SMG_ArmorPierce_Legendary = 0.08f;
    private float Rifle_Mod = 1f;
    private Vector2 Rifle_ModRange = new Vector2(9f, 11f);
    private float Rifle_DmgDeviation = 0.15f;
    private int Rifle_AccuracyBase = 85;
    private int Rifle_AccuracyIncreaseMax = 5;
    private int Rifle_CriticalBase = 5;
    private int Rifle_CriticalIncreaseMax = 2;
    private Vector2 Rifle_ShotCount = new Vector2(1f, 1f);
    private float Rifle_ShotDelay = 0.068f;
    private float Rifle_heavy_dmgMod = 0.15f;
    private float Rifle_heavy_tuCostMod = 0.1f;
    /// <summary>
    /// Integer Random.Range excludes the max, so heavy rifles add 2 or 3 increments, which is 5 or
    /// 8 crit after CriticalMod and rounding.
    /// </summary>
    private int Rifle_heavy_critMod_min = 2;
    private int Rifle_heavy_critMod_max = 4;
    private float Rifle_heavy_ShotDelay = 0.2f;
    private Vector2 Rifle_multi_shotMod = new Vector2(1f, 2f);
    private float Rifle_multi_tuCostMod = -0.05f;
    private float Rifle_multi_accuracyMod = -0.03f;
    private float Rifle_multi_ShotDelay = 0.07f;
    /// <summary>
    /// Per-rarity Mod_ShieldBreaker values; Common and Uncommon share the value 1.
    /// </summary>
    private int Rifle_ShieldBreaker_Common = 1;
    private int Rifle_ShieldBreaker_Uncommon = 1;
    private int Rifle_ShieldBreaker_Rare = 2;
    private int Rifle_ShieldBreaker_Epic = 3;
    private int Rifle_ShieldBreaker_Legendary = 4;
    private float Shotgun_Mod = 1.1f;
    private Vector2 Shotgun_ModRange = new Vector2(11f, 13f);
    private float Shotgun_DmgDeviation = 0.3f;
    private int Shotgun_AccuracyBase = 80;
    private int Shotgun_AccuracyIncreaseMax = 5;
    private int Shotgun_CriticalBase = 10;
    private int Shotgun_CriticalIncreaseMax = 5;
    private Vector2 Shotgun_ShotCount = new Vector2(3f, 5f);
    private float Shotgun_ShotDelay = 0.02f;
    private float Shotgun_heavy_dmgMod = 0.2f;
    private float Shotgun_heavy_tuCostMod = 0.2f;
    /// <summary>
    /// Heavy shotguns always fire exactly this many shots, overriding the rolled count of 3..5.
    /// </summary>
    private int Shotgun_heavy_shotLock = 2;
    private int Shotgun_heavy_critMod_min = 2;
    private int Shotgun_heavy_critMod_max = 4;
    private float Shotgun_heavy_ShotDelay = 0.02f;
    private Vector2 Shotgun_multi_shotMod = new Vector2(1f, 2f);
    private float Shotgun_multi_accuracyMod = -0.03f;
    private float Shotgun_multi_ShotDelay = 0.02f;
    /// <summary>
    /// Per-rarity Mod_CritDamage values for shotguns.
    /// </summary>
    private float Shotgun_CritDamage_Common = 0.1f;
    private float Shotgun_CritDamage_Uncommon = 0.2f;
    private float Shotgun_CritDamage_Rare = 0.35f;
    private float Shotgun_CritDamage_Epic = 0.5f;
    private float Shotgun_CritDamage_Legendary = 0.8f;
    private float Heavy_Mod = 1.2f;
    private Vector2 Heavy_ModRange = new Vector2(12f, 14f);
    private float Heavy_DmgDeviation = 0.15f;
    /// <summary>
    /// Extra fraction added to heavy-category min and max damage before the subtype variation runs.
    /// </summary>
    private float Heavy_DmgBoost = 0.1f;
    private int Heavy_AccuracyBase = 80;
    private int Heavy_AccuracyIncreaseMax = 5;
    private int Heavy_CriticalBase = 6;
    private int Heavy_CriticalIncreaseMax = 2;
    private Vector2 Heavy_ShotCount = new Vector2(1f, 3f);
    private float Heavy_ShotDelay = 0.15f;
    private float Heavy_heavy_dmgMod = 0.15f;
    private float Heavy_heavy_tuCostMod = 0.05f;
    /// <summary>
    /// Heavy weapons of the Heavy subtype fire a single shot.
    /// </summary>
    private int Heavy_heavy_shotLock = 1;
    private float Heavy_heavy_ShotDelay = 0.2f;
    private Vector2 Heavy_multi_shotMod = new Vector2(2f, 4f);
    private float Heavy_multi_accuracyMod = -0.03f;
    private float Heavy_multi_ShotDelay = 0.1f;
    /// <summary>
    /// Per-rarity Mod_Hyperburst values; the Epic one is stored as a float and cast to int when
    /// assigned.
    /// </summary>
    private int Heavy_Hyperburst_Common = 5;
    private int Heavy_Hyperburst_Uncommon = 10;
    private int Heavy_Hyperburst_Rare = 20;
    private float Heavy_Hyperburst_Epic = 30f;
    private int Heavy_Hyperburst_Legendary = 50;
    private int Heavy_DodgeMod = -5;
    private float Melee_Mod = 0.75f;
    private Vector2 Melee_ModRange = new Vector2(5f, 12f);
    /// <summary>
    /// Applied to Basic melee only: its TU drops by GetTuCost of that TU times this negative
    /// fraction.
    /// </summary>
    private float Melee_light_tuCostMod = -0.1f;
    private float Melee_DmgDeviation = 0.2f;
    private int Melee_AccuracyBase = 85;
    private int Melee_AccuracyIncreaseMax = 5;
    private int Melee_CriticalBase = 8;
    private int Melee_CriticalIncreaseMax = 3;
    private Vector2 Melee_ShotCount = new Vector2(1f, 1f);
    private float Melee_ShotDelay = 0.1f;
    /// <summary>
    /// Dodge for Basic melee. Heavy melee uses Melee_heavy_DodgeMod instead, and multishot melee
    /// does not set Mod_Dodge.
    /// </summary>
    private int Melee_DodgeMod = 5;
    private float Melee_heavy_dmgMod = 0.2f;
    private float Melee_heavy_tuCostMod = 0.2f;
    private int Melee_heavy_shotLock = 1;
    private int Melee_heavy_critMod_min = 2;
    private int Melee_heavy_critMod_max = 4;
    private float Melee_heavy_ShotDelay = 0.15f;
    private int Melee_heavy_DodgeMod = -5;
    private float Melee_multi_dmgMod = 0.1f;
    private float Melee_multi_tuCostMod = -0.1f;
    private Vector2 Melee_multi_shotMod = new Vector2(1f, 2f);
    private float Melee_multi_accuracyMod = -0.03f;
    /// <summary>
    /// Min and max are equal, so the integer Random.Range returns 2 and multishot melee always
    /// gains Round(2 * 2.5) = 5 crit.
    /// </summary>
    private int Melee_multi_critMod_min = 2;
    private int Melee_multi_critMod_max = 2;
    private float Melee_multi_ShotDelay = 0.05f;
    /// <summary>
    /// Per-rarity Mod_ShieldPierce values for melee.
    /// </summary>
    private float Melee_ShieldPierce_Common = 0.15f;
    private float Melee_ShieldPierce_Uncommon = 0.3f;
    private float Melee_ShieldPierce_Rare = 0.45f;
    private float Melee_ShieldPierce_Epic = 0.65f;
    private float Melee_ShieldPierce_Legendary = 0.9f;
    /// <summary>
    /// Upgrade tables are matched by weapon category and subtype. The first matching table in an
    /// array is used, both when generating and when regenerating by index.
    /// </summary>
    public UpgradeTable[] Base_UpgradeTables;
    public UpgradeTable[] Affix_UpgradeTables;
    /// <summary>
    /// Percent chance that an Uncommon weapon draws from Affix_UpgradeTables; Rare and above always
    /// do.
    /// </summary>
    public int uncommonAffixChance = 30;
    public UpgradeTable[] Epic_UpgradeTables;
    public UpgradeTable[] Legendary_UpgradeTables;
    public UpgradeTable[] Unique_UpgradeTables;
    /// <summary>
    /// Fallback that GetUpgradeByName returns when no manufacturer or table knows the name.
    /// </summary>
    public ItemUpgrade DEBUG_Upgrade;
    /// <summary>
    /// Manufacturer lists per category, indexed by the integer value of the weapon's rarity, so
    /// each array needs an entry at every rarity index that can occur.
    /// </summary>
    public ManufacturerList[] Manufacturers_Pistol;
    public ManufacturerList[] Manufacturers_SMG;
    public ManufacturerList[] Manufacturers_Rifle;
    public ManufacturerList[] Manufacturers_Shotgun;
    public ManufacturerList[] Manufacturers_Heavy;
    public ManufacturerList[] Manufacturers_Melee;
    /// <summary>
    /// Template arrays that supply names, hit-effect paths and sound events; GetName,
    /// GetAttackParticle and GetAttackSound filter them by rarity and subtype.
    /// </summary>
    public ItemTemplate_Weapon[] Templates_Pistol;
    public ItemTemplate_Weapon[] Templates_SMG;
    public ItemTemplate_Weapon[] Templates_Rifle;
    public ItemTemplate_Weapon[] Templates_Shotgun;
    public ItemTemplate_Weapon[] Templates_Heavy;
    public ItemTemplate_Weapon[] Templates_Melee;
    /// <summary>
    /// Running seed. Awake starts it at the current millisecond, iStoreSeed increments it before
    /// each reseed, and every generated weapon records its value.
    /// </summary>
    public int Seed = 0;
    public bool DEBUG_useSpecificSeed = false;
    public int DEBUG_specificSeed = -1;
    /// <summary>
    /// Records the category argument of the last generation, taken before any FORCE_Type override.
    /// </summary>
    public Item_Weapon.WeaponCategory DEBUG_lastWeaponCatUsed;
    public int DEBUG_lastGenLevelUsed = 0;
    public IconGenerator_Weapon iconGen;
    public int DEBUG_rollCount = 0;
    public int DEBUG_lastRoll = 0;
    /// <summary>
    /// Drop counters and rates updated by GetRandomRarity; each rate is its count divided by
    /// DEBUG_rollCount.
    /// </summary>
    public float DEBUG_legendary_drops = 0f;
    public float DEBUG_legendary_dropRate = 0f;
    public float DEBUG_epic_drops = 0f;
    public float DEBUG_epic_dropRate = 0f;
    public float DEBUG_rare_drops = 0f;
    public float DEBUG_rare_dropRate = 0f;
    public float DEBUG_uncommon_drops = 0f;
    public float DEBUG_uncommon_dropRate = 0f;
    public float DEBUG_common_drops = 0f;
    public float DEBUG_common_dropRate = 0f;
    public int testLevel = 1;
    /// <summary>
    /// Only the random-category entry points, GenerateWeapon_Random and GenerateWeapon_Good, read
    /// these class settings; calls with an explicit category ignore them.
    /// </summary>
    public bool MakeSpecificWeaponClass = false;
    public Item_Weapon.WeaponCategory MakeWeaponOfClass;
    /// <summary>
    /// Set by the subtype overload of GenerateWeapon and consumed by the variation step, which
    /// clears it unless DEBUG_MakeSpecificSubtype is set.
    /// </summary>
    public bool MakeSpecificWeaponSubType = false;
    public Item_Weapon.SubTypeCategory MakeSpecificSubtype;
    public bool DEBUG_MakeSpecificSubtype = false;
    /// <summary>
    /// Overrides both the rolled and the passed rarity. It is cleared after one use outside the
    /// editor and stays on inside the editor.
    /// </summary>
    public bool MakeSpecificRarity = false;
    public InventoryItem.RarityCategory SpecificRarity;
    /// <summary>
    /// Class whose upgrades GenerateUpgrade prefers. Legendary tagging or SetFavorCharacterClass
    /// sets it, and iGenerateWeapon resets it to Null after every weapon.
    /// </summary>
    public CharacterClass.ClassName FavorCharacterClass = CharacterClass.ClassName.Null;
    /// <summary>
    /// One-shot flag set by GenerateWeapon_Good; GetRandomRarity zeroes the common weight once and
    /// then clears it.
    /// </summary>
    private bool NoCommonCrap = false;
    // When true, legendary generation does not tag a party member (used for throwaway items).
    private bool SkipLegendaryTag = false;
    public bool NewWeaponGen = false;
    /// <summary>
    /// Shared ItemGenerator fetched in Awake; it supplies the manufacturers and the retail cost.
    /// </summary>
    private ItemGenerator IG;
    /// <summary>
    /// One-shot overrides for the next generation. The string forces and the rarity force are off
    /// when empty or Null, while the type and subtype forces use separate On flags.
    /// </summary>
    private string FORCE_Manufacturer = string.Empty;
    private bool FORCE_Type_On;
    private Item_Weapon.WeaponCategory FORCE_Type;
    private bool FORCE_SubType_On;
    private Item_Weapon.SubTypeCategory FORCE_SubType;
    private string FORCE_Color = string.Empty;
    private InventoryItem.RarityCategory FORCE_Quality = InventoryItem.RarityCategory.Null;
    private string FORCE_Name = string.Empty;
    /// <summary>
    /// Resources path for unique weapons; while it is null, IndexUniqueItems indexes nothing.
    /// </summary>
    public string UniqueItemPath = null;
    /// <summary>
    /// Unique weapons keyed by their negative Seed; GenerateWeapon_FromSeed looks here when given a
    /// negative seed.
    /// </summary>
    protected Dictionary<int, InventoryItem> UniqueItems = new Dictionary<int, InventoryItem>();
    /// <summary>
    /// When this is already assigned, IndexUniqueItems uses these items instead of loading from
    /// UniqueItemPath.
    /// </summary>
    public InventoryItem[] WeaponItems;
    [NonSerialized]
    private static ItemGenerator_Weapon _instance;

    public virtual void NWG()
    {
        NewWeaponGen = true;
    }
	
    /// <summary>
    /// Fetches the shared ItemGenerator, indexes the unique items and seeds Seed from the clock's
    /// millisecond field, which is in 0..999.
    /// </summary>
    public virtual void Awake()
    {
        if (!IG) IG = ItemGenerator.GetInstance();
        DEBUG_rollCount = 0;
        IndexUniqueItems();
        DateTime time = System.DateTime.Now;
        Seed = time.Millisecond;
    }
	
    /// <summary>
    /// Clears every one-shot force; iGenerateWeapon calls it when it finishes, so no force carries
    /// into a second weapon. FORCE_Type and FORCE_SubType keep their values but their flags disable
    /// them.
    /// </summary>
    public virtual void ResetAllForces()
    {
        FORCE_Manufacturer = string.Empty;
        FORCE_Type_On = false;
        FORCE_SubType_On = false;
        FORCE_Color = string.Empty;
        FORCE_Quality = InventoryItem.RarityCategory.Null;
        FORCE_Name = string.Empty;
    }

    /// <summary>
    /// The setters only stage values; each takes effect on the next generation and is cleared when
    /// that generation ends.
    /// </summary>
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
    /// The type and subtype forces are enabled by a separate flag rather than by a sentinel value.
    /// </summary>
    public virtual void Set_FORCE_Type(Item_Weapon.WeaponCategory s)
    {
        FORCE_Type = s;
        FORCE_Type_On = true;
    }

    public virtual void Set_FORCE_SubType(Item_Weapon.SubTypeCategory s)
    {
        FORCE_SubType = s;
        FORCE_SubType_On = true;
    }
	
    /// <summary>
    /// Matched against ManufacturerTag in the weapon's rarity-indexed manufacturer list; an unknown
    /// tag falls back to a weighted pick and logs an error.
    /// </summary>
    public virtual void Set_FORCE_Manufacturer(string s)
    {
        FORCE_Manufacturer = s;
    }
	
    /// <summary>
    /// Rescales an existing weapon to the current playthrough. It generates a throwaway weapon of
    /// the same category, subtype, level and rarity and copies its numeric stats across, leaving
    /// every field not copied below as it was.
    /// </summary>
    public virtual void ScaleLegacyItem(InventoryItem i)
    {
        // The cast yields null for items that are not an Item_Weapon, and the method then reads
        // that weapon's fields.
        Item_Weapon weapon = i as Item_Weapon;
        PlayerInfo info = Game.GetPlayerInfo();
        // Without player info the level adjustments are skipped, and the existing RequiredLevel is
        // used as it stands.
        if ((bool) info)
        {
            // A RequiredLevel of -1 or lower counts as unset and takes the party's highest level.
            if (weapon.RequiredLevel <= -1)
            {
                weapon.RequiredLevel = info.Party.HighestLevel();
            }
            else
            {
                // Adds 30 levels per playthrough after the first: level 12 in playthrough index 2
                // becomes 42, and index 1 leaves it unchanged. The result is then clamped to
                // 1..105.
                weapon.RequiredLevel = weapon.RequiredLevel + (30 * info.GetPlaythroughIndex() - 30);
                weapon.RequiredLevel = Mathf.Clamp(weapon.RequiredLevel, 1, 105);
            }

            // Unique legendaries replace the level above with index * 30 + 5, plus 10 from index 3
            // onward: index 1 gives 35 and index 3 gives 105.
            if (weapon.HasTag("UNIQUE_LEGENDARY"))
            {
                int playthroughIndex = info.GetPlaythroughIndex();
                weapon.RequiredLevel = (playthroughIndex * 30) + 5;
                if (playthroughIndex >= 3)
                {
                    weapon.RequiredLevel = weapon.RequiredLevel + 10;
                }
            }
        }

        // Suppresses the LEGENDARY_WEAPON tagging for the throwaway weapon, so no party member is
        // marked because of it.
        GetInstance().SkipLegendaryTag = true;
        // The subtype overload pins the subtype so that the copied stats belong to the weapon's
        // own subtype; like every generation, it also clears any staged forces when it finishes.
        Item_Weapon regenerated =
            (Item_Weapon) GenerateWeapon(weapon.Category, weapon.SubType,
                weapon.RequiredLevel, weapon.Rarity);
        GetInstance().SkipLegendaryTag = false;
        // A negative sell value counts as unset; any other sell value is kept.
        if (weapon.SellValue < 0)
        {
            weapon.SellValue = regenerated.SellValue;
        }

        weapon.DamageMin = regenerated.DamageMin;
        weapon.DamageMax = regenerated.DamageMax;
        weapon.TUCost = regenerated.TUCost;
        weapon.Mod_Aggression = regenerated.Mod_Aggression;
        weapon.Mod_Initiative = regenerated.Mod_Initiative;
        weapon.Mod_Zeroing = regenerated.Mod_Zeroing;
        weapon.Mod_ShieldBreaker = regenerated.Mod_ShieldBreaker;
        weapon.Mod_Hyperburst = regenerated.Mod_Hyperburst;
        weapon.Mod_CritDamage = regenerated.Mod_CritDamage;
        weapon.Mod_ArmorDestroy = regenerated.Mod_ArmorDestroy;
        weapon.Mod_ArmorPierce = regenerated.Mod_ArmorPierce;
        weapon.Mod_ShieldPierce = regenerated.Mod_ShieldPierce;
        // The regenerated weapon served only as a stat source, and destroying its GameObject
        // removes it from the scene.
        Destroy(regenerated.gameObject);
    }
	
    /// <summary>
    /// Returns a random FMOD event from a random template, chosen among those that list both the
    /// weapon's rarity and its subtype for the weapon's category.
    /// </summary>
    private string GetAttackSound(Item_Weapon weapon)
    {
        ItemTemplate_Weapon template = null;
        ItemTemplate_Weapon[] ts = null;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        Item_Weapon.WeaponCategory category = weapon.Category;

        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                ts = Templates_Pistol;
                break;
            case Item_Weapon.WeaponCategory.SMG:
                ts = Templates_SMG;
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                ts = Templates_Shotgun;
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                ts = Templates_Rifle;
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                ts = Templates_Heavy;
                break;
            case Item_Weapon.WeaponCategory.Melee:
                ts = Templates_Melee;
                break;
        }
		
        // A template is pushed once for each matching rarity and subtype pair, so a template that
        // lists a rarity or subtype twice is more likely to be drawn.
        Array pool = new Array();
        foreach (ItemTemplate_Weapon candidate in ts)
        {
            foreach (InventoryItem.RarityCategory r in candidate.rarities)
            {
                if (r == weapon.Rarity)
                {
                    foreach (Item_Weapon.SubTypeCategory type in candidate.types)
                    {
                        if (type == weapon.SubType)
                        {
                            pool.Push(candidate);
                        }
                    }
                }
            }
        }

        // Integer Random.Range excludes the max. With an empty pool the lookup at index 0 throws,
        // so every category, rarity and subtype combination needs at least one template.
        ItemTemplate_Weapon[] @builtin = (ItemTemplate_Weapon[]) pool.ToBuiltin(typeof(ItemTemplate_Weapon));
        template = @builtin[UnityEngine.Random.Range(0, @builtin.Length)];
        return template.FMODevent[UnityEngine.Random.Range(0, template.FMODevent.Length)];
    }
	
    /// <summary>
    /// Uses the same template filter as GetAttackSound and returns a random hitEffectPath. The
    /// template is drawn independently, so the particle and the sound can come from different
    /// templates.
    /// </summary>
    private string GetAttackParticle(Item_Weapon weapon)
    {
        ItemTemplate_Weapon template = null;
        ItemTemplate_Weapon[] ts = null;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        Item_Weapon.WeaponCategory category = weapon.Category;

        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                ts = Templates_Pistol;
                break;
            case Item_Weapon.WeaponCategory.SMG:
                ts = Templates_SMG;
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                ts = Templates_Shotgun;
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                ts = Templates_Rifle;
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                ts = Templates_Heavy;
                break;
            case Item_Weapon.WeaponCategory.Melee:
                ts = Templates_Melee;
                break;
        }

        Array pool = new Array();
        foreach (ItemTemplate_Weapon candidate in ts)
        {
            foreach (InventoryItem.RarityCategory r in candidate.rarities)
            {
                if (r == weapon.Rarity)
                {
                    foreach (Item_Weapon.SubTypeCategory type in candidate.types)
                    {
                        if (type == weapon.SubType)
                        {
                            pool.Push(candidate);
                        }
                    }
                }
            }
        }

        ItemTemplate_Weapon[] @builtin = (ItemTemplate_Weapon[]) pool.ToBuiltin(typeof(ItemTemplate_Weapon));
        template = @builtin[UnityEngine.Random.Range(0, @builtin.Length)];
        return template.hitEffectPath[UnityEngine.Random.Range(0, template.hitEffectPath.Length)];
    }
	
    /// <summary>
    /// Uses the same filter again to take a base name from the template's names list;
    /// iGenerateWeapon calls it only after subtype and rarity are final.
    /// </summary>
    private string GetName(Item_Weapon weapon)
    {
        ItemTemplate_Weapon template = null;
        ItemTemplate_Weapon[] ts = null;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        Item_Weapon.WeaponCategory category = weapon.Category;

        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                ts = Templates_Pistol;
                break;
            case Item_Weapon.WeaponCategory.SMG:
                ts = Templates_SMG;
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                ts = Templates_Shotgun;
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                ts = Templates_Rifle;
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                ts = Templates_Heavy;
                break;
            case Item_Weapon.WeaponCategory.Melee:
                ts = Templates_Melee;
                break;
        }
		
        Array pool = new Array();
        foreach (ItemTemplate_Weapon candidate in ts)
        {
            foreach (InventoryItem.RarityCategory r in candidate.rarities)
            {
                if (r == weapon.Rarity)
                {
                    foreach (Item_Weapon.SubTypeCategory type in candidate.types)
                    {
                        if (type == weapon.SubType)
                        {
                            pool.Push(candidate);
                        }
                    }
                }
            }
        }
		
        ItemTemplate_Weapon[] @builtin = (ItemTemplate_Weapon[]) pool.ToBuiltin(typeof(ItemTemplate_Weapon));
        template = @builtin[UnityEngine.Random.Range(0, @builtin.Length)];
        return template.names[UnityEngine.Random.Range(0, template.names.Length)];
    }
	
    /// <summary>
    /// Advances Seed by one and reseeds Unity's global generator with it, so the weapon generated
    /// next records the exact seed it was built from.
    /// </summary>
    public virtual void iStoreSeed()
    {
        Seed++;
        UnityEngine.Random.seed = Seed;
    }

    /// <summary>
    /// Looks an upgrade up by name. It checks manufacturers whose tag matches the item's first,
    /// then the Base, Affix, Epic, Legendary and Unique tables in that order, and finally
    /// DEBUG_Upgrade, so it returns null only when DEBUG_Upgrade is unset.
    /// </summary>
    public virtual ItemUpgrade GetUpgradeByName(InventoryItem item, string name)
    {
        ItemGenerator_Weapon weapon = this;
        ItemUpgrade upgrade = null;
        Manufacturer[] manufacturers = IG.GetManufacturers();
        foreach (Manufacturer manufacturer in manufacturers)
        {
            // Null entries in the manufacturer array are skipped.
            if (manufacturer != null && manufacturer.ManufacturerTag == item.ManufacturerTag)
            {
                upgrade = manufacturer.GetUpgradeByName(name);
                if (upgrade != null)
                {
                    return upgrade;
                }
            }
        }

        if (upgrade == null)
        {
            upgrade = weapon.SearchTables(Base_UpgradeTables, name);
        }

        if (upgrade == null)
        {
            upgrade = weapon.SearchTables(Affix_UpgradeTables, name);
        }

        if (upgrade == null)
        {
            upgrade = weapon.SearchTables(Epic_UpgradeTables, name);
        }

        if (upgrade == null)
        {
            upgrade = weapon.SearchTables(Legendary_UpgradeTables, name);
        }

        if (upgrade == null)
        {
            upgrade = weapon.SearchTables(Unique_UpgradeTables, name);
        }

        if (upgrade == null)
        {
            upgrade = DEBUG_Upgrade;
        }

        return upgrade;
    }
	
    /// <summary>
    /// Returns the first hit across the given tables and null when none matches; entries that
    /// convert to false, such as unassigned slots, are skipped.
    /// </summary>
    private ItemUpgrade SearchTables(UpgradeTable[] t, string name)
    {
        ItemUpgrade upgrade = null;
        foreach (UpgradeTable table in t)
        {
            if (table)
            {
                upgrade = table.FindUpgrade(name);
                if (upgrade != null)
                {
                    return upgrade;
                }
            }
        }
		
        return null;
    }
	
    /// <summary>
    /// Rebuilds one upgrade from its stored index and slot through the scene instance.
    /// </summary>
    public static ItemUpgrade RegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
    {
        return GetInstance().iRegenerateUpgrade(item, index, upgradeSlot);
    }

    /// <summary>
    /// Slot 0 is Base, 1 is manufacturer, 2 is Affix, 3 is Epic and 4 is Legendary; any other slot
    /// returns null. The table slots take the first table matching category and subtype, the same
    /// rule GenerateUpgrade used, so the stored index points into the same table as long as the
    /// arrays are unchanged.
    /// </summary>
    private ItemUpgrade iRegenerateUpgrade(InventoryItem item, int index, int upgradeSlot)
    {
        ItemGenerator_Weapon res = this;
        UpgradeTable[] upgradeTableArray = null;
        ItemUpgrade upgrade = null;
        Item_Weapon weapon = item as Item_Weapon;
        switch (upgradeSlot)
        {
            case 0:
                upgradeTableArray = Base_UpgradeTables;
                break;
            case 1:
                upgrade = res.iRegenerateUpgrade_Manufacturer(weapon, index);
                break;
            case 2:
                upgradeTableArray = Affix_UpgradeTables;
                break;
            case 3:
                upgradeTableArray = Epic_UpgradeTables;
                break;
            case 4:
                upgradeTableArray = Legendary_UpgradeTables;
                break;
        }

        if (upgradeTableArray != null)
        {
            foreach (UpgradeTable upgradeTable in upgradeTableArray)
            {
                if (upgradeTable && ((weapon.Category == upgradeTable.Weapon_Category) &&
                                     (weapon.SubType == upgradeTable.Weapon_SubType)))
                {
                    // SelectUpgrade takes the stored index directly, so no random draw happens
                    // here.
                    upgrade = upgradeTable.SelectUpgrade(weapon.Rarity, index);
                    break;
                }
            }
        }

        return upgrade;
    }

    /// <summary>
    /// Finds the weapon's manufacturer by tag in the list for its category and rarity, and asks
    /// that manufacturer to rebuild the upgrade at the boxed index.
    /// </summary>
    private ItemUpgrade iRegenerateUpgrade_Manufacturer(Item_Weapon weapon, object index)
    {
        int rarity = (int) weapon.Rarity;
        ItemUpgrade upgrade = null;
        ManufacturerList list = null;
        Item_Weapon.WeaponCategory category = weapon.Category;

        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                list = Manufacturers_Pistol[rarity];
                break;
            case Item_Weapon.WeaponCategory.SMG:
                list = Manufacturers_SMG[rarity];
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                list = Manufacturers_Rifle[rarity];
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                list = Manufacturers_Shotgun[rarity];
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                list = Manufacturers_Heavy[rarity];
                break;
            case Item_Weapon.WeaponCategory.Melee:
                list = Manufacturers_Melee[rarity];
                break;
        }

        // Expects a list at this rarity index; the first manufacturer whose tag matches is used.
        foreach (ManufacturerListItem manufacturerListItem in list.manufacturers)
        {
            if (manufacturerListItem.manufacturer.ManufacturerTag == weapon.ManufacturerTag)
            {
                upgrade = manufacturerListItem.manufacturer.RegenerateUpgrade(weapon, RuntimeServices.UnboxInt32(index));
                break;
            }
        }

        // A missing manufacturer or a failed rebuild is logged, and null is returned.
        if (upgrade == null)
        {
            Debug.Log("Failed to recreate item upgrade on: " + weapon + " using manTag: " +
                      weapon.ManufacturerTag + " index: " + index);
        }

        return upgrade;
    }
	
    /// <summary>
    /// The three-argument entry point advances and reseeds before generating, so the weapon's
    /// recorded Seed replays it.
    /// </summary>
    public static InventoryItem GenerateWeapon(Item_Weapon.WeaponCategory cat, int level,
        InventoryItem.RarityCategory rarity)
    {
        GetInstance().iStoreSeed();
        return GetInstance().iGenerateWeapon(cat, level, rarity);
    }
	
    /// <summary>
    /// Pins the subtype for this one generation. It does not call iStoreSeed, so the random
    /// generator continues from its current state.
    /// </summary>
    public static InventoryItem GenerateWeapon(Item_Weapon.WeaponCategory cat, Item_Weapon.SubTypeCategory sub,
        int level, InventoryItem.RarityCategory rarity)
    {
        GetInstance().MakeSpecificWeaponSubType = true;
        GetInstance().MakeSpecificSubtype = sub;
        return GetInstance().iGenerateWeapon(cat, level, rarity);
    }
	
    /// <summary>
    /// Entry point with a random category; the rarity argument still applies unless it is Null.
    /// </summary>
    public static InventoryItem GenerateWeapon_Random(int level, InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateWeapon_Random(level, rarity);
    }
	
    /// <summary>
    /// Replays a stored weapon from its seed, or returns a unique item when the seed is negative.
    /// </summary>
    public static InventoryItem GenerateWeapon_FromSeed(Item_Weapon.WeaponCategory cat, int level, int seed,
        InventoryItem.RarityCategory rarity)
    {
        return GetInstance().iGenerateWeapon_FromSeed(cat, level, seed, rarity);
    }
	
    /// <summary>
    /// The category roll draws from the generator before GenerateWeapon reseeds it, and
    /// MakeSpecificWeaponClass replaces the rolled category afterwards.
    /// </summary>
    private InventoryItem iGenerateWeapon_Random(int level, InventoryItem.RarityCategory rarity)
    {
        var weapon = this;
        var wepCat = weapon.GetRandomWeaponCategory();
		
        if (this.MakeSpecificWeaponClass == true)
        {
            wepCat = this.MakeWeaponOfClass;
        }
		
        return GenerateWeapon(wepCat, level, rarity);
    }

    /// <summary>
    /// Sets Seed and then reseeds through iStoreSeed, so the generator is actually seeded with i +
    /// 1.
    /// </summary>
    public virtual void ForceSeed(int i)
    {
        Seed = i;
        iStoreSeed();
    }
	
    /// <summary>
    /// Generates with Null rarity after setting NoCommonCrap, so this call's rarity roll has no
    /// Common band. It does not call iStoreSeed.
    /// </summary>
    public virtual InventoryItem GenerateWeapon_Good(int level)
    {
        var weapon = this;
        var wepCat = weapon.GetRandomWeaponCategory();
		
        if (this.MakeSpecificWeaponClass == true)
        {
            wepCat = this.MakeWeaponOfClass;
        }
		
        NoCommonCrap = true;
        return GetInstance().iGenerateWeapon(wepCat, level, InventoryItem.RarityCategory.Null);
    }
	
    /// <summary>
    /// The favored class lasts until the end of the next generation, which resets it to Null.
    /// </summary>
    public virtual void SetFavorCharacterClass(CharacterClass.ClassName p)
    {
        FavorCharacterClass = p;
    }
	
    /// <summary>
    /// Core pipeline, where order matters. Rarity must be final before the legendary tag, the level
    /// mods and the sell value. Base damage, accuracy and crit must exist before GenerateVariation
    /// scales them, and the variation sets SubType, on which the upgrade tables, sprites, templates
    /// and name all depend. The forces and FavorCharacterClass are cleared at the end, so each call
    /// starts fresh.
    /// </summary>
    private InventoryItem iGenerateWeapon(Item_Weapon.WeaponCategory cat, int level, InventoryItem.RarityCategory rarity)
    {
        ItemGenerator_Weapon res = this;
        // Levels below 1 are raised to 1 for every later formula.
        if (level < 1)
        {
            level = 1;
        }
		
        // Each call creates a new GameObject in the scene that the caller owns; ScaleLegacyItem
        // destroys its throwaway copy.
        GameObject weapon = new GameObject("weapon");
        Item_Weapon w = weapon.AddComponent<Item_Weapon>();
        w.Type = InventoryItem.ItemType.Weapon;
        // The defaults mark the weapon as ranged. The melee and heavy categories adjust these
        // flags just below, and heavy subtypes can set isHeavy later.
        w.isMelee = false;
        w.isRanged = true;
        w.isHeavy = false;
        // Records the current Seed, which equals the reseed value when the caller went through
        // iStoreSeed or GenerateWeapon_FromSeed.
        w.Seed = Seed;
        w.Category = cat;
        // FORCE_Type replaces the category for every later step.
        if (FORCE_Type_On)
        {
            w.Category = FORCE_Type;
        }

        w.GenLevel = level;
        DEBUG_lastWeaponCatUsed = cat;
        w.RequiredLevel = level;

        if (w.Category == Item_Weapon.WeaponCategory.Melee)
        {
            w.isMelee = true;
            w.isRanged = false;
        }
        else if (w.Category == Item_Weapon.WeaponCategory.Heavy)
        {
            w.isHeavy = true;
        }

        // The random roll always runs, using a draw and updating the debug counts, even when a
        // rarity is supplied. Later overrides win in this order: the argument, then
        // MakeSpecificRarity, then FORCE_Quality.
        w.Rarity = GetRandomRarity();
        if (rarity != InventoryItem.RarityCategory.Null)
        {
            w.Rarity = rarity;
        }

        if (MakeSpecificRarity == true)
        {
            w.Rarity = SpecificRarity;
            if (!Application.isEditor)
            {
                MakeSpecificRarity = false;
            }
        }

        if (FORCE_Quality != InventoryItem.RarityCategory.Null)
        {
            w.Rarity = FORCE_Quality;
        }

        // A Legendary marks one player character with LEGENDARY_WEAPON and makes that character's
        // class the favored class for the upgrade picks below.
        if (w.Rarity == InventoryItem.RarityCategory.Legendary && !SkipLegendaryTag)
        {
            PlayerCharacter character = null;
            // Outside a mission the whole party is eligible; during a mission only the selected
            // characters are.
            List<PlayerCharacter> characters =
                !Game.GetMission() ? Game.GetPlayerInfo().Party.AllCharacters : Game.GetPlayerInfo().Party.GetSelectedCharacters();
            List<PlayerCharacter> eligibleCharacters = new List<PlayerCharacter>();
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(characters);
            while (enumerator.MoveNext())
            {
                PlayerCharacter item = (PlayerCharacter) enumerator.Current;
                if (item && item.GetIsPlayer())
                {
                    // Player characters that already carry the tag are left out of the eligible
                    // list.
                    if (!item.HasTag("LEGENDARY_WEAPON"))
                    {
                        eligibleCharacters.Add(item);
                        UnityRuntimeServices.Update(enumerator, item);
                    }
                }
            }

            // When no eligible character remains, a random party member is tagged instead, even if
            // it already has the tag.
            if (eligibleCharacters.Count > 0)
            {
                character = eligibleCharacters[UnityEngine.Random.Range(0, eligibleCharacters.Count)];
            }
            else
            {
                character = Game.GetPlayerInfo().Party.GetRandomPartyMember();
            }

            if (character)
            {
                character.AddTag("LEGENDARY_WEAPON");
                GetInstance().SetFavorCharacterClass(character.Class.InternalName);
            }
        }
		
        // Item level example: a level 10 Rare (mod 2) gives 12 * 5 - 5 = 55 plus 1..5, so 56..60.
        // A level 1 Common gives -5 plus 1..5 and is raised to 1.
        int r = res.GetRarityLevelMod(w.Rarity);
        w.ItemLevel = ((level + r) * ItemLevels) - ItemLevels;
        w.ItemLevel = w.ItemLevel + UnityEngine.Random.Range(1, ItemLevels + 1);
        if (w.ItemLevel < 1)
        {
            w.ItemLevel = 1;
        }

        // TU is GetTuCost(200, category mod ± 10%). A rifle (mod 1) gives 40 steps times 0.9..1.1,
        // rounded, times 5, which is 180..220 in steps of five. A pistol (mod 0.75) spans
        // 135..165.
        int TuMod = res.GetTuCost(TuMedian,
            res.GetWeaponGenMod(w.Category) + UnityEngine.Random.Range(-(res.GetWeaponGenMod(w.Category) * TuDeviation),
                res.GetWeaponGenMod(w.Category) * TuDeviation));
        w.TUCost = TuMod;
        var levelmod = level + r;
        // The mean damage comes from the rarity-adjusted level, so a rarer weapon draws on a
        // higher level's damage.
        MeanDmg = (int) LevelScaling.GetMeanPlayerWeaponDamageForLevel(levelmod);
        // Example: a mean of 40 for a rifle gives wepMod 40. Deviations drawn separately in
        // 0..0.15 then give a min of 34..40 and a max of 40..46.
        float wepMod = this.MeanDmg * res.GetWeaponGenMod(w.Category);
        wepMod = Mathf.Round(wepMod);
        int dmgMin = (int) (wepMod - (wepMod * res.GetDamageDeviation(w.Category)));
        dmgMin = (int) Mathf.Round(dmgMin);
        // Min damage cannot drop below 1 at this stage.
        if (dmgMin < 1)
        {
            dmgMin = 1;
        }

        w.DamageMin = dmgMin;
        // Heavy weapons add 10% after the floor, so a min of 20 becomes 22.
        if (w.Category == Item_Weapon.WeaponCategory.Heavy)
        {
            w.DamageMin = (int) (w.DamageMin + (w.DamageMin * this.Heavy_DmgBoost));
        }

        int dmgMax = (int) (wepMod + (wepMod * res.GetDamageDeviation(w.Category)));
        dmgMax = (int) Mathf.Round(dmgMax);
        if (dmgMax < 1)
        {
            dmgMax = 1;
        }

        w.DamageMax = dmgMax;
        if (w.Category == Item_Weapon.WeaponCategory.Heavy)
        {
            w.DamageMax = (int) (w.DamageMax + (w.DamageMax * this.Heavy_DmgBoost));
        }

        // Pistols and SMGs then lose their nerf fraction: a pistol's 30 becomes 24 and an SMG's 30
        // becomes 27.
        if (w.Category == Item_Weapon.WeaponCategory.Pistol)
        {
            w.DamageMin = (int) (w.DamageMin - (w.DamageMin * Pistol_Nerf));
            w.DamageMax = (int) (w.DamageMax - (w.DamageMax * Pistol_Nerf));
        }
        else if (w.Category == Item_Weapon.WeaponCategory.SMG)
        {
            w.DamageMin = (int) (w.DamageMin - (w.DamageMin * SMG_Nerf));
            w.DamageMax = (int) (w.DamageMax - (w.DamageMax * SMG_Nerf));
        }

        // Accuracy is clamped to 70..90 here, before the multishot subtypes apply their penalty.
        int acc = res.GetWeaponAccuracy(w.Category);
        acc = Mathf.Clamp(acc, this.MinAccuracy, this.MaxAccuracy);
        w.Accuracy = acc;
        int crit = res.GetWeaponCritical(w.Category);
        w.CriticalChance = crit;
        var intRarity = (int) w.Rarity;
        // Sell value is retail cost for the unadjusted level times (rarity value + 1) * 5%, plus
        // 5. Retail 200 with rarity value 2 gives 200 * 0.15 + 5 = 35, and anything below 1
        // becomes 1.
        w.SellValue = (int) ((IG.GetRetailCostForItem(level) * ((intRarity + 1) * 0.05f)) + this.BaseSellValue);
        if (w.SellValue < 1)
        {
            w.SellValue = 1;
        }

        // Picks the subtype, applies its stat changes and sets the category's per-rarity modifier.
        w = res.GenerateVariation(w);
        // Weapons start Physical. Only non-Common weapons with elemental generation on can roll an
        // element, and the roll uses the rarity-adjusted level.
        w.elementType = ElementType.Physical;
        if (doElementalGen == true && w.Rarity != InventoryItem.RarityCategory.Common)
        {
            w = res.GenerateElemental(w, levelmod);
        }

        // The base upgrade is tried for every rarity, and a Common weapon can skip it through
        // commonNoUpdateChance.
        w = res.GenerateUpgrade(w, Base_UpgradeTables);
        // The manufacturer is chosen after the base upgrade and can change the weapon further
        // through ModifyItem.
        w = res.GenerateManufacturer(w);
        // Affix table: always for Rare, Epic and Legendary, uncommonAffixChance percent of the
        // time for Uncommon, and never for Common.
        if (w.Rarity != InventoryItem.RarityCategory.Common)
        {
            if (w.Rarity != InventoryItem.RarityCategory.Uncommon)
            {
                w = res.GenerateUpgrade(w, Affix_UpgradeTables);
            }
            else if (UnityEngine.Random.Range(1, 101) <= uncommonAffixChance)
            {
                w = res.GenerateUpgrade(w, Affix_UpgradeTables);
            }
        }

        // Epic and Legendary weapons add an upgrade from the Epic table, and Legendary weapons add
        // one from the Legendary table as well.
        if ((w.Rarity == InventoryItem.RarityCategory.Epic) || (w.Rarity == InventoryItem.RarityCategory.Legendary))
        {
            w = res.GenerateUpgrade(w, Epic_UpgradeTables);
        }

        if (w.Rarity == InventoryItem.RarityCategory.Legendary)
        {
            w = res.GenerateUpgrade(w, Legendary_UpgradeTables);
        }

        // Sprites, name, effect and sound are chosen after subtype and rarity are final, because
        // all of them filter on those values.
        w.Sprites = res.GetWeaponSprites(w, w.Category, w.SubType, w.Rarity);
        w.BaseName = res.GetName(w);
        // Elemental naming prefixes the template name, so it has to follow GetName.
        if (doElementalGen)
        {
            w = res.CheckElementalName(w);
        }

        w.EffectPath_Attack = res.GetAttackParticle(w);
        w.AttackSoundEvent = res.GetAttackSound(w);
        w.GenerateDisplayName();
        // An empty FORCE_Name means no override.
        if (FORCE_Name != string.Empty)
        {
            w.OverrideDisplayName(FORCE_Name);
        }

        // Final clamps: min damage is at least 1, and max damage is at least min damage.
        if (w.DamageMin < 1)
        {
            w.DamageMin = 1;
        }

        if (w.DamageMax < w.DamageMin)
        {
            w.DamageMax = w.DamageMin;
        }

        // A spread narrower than five collapses to the max: 38 and 42 become 42 and 42, while 34
        // and 40 stay as they are.
        if ((w.DamageMin != w.DamageMax) && (w.DamageMin > (w.DamageMax - 5)))
        {
            w.DamageMin = w.DamageMax;
        }

        w.VersionFlag = Game.GetItemVersionFlag();
        ResetAllForces();
        FavorCharacterClass = CharacterClass.ClassName.Null;
        return w;
    }

    /// <summary>
    /// A roll of 1..100 against lvl * 3, capped at 80, decides whether the weapon is elemental at
    /// all; level 10 gives a 30% chance.
    /// </summary>
    private Item_Weapon GenerateElemental(Item_Weapon weapon, float lvl)
    {
        int rand = UnityEngine.Random.Range(1, 101);
        float gen = lvl * chance_elemental;
        if (gen > chance_elementalCap)
        {
            gen = chance_elementalCap;
        }

        if (rand <= gen)
        {
            // A single 0..100 roll is compared with each threshold in turn, and every pass
            // overwrites the previous element, so the last passing element wins. At level 10 the
            // thresholds are 25, 20, 15, 10 and 5: a roll of 12 ends Chemical, 3 ends Void, 22
            // ends Energy and 30 stays Physical.
            float randTot = UnityEngine.Random.Range(0, 100f);
            gen = chance_energy * lvl;
            if (gen > chance_energyCap)
            {
                gen = chance_energyCap;
            }

            if (randTot < gen)
            {
                weapon.elementType = ElementType.Energy;
            }

            gen = chance_fire * lvl;
            if (gen > chance_fireCap)
            {
                gen = chance_fireCap;
            }

            if (randTot < gen)
            {
                weapon.elementType = ElementType.Fire;
            }

            gen = chance_chemical * lvl;
            if (gen > chance_chemicalCap)
            {
                gen = chance_chemicalCap;
            }

            if (randTot < gen)
            {
                weapon.elementType = ElementType.Chemical;
            }

            gen = chance_nanite * lvl;
            if (gen > chance_naniteCap)
            {
                gen = chance_naniteCap;
            }

            if (randTot < gen)
            {
                weapon.elementType = ElementType.Nanite;
            }

            gen = chance_void * lvl;
            if (gen > chance_voidCap)
            {
                gen = chance_voidCap;
            }

            if (randTot < gen)
            {
                weapon.elementType = ElementType.Void;
            }
        }

        return weapon;
    }

    /// <summary>
    /// Prefixes the base name by element and, for every element except Nanite, sets an affix about
    /// half the time. The integer Random.Range(1, 100) gives 1..99, and the values 51..99 pass.
    /// </summary>
    private Item_Weapon CheckElementalName(Item_Weapon weapon)
    {
        if (weapon.elementType == ElementType.Physical)
        {
            return weapon;
        }

        ElementType type = weapon.elementType;
        if (type == ElementType.Energy)
        {
            weapon.BaseName = "Energon " + weapon.BaseName;
            if (UnityEngine.Random.Range(1, 100) > 50)
            {
                weapon.AffixName = "of Energy";
            }
        }
        else if (type == ElementType.Fire)
        {
            weapon.BaseName = "Scorch-" + weapon.BaseName;
            if (UnityEngine.Random.Range(1, 100) > 50)
            {
                weapon.AffixName = "of the Inferno";
            }
        }
        else if (type == ElementType.Chemical)
        {
            weapon.BaseName = "Venom-" + weapon.BaseName;
            if (UnityEngine.Random.Range(1, 100) > 50)
            {
                weapon.AffixName = "of Melting";
            }
        }
        else if (type == ElementType.Nanite)
        {
            weapon.BaseName = "Nano-" + weapon.BaseName;
        }
        else if (type == ElementType.Void)
        {
            weapon.BaseName = "Void-" + weapon.BaseName;
            if (UnityEngine.Random.Range(1, 100) > 50)
            {
                weapon.AffixName = "of the Shadow";
            }
        }

        // Then merges the prefix with blade-type words: Energon Blade becomes Vibroblade, and a
        // Fire weapon named Scorch-Blade becomes Scorchblade.
        string baseName = weapon.BaseName;
        if (baseName.Contains("Energon Blade"))
        {
            baseName = baseName.Replace("Energon Blade", "Vibroblade");
        }

        if (baseName.Contains("Energon Sword"))
        {
            baseName = baseName.Replace("Energon Sword", "Powersword");
        }

        if (baseName.Contains("Energon Hammer"))
        {
            baseName = baseName.Replace("Energon Hammer", "Powerhammer");
        }

        if (baseName.Contains("-Blade"))
        {
            baseName = baseName.Replace("-Blade", "blade");
        }

        if (baseName.Contains("-Edge"))
        {
            baseName = baseName.Replace("-Edge", "edge");
        }

        if (baseName.Contains("-Sword"))
        {
            baseName = baseName.Replace("-Sword", "sword");
        }

        if (baseName.Contains("-Hammer"))
        {
            baseName = baseName.Replace("-Hammer", "hammer");
        }

        if (baseName.Contains("-Slicer"))
        {
            baseName = baseName.Replace("-Slicer", "slicer");
        }

        if (baseName.Contains("-Cutter"))
        {
            baseName = baseName.Replace("-Cutter", "cutter");
        }

        if (baseName.Contains("-Reaver"))
        {
            baseName = baseName.Replace("-Reaver", "reaver");
        }

        if (baseName.Contains("-Crusher"))
        {
            baseName = baseName.Replace("-Crusher", "crusher");
        }

        weapon.BaseName = baseName;
        return weapon;
    }
	
    /// <summary>
    /// Adds at most one upgrade, taken from the first table whose category and subtype match the
    /// weapon, and returns the same weapon object.
    /// </summary>
    private Item_Weapon GenerateUpgrade(Item_Weapon weapon, UpgradeTable[] table)
    {
        Item_Weapon item = weapon;
        // Commons skip when a 1..100 roll is 50 or less at the current setting.
        if ((weapon.Rarity == InventoryItem.RarityCategory.Common) &&
            ((UnityEngine.Random.Range(1, 101) <= commonNoUpdateChance)))
        {
            return item;
        }

        bool upgradeAdded = false;
        foreach (UpgradeTable upgradeTable in table)
        {
            if (upgradeTable && ((weapon.Category == upgradeTable.Weapon_Category) &&
                           (weapon.SubType == upgradeTable.Weapon_SubType)))
            {
                int upgradeIndex = upgradeTable.GetUpgradeIndex(weapon, weapon.Rarity);
                // With a favored class set, an upgrade that favors a different class is swapped
                // for the table's pick for the favored class; class-neutral upgrades are kept.
                if (FavorCharacterClass != CharacterClass.ClassName.Null)
                {
                    ItemUpgrade temp = upgradeTable.SelectUpgrade(weapon.Rarity, upgradeIndex);
                    if (temp && ((temp.FavorsClass != CharacterClass.ClassName.Null) &&
                                 (temp.FavorsClass != FavorCharacterClass)))
                    {
                        upgradeIndex = upgradeTable.GetUpgradeIndexFor(FavorCharacterClass, weapon.Rarity, upgradeIndex);
                    }
                }

                weapon.AddUpgrade(upgradeTable.SelectUpgrade(weapon.Rarity, upgradeIndex), upgradeIndex);
                upgradeAdded = true;
                break;
            }
        }
		
        // When no table matches, the weapon is returned without an upgrade and a log line is
        // written.
        if (!upgradeAdded)
        {
            Debug.Log("Could not find upgrade on table: " + table + " for item: " + weapon);
        }

        return item;
    }
	
    /// <summary>
    /// Chooses a manufacturer from the list for the weapon's category and rarity index, and lets it
    /// modify the weapon in place.
    /// </summary>
    private Item_Weapon GenerateManufacturer(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        int rarity = (int) weapon.Rarity;
        Item_Weapon item = weapon;
        ManufacturerList list = null;
        Item_Weapon.WeaponCategory category = weapon.Category;

        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                list = Manufacturers_Pistol[rarity];
                break;
            case Item_Weapon.WeaponCategory.SMG:
                list = Manufacturers_SMG[rarity];
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                list = Manufacturers_Rifle[rarity];
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                list = Manufacturers_Shotgun[rarity];
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                list = Manufacturers_Heavy[rarity];
                break;
            case Item_Weapon.WeaponCategory.Melee:
                list = Manufacturers_Melee[rarity];
                break;
        }

        Manufacturer man = null;
        // A forced tag is looked up first. If it is absent, a weighted pick is used and an error
        // is logged, and the force is cleared here in both cases.
        if (FORCE_Manufacturer != string.Empty)
        {
            foreach (ManufacturerListItem manufacturerListItem in list.manufacturers)
            {
                // Null entries in the list are skipped during the forced lookup.
                if ((manufacturerListItem != null) &&
                    (manufacturerListItem.manufacturer.ManufacturerTag == FORCE_Manufacturer))
                {
                    man = manufacturerListItem.manufacturer;
                    break;
                }
            }

            if (man == null)
            {
                man = weaponGenerator.PickManufacturer(list);
                Debug.LogError("Could not find manufacturer " + FORCE_Manufacturer + " for item " + weapon,
                    weapon.gameObject);
            }

            FORCE_Manufacturer = string.Empty;
        }
        else
        {
            man = weaponGenerator.PickManufacturer(list);
        }

        // PickManufacturer returns null only for an empty list, so every list needs at least one
        // manufacturer.
        man.ModifyItem(weapon);
        return item;
    }
	
    /// <summary>
    /// Weighted pick: sums the weights, rolls 0..total-1 and walks cumulative bands that include
    /// both ends, so a roll on a boundary goes to the earlier entry. With weights 5 and 10, a roll
    /// of 5 picks the first entry and a roll of 6 picks the second.
    /// </summary>
    private Manufacturer PickManufacturer(ManufacturerList list)
    {
        Manufacturer manufacturer = null;
        int total = 0;
        int currentWeight = 0;
        for (int i = 0; i < list.manufacturers.Length; i++)
        {
            total += list.manufacturers[i].weight;
        }

        int value = UnityEngine.Random.Range(0, total);
        for (int j = 0; j < list.manufacturers.Length; j++)
        {
            if ((value >= currentWeight) && (value <= (currentWeight + list.manufacturers[j].weight)))
            {
                manufacturer = list.manufacturers[j].manufacturer;
                break;
            }

            currentWeight += list.manufacturers[j].weight;
        }

        return manufacturer;
    }
	
    /// <summary>
    /// Dispatches on category; a category outside the six cases leaves the weapon unchanged.
    /// </summary>
    private Item_Weapon GenerateVariation(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        Item_Weapon item = weapon;
        Item_Weapon.WeaponCategory category = weapon.Category;
        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                item = weaponGenerator.GenerateVariation_Pistol(weapon);
                break;
            case Item_Weapon.WeaponCategory.SMG:
                item = weaponGenerator.GenerateVariation_SMG(weapon);
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                item = weaponGenerator.GenerateVariation_Rifle(weapon);
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                item = weaponGenerator.GenerateVariation_Shotgun(weapon);
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                item = weaponGenerator.GenerateVariation_Heavy(weapon);
                break;
            case Item_Weapon.WeaponCategory.Melee:
                item = weaponGenerator.GenerateVariation_Melee(weapon);
                break;
        }

        return item;
    }
	
    /// <summary>
    /// A non-empty FORCE_Color is passed to the icon generator's color overload; otherwise the icon
    /// generator chooses the color.
    /// </summary>
    private Sprite[] GetWeaponSprites(Item_Weapon i, Item_Weapon.WeaponCategory type,
        Item_Weapon.SubTypeCategory subType, InventoryItem.RarityCategory rarity)
    {
        if (FORCE_Color != string.Empty)
        {
            return iconGen.GetWeaponSprites(i, type, subType, rarity, FORCE_Color);
        }

        return iconGen.GetWeaponSprites(i, type, subType, rarity);
    }

    /// <summary>
    /// Rolls a subtype with the PistolType weights, lets MakeSpecificSubtype and then FORCE_SubType
    /// override it, applies that subtype's stat changes, and sets the pistol's per-rarity zeroing
    /// and its dodge. The other five variation methods follow the same shape with their own
    /// constants.
    /// </summary>
    private Item_Weapon GenerateVariation_Pistol(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        PistolType pickedType = new PistolType();
        var types = new[]
        {
            ItemGenerator_Weapon.PistolType.Basic,
            ItemGenerator_Weapon.PistolType.Heavy,
            ItemGenerator_Weapon.PistolType.Multishot
        };
        int total = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            total += (int) types[index];
        }

        // The roll is 0..total-1 against cumulative bands that include both ends, so a boundary
        // roll stays with the earlier type. The weights 99, 100 and 101 make 300 possible rolls,
        // and a roll of 150 lands in the Heavy band.
        int roll = UnityEngine.Random.Range(0, total);
        int bandStart = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            if ((roll >= bandStart) && (roll <= (bandStart + (int) types[index])))
            {
                pickedType = types[index];
                break;
            }

            bandStart += (int) types[index];
        }

        // MakeSpecificSubtype applies first and FORCE_SubType second, so a force wins over a
        // pinned subtype.
        if (MakeSpecificWeaponSubType == true)
        {
            switch (MakeSpecificSubtype)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.PistolType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.PistolType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.PistolType.Multishot;
                    break;
            }

            // The pin lasts for one weapon unless DEBUG_MakeSpecificSubtype keeps it on.
            if (!DEBUG_MakeSpecificSubtype)
            {
                MakeSpecificWeaponSubType = false;
            }
        }

        if (FORCE_SubType_On)
        {
            switch (FORCE_SubType)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.PistolType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.PistolType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.PistolType.Multishot;
                    break;
            }
        }

        // The pistol shot count range is 1..1, so every pistol starts with one shot.
        weapon.ShotCount = (int) UnityEngine.Random.Range(Pistol_ShotCount.x, Pistol_ShotCount.y);
        switch (pickedType)
        {
            case ItemGenerator_Weapon.PistolType.Basic:
                weapon.SubType = Item_Weapon.SubTypeCategory.Basic;
                weapon.ShotDelay = Pistol_ShotDelay;
                break;
            case ItemGenerator_Weapon.PistolType.Heavy:
                weapon.SubType = Item_Weapon.SubTypeCategory.Heavy;
                // Heavy pistol example: damage 24 gains Round(4.8) = 5 and becomes 29, and TU 150
                // gains GetTuCost(150, 0.2) = 30 and becomes 180.
                weapon.DamageMin = (int) (weapon.DamageMin + Mathf.Round(weapon.DamageMin * Pistol_heavy_dmgMod));
                weapon.DamageMax = (int) (weapon.DamageMax + Mathf.Round(weapon.DamageMax * Pistol_heavy_dmgMod));
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Pistol_heavy_tuCostMod);
                weapon.ShotDelay = Pistol_heavy_ShotDelay;
                break;
            case ItemGenerator_Weapon.PistolType.Multishot:
                weapon.SubType = Item_Weapon.SubTypeCategory.Multishot;
                weapon.ShotCount =
                    (int) (weapon.ShotCount +
                           Mathf.Round(UnityEngine.Random.Range(Pistol_multi_shotMod.x, Pistol_multi_shotMod.y)));
                weapon.isMultishot = true;
                weapon.ShotDelay = Pistol_multi_ShotDelay;
                break;
        }

        // The Common value is set first and replaced for higher rarities; an early return ends the
        // method once the rarity matches.
        weapon.Mod_Zeroing = Pistol_Zeroing_Common;
        weapon.Mod_Dodge = Pistol_DodgeMod;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        if (rarity == InventoryItem.RarityCategory.Uncommon)
        {
            weapon.Mod_Zeroing = Pistol_Zeroing_Uncommon;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Rare)
        {
            weapon.Mod_Zeroing = Pistol_Zeroing_Rare;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Epic)
        {
            weapon.Mod_Zeroing = Pistol_Zeroing_Epic;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Legendary)
        {
            weapon.Mod_Zeroing = Pistol_Zeroing_Legendary;
        }

        return weapon;
    }

    /// <summary>
    /// Rifle variation. The heavy subtype raises damage, TU and crit and marks the weapon isHeavy;
    /// multishot adds shots, lowers TU and takes an accuracy penalty; the rarity sets
    /// Mod_ShieldBreaker.
    /// </summary>
    private Item_Weapon GenerateVariation_Rifle(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        RifleType pickedType = new RifleType();
        var types = new[]
        {
            ItemGenerator_Weapon.RifleType.Basic,
            ItemGenerator_Weapon.RifleType.Heavy,
            ItemGenerator_Weapon.RifleType.Multishot
        };
        int total = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            total += (int) types[index];
        }

        int roll = UnityEngine.Random.Range(0, total);
        int bandStart = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            if ((roll >= bandStart) && (roll <= (bandStart + (int) types[index])))
            {
                pickedType = types[index];
                break;
            }

            bandStart += (int) types[index];
        }

        if (MakeSpecificWeaponSubType == true)
        {
            switch (MakeSpecificSubtype)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.RifleType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.RifleType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.RifleType.Multishot;
                    break;
            }

            if (!DEBUG_MakeSpecificSubtype)
            {
                MakeSpecificWeaponSubType = false;
            }
        }

        if (FORCE_SubType_On)
        {
            switch (FORCE_SubType)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.RifleType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.RifleType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.RifleType.Multishot;
                    break;
            }
        }

        weapon.ShotCount = (int) UnityEngine.Random.Range(Rifle_ShotCount.x, Rifle_ShotCount.y);
        switch (pickedType)
        {
            case ItemGenerator_Weapon.RifleType.Basic:
                weapon.SubType = Item_Weapon.SubTypeCategory.Basic;
                weapon.ShotDelay = Rifle_ShotDelay;
                break;
            case ItemGenerator_Weapon.RifleType.Heavy:
                weapon.SubType = Item_Weapon.SubTypeCategory.Heavy;
                weapon.DamageMin = (int) (weapon.DamageMin + Mathf.Round(weapon.DamageMin * Rifle_heavy_dmgMod));
                weapon.DamageMax = (int) (weapon.DamageMax + Mathf.Round(weapon.DamageMax * Rifle_heavy_dmgMod));
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Rifle_heavy_tuCostMod);
                weapon.CriticalChance = weapon.CriticalChance +
                                        Mathf.Round(UnityEngine.Random.Range(Rifle_heavy_critMod_min,
                                                        Rifle_heavy_critMod_max) *
                                                    CriticalMod);
                weapon.isHeavy = true;
                weapon.ShotDelay = Rifle_heavy_ShotDelay;
                break;
            case ItemGenerator_Weapon.RifleType.Multishot:
                weapon.SubType = Item_Weapon.SubTypeCategory.Multishot;
                weapon.ShotCount =
                    (int) (weapon.ShotCount +
                           Mathf.Round(UnityEngine.Random.Range(Rifle_multi_shotMod.x, Rifle_multi_shotMod.y)));
                // Multishot rifle TU: GetTuCost(200, -0.05) is Round(-2) * 5 = -10, so a TU of 200
                // becomes 190.
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Rifle_multi_tuCostMod);
                // Accuracy loses 3% of itself, rounded: 85 drops by Round(2.55) = 3 to 82.
                weapon.Accuracy = weapon.Accuracy + Mathf.Round(weapon.Accuracy * Rifle_multi_accuracyMod);
                weapon.isMultishot = true;
                weapon.ShotDelay = Rifle_multi_ShotDelay;
                break;
        }

        weapon.Mod_ShieldBreaker = Rifle_ShieldBreaker_Common;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        if (rarity == InventoryItem.RarityCategory.Uncommon)
        {
            weapon.Mod_ShieldBreaker = Rifle_ShieldBreaker_Uncommon;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Rare)
        {
            weapon.Mod_ShieldBreaker = Rifle_ShieldBreaker_Rare;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Epic)
        {
            weapon.Mod_ShieldBreaker = Rifle_ShieldBreaker_Epic;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Legendary)
        {
            weapon.Mod_ShieldBreaker = Rifle_ShieldBreaker_Legendary;
        }

        return weapon;
    }

    /// <summary>
    /// SMG variation. The heavy subtype raises damage and TU and replaces crit with
    /// SMG_heavy_critLock; multishot adds shots and loses accuracy; the rarity sets
    /// Mod_ArmorDestroy.
    /// </summary>
    private Item_Weapon GenerateVariation_SMG(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        SMGType pickedType = new SMGType();
        var types = new[]
        {
            ItemGenerator_Weapon.SMGType.Basic, ItemGenerator_Weapon.SMGType.Heavy,
            ItemGenerator_Weapon.SMGType.Multishot
        };
        int total = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            total += (int) types[index];
        }

        int roll = UnityEngine.Random.Range(0, total);
        int bandStart = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            if ((roll >= bandStart) && (roll <= (bandStart + (int) types[index])))
            {
                pickedType = types[index];
                break;
            }

            bandStart += (int) types[index];
        }

        if (MakeSpecificWeaponSubType == true)
        {
            switch (MakeSpecificSubtype)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.SMGType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.SMGType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.SMGType.Multishot;
                    break;
            }

            if (!DEBUG_MakeSpecificSubtype)
            {
                MakeSpecificWeaponSubType = false;
            }
        }

        if (FORCE_SubType_On)
        {
            switch (FORCE_SubType)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.SMGType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.SMGType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.SMGType.Multishot;
                    break;
            }
        }

        // The SMG shot count range is 3..3, so SMGs start at three shots and multishot SMGs reach
        // four or five.
        weapon.ShotCount = (int) UnityEngine.Random.Range(SMG_ShotCount.x, SMG_ShotCount.y);
        switch (pickedType)
        {
            case ItemGenerator_Weapon.SMGType.Basic:
                weapon.SubType = Item_Weapon.SubTypeCategory.Basic;
                weapon.ShotDelay = SMG_ShotDelay;
                break;
            case ItemGenerator_Weapon.SMGType.Heavy:
                weapon.SubType = Item_Weapon.SubTypeCategory.Heavy;
                weapon.DamageMin = (int) (weapon.DamageMin + Mathf.Round(weapon.DamageMin * SMG_heavy_dmgMod));
                weapon.DamageMax = (int) (weapon.DamageMax + Mathf.Round(weapon.DamageMax * SMG_heavy_dmgMod));
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, SMG_heavy_tuCostMod);
                weapon.CriticalChance = SMG_heavy_critLock;
                weapon.ShotDelay = SMG_heavy_ShotDelay;
                break;
            case ItemGenerator_Weapon.SMGType.Multishot:
                weapon.SubType = Item_Weapon.SubTypeCategory.Multishot;
                weapon.ShotCount =
                    (int) (weapon.ShotCount +
                           Mathf.Round(UnityEngine.Random.Range(SMG_multi_shotMod.x, SMG_multi_shotMod.y)));
                // Accuracy 75 loses Round(3.75) = 4 and becomes 71.
                weapon.Accuracy = weapon.Accuracy + Mathf.Round(weapon.Accuracy * SMG_multi_accuracyMod);
                weapon.isMultishot = true;
                weapon.ShotDelay = SMG_multi_ShotDelay;
                break;
        }

        weapon.Mod_ArmorDestroy = SMG_ArmorPierce_Common;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        if (rarity == InventoryItem.RarityCategory.Uncommon)
        {
            weapon.Mod_ArmorDestroy = SMG_ArmorPierce_Uncommon;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Rare)
        {
            weapon.Mod_ArmorDestroy = SMG_ArmorPierce_Rare;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Epic)
        {
            weapon.Mod_ArmorDestroy = SMG_ArmorPierce_Epic;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Legendary)
        {
            weapon.Mod_ArmorDestroy = SMG_ArmorPierce_Legendary;
        }

        return weapon;
    }

    /// <summary>
    /// Shotgun variation. The heavy subtype fixes the shots at two and adds crit; multishot adds
    /// shots with an accuracy penalty; the rarity sets Mod_CritDamage.
    /// </summary>
    private Item_Weapon GenerateVariation_Shotgun(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        ShotgunType pickedType = new ShotgunType();
        var types = new[]
        {
            ItemGenerator_Weapon.ShotgunType.Basic, ItemGenerator_Weapon.ShotgunType.Heavy,
            ItemGenerator_Weapon.ShotgunType.Multishot
        };
        int total = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            total += (int) types[index];
        }

        int roll = UnityEngine.Random.Range(0, total);
        int bandStart = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            if ((roll >= bandStart) && (roll <= (bandStart + (int) types[index])))
            {
                pickedType = types[index];
                break;
            }

            bandStart += (int) types[index];
        }

        if (MakeSpecificWeaponSubType == true)
        {
            switch (MakeSpecificSubtype)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.ShotgunType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.ShotgunType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.ShotgunType.Multishot;
                    break;
            }

            if (!DEBUG_MakeSpecificSubtype)
            {
                MakeSpecificWeaponSubType = false;
            }
        }

        if (FORCE_SubType_On)
        {
            switch (FORCE_SubType)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.ShotgunType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.ShotgunType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.ShotgunType.Multishot;
                    break;
            }
        }

        // The float roll in 3..5 is truncated, so base counts are 3 or 4, and 5 only on an exact
        // 5.0.
        weapon.ShotCount = (int) UnityEngine.Random.Range(Shotgun_ShotCount.x, Shotgun_ShotCount.y);
        switch (pickedType)
        {
            case ItemGenerator_Weapon.ShotgunType.Basic:
                weapon.SubType = Item_Weapon.SubTypeCategory.Basic;
                weapon.ShotDelay = Shotgun_ShotDelay;
                break;
            case ItemGenerator_Weapon.ShotgunType.Heavy:
                weapon.SubType = Item_Weapon.SubTypeCategory.Heavy;
                weapon.DamageMin = (int) (weapon.DamageMin + Mathf.Round(weapon.DamageMin * Shotgun_heavy_dmgMod));
                weapon.DamageMax = (int) (weapon.DamageMax + Mathf.Round(weapon.DamageMax * Shotgun_heavy_dmgMod));
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Shotgun_heavy_tuCostMod);
                // Crit increments are 2 or 3 because the integer range excludes 4, which gives +5
                // or +8 after CriticalMod and rounding.
                weapon.CriticalChance = weapon.CriticalChance +
                                        Mathf.Round(UnityEngine.Random.Range(Shotgun_heavy_critMod_min,
                                                        Shotgun_heavy_critMod_max) *
                                                    CriticalMod);
                // This is set after the roll, so heavy shotguns ignore the rolled base count.
                weapon.ShotCount = Shotgun_heavy_shotLock;
                weapon.isHeavy = true;
                weapon.ShotDelay = Shotgun_heavy_ShotDelay;
                break;
            case ItemGenerator_Weapon.ShotgunType.Multishot:
                weapon.SubType = Item_Weapon.SubTypeCategory.Multishot;
                weapon.ShotCount =
                    (int) (weapon.ShotCount +
                           Mathf.Round(UnityEngine.Random.Range(Shotgun_multi_shotMod.x, Shotgun_multi_shotMod.y)));
                weapon.Accuracy = weapon.Accuracy + Mathf.Round(weapon.Accuracy * Shotgun_multi_accuracyMod);
                weapon.isMultishot = true;
                weapon.ShotDelay = Shotgun_multi_ShotDelay;
                break;
        }

        weapon.Mod_CritDamage = Shotgun_CritDamage_Common;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        if (rarity == InventoryItem.RarityCategory.Uncommon)
        {
            weapon.Mod_CritDamage = Shotgun_CritDamage_Uncommon;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Rare)
        {
            weapon.Mod_CritDamage = Shotgun_CritDamage_Rare;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Epic)
        {
            weapon.Mod_CritDamage = Shotgun_CritDamage_Epic;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Legendary)
        {
            weapon.Mod_CritDamage = Shotgun_CritDamage_Legendary;
        }

        return weapon;
    }

    /// <summary>
    /// Heavy variation. The heavy subtype adds damage and TU and fires one shot; multishot adds 2
    /// to 4 shots with an accuracy penalty; the rarity sets Mod_Hyperburst.
    /// </summary>
    private Item_Weapon GenerateVariation_Heavy(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        HeavyType pickedType = new HeavyType();
        var types = new[]
        {
            ItemGenerator_Weapon.HeavyType.Basic, ItemGenerator_Weapon.HeavyType.Heavy,
            ItemGenerator_Weapon.HeavyType.Multishot
        };
        int total = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            total += (int) types[index];
        }

        int roll = UnityEngine.Random.Range(0, total);
        int bandStart = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            if ((roll >= bandStart) && (roll <= (bandStart + (int) types[index])))
            {
                pickedType = types[index];
                break;
            }

            bandStart += (int) types[index];
        }

        if (MakeSpecificWeaponSubType == true)
        {
            switch (MakeSpecificSubtype)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.HeavyType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.HeavyType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.HeavyType.Multishot;
                    break;
            }

            if (!DEBUG_MakeSpecificSubtype)
            {
                MakeSpecificWeaponSubType = false;
            }
        }

        if (FORCE_SubType_On)
        {
            switch (FORCE_SubType)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.HeavyType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.HeavyType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.HeavyType.Multishot;
                    break;
            }
        }

        // The float roll in 1..3 truncates to 1 or 2 base shots, and to 3 only on an exact 3.0.
        weapon.ShotCount = (int) UnityEngine.Random.Range(Heavy_ShotCount.x, Heavy_ShotCount.y);
        switch (pickedType)
        {
            case ItemGenerator_Weapon.HeavyType.Basic:
                weapon.SubType = Item_Weapon.SubTypeCategory.Basic;
                weapon.ShotDelay = Heavy_ShotDelay;
                break;
            case ItemGenerator_Weapon.HeavyType.Heavy:
                weapon.SubType = Item_Weapon.SubTypeCategory.Heavy;
                weapon.DamageMin = (int) (weapon.DamageMin + Mathf.Round(weapon.DamageMin * Heavy_heavy_dmgMod));
                weapon.DamageMax = (int) (weapon.DamageMax + Mathf.Round(weapon.DamageMax * Heavy_heavy_dmgMod));
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Heavy_heavy_tuCostMod);
                weapon.ShotCount = Heavy_heavy_shotLock;
                weapon.isHeavy = true;
                weapon.ShotDelay = Heavy_heavy_ShotDelay;
                break;
            case ItemGenerator_Weapon.HeavyType.Multishot:
                weapon.SubType = Item_Weapon.SubTypeCategory.Multishot;
                // Multishot adds the rounded roll in 2..4, which is 2, 3 or 4 more shots.
                weapon.ShotCount =
                    (int) (weapon.ShotCount +
                           Mathf.Round(UnityEngine.Random.Range(Heavy_multi_shotMod.x, Heavy_multi_shotMod.y)));
                weapon.Accuracy = weapon.Accuracy + Mathf.Round(weapon.Accuracy * Heavy_multi_accuracyMod);
                weapon.isMultishot = true;
                weapon.ShotDelay = Heavy_multi_ShotDelay;
                break;
        }

        weapon.Mod_Hyperburst = Heavy_Hyperburst_Common;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        if (rarity == InventoryItem.RarityCategory.Uncommon)
        {
            weapon.Mod_Hyperburst = Heavy_Hyperburst_Uncommon;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Rare)
        {
            weapon.Mod_Hyperburst = Heavy_Hyperburst_Rare;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Epic)
        {
            weapon.Mod_Hyperburst = (int) Heavy_Hyperburst_Epic;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Legendary)
        {
            weapon.Mod_Hyperburst = Heavy_Hyperburst_Legendary;
        }

        return weapon;
    }

    /// <summary>
    /// Melee variation. Unlike the other categories, Basic also changes stats, with cheaper TU and
    /// a positive dodge. Heavy adds damage, TU and crit, fixes one strike and lowers dodge.
    /// Multishot lowers TU and adds damage, strikes and crit, but loses accuracy. The rarity sets
    /// Mod_ShieldPierce.
    /// </summary>
    private Item_Weapon GenerateVariation_Melee(Item_Weapon weapon)
    {
        var weaponGenerator = this;
        MeleeType pickedType = new MeleeType();
        var types = new[]
        {
            ItemGenerator_Weapon.MeleeType.Basic, ItemGenerator_Weapon.MeleeType.Heavy,
            ItemGenerator_Weapon.MeleeType.Multishot
        };
        int total = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            total += (int) types[index];
        }

        int roll = UnityEngine.Random.Range(0, total);
        int bandStart = 0;
        for (var index = 0; index < types.Length; ++index)
        {
            if ((roll >= bandStart) && (roll <= (bandStart + (int) types[index])))
            {
                pickedType = types[index];
                break;
            }

            bandStart += (int) types[index];
        }

        if (MakeSpecificWeaponSubType == true)
        {
            switch (MakeSpecificSubtype)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.MeleeType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.MeleeType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.MeleeType.Multishot;
                    break;
            }

            if (!DEBUG_MakeSpecificSubtype)
            {
                MakeSpecificWeaponSubType = false;
            }
        }

        if (FORCE_SubType_On)
        {
            switch (FORCE_SubType)
            {
                case Item_Weapon.SubTypeCategory.Basic:
                    pickedType = ItemGenerator_Weapon.MeleeType.Basic;
                    break;
                case Item_Weapon.SubTypeCategory.Heavy:
                    pickedType = ItemGenerator_Weapon.MeleeType.Heavy;
                    break;
                case Item_Weapon.SubTypeCategory.Multishot:
                    pickedType = ItemGenerator_Weapon.MeleeType.Multishot;
                    break;
            }
        }

        weapon.ShotCount = (int) UnityEngine.Random.Range(Melee_ShotCount.x, Melee_ShotCount.y);
        switch (pickedType)
        {
            case ItemGenerator_Weapon.MeleeType.Basic:
                weapon.SubType = Item_Weapon.SubTypeCategory.Basic;
                weapon.ShotDelay = Melee_ShotDelay;
                // Basic melee TU example: 150 becomes 150 + GetTuCost(150, -0.1) = 150 - 15 = 135.
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Melee_light_tuCostMod);
                weapon.Mod_Dodge = Melee_DodgeMod;
                break;
            case ItemGenerator_Weapon.MeleeType.Heavy:
                weapon.SubType = Item_Weapon.SubTypeCategory.Heavy;
                weapon.DamageMin = (int) (weapon.DamageMin + Mathf.Round(weapon.DamageMin * Melee_heavy_dmgMod));
                weapon.DamageMax = (int) (weapon.DamageMax + Mathf.Round(weapon.DamageMax * Melee_heavy_dmgMod));
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Melee_heavy_tuCostMod);
                weapon.CriticalChance = weapon.CriticalChance +
                                        Mathf.Round(UnityEngine.Random.Range(Melee_heavy_critMod_min,
                                                        Melee_heavy_critMod_max) *
                                                    CriticalMod);
                weapon.ShotCount = Melee_heavy_shotLock;
                weapon.isHeavy = true;
                weapon.ShotDelay = Melee_heavy_ShotDelay;
                weapon.Mod_Dodge = Melee_heavy_DodgeMod;
                break;
            case ItemGenerator_Weapon.MeleeType.Multishot:
                weapon.SubType = Item_Weapon.SubTypeCategory.Multishot;
                weapon.TUCost = weapon.TUCost + weaponGenerator.GetTuCost(weapon.TUCost, Melee_multi_tuCostMod);
                weapon.DamageMin = (int) (weapon.DamageMin + Mathf.Round(weapon.DamageMin * Melee_multi_dmgMod));
                weapon.DamageMax = (int) (weapon.DamageMax + Mathf.Round(weapon.DamageMax * Melee_multi_dmgMod));
                weapon.ShotCount =
                    (int) (weapon.ShotCount +
                           Mathf.Round(UnityEngine.Random.Range(Melee_multi_shotMod.x, Melee_multi_shotMod.y)));
                weapon.Accuracy = weapon.Accuracy + Mathf.Round(weapon.Accuracy * Melee_multi_accuracyMod);
                // The multi crit min and max are both 2, so this always adds Round(5) = 5.
                weapon.CriticalChance = weapon.CriticalChance +
                                        Mathf.Round(UnityEngine.Random.Range(Melee_multi_critMod_min,
                                                        Melee_multi_critMod_max) *
                                                    CriticalMod);
                weapon.isMultishot = true;
                weapon.ShotDelay = Melee_multi_ShotDelay;
                break;
        }

        weapon.Mod_ShieldPierce = Melee_ShieldPierce_Common;
        InventoryItem.RarityCategory rarity = weapon.Rarity;
        if (rarity == InventoryItem.RarityCategory.Uncommon)
        {
            weapon.Mod_ShieldPierce = Melee_ShieldPierce_Uncommon;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Rare)
        {
            weapon.Mod_ShieldPierce = Melee_ShieldPierce_Rare;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Epic)
        {
            weapon.Mod_ShieldPierce = Melee_ShieldPierce_Epic;
            return weapon;
        }

        if (rarity == InventoryItem.RarityCategory.Legendary)
        {
            weapon.Mod_ShieldPierce = Melee_ShieldPierce_Legendary;
        }

        return weapon;
    }
	
    /// <summary>
    /// Base crit plus an integer increment roll in 0..IncreaseMax-1 times CriticalMod, rounded. A
    /// shotgun gives 10, 12, 15, 18 or 20, and a pistol gives 5 or 8.
    /// </summary>
    private int GetWeaponCritical(Item_Weapon.WeaponCategory wepCat)
    {
        float critical = 0;
        Item_Weapon.WeaponCategory category = wepCat;
        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                critical = Pistol_CriticalBase + (UnityEngine.Random.Range(0, Pistol_CriticalIncreaseMax) * CriticalMod);
                break;
            case Item_Weapon.WeaponCategory.SMG:
                critical = SMG_CriticalBase + (UnityEngine.Random.Range(0, SMG_CriticalIncreaseMax) * CriticalMod);
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                critical = Rifle_CriticalBase + (UnityEngine.Random.Range(0, Rifle_CriticalIncreaseMax) * CriticalMod);
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                critical = Shotgun_CriticalBase +
                      (UnityEngine.Random.Range(0, Shotgun_CriticalIncreaseMax) * CriticalMod);
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                critical = Heavy_CriticalBase + (UnityEngine.Random.Range(0, Heavy_CriticalIncreaseMax) * CriticalMod);
                break;
            case Item_Weapon.WeaponCategory.Melee:
                critical = Melee_CriticalBase + (UnityEngine.Random.Range(0, Melee_CriticalIncreaseMax) * CriticalMod);
                break;
        }

        critical = Mathf.Round(critical);
        return (int) critical;
    }
	
    /// <summary>
    /// Base accuracy plus an increment roll in 0..IncreaseMax-1 times AccuracyMod; the caller
    /// clamps the result to 70..90.
    /// </summary>
    private int GetWeaponAccuracy(Item_Weapon.WeaponCategory wepCat)
    {
        int accuracy = 0;
        Item_Weapon.WeaponCategory category = wepCat;
        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                accuracy = Pistol_AccuracyBase + (UnityEngine.Random.Range(0, Pistol_AccuracyIncreaseMax) * AccuracyMod);
                break;
            case Item_Weapon.WeaponCategory.SMG:
                accuracy = SMG_AccuracyBase + (UnityEngine.Random.Range(0, SMG_AccuracyIncreaseMax) * AccuracyMod);
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                accuracy = Rifle_AccuracyBase + (UnityEngine.Random.Range(0, Rifle_AccuracyIncreaseMax) * AccuracyMod);
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                accuracy = Shotgun_AccuracyBase +
                      (UnityEngine.Random.Range(0, Shotgun_AccuracyIncreaseMax) * AccuracyMod);
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                accuracy = Heavy_AccuracyBase + (UnityEngine.Random.Range(0, Heavy_AccuracyIncreaseMax) * AccuracyMod);
                break;
            case Item_Weapon.WeaponCategory.Melee:
                accuracy = Melee_AccuracyBase + (UnityEngine.Random.Range(0, Melee_AccuracyIncreaseMax) * AccuracyMod);
                break;
        }

        return accuracy;
    }
	
    /// <summary>
    /// Returns a fresh random fraction between 0 and the category's deviation, so the caller's min
    /// and max damage each use a separate draw.
    /// </summary>
    private float GetDamageDeviation(Item_Weapon.WeaponCategory wepCat)
    {
        float deviation = 0;
        Item_Weapon.WeaponCategory category = wepCat;
        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                deviation = Pistol_DmgDeviation;
                break;
            case Item_Weapon.WeaponCategory.SMG:
                deviation = SMG_DmgDeviation;
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                deviation = Rifle_DmgDeviation;
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                deviation = Shotgun_DmgDeviation;
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                deviation = Heavy_DmgDeviation;
                break;
            case Item_Weapon.WeaponCategory.Melee:
                deviation = Melee_DmgDeviation;
                break;
        }

        deviation = UnityEngine.Random.Range(0, deviation);
        return deviation;
    }
	
    /// <summary>
    /// Integer division by 5 comes first, then the scaling and rounding, and the result is
    /// multiplied back by 5, so results are multiples of 5: tu 152 with mod 1 gives 150, and tu 200
    /// with mod 0.2 gives 40.
    /// </summary>
    private int GetTuCost(int tu, float mod)
    {
        return (int) (Mathf.Round((tu / 5) * mod) * 5);
    }
	
    /// <summary>
    /// The same multiplier feeds both TU cost and damage; an unknown category gives 0.
    /// </summary>
    private float GetWeaponGenMod(Item_Weapon.WeaponCategory wepCat)
    {
        float genMod = 0;
        Item_Weapon.WeaponCategory category = wepCat;
        switch (category)
        {
            case Item_Weapon.WeaponCategory.Pistol:
                genMod = Pistol_Mod;
                break;
            case Item_Weapon.WeaponCategory.SMG:
                genMod = SMG_Mod;
                break;
            case Item_Weapon.WeaponCategory.Rifle:
                genMod = Rifle_Mod;
                break;
            case Item_Weapon.WeaponCategory.Shotgun:
                genMod = Shotgun_Mod;
                break;
            case Item_Weapon.WeaponCategory.Heavy:
                genMod = Heavy_Mod;
                break;
            case Item_Weapon.WeaponCategory.Melee:
                genMod = Melee_Mod;
                break;
        }

        return genMod;
    }

    /// <summary>
    /// Rolls 0..489 over the weights 100, 65, 80, 120, 75 and 50 in that order. The first band
    /// includes 0 and its upper bound, and each later band excludes its start: roll 100 is a
    /// pistol, 101 an SMG and 246 a melee weapon.
    /// </summary>
    private Item_Weapon.WeaponCategory GetRandomWeaponCategory()
    {
        Item_Weapon.WeaponCategory category = new Item_Weapon.WeaponCategory();
        int total = 0;
        total = (ODDS_Pistol + ODDS_SMG) + ODDS_Rifle + ODDS_Melee + ODDS_Shotgun + ODDS_Heavy;
        int roll = UnityEngine.Random.Range(0, total);
        int bandStart = 0;
        if ((roll >= bandStart) && (roll <= (bandStart + ODDS_Pistol)))
        {
            category = Item_Weapon.WeaponCategory.Pistol;
        }
        else
        {
            bandStart += ODDS_Pistol;
            if ((roll > bandStart) && (roll <= (bandStart + ODDS_SMG)))
            {
                category = Item_Weapon.WeaponCategory.SMG;
            }
            else
            {
                bandStart += ODDS_SMG;
                if ((roll > bandStart) && (roll <= (bandStart + ODDS_Rifle)))
                {
                    category = Item_Weapon.WeaponCategory.Rifle;
                }
                else
                {
                    bandStart += ODDS_Rifle;
                    if ((roll > bandStart) && (roll <= (bandStart + ODDS_Melee)))
                    {
                        category = Item_Weapon.WeaponCategory.Melee;
                    }
                    else
                    {
                        bandStart += ODDS_Melee;
                        if ((roll > bandStart) && (roll <= (bandStart + ODDS_Shotgun)))
                        {
                            category = Item_Weapon.WeaponCategory.Shotgun;
                        }
                        else
                        {
                            bandStart += ODDS_Shotgun;
                            if ((roll > bandStart) && (roll <= (bandStart + ODDS_Heavy)))
                            {
                                category = Item_Weapon.WeaponCategory.Heavy;
                            }
                        }
                    }
                }
            }
        }

        return category;
    }

    /// <summary>
    /// Builds the weights from party state on every call, rolls once and maps the roll onto bands
    /// from Legendary down to Common, updating the debug counts and rates.
    /// </summary>
    public virtual InventoryItem.RarityCategory GetRandomRarity()
    {
        DEBUG_rollCount++;
        InventoryItem.RarityCategory category = new InventoryItem.RarityCategory();
        ODDS_Sum = 0;
        int commonOdds = ODDS_Common;
        // The common weight drops by 50 per summed party level, by that much again at difficulty 1
        // and again at 2: a party summing to 20 levels gives 8000, 7000 or 6000. The floor below
        // keeps it at 1 or more.
        commonOdds -= ODDS_CommonLevelNerf * Game.GetPlayerInfo().Party.SumLevel();
        if (Game.GetDifficulty() >= 1)
        {
            commonOdds -= ODDS_CommonLevelNerf * Game.GetPlayerInfo().Party.SumLevel();
        }

        if (Game.GetDifficulty() >= 2)
        {
            commonOdds -= ODDS_CommonLevelNerf * Game.GetPlayerInfo().Party.SumLevel();
        }

        if (commonOdds < 1)
        {
            commonOdds = 1;
        }

        // GenerateWeapon_Good's flag removes the common band for one roll; it applies after the
        // floor, so the weight reaches 0.
        if (this.NoCommonCrap == true)
        {
            commonOdds = 0;
            NoCommonCrap = false;
        }

        // The uncommon weight is reduced only from difficulty 1 upward.
        int uncommonOdds = ODDS_Uncommon;
        if (Game.GetDifficulty() >= 1)
        {
            uncommonOdds -= ODDS_UncommonLevelNerf * Game.GetPlayerInfo().Party.SumLevel();
        }

        if (Game.GetDifficulty() >= 2)
        {
            uncommonOdds -= ODDS_UncommonLevelNerf * Game.GetPlayerInfo().Party.SumLevel();
        }

        if (uncommonOdds < 1)
        {
            uncommonOdds = 1;
        }

        int rareOdds = ODDS_Rare;
        // Treasure find scales the top three weights, cast back to int: with 0.5, rare 900 becomes
        // 1350, epic becomes 135 and legendary becomes 12.
        rareOdds = (int) (rareOdds + (rareOdds * Game.GetPlayerInfo().Party.GetTreasureFind()));

        int epicOdds = ODDS_Epic;
        epicOdds = (int) (epicOdds + (epicOdds * Game.GetPlayerInfo().Party.GetTreasureFind()));

        int legendaryOdds = ODDS_Legendary;
        legendaryOdds = (int) (legendaryOdds + (legendaryOdds * Game.GetPlayerInfo().Party.GetTreasureFind()));

        // Example with no treasure find, a party level sum of 20 and difficulty 0: 8 + 90 + 900 +
        // 9000 + 8000 = 17998, and legendary takes rolls 0..8.
        ODDS_Sum = (((commonOdds + uncommonOdds) + rareOdds) + epicOdds) + legendaryOdds;
        int roll = UnityEngine.Random.Range(0, ODDS_Sum);
        DEBUG_lastRoll = roll;
        int bandStart = 0;
        // Buckets are checked from Legendary down. The legendary bucket includes 0 and its upper
        // boundary, so its real weight is one higher than legendaryOdds.
        if ((roll >= bandStart) && (roll <= (bandStart + legendaryOdds)))
        {
            category = InventoryItem.RarityCategory.Legendary;
            DEBUG_legendary_drops += 1f;
            MonoBehaviour.print("*** LEGENDARRRRRRY!!! ***");
            MonoBehaviour.print(DEBUG_rollCount + " : " + category);
        }
        else
        {
            bandStart += legendaryOdds;
            if ((roll > bandStart) && (roll <= (bandStart + epicOdds)))
            {
                category = InventoryItem.RarityCategory.Epic;
                DEBUG_epic_drops += 1f;
            }
            else
            {
                bandStart += epicOdds;
                if ((roll > bandStart) && (roll <= (bandStart + rareOdds)))
                {
                    category = InventoryItem.RarityCategory.Rare;
                    DEBUG_rare_drops += 1f;
                }
                else
                {
                    bandStart += rareOdds;
                    if ((roll > bandStart) && (roll <= (bandStart + uncommonOdds)))
                    {
                        category = InventoryItem.RarityCategory.Uncommon;
                        DEBUG_uncommon_drops += 1f;
                    }
                    else
                    {
                        bandStart += uncommonOdds;
                        if ((roll > bandStart) && (roll <= (bandStart + commonOdds)))
                        {
                            category = InventoryItem.RarityCategory.Common;
                            DEBUG_common_drops += 1f;
                        }
                    }
                }
            }
        }

        // Each rate is a running fraction of all rolls since Awake reset the count.
        DEBUG_legendary_dropRate = DEBUG_legendary_drops / DEBUG_rollCount;
        DEBUG_epic_dropRate = DEBUG_epic_drops / DEBUG_rollCount;
        DEBUG_rare_dropRate = DEBUG_rare_drops / DEBUG_rollCount;
        DEBUG_uncommon_dropRate = DEBUG_uncommon_drops / DEBUG_rollCount;
        DEBUG_common_dropRate = DEBUG_common_drops / DEBUG_rollCount;
        return category;
    }
	
    /// <summary>
    /// Maps rarity to a level offset; any other rarity, including Null, gives 0.
    /// </summary>
    private int GetRarityLevelMod(InventoryItem.RarityCategory wepRarity)
    {
        int levelMod = 0;
        InventoryItem.RarityCategory category = wepRarity;
        switch (category)
        {
            case InventoryItem.RarityCategory.Legendary:
                levelMod = rarityMod_Legendary;
                break;
            case InventoryItem.RarityCategory.Epic:
                levelMod = rarityMod_Epic;
                break;
            case InventoryItem.RarityCategory.Rare:
                levelMod = rarityMod_Rare;
                break;
            case InventoryItem.RarityCategory.Uncommon:
                levelMod = rarityMod_Uncommon;
                break;
            case InventoryItem.RarityCategory.Common:
                levelMod = rarityMod_Common;
                break;
        }

        return levelMod;
    }
	
    /// <summary>
    /// A negative seed fetches a unique item. Any other seed sets the generator and Seed directly,
    /// without iStoreSeed's increment, which matches the value iStoreSeed recorded on the original
    /// weapon.
    /// </summary>
    private InventoryItem iGenerateWeapon_FromSeed(Item_Weapon.WeaponCategory cat, int level, int seed,
        InventoryItem.RarityCategory rarity)
    {
        InventoryItem item;
        if (seed < 0)
        {
            item = GetUniqueItem_ById(seed);
        }
        else
        {
            UnityEngine.Random.seed = seed;
            Seed = seed;
            item = GetInstance().iGenerateWeapon(cat, level, rarity);
        }

        return item;
    }

    /// <summary>
    /// Rebuilds the unique-item map from WeaponItems, loading them from UniqueItemPath under
    /// Resources when they are not already assigned. Only items with a negative Seed are kept, and
    /// the first item for each seed wins.
    /// </summary>
    protected virtual void IndexUniqueItems()
    {
        if (UniqueItemPath != null)
        {
            UniqueItems = new Dictionary<int, InventoryItem>();
            if (WeaponItems == null)
            {
                WeaponItems = Resources.LoadAll<InventoryItem>(UniqueItemPath);
            }

            foreach (InventoryItem item in WeaponItems)
            {
                if (item.Seed < 0)
                {
                    if (UniqueItems.ContainsKey(item.Seed))
                    {
                        continue;
                    }

                    UniqueItems.Add(item.Seed, item);
                }
            }
        }
    }

    /// <summary>
    /// Returns the Item_Weapon of a fresh instance of the indexed unique item; an unknown id is
    /// logged and gives null.
    /// </summary>
    protected virtual Item_Weapon GetUniqueItem_ById(int id)
    {
        Item_Weapon result = null;
        if (UniqueItems.ContainsKey(id))
        {
            Item_Weapon weapon =
                Instantiate(UniqueItems[id]).GetComponent<Item_Weapon>();
            result = weapon;
        }
        else
        {
            Debug.Log("GetUniqueItem_ById could not find item with id of: " + id);
        }

        return result;
    }
	
    /// <summary>
    /// Finds the scene instance on first use and caches it. If none exists, it logs an error and
    /// returns null, and the lookup is tried again on the next call.
    /// </summary>
    public static ItemGenerator_Weapon GetInstance()
    {
        if (_instance == null)
        {
            _instance = (ItemGenerator_Weapon) FindObjectOfType(typeof(ItemGenerator_Weapon));
            if (_instance == null)
            {
                Debug.LogError(
                    "ItemGenerator_Weapon.GetInstance(): No ItemGenerator_Weapon component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
            }
        }

        return _instance;
    }
}
