/*
 * A ScriptableObject asset describing one character class: display text, default sprites and gear,
 * equipment proficiencies, origin choices, and phrase pools. Static GetAllClasses loads every
 * class asset from two Resources folders once and caches them, and GetClass looks a class up by
 * internal name in that cache. CanEquip checks items against the same proficiency lists that
 * GetSkillText renders as text. Each origin both applies its stat deltas to a PlayerCharacter and
 * builds the matching bonus summary, and both are driven by the same mod_ fields.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/*
 To add Mercenaries with this class, you should add them to the "MercClasses" folders.

*/
[System.Serializable]
public class CharacterClass : ScriptableObject
{
    /// <summary>
    /// Unity stores enum fields as their integer value, so inserting or reordering members shifts
    /// the class saved in existing assets and items. Null is the first member and stands for no
    /// class.
    /// </summary>
    [System.Serializable]
    public enum ClassName
    {
        Null,
        Soldier,
        Hacker,
        VoidPsyker,
        ForcePsyker,
        Engineer,
        Cyberninja,
        Prototype,
        Smuggler,
        Riggo,
    }

    public string DisplayName;
    /// <summary>
    /// Merc class assets leave InternalName at Null and are identified by this string instead.
    /// </summary>
    public string MercClassName = string.Empty;

    /// <summary>
    /// When false, CanEquip accepts any weapon that passes the required-class check, ignoring
    /// weaponProficiencies.
    /// </summary>
    public bool DEBUG_UseWeaponPro = true;

    /// <summary>
    /// One allowed weapon category, optionally narrowed to a sub-type.
    /// </summary>
    [System.Serializable]
    class WeaponPro {
        public Item_Weapon.WeaponCategory weaponClass;
        public bool useWeaponSubClass;
        public Item_Weapon.SubTypeCategory weaponSubClass;
        /// <summary>
        /// Builds a plural label from the category and sub-type. Melee with sub-type Basic gives
        /// "Light Melee Weapons", and Pistol with sub-type Heavy gives "Heavy Pistols". Category
        /// Heavy gives "Heavy Weapons" without a doubled prefix. Sub-type words are added only when
        /// useWeaponSubClass is set.
        /// </summary>
        public virtual string GetText() {
            string ret = string.Empty;
            if (useWeaponSubClass) {
                if (weaponSubClass == Item_Weapon.SubTypeCategory.Heavy && weaponClass != Item_Weapon.WeaponCategory.Heavy) {
                    ret = ret + "Heavy ";
                }
                if (weaponClass == Item_Weapon.WeaponCategory.Melee && weaponSubClass == Item_Weapon.SubTypeCategory.Basic) {
                    ret = ret + "Light ";
                }
                if (weaponClass == Item_Weapon.WeaponCategory.Melee && weaponSubClass == Item_Weapon.SubTypeCategory.Multishot) {
                    ret = ret + "Paired ";
                }
            }
            ret = ret + weaponClass.ToString();
            if (weaponClass == Item_Weapon.WeaponCategory.Heavy || weaponClass == Item_Weapon.WeaponCategory.Melee) {
                ret = ret + " Weapon";
            }
            ret = ret + "s";

            return ret;
        }
    }
    [SerializeField]
    List<WeaponPro> weaponProficiencies = new List<WeaponPro>();

    [System.Serializable]
    class ArmorPro {
        public Item_Armor.ArmorCategory armorClass;

        /// <summary>
        /// Medium armor shows as "Tactical". Any other unmapped category returns null, which string
        /// concatenation in GetSkillText adds as nothing.
        /// </summary>
        public virtual string GetText() {
            switch(armorClass) {
                case Item_Armor.ArmorCategory.Lite:
                    return "Light";

                case Item_Armor.ArmorCategory.Medium:
                    return "Tactical";

                case Item_Armor.ArmorCategory.Heavy:
                    return "Heavy";
            }

            return null;
        }
    }
    [SerializeField]
    List<ArmorPro> armorProficiencies = new List<ArmorPro>();

    [System.Serializable]
    class ShieldPro {
        public Item_Shield.ShieldCategory shieldClass;

        /// <summary>
        /// Uses the same word mapping as ArmorPro, applied to shield categories.
        /// </summary>
        public virtual string GetText() {
            switch(shieldClass) {
                case Item_Shield.ShieldCategory.Lite:
                    return "Light";
                case Item_Shield.ShieldCategory.Medium:
                    return "Tactical";
                case Item_Shield.ShieldCategory.Heavy:
                    return "Heavy";
            }
            return null;
        }
    }
    [SerializeField]
    List<ShieldPro> shieldProficiencies = new List<ShieldPro>();

