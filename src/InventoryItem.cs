/*
 * Base Unity component for an inventory item, holding stat modifiers, display text, charges, tags
 * and an ordered list of unlockable upgrades, with virtual hooks that item subclasses override.
 * Start scales legacy items, unlocks upgrades when flagged, and gathers the Mod components on the
 * item into itemMods, and most ItemEvent_ methods then pass combat events on to those mods.
 * Equipping sets the owner first, applies the health bonus and replays OnEquip on each unlocked
 * upgrade, and unequipping reverses this and clears the owner last. Serialize copies the state
 * into an InventoryItemData record, and LoadFrom builds a GameObject with the matching item
 * component, or regenerates accessories from their seed, then calls Deserialize to restore it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]

public class InventoryItem : MonoBehaviour
{
    /// <summary>
    /// GetFilterType folds Medkit, AutoCipher and Consumable into Consumable, and Unique and Quest
    /// into Unique, so filters see fewer categories than this enum has.
    /// </summary>
    public enum ItemType
    {
        Weapon, Shield, Armor, Accessory, Junk, Medkit, AutoCipher, Unique, Quest, Null, Consumable
    }

    /// <summary>
    /// Holds the finished name. After GenerateDisplayName or OverrideDisplayName it includes
    /// whatever TextFormatter.AddRarityColorPrefix added, Serialize saves it as Name, and
    /// GetDisplayName rebuilds it when it is empty.
    /// </summary>
    public string DisplayName = "DISPLAY_NAME";
    public string PluralDisplayName = "DISPLAY_NAMES";
    /// <summary>
    /// PrefixName, BaseName and AffixName are joined by GenerateDisplayName, with Manufacturer
    /// placed between prefix and base for non-Common weapons, armor and shields.
    /// </summary>
    public string PrefixName;
    public string BaseName = "ITEM";
    public string AffixName;
    /// <summary>
    /// Serialize saves only the names of the first four sprites, and Deserialize rebuilds a
    /// four-slot array that has null in any slot without a saved name.
    /// </summary>
    public Sprite[] Sprites;
    public string Manufacturer;
    /// <summary>
    /// ManufacturerTag is saved and restored, while Manufacturer itself is not part of the save
    /// record.
    /// </summary>
    public string ManufacturerTag;

    public InventoryItem.ItemType Type;
    /// <summary>
    /// When the save record has a non-empty ItemScript, LoadFrom passes it to
    /// ItemGenerator.AddItemComponent to choose the component, instead of choosing one by Type.
    /// </summary>
    public string ItemScript = string.Empty;
    /// <summary>
    /// The default of -1 with maxCharges -1 survives SetCharges, but AdjustCharges raises it to 0:
    /// starting at -1 and adding 3 gives 2, which is clamped down to -1 and then up to 0.
    /// </summary>
    public int charges = -1;
    public int maxCharges = -1;

    public enum RarityCategory
    {
        Common,
        Uncommon,
        Rare,
        Epic,
        Legendary,
        Null
    }
    /// <summary>
    /// Common keeps the manufacturer out of generated names, and Null is shown as "Poor" by
    /// GetUtilityTypeText.
    /// </summary>
    public RarityCategory Rarity;
    /// <summary>
    /// GetReqLevelText(int) shows the plain text only when this is between 1 and the active level.
    /// </summary>
    public int RequiredLevel = 1;
    public CharacterClass.ClassName RequiredClass;
    public int ItemLevel;
    /// <summary>
    /// A value of -1 is shown as "???" by GetCommonValueText, and the accessory branch of LoadFrom
    /// adds VendorMarkup to the regenerated value.
    /// </summary>
    public int SellValue;
    public int VendorMarkup;
    public UIItem uiItem;
    public string ItemMainDescription = string.Empty;
    public string FlavorText = string.Empty;
    public string FlavorSpeaker = string.Empty;
    /// <summary>
    /// AddUpgrade caps this at five entries and grows UpgradeIndexes alongside it, so the two
    /// arrays stay the same length when they start that way. The first UpgradeLevel entries are the
    /// unlocked ones.
    /// </summary>
    public ItemUpgrade[] Upgrades = new ItemUpgrade[0];
    public int[] UpgradeIndexes = new int[0];
    /// <summary>
    /// When set, Start unlocks the upgrades before collecting mods.
    /// </summary>
    public bool AutoUnlockUpgrades = false;
	/// <summary>
	/// Rebuilt from scratch by RefreshItemMods and walked by the ItemEvent_ methods.
	/// </summary>
	public List<Mod> itemMods = new List<Mod>();

    /// <summary>
    /// Count of unlocked upgrades, taken from the front of Upgrades. It is saved and restored as
    /// is, and equip, unequip and load only touch indexes below it.
    /// </summary>
    protected int UpgradeLevel = 0;
    /// <summary>
    /// Set through SetOwner and cleared by OnDiscard and OnUnequip. GetOwnerCombatClone starts from
    /// it.
    /// </summary>
    public Character _owner;
    public LootContainer container;
    /// <summary>
    /// Set by OnDiscard and read by IsDiscarded.
    /// </summary>
    protected bool _markedForDiscard;
    public bool isMissionItem;
    public bool canBeAuctioned;
    public bool canBeSold = true;
    public bool canBeTrashed = true;
    public bool canBeAnnihilated = true;
    /// <summary>
    /// One-shot flag: Start scales the item through ItemGenerator.ScaleLegacyItem and then clears
    /// it.
    /// </summary>
    public bool autoScaleOnCreation = false;
    public bool AutoSellOnLoot = false;
    /// <summary>
    /// Compared with Game.GetItemVersionFlag in VersionCheck. Deserialize only takes the saved flag
    /// when this one is still empty.
    /// </summary>
    public string VersionFlag = string.Empty;

    //Item Generation Seed Values ( for save portability )
    public int Seed = 0;
    /// <summary>
    /// Seed and GenLevel are saved as is, and the Accessory branch of LoadFrom rebuilds the whole
    /// item from Seed.
    /// </summary>
    public int GenLevel = 0;
    /// <summary>
    /// Deserialize copies most of these modifiers only when the saved value is non-zero, so a zero
    /// in the save keeps the component's existing value.
    /// </summary>
    public int Mod_Accuracy = 0;
    public float Mod_ArmorBlock = 0;
    public float Mod_Crit = 0;
    public float Mod_CritResist = 0;
    public float Mod_Damage = 0;
    public float Mod_DamageResist = 0;
    public float Mod_Dodge = 0;
    /// <summary>
    /// Read as a fraction of the owner's base max health: OnEquip with 0.1 and a base of 200 adds
    /// 20 to both max and current health.
    /// </summary>
    public float Mod_Health = 0;
    public float Mod_Initiative = 0;
    public float Mod_ShieldBlock = 0;
    public int Mod_ShieldCharge = 0;
    public int Mod_ShieldRecharge = 0;
    public int Mod_StunResist = 0;
    public int Mod_FearResist = 0;
    public int Mod_TU = 0;
    public float Mod_TreasureFind = 0;    //"Loot Chance%+" text on Heirlooms
    public float Mod_Special_A = 0;
    public float Mod_Special_B = 0;
    public float Mod_Special_C = 0;
    public float Mod_Exp = 0;
    public float Mod_Threat = 0;
    public float Mod_ArmorPierce = 0;
    public float Mod_ArmorDestroy = 0;
    public float Mod_ShieldPierce = 0;
    public float Mod_CritDamage = 0;
    public int Mod_ShieldBreaker = 0;
    public float Mod_Aggression = 0;
    public int Mod_Zeroing = 0;
    public int Mod_Hyperburst = 0;
    /// <summary>
    /// ItemEvent_OnDodge takes this many TU off the dodging character.
    /// </summary>
    public int Mod_Maneuver = 0;
    /// <summary>
    /// ItemEvent_OnReducePips folds this into a single SHIELD_EMPOWER effect on the target.
    /// Deserialize copies it, the next two fields and the resistances even when they are zero.
    /// </summary>
    public float Mod_ShieldPower = 0;
    public int Mod_ShieldRegen = 0;
    public float Mod_ShieldGuard = 0;
    /// <summary>
    /// The Resist_ values are read by GetResistance, one field per ElementType.
    /// </summary>
    public float Resist_Energy = 0;
    public float Resist_Fire = 0;
    public float Resist_Cryo = 0;
    public float Resist_Chemical = 0;
    public float Resist_Nanite = 0;
    public float Resist_Void = 0;

    /// <summary>
    /// GenericString_A and GenericString_B replace &lt;GEN_A&gt; and &lt;GEN_B&gt; in the
    /// description, flavor text and speaker. GenericString_C is only saved and restored here.
    /// </summary>
    public string GenericString_A = "";
    public string GenericString_B = "";
    public string GenericString_C = "";
    /// <summary>
    /// The Accessory branch of LoadFrom sets this for items tagged "Lunar Wisdom Charm".
    /// </summary>
    public string Enhancement = "";
    /// <summary>
    /// OnAddToBackpack clears this and isInStash.
    /// </summary>
    public bool isInShop = false;
    public bool isInStash = false;
    public bool isInLoadout = false;
    /// <summary>
    /// isCrated, crateText, unlockText and crateColor are saved and copied back unconditionally.
    /// </summary>
    public bool isCrated = false;
    public string crateText;
    public string unlockText;
    public int crateColor = 0;
    public int dropWeight = 10;
    /// <summary>
    /// Order matters for two cases: with UNIQUE_LEGENDARY, entry 1 names the player key set in
    /// OnAddToBackpack, and a GIVEMISSION entry carries a mission name between angle brackets.
    /// </summary>
    public List<string> Tags = new List<string>();

    /// <summary>
    /// Medkit returns Consumable, Quest returns Unique, and Weapon, Junk or Null return themselves.
    /// </summary>
    public virtual ItemType GetFilterType()
    {
        if (Type == ItemType.Medkit || Type == ItemType.AutoCipher || Type == ItemType.Consumable) return ItemType.Consumable;
        else if (Type == ItemType.Unique || Type == ItemType.Quest) return ItemType.Unique;
        else
        {
            return Type;
        }
    }


    public virtual List<string> GetTags()
    {
        return Tags;
    }
    public virtual void AddTag(string t)
    {
        Tags.Add(t);
    }
    /// <summary>
    /// Returns true as soon as any non-empty entry of t is among this item's tags. When the item
    /// has no tags it returns false without reading t.
    /// </summary>
    public virtual bool HasTags(List<string> t)
    {
        if (Tags != null && Tags.Count > 0)
        {
            foreach (string s in t)
            {
                if (!string.IsNullOrEmpty(s) && Tags.Contains(s)) return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Returns false when Tags is null or empty, and otherwise reports whether t is in the list.
    /// </summary>
    public virtual bool HasTag(string t)
    {
        if (Tags != null && Tags.Count > 0)
        {
            if (Tags.Contains(t)) return true;
        }
        return false;
    }

    //Charges
    public virtual void SetCharges(int i)
    {
        // Only the upper bound is enforced: with maxCharges 3, SetCharges(5) stores 3, but
        // SetCharges(-2) stores -2.
        charges = i;
        if (charges > maxCharges) charges = maxCharges;
    }
    public virtual int GetCharges()
    {
        return charges;
    }

    public virtual int GetMaxCharges()
    {
        return maxCharges;
    }
    public virtual int AdjustCharges(int a)
    {
        // Clamps into 0..maxCharges, with the upper bound applied first. With charges 2 and
        // maxCharges 3, adding 4 gives 3 and adding -5 gives 0.
        charges += a;
        if (charges > maxCharges) charges = maxCharges; if (charges < 0) charges = 0;
        return charges;
    }

    //Generic Item Access
    public virtual void SetIsCrated(bool b)
    {
        isCrated = b;
    }
    public virtual bool GetIsCrated()
    {
        return isCrated;
    }
    public virtual void SetUiItem(UIItem u)
    {
        uiItem = u;
    }

    //Text
    public virtual void Start() 
    {
        // Order: legacy scaling, then upgrade unlocks, then mod collection, then the name
        // fallback.
        if (autoScaleOnCreation) { ItemGenerator.ScaleLegacyItem(this); autoScaleOnCreation = false; }

        // Five calls unlock up to five upgrades, which matches the cap in AddUpgrade. Once none
        // are locked a call only refreshes the mods.
        if (AutoUnlockUpgrades && HasLockedUpgrades())
        {
            UnlockNextUpgrade();
            UnlockNextUpgrade();
            UnlockNextUpgrade();
            UnlockNextUpgrade();
            UnlockNextUpgrade();
        }
        // Runs even when nothing was unlocked, so every started item has its itemMods list filled.
        RefreshItemMods();

        // The fallback is the bare BaseName, with no prefix, manufacturer or rarity colour.
        if (DisplayName == string.Empty) DisplayName = BaseName;
    }

    /// <summary>
    /// GetComponentsInChildren with true includes inactive children and the item's own GameObject,
    /// so Mods on the item itself are collected too. Destroyed entries are skipped.
    /// </summary>
    void RefreshItemMods()
    {
        itemMods = new List<Mod>();
        Mod[] mods = this.gameObject.GetComponentsInChildren<Mod>(true);    //get child components
        if (mods.Length > 0)
        {
            foreach (Mod m in mods)
            {
                if (m) itemMods.Add(m);
            }
        }
    }

    /// <summary>
    /// Each element reads its own Resist_ field, and any element without a case gives 0.
    /// </summary>
    public virtual float GetResistance(ElementType type)
    {
        float returnV = 0;
        switch (type)
        {
            case ElementType.Energy: returnV = returnV + Resist_Energy; break;
            case ElementType.Fire: returnV = returnV + Resist_Fire; break;
            case ElementType.Cryo: returnV = returnV + Resist_Cryo; break;
            case ElementType.Chemical: returnV = returnV + Resist_Chemical; break;
            case ElementType.Nanite: returnV = returnV + Resist_Nanite; break;
            case ElementType.Void: returnV = returnV + Resist_Void; break;
        }

        return returnV;
    }

    //MARK/ Combat Use
    public virtual bool ValidForCombatUse()    //Return true if this item is legit combat usage ( medkits )
    {
        return false;
    }
    public virtual IEnumerator ActivateCombatUse(Character c, Character t)
    {
        yield break;
    }
    public virtual void UsedInCombat(PlayerInventory pi)   //Player inventory used to grab player ref
    {
    }
    /// <summary>
    /// Default for items that do not override it: it logs a warning with the object name and costs
    /// 5 TU.
    /// </summary>
    public virtual int GetTuCost()
    {
        Debug.LogWarning(this.gameObject.name + " was used in combat but it has a default TU cost of 5 - check it!");
        return 5;
    }

    /// <summary>
    /// Builds the name from its parts. With PrefixName "Heavy", Manufacturer "Forge", BaseName
    /// "Rifle", AffixName "of Dawn" and a Rare weapon, the result is "Heavy Forge Rifle of Dawn".
    /// Callers read the result from DisplayName, and the method itself returns null.
    /// </summary>
    public virtual string GenerateDisplayName()
    {
        DisplayName = BaseName;
        if (PrefixName != string.Empty) DisplayName = PrefixName + " " + BaseName;

        if (Type == ItemType.Weapon || Type == ItemType.Armor || Type == ItemType.Shield)
        {
            // The manufacturer is left out when it equals the prefix, so the same word is not
            // printed twice, and Common items never show it.
            if (Manufacturer != string.Empty && Rarity != RarityCategory.Common && Manufacturer != PrefixName && Manufacturer != string.Empty)
            {
                if (PrefixName != string.Empty)
                    DisplayName = PrefixName + " " + Manufacturer + " " + BaseName;
                else
                    DisplayName = Manufacturer + " " + BaseName;
            }
        }

        if (!string.IsNullOrEmpty(AffixName) && AffixName != string.Empty)
            DisplayName = DisplayName + " " + AffixName;

        DisplayName = DisplayName.Trim();
        // Each pair of spaces becomes one space in a single pass, after Trim has removed the edge
        // spaces left by an empty part.
        DisplayName = DisplayName.Replace("  ", " ");
        // The GameObject is named before the rarity colour prefix is added, so the object name
        // stays free of that prefix.
        this.gameObject.name = DisplayName;

        DisplayName = TextFormatter.AddRarityColorPrefix(this, DisplayName);

        return null;
    }

    /// <summary>
    /// Takes the given text in place of the assembled name and applies the same trim, object naming
    /// and colour prefix as GenerateDisplayName.
    /// </summary>
    public virtual void OverrideDisplayName(string s)
    {
        DisplayName = s;
        DisplayName = DisplayName.Trim();
        this.gameObject.name = DisplayName;
        DisplayName = TextFormatter.AddRarityColorPrefix(this, DisplayName);
    }

    /// <summary>
    /// The name is built lazily: an empty DisplayName triggers GenerateDisplayName on first read.
    /// </summary>
    public virtual string GetDisplayName()
    {
        if (DisplayName == string.Empty) GenerateDisplayName();
        return DisplayName;
    }

    /// <summary>
    /// Rarity name plus a kind: a Rare Junk item gives "Rare Loot Data", and a Null-rarity item of
    /// any other type gives "Poor Utility".
    /// </summary>
    public virtual string GetUtilityTypeText()
    {
        string s = Rarity.ToString() + " ";
        if (Rarity == RarityCategory.Null) s = "Poor ";
        if (Type == InventoryItem.ItemType.Junk)
            s = s + "Loot Data";
        else s = s + "Utility";
        return s;
    }

    public virtual string GetItemTypeText()
    {
        // Junk reads "Stolen Goods" when it can be auctioned and "Loot" otherwise. Unique,
        // AutoCipher and Quest have their own labels, and every other type gives an empty string.
        return Type == InventoryItem.ItemType.Junk ? (canBeAuctioned ? "Stolen Goods" : "Loot") : Type == InventoryItem.ItemType.Unique ? "Unique Item" : Type == InventoryItem.ItemType.AutoCipher ? "AutoCipher" : Type == InventoryItem.ItemType.Quest ? "Mission Item" : "";
    }

    //Text display functions
    public virtual string GetMainStatText()
    {
        return GetMainStatText(null);
    }

    /// <summary>
    /// The HACK_UTILITY tag takes precedence over the description. Otherwise the description is
    /// prefixed with a newline and its &lt;GEN_A&gt;, &lt;GEN_B&gt;, &lt;CHARGES&gt; and
    /// &lt;BRK&gt; placeholders are filled in. Without a description the result is empty.
    /// </summary>
    public virtual string GetMainStatText(Character c)
    {
        if (!c) c = _owner;
        if (HasTag("HACK_UTILITY")) return GetHackStatText(c);
        else if (ItemMainDescription != string.Empty)
        {
            string s = "\n" + ItemMainDescription;
            s = s.Replace("<GEN_A>", GenericString_A);
            s = s.Replace("<GEN_B>", GenericString_B);

            s = s.Replace("<CHARGES>", GetCharges().ToString());
            s = s.Replace("<BRK>", "\n");
            return s;
        }
        return string.Empty;
    }

    /// <summary>
    /// Only positive modifiers appear, each on its own line with a plus sign. Mod_Damage 3 and
    /// Mod_Dodge 2 give "\n+3 Attack Rating\n+2 Evade Rating".
    /// </summary>
    public virtual string GetHackStatText(Character c)
    {
        if (!c) c = _owner;
        string s = string.Empty;

        if (Mod_Damage > 0) s = s + "\n+" + Mod_Damage + " Attack Rating";
        if (Mod_Crit > 0) s = s + "\n+" + Mod_Crit + " Crit Rating";
        if (Mod_Health > 0) s = s + "\n+" + Mod_Health + " Hardening Points";
        if (Mod_ArmorBlock > 0) s = s + "\n+" + Mod_ArmorBlock + " Defense Rating";
        if (Mod_Threat > 0) s = s + "\n+" + Mod_Threat + " Masking Points";
        if (Mod_Dodge > 0) s = s + "\n+" + Mod_Dodge + " Evade Rating";

        return s;
    }

    public virtual string GetSubStatText()
    {
        return string.Empty;
    }



    /// <summary>
    /// Common junk is always grey, and everything else takes its colour from TextFormatter by
    /// rarity.
    /// </summary>
    public virtual Color GetRarityColor()
    {
        if (Type == ItemType.Junk && Rarity == RarityCategory.Common)
            return Color.grey;

        return TextFormatter.GetRarityColor(Rarity);
    }

    public virtual string GetDescriptiveText()
    {
        return "";
    }

    /// <summary>
    /// Applies the same placeholder replacement as GetFlavorSpeaker, with &lt;BRK&gt; turned into a
    /// line break before the generic strings are put in.
    /// </summary>
    public virtual string GetFlavorText()
    {
        string s = FlavorText;
        s = s.Replace("<BRK>", "\n");
        s = s.Replace("<GEN_A>", GenericString_A);
        s = s.Replace("<GEN_B>", GenericString_B);

        return s;
    }

    public virtual string GetFlavorSpeaker()
    {
        string s = FlavorSpeaker;
        s = s.Replace("<BRK>", "\n");
        s = s.Replace("<GEN_A>", GenericString_A);
        s = s.Replace("<GEN_B>", GenericString_B);

        return s;
    }

    public virtual string GetReqLevelText(int activeLevel)
    {
        // RequiredLevel 5 with activeLevel 5 gives the plain text, while activeLevel 3, or a
        // RequiredLevel of 0 or less, gives the marked text with the cross.
        return (RequiredLevel > 0 && RequiredLevel <= activeLevel) ? "Requires Level " + RequiredLevel : "<color=#d03536>" + "✖  Requires Level " + RequiredLevel + "</color>";
    }

    public virtual string GetReqLevelText()
    {
        return "Requires Level " + RequiredLevel;
    }

    public virtual string GetCommonValueText()
    {
        string s = "";
        // -1 marks an unknown value and is shown as "???". Other values are printed with thousands
        // separators.
        if (SellValue == -1)
            return "Sell Value: ???";

        s = s + "Sell Value: " + TextFormatter.AddCommas(SellValue);
        return s;
    }

    //MARK: Item Upgrades
    public virtual ItemUpgrade[] AddUpgrade(ItemUpgrade addThis, int index)
    {
        // At five upgrades the call only logs. Otherwise Upgrades and UpgradeIndexes are each
        // copied into an array one longer, with the new entries at the end, and AddedToItem runs
        // after both arrays are replaced. The current Upgrades array is returned in both cases.
        if (Upgrades.Length >= 5)
        {
            Debug.Log("Tried to add upgrade: " + addThis + " to item " + this + " - but item already has 5 upgrades!");
        }
        else
        {
            ItemUpgrade[] tempArray = new ItemUpgrade[Upgrades.Length + 1];
            for (int i = 0; i < Upgrades.Length; i++) { tempArray[i] = Upgrades[i]; }
            tempArray[tempArray.Length - 1] = addThis;
            Upgrades = tempArray;

            int[] tempArrayB = new int[UpgradeIndexes.Length + 1];
            for (int i = 0; i < UpgradeIndexes.Length; i++) { tempArrayB[i] = UpgradeIndexes[i]; }
            tempArrayB[tempArrayB.Length - 1] = index;
            UpgradeIndexes = tempArrayB;

            addThis.AddedToItem(this);
        }
        return Upgrades;
    }

    public virtual int GetUpgradeLevel()
    {
        return (UpgradeLevel);
    }

    /// <summary>
    /// The highest reachable UpgradeLevel is the number of upgrade slots, null slots included.
    /// </summary>
    public virtual int MaxUpgradeLevel()
    {
        return Upgrades.Length;
    }

    public virtual bool IsUpgradeable()
    {
        if (Upgrades.Length > 0) return true;
        else return false;
    }

    /// <summary>
    /// True while at least one slot at or beyond UpgradeLevel is still locked.
    /// </summary>
    public virtual bool HasLockedUpgrades()
    {
        if (UpgradeLevel < Upgrades.Length) return true;
        else return false;
    }

    /// <summary>
    /// The next upgrade to unlock sits at index UpgradeLevel. When nothing is locked the cost is 0.
    /// </summary>
    public virtual int NextUpgradeCost()
    {
        int tempCost = 0;
        if (HasLockedUpgrades()) tempCost = Upgrades[UpgradeLevel].GetUnlockCost(this);
        return tempCost;
    }

    /// <summary>
    /// The level is raised before activating, so index UpgradeLevel - 1 is the upgrade just
    /// unlocked. A null slot still counts as unlocked, and mods are refreshed whether or not
    /// anything changed.
    /// </summary>
    public virtual void UnlockNextUpgrade()
    {
        if (HasLockedUpgrades())
        {
            UpgradeLevel++;
            if (Upgrades[UpgradeLevel - 1]) Upgrades[UpgradeLevel - 1].Activate(this);
        }
        RefreshItemMods();
    }

    public virtual string GetUpgradeTitle(int upgrade)
    {
        string s = string.Empty;
        // Returns the upgrade's Description field, and an empty string for an out-of-range index.
        if (Upgrades.Length > 0 && upgrade >= 0 && upgrade < Upgrades.Length) s = Upgrades[upgrade].Description;
        return s;
    }

    /// <summary>
    /// Unlike the title, this also returns empty for a null slot.
    /// </summary>
    public virtual string GetUpgradeDescription(int upgrade)
    {
        string s = string.Empty;

        if (Upgrades.Length > 0 && upgrade >= 0 && upgrade < Upgrades.Length && Upgrades[upgrade])
            s = Upgrades[upgrade].GetDescription();

        return s;
    }

    public virtual string GetUpgradeExtendedDescription(int upgrade)
    {
        string s = string.Empty;

        if (Upgrades.Length > 0 && upgrade >= 0 && upgrade < Upgrades.Length) s = Upgrades[upgrade].GetExtendedDescription(this);

        return s;
    }

    //Unique actions!
    public virtual IEnumerator OnUse(Character c)   //Activation from World (non-combat) MENU Action ONLY
    {
        yield break;
    }
    public virtual IEnumerator OnBattleUse(Character c) //Activation from Combat Screen ONLY
    {
        yield break;
    }
    public virtual void OnGenerate()
    {
    }
    /// <summary>
    /// Clears the shop and stash flags, lets components on this object react through
    /// SM_OnAddToBackpack, and updates quest elements before the tag handling below.
    /// </summary>
    public virtual void OnAddToBackpack()
    {
        isInShop = false;
        isInStash = false;
        this.gameObject.SendMessage("SM_OnAddToBackpack", this, SendMessageOptions.DontRequireReceiver);
        UpdateQuestElements();

        //For unique legendaries, set a global variable when they receive them to halt the Uniques chest passing the item in future.
        if (HasTag("UNIQUE_LEGENDARY") && Tags.Count >= 2 && !string.IsNullOrEmpty(Tags[1]) && Tags[1] != string.Empty)
        {
            // The key is the second tag followed by the playthrough index, so "SWORD" in
            // playthrough 2 sets "SWORD2". It is written with 1 only when it is not already
            // present.
            if (!Game.GetPlayerInfo().HasKey(Tags[1] + Game.GetPlayerInfo().GetPlaythroughIndex()))
                Game.GetPlayerInfo().SetKey(Tags[1] + Game.GetPlayerInfo().GetPlaythroughIndex(), 1);
        }     

        // Only the first GIVEMISSION tag is handled because of the break. "GIVEMISSION <M1>" adds
        // the mission "M1".
        foreach (string s in Tags)
        {
            if (!string.IsNullOrEmpty(s) && s.Contains("GIVEMISSION"))
            {
                Game.GetInstance().AddSpecialMission(Extract(s, "<", ">"));
                break;
            }
        }
    }

    /// <summary>
    /// Takes the text between the first start marker and the first end marker and trims it:
    /// "GIVEMISSION &lt; M1 &gt;" gives "M1". When the end marker is missing or comes before the
    /// start, the negative range returns an empty string.
    /// </summary>
    private string Extract(string text, string start, string end)
    {
        string s = string.Empty;
        var begin = text.IndexOf(start) + start.Length;
        var finish = text.IndexOf(end);
        var range = finish - begin;
        if (text == string.Empty) return string.Empty;
        if (begin <= -1) return string.Empty;
        if (range <= -1) return string.Empty;
        s = text.Substring(begin, range);
        s = s.Trim();
        return s;
    }

    /// <summary>
    /// Removing from the backpack only refreshes quest elements. Flags and owner are left as they
    /// are.
    /// </summary>
    public virtual void OnRemoveFromBackpack()
    {
        UpdateQuestElements();
    }

    /// <summary>
    /// The owner is cleared directly rather than through SetOwner, and the quest update follows it.
    /// </summary>
    public virtual void OnDiscard()
    {
        _markedForDiscard = true;
        _owner = null;
        UpdateQuestElements();
    }
    public virtual bool IsDiscarded()
    {
        return _markedForDiscard;
    }

    //MARK: Audio functions
    FMOD.Studio.EventInstance FMODevent;

    /// <summary>
    /// An empty event path does nothing. The instance is kept in FMODevent, at the effect volume
    /// from MusicPlayer, so DelayStopSound, OnDisable and OnDestroy can stop and release it.
    /// </summary>
    public virtual void PlaySound(string @event)
    {
        if (@event != string.Empty)
        {
            FMODevent = FMODUnity.RuntimeManager.CreateInstance(@event);
            if (FMODevent != null)
            {
                FMODevent.setVolume(MusicPlayer.GetInstance().Get_EffectVolume());
                FMODevent.start();
                StartCoroutine(DelayStopSound());
            }
        }
    }

    /// <summary>
    /// After five seconds the sound fades out and is released.
    /// </summary>
    IEnumerator DelayStopSound()
    {
        yield return new WaitForSeconds(5);
        FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
        FMODevent.release();
    }

    // MARK: Destroy loose items before player leaves scene here!
    public virtual void OnDisable()
    {
        // Stopping coroutines here cancels any pending DelayStopSound, so the sound is stopped and
        // released directly below.
        StopAllCoroutines();

        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }
    }

    public virtual void DestructItem()
    {
        Destroy(this.gameObject);
    }

    public virtual void OnDestroy()
    {
        // While the game is quitting nothing is done, not even stopping the sound.
        if (Game.IsQuitting) return;

        if (FMODevent != null)
        {
            FMODevent.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
            FMODevent.release();
        }

        // When leaving a mission the sound is still stopped, but quest elements are not updated.
        if (typeof(Game) != null && Game.IsLeavingMission) return;

        StopAllCoroutines();
        UpdateQuestElements();
    }

    //Upgrades

    public virtual void OnEquip(Character character)
    {
        // The owner is set first because the GetOwner check and the upgrades' OnEquip both read
        // it.
        SetOwner(character);
        if (GetOwner())
        {
            CheckUpgrades_OnEquip();

            if (Mod_Health != 0) //Calculates the changes in HP from the equipped health bonus
            {
                PlayerCharacter pc = character as PlayerCharacter;
                // The health bonus is a fraction of the base max health: 0.1 of 200 rounds to 20,
                // which is added to both max and current health. The character is treated as a
                // PlayerCharacter here.
                int hpIncrease = (int)Mathf.Round(Mod_Health * pc.GetMaxHealth_NoMod());
                pc.hP_max = pc.hP_max + hpIncrease;
                pc.hP_current = pc.hP_current + hpIncrease;
            }
        }
    }

    /// <summary>
    /// Undoes OnEquip in reverse order: health first, then the upgrades, then clearing the owner.
    /// Nothing happens unless an owner is set.
    /// </summary>
    public virtual void OnUnequip(Character character, bool isLevelUp)
    {
        if (GetOwner())
        {
            if (Mod_Health != 0) //Calculates the changes in HP from the equipped health bonus
            {
                PlayerCharacter pc = character as PlayerCharacter;
                // The same rounding as OnEquip removes the same amount as long as the base max
                // health has not changed since equipping.
                int hpDecrease = (int)Mathf.Round(Mod_Health * pc.GetMaxHealth_NoMod());
                pc.hP_max = pc.hP_max - hpDecrease;
                pc.hP_current = pc.hP_current - hpDecrease;
                // A living character is kept at 1 health or more: with 15 current health and a
                // decrease of 20 the result is 1, not -5.
                if (pc.hP_current < 1 && pc.GetIsAlive() == true) pc.hP_current = 1;
            }

            CheckUpgrades_OnUnequip();
        }
        SetOwner(null);
    }

    /// <summary>
    /// Only unlocked upgrades, those below UpgradeLevel, are equipped. Item and _owner are set on
    /// each one before its OnEquip so it acts for this item and its current owner.
    /// </summary>
    protected virtual void CheckUpgrades_OnEquip()
    {
        if (Upgrades.Length > 0)
        {
            for (int i = 0; i < UpgradeLevel; i++)
            {
                if (Upgrades[i] != null)
                {
                    Upgrades[i].Item = this;
                    Upgrades[i]._owner = _owner;
                    Upgrades[i].OnEquip(this);
                }
            }
        }
    }

    /// <summary>
    /// Mirrors CheckUpgrades_OnEquip. OnUnequip calls it before SetOwner(null), so the upgrades
    /// still see the owner.
    /// </summary>
    protected virtual void CheckUpgrades_OnUnequip()
    {
        if (Upgrades.Length > 0)
        {
            for (int i = 0; i < UpgradeLevel; i++)
            {
                if (Upgrades[i] != null)
                {
                    Upgrades[i].Item = this;
                    Upgrades[i]._owner = _owner;
                    Upgrades[i].OnUnequip(this);
                }
            }
        }
    }

    public virtual void OnUnequip(Character character)
    {
        OnUnequip(character, false);
    }

    /// <summary>
    /// Quest elements are updated before the owner changes.
    /// </summary>
    public virtual void SetOwner(Character owner)
    {
        UpdateQuestElements();
        _owner = owner;
    }

    /// <summary>
    /// SendMessage reaches components on this GameObject only, and no receiver is required.
    /// </summary>
    void UpdateQuestElements()
    {
        this.gameObject.SendMessage("SM_UpdateQuestElement", null, SendMessageOptions.DontRequireReceiver);
    }

    public virtual Character GetOwner()
    {
        return _owner;
    }

    /// <summary>
    /// The combat array holds separate combat copies of the party, so the match is by class
    /// InternalName rather than by reference, and the first match is returned. Owners that are not
    /// PlayerCharacters give null.
    /// </summary>
    public virtual Character GetOwnerCombatClone()
    {
        if (!_owner) return null;

        PlayerCharacter pc = _owner as PlayerCharacter;        //Return the item owner's combat-ready clone

        if (pc)
        {
            Character[] arrayParty;
            arrayParty = CombatManager.GetInstance().GetPlayerArray();
            foreach (Character c in arrayParty)
            {
                if (c && c as PlayerCharacter && (c as PlayerCharacter).Class.InternalName == pc.Class.InternalName)  //Player Characters aren't always in the order they should be in!
                {
                    return c;
                }
            }
        }
        return null;
    }

    //Item events:
    public virtual void ItemEvent_OnConsume(Character target)
    {
    }

    /// <summary>
    /// This is not an iterator method, so the mods run as soon as it is called and the return value
    /// is null.
    /// </summary>
    public virtual IEnumerable ItemEvent_OnHit(Character target, float damage)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnHit(this, target, damage);
            }
        }
        return null;
    }

    public virtual void ItemEvent_OnDebuffed(Character target, Effect e)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnDebuffed(this, target, e);
            }
        }
    }

    /// <summary>
    /// The target arrives as object and is cast to Character before it goes to the mods.
    /// </summary>
    public virtual IEnumerable ItemEvent_OnMiss(object target)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnMiss(this, (Character)target);
            }
        }
        return null;
    }

    public virtual IEnumerable ItemEvent_OnCrit(Character target, float damage)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnCrit(this, target, damage);
            }
        }
        return null;
    }

    public virtual IEnumerable ItemEvent_OnGetHit(Character target, float damage, bool isCritical, ElementType type)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnGetHit(this, target, damage, isCritical, type);
            }
        }
        return null;
    }

    /// <summary>
    /// After the mods, a positive Mod_Maneuver lowers the dodger's TU: with 2 it calls AdjustTu(-2)
    /// and refreshes the TU display.
    /// </summary>
    public virtual IEnumerable ItemEvent_OnDodge(Character target)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnDodge(this, target);
            }
        }
        if (Mod_Maneuver > 0 && target)
        {
            target.GetBattleIcon().AdjustTu(-Mod_Maneuver);
            target.GetBattleIcon().UpdateTuDisplay();
        }
        return null;
    }

    public virtual IEnumerable ItemEvent_OnTakeDamage(Character target, Character victim, float damage, bool isCritical, ElementType type)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnTakeDamage(this, target, victim, damage, isCritical, type);
            }
        }
        return null;
    }

    public virtual IEnumerable ItemEvent_OnDealDamage(Character victim, float damage, bool isCritical, ElementType type)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnDealDamage(this, victim, damage, isCritical, type);
            }
        }
        return null;
    }

    public virtual IEnumerable ItemEvent_OnTakeShieldDamage(Character target, Character victim, float damage, bool isCritical)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnTakeShieldDamage(this, target, victim, damage, isCritical);
            }
        }
        return null;
    }

    /// <summary>
    /// Existing SHIELD_EMPOWER effects on a living target are added up and removed, and one new
    /// effect carries the total. With Mod_ShieldPower 0.1 and an existing 0.2, a single 0.3 effect
    /// remains. The mods are told even when the target is dead.
    /// </summary>
    public virtual void ItemEvent_OnReducePips(Character target, float pips)
    {
        if (Mod_ShieldPower > 0)
        {
            float tempMod = Mod_ShieldPower;
            if (target && target.GetIsAlive())
            {
                EFFECT_ModDamageCaused[] ef = target.gameObject.GetComponents<EFFECT_ModDamageCaused>();
                foreach (EFFECT_ModDamageCaused e in ef)
                {
                    if (e && e.internal_name == "SHIELD_EMPOWER")
                    {
                        tempMod += e.amount;
                        e.RemoveEffect();
                    }
                }

                EFFECT_ModDamageCaused efNew = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                efNew.internal_name = "SHIELD_EMPOWER";
                efNew.display_name = "Empower";
                efNew.Init(target, target, tempMod, 1);
            }
        }

        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnReducePips(this, target, pips);
            }
        }
    }

    public virtual void ItemEvent_OnAddPips(Character target, float pips)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnAddPips(this, target, pips);
            }
        }
    }

    public virtual void ItemEvent_OnMissionStart(Character target)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnMissionStart(this, target);
            }
        }
    }

    public virtual void InventoryMissionStart()
    {
    }

    public virtual void ItemEvent_OnCombatKickoff(Character target)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnCombatKickoff(this, target);
            }
        }
    }

    public virtual void ItemEvent_OnCombatStart(Character target)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnCombatStart(this, target);
            }
        }
    }

    public virtual void ItemEvent_OnCombatStart() {}
    /// <summary>
    /// Each mod gets Event_NewTurn and then Event_StartTurn, in that order.
    /// </summary>
    public virtual void ItemEvent_NewTurn(Character t)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_NewTurn(); m.Event_StartTurn(this, t);
            }
        }
    }
    public virtual void ItemEvent_DeathBlow(Character victim, Character attacker)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_DeathBlow(this, victim, attacker);
            }
        }
    }
    /// <summary>
    /// Adds up mod results in list order and returns as soon as the running total is positive.
    /// Results of -1 then 3 return 2, and if the total never goes above zero the result is 0.
    /// </summary>
    public virtual float ItemEvent_IncomingDeath(Character victim, Character attacker)
    {
        float totalBreaker = 0;
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                totalBreaker += m.Event_IncomingDeath(this, victim, attacker);
                if (totalBreaker > 0) return totalBreaker;
            }
        }
        return 0;
    }

    public virtual IEnumerable ItemEvent_OnHeal(Character target, float heal)
    {
        foreach (Mod m in itemMods)
        {
            if (m)
            {
                m.Event_OnHeal(this, target, heal);
            }
        }
        return null;
    }

    //Serialization
    public virtual object Serialize()
    {
        // Copies the item state into a new InventoryItemData. UpgradeIndexes is an array, so the
        // record and the item share one array rather than a copy.
        InventoryItemData ItemData = new InventoryItemData();
        ItemData.Type = Type;
        ItemData.Rarity = Rarity;
        ItemData.GenLevel = GenLevel;
        ItemData.Seed = Seed;
        ItemData.UpgradeLevel = UpgradeLevel;
        ItemData.UpgradeIndexes = UpgradeIndexes;
        ItemData.ManufacturerTag = ManufacturerTag;
        ItemData.VersionFlag = VersionFlag;
        ItemData.Charges = charges;
        ItemData.MaxCharges = maxCharges;

        // The saved name includes whatever colour prefix AddRarityColorPrefix added to
        // DisplayName.
        ItemData.Name = DisplayName;                            //Name override!
        ItemData.PluralDisplayName = PluralDisplayName;
        ItemData.ItemMainDescription = ItemMainDescription;    //Description override!
        ItemData.ItemScript = ItemScript;
        ItemData.FlavorText = FlavorText;
        ItemData.FlavorSpeaker = FlavorSpeaker;
        ItemData.canBeAuctioned = canBeAuctioned;
        ItemData.canBeSold = canBeSold;
        ItemData.canBeTrashed = canBeTrashed;
        ItemData.canBeAnnihilated = canBeAnnihilated;
        // Sprites and upgrades are saved by name at fixed slots. A missing or null slot leaves
        // that record field unset.
        if (Sprites.Length >= 1 && Sprites[0]) ItemData.Sprite0 = Sprites[0].name;
        if (Sprites.Length >= 2 && Sprites[1]) ItemData.Sprite1 = Sprites[1].name;
        if (Sprites.Length >= 3 && Sprites[2]) ItemData.Sprite2 = Sprites[2].name;
        if (Sprites.Length >= 4 && Sprites[3]) ItemData.Sprite3 = Sprites[3].name;

        ItemData.ItemLevel = ItemLevel;
        ItemData.RequiredLevel = RequiredLevel;
        ItemData.RequiredClass = RequiredClass;

        ItemData.SellValue = SellValue;
        ItemData.VendorMarkup = VendorMarkup;


        if (Upgrades.Length >= 1 && Upgrades[0]) ItemData.Upgrade0 = Upgrades[0].name;
        if (Upgrades.Length >= 2 && Upgrades[1]) ItemData.Upgrade1 = Upgrades[1].name;
        if (Upgrades.Length >= 3 && Upgrades[2]) ItemData.Upgrade2 = Upgrades[2].name;
        if (Upgrades.Length >= 4 && Upgrades[3]) ItemData.Upgrade3 = Upgrades[3].name;
        if (Upgrades.Length >= 5 && Upgrades[4]) ItemData.Upgrade4 = Upgrades[4].name;

        ItemData.Mod_Accuracy = Mod_Accuracy;
        ItemData.Mod_ArmorBlock = Mod_ArmorBlock;
        ItemData.Mod_Crit = Mod_Crit;
        ItemData.Mod_CritResist = Mod_CritResist;
        ItemData.Mod_Damage = Mod_Damage;
        ItemData.Mod_DamageResist = Mod_DamageResist;
        ItemData.Mod_Dodge = Mod_Dodge;
        ItemData.Mod_Health = Mod_Health;
        ItemData.Mod_Initiative = Mod_Initiative;
        ItemData.Mod_ShieldBlock = Mod_ShieldBlock;
        ItemData.Mod_ShieldCharge = Mod_ShieldCharge;
        ItemData.Mod_ShieldRecharge = Mod_ShieldRecharge;
        ItemData.Mod_StunResist = Mod_StunResist;
        ItemData.Mod_FearResist = Mod_FearResist;
        ItemData.Mod_TU = Mod_TU;
        ItemData.Mod_TreasureFind = Mod_TreasureFind;
        ItemData.Mod_Special_A = Mod_Special_A;
        ItemData.Mod_Special_B = Mod_Special_B;
        ItemData.Mod_Special_C = Mod_Special_C;
        ItemData.Mod_Exp = Mod_Exp;
        ItemData.Mod_Threat = Mod_Threat;
        ItemData.Mod_ArmorPierce = Mod_ArmorPierce;
        ItemData.Mod_ArmorDestroy = Mod_ArmorDestroy;
        ItemData.Mod_ShieldPierce = Mod_ShieldPierce;
        ItemData.Mod_CritDamage = Mod_CritDamage;
        ItemData.Mod_ShieldBreaker = Mod_ShieldBreaker;
        ItemData.Mod_Aggression = Mod_Aggression;
        ItemData.Mod_Zeroing = Mod_Zeroing;
        ItemData.Mod_Hyperburst = Mod_Hyperburst;
        ItemData.Mod_Maneuver = Mod_Maneuver;
        ItemData.Mod_ShieldPower = Mod_ShieldPower;
        ItemData.Mod_ShieldRegen = Mod_ShieldRegen;
        ItemData.Mod_ShieldGuard = Mod_ShieldGuard;
        ItemData.Resist_Energy = Resist_Energy;
        ItemData.Resist_Fire = Resist_Fire;
        ItemData.Resist_Cryo = Resist_Cryo;
        ItemData.Resist_Chemical = Resist_Chemical;
        ItemData.Resist_Nanite = Resist_Nanite;
        ItemData.Resist_Void = Resist_Void;
        ItemData.GenericString_A = GenericString_A;
        ItemData.GenericString_B = GenericString_B;
        ItemData.GenericString_C = GenericString_C;
        ItemData.Enhancement = Enhancement;
        ItemData.isCrated = isCrated;
        ItemData.crateText = crateText;
        ItemData.unlockText = unlockText;
        ItemData.crateColor = crateColor;
        // Subclasses add their own data here, and Deserialize passes it back when it is not null.
        ItemData.TypeData = SerializeTypeSpecificData();
        ItemData.Tags = new List<string>();

        // Empty tags are dropped from the save.
        foreach (string s in Tags)
        {
            if (!string.IsNullOrEmpty(s))
                ItemData.Tags.Add(s);
        }

        return ItemData;
    }

    /// <summary>
    /// Deserialize restores a saved item onto this component. Most numeric fields are copied only
    /// when the stored value is non-zero, so a zero in the save keeps the prefab or generator
    /// default instead of clearing it; vendor markup, shield, resist, generic string and crate
    /// fields are copied unconditionally and can be overwritten with zero or null.
    /// </summary>
    public virtual void Deserialize(object dataObject)
    {
        InventoryItemData ItemData = dataObject as InventoryItemData;
        // The tag list is replaced rather than merged, and empty entries are skipped.
        Tags = new List<string>();

        foreach (string s in ItemData.Tags)
        {
            if (!string.IsNullOrEmpty(s))
                Tags.Add(s);
        }

        // These fields always take the saved value, zero or false included.
        Type = ItemData.Type;
        Rarity = ItemData.Rarity;
        GenLevel = ItemData.GenLevel;
        Seed = ItemData.Seed;
        UpgradeLevel = ItemData.UpgradeLevel;
        UpgradeIndexes = ItemData.UpgradeIndexes;
        ManufacturerTag = ItemData.ManufacturerTag;
        charges = ItemData.Charges;
        maxCharges = ItemData.MaxCharges;
        canBeAuctioned = ItemData.canBeAuctioned;
        canBeSold = ItemData.canBeSold;
        canBeTrashed = ItemData.canBeTrashed;
        canBeAnnihilated = ItemData.canBeAnnihilated;

        // The text fields only replace the component's values when the saved string is non-empty.
        if (!string.IsNullOrEmpty(ItemData.Name)) DisplayName = ItemData.Name;    //Name override!
        if (!string.IsNullOrEmpty(ItemData.PluralDisplayName)) PluralDisplayName = ItemData.PluralDisplayName;
        if (!string.IsNullOrEmpty(ItemData.ItemMainDescription)) ItemMainDescription = ItemData.ItemMainDescription;    //Description override!
        if (!string.IsNullOrEmpty(ItemData.ItemScript)) ItemScript = ItemData.ItemScript;
        if (!string.IsNullOrEmpty(ItemData.FlavorText)) FlavorText = ItemData.FlavorText;
        if (!string.IsNullOrEmpty(ItemData.FlavorSpeaker)) FlavorSpeaker = ItemData.FlavorSpeaker;
        // Type data is restored before VersionCheck, so a weapon subclass has its own data loaded
        // when AttackOnTarget is set.
        if (ItemData.TypeData != null) DeserializeTypeSpecificData(ItemData.TypeData);
        if (!string.IsNullOrEmpty(ItemData.VersionFlag) && ItemData.VersionFlag != string.Empty && VersionFlag == string.Empty) VersionFlag = ItemData.VersionFlag;
        // Only weapons, armor and shields go through the version check.
        if (Type == InventoryItem.ItemType.Weapon || Type == InventoryItem.ItemType.Armor || Type == InventoryItem.ItemType.Shield) VersionCheck();

        // The sprite array is always rebuilt with four slots, each looked up by name through
        // ItemGenerator.
        Sprites = new Sprite[4];
        if (!string.IsNullOrEmpty(ItemData.Sprite0) && ItemData.Sprite0 != string.Empty)
            Sprites[0] = ItemGenerator.GetInstance().GetSpriteByName(this, ItemData.Sprite0);

        if (!string.IsNullOrEmpty(ItemData.Sprite1) && ItemData.Sprite1 != string.Empty)
            Sprites[1] = ItemGenerator.GetInstance().GetSpriteByName(this, ItemData.Sprite1);

        if (!string.IsNullOrEmpty(ItemData.Sprite2) && ItemData.Sprite2 != string.Empty)
            Sprites[2] = ItemGenerator.GetInstance().GetSpriteByName(this, ItemData.Sprite2);

        if (!string.IsNullOrEmpty(ItemData.Sprite3) && ItemData.Sprite3 != string.Empty)
            Sprites[3] = ItemGenerator.GetInstance().GetSpriteByName(this, ItemData.Sprite3);

        if (ItemData.ItemLevel != 0) ItemLevel = ItemData.ItemLevel;
        if (ItemData.RequiredLevel != 0) RequiredLevel = ItemData.RequiredLevel;
        // A RequiredClass equal to the enum's zero value is treated as unset and keeps the current
        // class.
        if (ItemData.RequiredClass != 0) RequiredClass = ItemData.RequiredClass;
        if (ItemData.SellValue != 0) SellValue = ItemData.SellValue;
        VendorMarkup = ItemData.VendorMarkup;

        int numUpgrades = 0;
        if (ItemData.Upgrade0 != string.Empty) numUpgrades = 1;
        if (ItemData.Upgrade1 != string.Empty) numUpgrades = 2;
        if (ItemData.Upgrade2 != string.Empty) numUpgrades = 3;
        if (ItemData.Upgrade3 != string.Empty) numUpgrades = 4;
        if (ItemData.Upgrade4 != string.Empty) numUpgrades = 5;

        // Upgrades is sized up to the highest stored upgrade slot, and each name is written at its
        // fixed slot. Gaps are left null: with only Upgrade0 and Upgrade2 set the array has length
        // 3 and slot 1 stays null.
        Upgrades = new ItemUpgrade[numUpgrades]; //Remake the item array to be the right size for the new item

        if (ItemData.Upgrade0 != string.Empty) Upgrades[0] = (ItemGenerator.GetInstance().GetUpgradeByName(this, ItemData.Upgrade0));
        if (ItemData.Upgrade1 != string.Empty) Upgrades[1] = (ItemGenerator.GetInstance().GetUpgradeByName(this, ItemData.Upgrade1));
        if (ItemData.Upgrade2 != string.Empty) Upgrades[2] = (ItemGenerator.GetInstance().GetUpgradeByName(this, ItemData.Upgrade2));
        if (ItemData.Upgrade3 != string.Empty) Upgrades[3] = (ItemGenerator.GetInstance().GetUpgradeByName(this, ItemData.Upgrade3));
        if (ItemData.Upgrade4 != string.Empty) Upgrades[4] = (ItemGenerator.GetInstance().GetUpgradeByName(this, ItemData.Upgrade4));

        // Only the first UpgradeLevel upgrades were unlocked before saving, so only those get
        // OnLoad. This needs UpgradeLevel to be no larger than the rebuilt array; null slots are
        // skipped.
        if (UpgradeLevel > 0)
        {
            for (int i = 0; i < UpgradeLevel; i++)
            {
                if (Upgrades[i] != null) Upgrades[i].OnLoad(this);
            }
        }

        if (ItemData.Mod_Accuracy != 0) Mod_Accuracy = ItemData.Mod_Accuracy;
        if (ItemData.Mod_ArmorBlock != 0) Mod_ArmorBlock = ItemData.Mod_ArmorBlock;
        if (ItemData.Mod_Crit != 0) Mod_Crit = ItemData.Mod_Crit;
        if (ItemData.Mod_CritResist != 0) Mod_CritResist = ItemData.Mod_CritResist;
        if (ItemData.Mod_Damage != 0) Mod_Damage = ItemData.Mod_Damage;
        if (ItemData.Mod_DamageResist != 0) Mod_DamageResist = ItemData.Mod_DamageResist;
        if (ItemData.Mod_Dodge != 0) Mod_Dodge = ItemData.Mod_Dodge;
        if (ItemData.Mod_Health != 0) Mod_Health = ItemData.Mod_Health;
        if (ItemData.Mod_Initiative != 0) Mod_Initiative = ItemData.Mod_Initiative;
        if (ItemData.Mod_ShieldBlock != 0) Mod_ShieldBlock = ItemData.Mod_ShieldBlock;
        if (ItemData.Mod_ShieldCharge != 0) Mod_ShieldCharge = ItemData.Mod_ShieldCharge;
        if (ItemData.Mod_ShieldRecharge != 0) Mod_ShieldRecharge = ItemData.Mod_ShieldRecharge;
        if (ItemData.Mod_StunResist != 0) Mod_StunResist = ItemData.Mod_StunResist;
        if (ItemData.Mod_FearResist != 0) Mod_FearResist = ItemData.Mod_FearResist;
        if (ItemData.Mod_TU != 0) Mod_TU = ItemData.Mod_TU;
        if (ItemData.Mod_TreasureFind != 0) Mod_TreasureFind = ItemData.Mod_TreasureFind;
        if (ItemData.Mod_Special_A != 0) Mod_Special_A = ItemData.Mod_Special_A;
        if (ItemData.Mod_Special_B != 0) Mod_Special_B = ItemData.Mod_Special_B;
        if (ItemData.Mod_Special_C != 0) Mod_Special_C = ItemData.Mod_Special_C;
        if (ItemData.Mod_Exp != 0) Mod_Exp = ItemData.Mod_Exp;
        if (ItemData.Mod_Threat != 0) Mod_Threat = ItemData.Mod_Threat;
        if (ItemData.Mod_ArmorPierce != 0) Mod_ArmorPierce = ItemData.Mod_ArmorPierce;
        if (ItemData.Mod_ArmorDestroy != 0) Mod_ArmorDestroy = ItemData.Mod_ArmorDestroy;
        if (ItemData.Mod_ShieldPierce != 0) Mod_ShieldPierce = ItemData.Mod_ShieldPierce;
        if (ItemData.Mod_CritDamage != 0) Mod_CritDamage = ItemData.Mod_CritDamage;
        if (ItemData.Mod_ShieldBreaker != 0) Mod_ShieldBreaker = ItemData.Mod_ShieldBreaker;
        if (ItemData.Mod_Aggression != 0) Mod_Aggression = ItemData.Mod_Aggression;
        if (ItemData.Mod_Zeroing != 0) Mod_Zeroing = ItemData.Mod_Zeroing;
        if (ItemData.Mod_Hyperburst != 0) Mod_Hyperburst = ItemData.Mod_Hyperburst;
        if (ItemData.Mod_Maneuver != 0) Mod_Maneuver = ItemData.Mod_Maneuver;
        GenericString_A = ItemData.GenericString_A;
        GenericString_B = ItemData.GenericString_B;
        GenericString_C = ItemData.GenericString_C;
        Enhancement = ItemData.Enhancement;

        Mod_ShieldPower = ItemData.Mod_ShieldPower;
        Mod_ShieldRegen = ItemData.Mod_ShieldRegen;
        Mod_ShieldGuard = ItemData.Mod_ShieldGuard;
        Resist_Energy = ItemData.Resist_Energy;
        Resist_Fire = ItemData.Resist_Fire;
        Resist_Cryo = ItemData.Resist_Cryo;
        Resist_Chemical = ItemData.Resist_Chemical;
        Resist_Nanite = ItemData.Resist_Nanite;
        Resist_Void = ItemData.Resist_Void;

        isCrated = ItemData.isCrated;
        crateText = ItemData.crateText;
        unlockText = ItemData.unlockText;
        crateColor = ItemData.crateColor;
    }

    /// <summary>
    /// When the item's flag differs from the game's, weapons get AttackOnTarget set, and the flag
    /// is then brought up to date so this runs only once per flag change.
    /// </summary>
    void VersionCheck()
    {
        if (VersionFlag != Game.GetItemVersionFlag())
        {
            if (Type == InventoryItem.ItemType.Weapon && (this as Item_Weapon)) (this as Item_Weapon).AttackOnTarget = true;
            else if (Type == InventoryItem.ItemType.Armor)
            {

            }
            else if (Type == InventoryItem.ItemType.Shield)
            {

            }
            VersionFlag = Game.GetItemVersionFlag();
        }
    }

    /// <summary>
    /// Returns null here, and Serialize stores the result in TypeData.
    /// </summary>
    public virtual object SerializeTypeSpecificData()    //Should be handled all by the item class.
    {
        return null;
    }
    public virtual void DeserializeTypeSpecificData(object dataObject)
    {
    }

    //Item Building
    public static InventoryItem LoadFrom(object dataObject)
    {
        // A fresh, unnamed GameObject is made first. Which component goes on it is decided by
        // ItemScript, and failing that by Type.
        InventoryItemData ItemData = dataObject as InventoryItemData;
        GameObject go = new GameObject(string.Empty);
        InventoryItem ctemp = null;

        // With an item script, ItemGenerator adds the component and Deserialize fills it, and Type
        // plays no part in choosing it.
        if (!string.IsNullOrEmpty(ItemData.ItemScript) && ItemData.ItemScript != string.Empty)    //If this has a specified item script, it needs to be applied
        {
            ctemp = ItemGenerator.GetInstance().AddItemComponent(go, ItemData.ItemScript);
            ctemp.Deserialize(ItemData);
            go.name = ctemp.DisplayName;
        }
        else
        {
            // Junk, Unique, Quest, AutoCipher, Consumable and Null all fall through to a plain
            // InventoryItem.
            if (ItemData.Type == ItemType.Weapon) ctemp = go.AddComponent<Item_Weapon>();
            else if (ItemData.Type == ItemType.Shield) ctemp = go.AddComponent<Item_Shield>();
            else if (ItemData.Type == ItemType.Armor) ctemp = go.AddComponent<Item_Armor>();
            else if (ItemData.Type == ItemType.Accessory)
            {
                // Accessories are regenerated from their seed rather than deserialized, so only
                // the seed, tags and a vendor's markup on its worth are used from the save in this
                // path. The empty GameObject made above is then destroyed and the generated item
                // returned directly.
                InventoryItem k = ItemGenerator_Accessory.GetInstance().LoadAccessory(ItemData.Seed);
                if (k)
                {
                    ctemp = k;
                    ctemp.VendorMarkup = ItemData.VendorMarkup;
                    // The markup is added to the regenerated worth: a SellValue of 100 with markup
                    // 20 becomes 120.
                    ctemp.SellValue += ctemp.VendorMarkup;
                    if (ItemData.Tags != null && ItemData.Tags.Contains("Lunar Wisdom Charm"))
                    {
                        // The charm adds 0.06 to the regenerated experience modifier and puts back
                        // its enhancement text and tag, which the regeneration does not carry
                        // over.
                        ctemp.Mod_Exp = ctemp.Mod_Exp + 0.06f;
                        ctemp.Enhancement = "Enhancement : Lunar Wisdom Charm";
                        ctemp.AddTag("Lunar Wisdom Charm");
                    }
                    ctemp.gameObject.name = ctemp.DisplayName;
                    // The unused GameObject is destroyed and the generated accessory is returned
                    // without Deserialize.
                    Destroy(go);
                    return ctemp;
                }
                else ctemp = go.AddComponent<Item_Accessory>();
            }
            else if (ItemData.Type == ItemType.Medkit) ctemp = go.AddComponent<Item_Medkit>();
            else ctemp = go.AddComponent<InventoryItem>();

            ctemp.Deserialize(ItemData);
            // The object is named after the restored DisplayName, which may include the rarity
            // colour prefix.
            if (go) go.name = ctemp.DisplayName;
        }

        return ctemp;
    }

    //Misc
    public virtual void Main()
    {
    }

    /// <summary>
    /// Empty lifecycle and stat hooks that subclasses may override.
    /// </summary>
    public virtual void Awake() {}
    public virtual void Init() {}
    public virtual void SetDamageReduction(float f) {}
    public virtual void UpdateDamageMod(float a) {}


}