    public bool canBeRecruited = true;
    public bool fearImmune = false;

    public ClassName InternalName;
    public string ClassSelectionTitle;
    public string ClassSelectionText;
    public string AbilityDescription;

    /// <summary>
    /// Origin choices for the class; each one carries its own stat, reputation, credit and gear
    /// adjustments.
    /// </summary>
    public List<ClassOriginItem> classOrigins = new List<ClassOriginItem>();

    [System.Serializable]
    public class TextOption {
        public string key = string.Empty;
        public string title = string.Empty;
        public string description = string.Empty;
        public string bonus = string.Empty;
    }

    [System.Serializable]
    public class FactionRepMod {
        public Faction faction;
        public int mod_rep = 0;
        public int mod_favor = 0;
    }

    /// <summary>
    /// A bundle of starting items, credits and bonus text that only counts when the character's
    /// faction equals requiresFaction.
    /// </summary>
    [System.Serializable]
    public class StarterItem {
        public List<InventoryItem> items = new List<InventoryItem>();
        public Faction requiresFaction = null;
        public string appendBonusText = string.Empty;
        public int credits = 0;

        /// <summary>
        /// Returns credits only when f is the same faction as requiresFaction, otherwise 0;
        /// GetBonusText below follows the same rule with appendBonusText.
        /// </summary>
        public virtual int GetBonusCredits(Faction f) {
            if (f == requiresFaction) {
                return credits;
            }
            return 0;
        }
        public virtual string GetBonusText(Faction f) {
            if (f == requiresFaction) {
                return appendBonusText;
            }
            return string.Empty;
        }
    }

    [System.Serializable]
    public class ClassOriginItem {
        public string internalName = string.Empty;

        public string title = string.Empty;
        public string description = string.Empty;

        public List<TextOption> textOptions = new List<TextOption>();

        public bool autoGenBonusTextIfBlank = true;
        public string bonus = string.Empty;
        public string bonusAppend = string.Empty;

        /// <summary>
        /// mod_credits appears only in the bonus text; ApplyStatChanges does not grant it.
        /// </summary>
        public int mod_credits = 0;
        public Faction cachedFaction = null;
        /// <summary>
        /// This reputation change is labeled with the faction passed to GetBonusText, not with
        /// cachedFaction.
        /// </summary>
        public int cachedFaction_repMod = 0;

        public List<FactionRepMod> factionRepMods = new List<FactionRepMod>();

        public List<StarterItem> mod_gear = new List<StarterItem>();
        public List<StarterItem> mod_items = new List<StarterItem>();

        /// <summary>
        /// Accuracy, dodge and time-unit mods are whole percentage points. Crit, damage and health
        /// mods are fractions, shown times 100 in bonus text, so 0.15 reads as 15%.
        /// </summary>
        public int mod_base_hit = 0;
        public float mod_base_crit = 0;
        public int mod_base_dodge = 0;
        public float mod_base_dmg = 0;
        public int mod_base_tuMod = 0;
        public float mod_base_healthMod = 0;


        /// <summary>
        /// Adds each nonzero delta onto the character's base stats. This is not idempotent:
        /// applying the same origin twice doubles the change. A null pc is ignored.
        /// </summary>
        public virtual void ApplyStatChanges(PlayerCharacter pc) {
            if (!pc) {
                return;
            }
            if (mod_base_hit != 0)         { pc.base_hit      += mod_base_hit; }
            if (mod_base_crit != 0)        { pc.base_crit     += mod_base_crit; }
            if (mod_base_dmg != 0)         { pc.base_dmg      += mod_base_dmg; }
            if (mod_base_healthMod != 0)   { pc.base_healthMod += mod_base_healthMod; }
            if (mod_base_dodge != 0)       { pc.base_dodge    += mod_base_dodge; }
            if (mod_base_tuMod != 0)       { pc.base_tuMod    += mod_base_tuMod; }
        }


        /// <summary>
        /// Returns the hand-written bonus unless it is empty and autoGenBonusTextIfBlank is set. In
        /// that case it joins the reputation, stat, appended, gear, item and credit parts with ", "
        /// and prefixes "Gain : ". For example, mod_base_hit 5 and mod_base_crit 0.1 give "Gain : "
        /// plus the sign, "5% Accuracy, ", the sign again and "10% Crit". An origin with nothing to
        /// report yields an empty string with no prefix.
        /// </summary>
        public virtual string GetBonusText(Faction faction) {

            if (autoGenBonusTextIfBlank && bonus == string.Empty) {
                string ret = string.Empty;

                // Automatically create a text bonus
                if (cachedFaction_repMod != 0 && faction) {
                    // Shown only when a faction is passed in, and named after that faction.
                    ret = ret + TextFormatter.SignOf(cachedFaction_repMod) + Mathf.Abs(cachedFaction_repMod) + " Rep with " + faction.GetDisplayNameShort();
                }
                if (factionRepMods.Count > 0) {
                    foreach (FactionRepMod fmod in factionRepMods) {
                        // Entries with a null faction add no text at all.
                        if (fmod != null && fmod.faction) {
                            if (ret != string.Empty) { ret = ret + ", "; }
                            ret = ret + TextFormatter.SignOf(fmod.mod_rep) + Mathf.Abs(fmod.mod_rep) + " Rep with " + fmod.faction.GetDisplayNameShort();
                        }
                    }
                }

                // Credits collect mod_credits plus at most one gear entry's credits. They are
                // written last, after the gear and item text.
                int credits = 0;
                if (mod_credits != 0) { credits += mod_credits; }

                if (mod_base_hit != 0) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + TextFormatter.SignOf(mod_base_hit) + Mathf.Abs(mod_base_hit) + "% Accuracy";
                }
                if (mod_base_crit != 0) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + TextFormatter.SignOf(mod_base_crit) + Mathf.Abs(Mathf.Round(mod_base_crit*100)) + "% Crit";
                }
                if (mod_base_dmg != 0) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + TextFormatter.SignOf(mod_base_dmg) + Mathf.Abs(Mathf.Round(mod_base_dmg*100)) + "% Damage";
                }
                if (mod_base_healthMod != 0) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + TextFormatter.SignOf(mod_base_healthMod) + Mathf.Abs(Mathf.Round(mod_base_healthMod*100)) + "% Health";
                }
                if (mod_base_dodge != 0) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + TextFormatter.SignOf(mod_base_dodge) + Mathf.Abs(mod_base_dodge) + "% Dodge";
                }
                if (mod_base_tuMod != 0) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + TextFormatter.SignOf(mod_base_tuMod) + Mathf.Abs(mod_base_tuMod) + "% Time Unit Costs";
                }
                if (bonusAppend != string.Empty) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + bonusAppend;
                }

                // Gear next
                if (mod_gear.Count > 0) {
                    // Only the first gear entry with non-empty text for this faction contributes;
                    // the break skips any later matches.
                    foreach (StarterItem k in mod_gear) {
                        if (k != null) {
                            string text = k.GetBonusText(faction);
                            if (text != string.Empty) {
                                if (ret != string.Empty) { ret = ret + ", "; }
                                ret = ret + text;
                                break;
                            }
                        }
                    }
                }
                if (mod_gear.Count > 0) {
                    // Likewise, only the first gear entry with nonzero credits for this faction is
                    // counted. Item entries add text but never credits.
                    foreach (StarterItem k in mod_gear) {
                        if (k != null) {
                            if (k.GetBonusCredits(faction) != 0) {
                                credits += k.GetBonusCredits(faction);
                                break;
                            }
                        }
                    }
                }
                // Items ...
                if (mod_items.Count > 0) {
                    // Follows the same first-match rule as the gear text.
                    foreach (StarterItem k in mod_items) {
                        if (k != null) {
                            string text = k.GetBonusText(faction);
                            if (text != string.Empty) {
                                if (ret != string.Empty) { ret = ret + ", "; }
                                ret = ret + text;
                                break;
                            }
                        }
                    }
                }

                if (credits != 0) {
                    if (ret != string.Empty) { ret = ret + ", "; }
                    ret = ret + TextFormatter.SignOf(credits) + Mathf.Abs(credits) + " Credits";
                }

                if (ret != string.Empty) { ret = "Gain : " + ret; }

                return ret;
            }

            return bonus;

        }
    }


    public string DefaultGender = "Male";
    public string DefaultSpriteSetTag;
    public Sprite DefaultFigureSprite;
    public Sprite DefaultFigureSpriteMale;
    public Sprite DefaultFigureSpriteFemale;
    public Sprite DefaultBattleSprite;
    public Sprite DefaultBattleSprite_male;
    public Sprite DefaultBattleSprite_female;
    public Sprite DefaultShoutSpriteMale;
    public Sprite DefaultShoutSpriteFemale;
    public string DefaultBattleSpriteName_AlphaHack;

    public GameObject DefaultEventImage;

    /// <summary>
    /// One ability tree prefab per slot, with three slots by default.
    /// </summary>
    public AbilityTree[] AbilityTreePrefabs = new AbilityTree[3];

    public string DefaultCharacterName;

    public Item_Weapon DefaultWeapon;
    public Item_Shield DefaultShield;
    public Item_Armor DefaultArmor;
    public Item_Accessory DefaultAccessory;

    public Color ClassColor = Color.white;

    [System.Serializable]
    class ClassPhrase {
        public string phraseTag;
        public List<string> phrases;

        public ClassPhrase() {
            phrases = new List<string>();
        }
    }
    [SerializeField]
    List<ClassPhrase> ClassPhrases = new List<ClassPhrase>();

    public List<string> DocNames = new List<string>();

    /// <summary>
    /// Falls back to "Merc" when DisplayName is null or empty.
    /// </summary>
    public virtual string GetDisplayName() {
        return (string.IsNullOrEmpty (DisplayName))? "Merc" : DisplayName;
    }
    public virtual string GetInternalName() {
        // A set InternalName always wins; MercClassName is used only for assets whose InternalName
        // is Null.
        if (MercClassName != string.Empty && InternalName == ClassName.Null) {
            return MercClassName;
        }
        return InternalName.ToString();
    }
    /// <summary>
    /// Builds three sentences, for example "Weapon Skills : Pistols, Heavy Weapons.\nArmor Skills :
    /// Tactical.\nShield Skills : .". An empty list leaves its label followed directly by the
    /// period.
    /// </summary>
    public virtual string GetSkillText() {
        string ret = string.Empty;

        ret = ret + "Weapon Skills : ";
        for (int i = 0; i < weaponProficiencies.Count; i++) {
            if (weaponProficiencies[i] != null) {
                ret = ret + weaponProficiencies[i].GetText();
                if (i != weaponProficiencies.Count-1) {
                    ret = ret + ", ";
                }
            }
        }

        ret = ret + ".\nArmor Skills : ";
        for (int i = 0; i < armorProficiencies.Count; i++) {
            if (armorProficiencies[i] != null) {
                ret = ret + armorProficiencies[i].GetText();
                if (i != armorProficiencies.Count-1) {
                    ret = ret + ", ";
                }
            }
        }

        ret = ret + ".\nShield Skills : ";
        for (int i = 0; i < shieldProficiencies.Count; i++) {
            if (shieldProficiencies[i] != null) {
                ret = ret + shieldProficiencies[i].GetText();
                if (i != shieldProficiencies.Count-1) {
                    ret = ret + ", ";
                }
            }
        }

        ret = ret + ".";

        return ret;
    }

    /// <summary>
    /// An item that names another class as required cannot be equipped. Weapons, armor and
    /// shields must also match one of the class's proficiencies (the weapon sub-type only when
    /// the proficiency uses it; weapons are not checked while DEBUG_UseWeaponPro is off). Other
    /// items carry no proficiency and pass.
    /// </summary>
    public virtual bool CanEquip(InventoryItem item) {
        if (!item) {
            return false;
        }
        // A Null RequiredClass means any class may use the item. Merc classes, whose InternalName
        // is Null, only pass items with no required class.
        if (item.RequiredClass != ClassName.Null && item.RequiredClass != InternalName) {
            return false;
        }
        Item_Weapon weapon = item as Item_Weapon;
        if (weapon) {
            if (!DEBUG_UseWeaponPro) {
                return true;
            }
            foreach (WeaponPro pro in weaponProficiencies) {
                if (pro != null && pro.weaponClass == weapon.Category && (!pro.useWeaponSubClass || pro.weaponSubClass == weapon.SubType)) {
                    return true;
                }
            }
            return false;
        }
        Item_Armor armor = item as Item_Armor;
        if (armor) {
            foreach (ArmorPro pro in armorProficiencies) {
                if (pro != null && pro.armorClass == armor.Category) {
                    return true;
                }
            }
            return false;
        }
        Item_Shield shield = item as Item_Shield;
        if (shield) {
            foreach (ShieldPro pro in shieldProficiencies) {
                if (pro != null && pro.shieldClass == shield.Category) {
                    return true;
                }
            }
            return false;
        }
        return true;
    }
    public virtual Color GetClassColor() {
        return ClassColor;
    }
    public virtual bool IsFearImmune() {
        return fearImmune;
    }
    public virtual Sprite GetShoutSprite(bool isFemale) {
        return (!isFemale) ? DefaultShoutSpriteMale : DefaultShoutSpriteFemale;
    }

    public virtual string GetDocName() {
        // "Hotshot" is returned when DocNames is empty. The int overload of Random.Range excludes
        // its upper bound, so any index from 0 to Count-1 can be picked.
        string ret = "Hotshot";

        if (DocNames.Count > 0) {
            ret = DocNames[UnityEngine.Random.Range (0, DocNames.Count)];
        }

        return ret;
    }
    /// <summary>
    /// Picks a random phrase from the first ClassPhrase whose tag matches. A matching tag with no
    /// phrases, or no match at all, gives an empty string. Later entries with the same tag are
    /// never reached.
    /// </summary>
    public virtual string GetPhraseFor(string tag) {
        for (int i = 0; i < ClassPhrases.Count; i++) {
            if (ClassPhrases[i] != null) {
                if (ClassPhrases[i].phraseTag == tag) {
                    if (ClassPhrases[i].phrases.Count > 0) {
                        // This seeds a local generator, leaving Unity's global random generator
                        // untouched. derp is a serialized field on the asset, so
                        // its value is shared by all callers of this class.
                        System.Random phraseRng = new System.Random(derp);
                        // derp advances on every call so consecutive picks use different seeds.
                        // Once it passes 1000 it jumps to a random value from 0 to 999.
                        derp++;
                        if (derp > 1000) {
                            derp = UnityEngine.Random.Range (0, 1000);
                        }
                        return ClassPhrases[i].phrases[phraseRng.Next(0, ClassPhrases[i].phrases.Count)];
                    }
                    return string.Empty;
                }
            }
        }

        return string.Empty;
    }

    /// <summary>
    /// Standard classes are matched first, by the name of their InternalName. Merc assets are
    /// searched only when the requested name contains "MERC_". Null means no asset matched.
    /// </summary>
    static public CharacterClass GetClass(string targetInternalName) {
        GetAllClasses();

        foreach (CharacterClass cc in AllClasses) {
            if (cc.InternalName.ToString() == targetInternalName) {
                return cc;
            }
        }

        if (targetInternalName.Contains("MERC_")) {
            foreach (CharacterClass cc in MercClasses) {
                if (cc.MercClassName == targetInternalName) {
                    return cc;
                }
            }
        }

        return null;
    }

    /// <summary>
    /// Loads both folders on the first call only and keeps them in static arrays, so assets added
    /// later are not picked up. Code reading MercClasses directly must call this first. Only the
    /// standard classes are returned.
    /// </summary>
    static public CharacterClass[] GetAllClasses() {
        if (!LoadedAllClasses) {
            LoadedAllClasses = true;
            AllClasses = Resources.LoadAll<CharacterClass>("CharacterClasses");
            MercClasses = Resources.LoadAll<CharacterClass>("MercClasses");
        }
        return AllClasses;
    }
    [System.NonSerialized]
    static public CharacterClass[] AllClasses;
    [System.NonSerialized]
    static public CharacterClass[] MercClasses;
    [System.NonSerialized]
    static private bool LoadedAllClasses;

    public Item_Weapon.WeaponCategory FavoredWeaponClass = Item_Weapon.WeaponCategory.Pistol;
    public Item_Weapon.SubTypeCategory FavoredWeaponSubClass = Item_Weapon.SubTypeCategory.Multishot;
    public Item_Armor.ArmorCategory FavoredArmorClass = Item_Armor.ArmorCategory.Medium;
    public Item_Shield.ShieldCategory FavoredShieldClass = Item_Shield.ShieldCategory.Medium;

    /// <summary>
    /// Starts at 0, so the first phrase pick from a fresh asset uses seed 0.
    /// </summary>
    public int derp = 0;

    public bool useDemoAssignments = false;
    public List<Vector3> demoAssignment = new List<Vector3>();
}
