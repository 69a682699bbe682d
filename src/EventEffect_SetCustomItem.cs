/*
 * Configures one of three item generator singletons (weapon, armor or shield, chosen by itemType)
 * with forced properties, and can then generate an item and hand it to another object. Each forced
 * value is pushed only when it is set: a non-empty string, a non-Null rarity, or its _On flag.
 * Unset fields leave the generator's existing forces as they are. RESET instead clears all forces
 * and does nothing else. SM_SetRarity and SM_ShareInputText let other objects change the forced
 * quality and name by message.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EventEffect_SetCustomItem : EventEffect
{
    /// <summary>
    /// The Null default makes TriggerEffect log and do nothing until a type is chosen.
    /// </summary>
    public InventoryItem.ItemType itemType = InventoryItem.ItemType.Null;

    public string FORCE_Manufacturer = string.Empty;

    public bool FORCE_Type_On;

    public Item_Weapon.WeaponCategory FORCE_Type;

    public bool FORCE_SubType_On;

    public Item_Weapon.SubTypeCategory FORCE_SubType;

    public bool FORCE_ArmorCategory_On;

    public Item_Armor.ArmorCategory FORCE_ArmorCategory;

    public bool FORCE_ShieldCategory_On;

    public Item_Shield.ShieldCategory FORCE_ShieldCategory;

    /// <summary>
    /// Null means no quality is forced on the generator.
    /// </summary>
    public InventoryItem.RarityCategory FORCE_Quality = InventoryItem.RarityCategory.Null;

    public string FORCE_Color = string.Empty;

    public string FORCE_Name = string.Empty;

    /// <summary>
    /// Added to the base level; a mission difficulty of 10 with levelMod -2 generates at level 8.
    /// </summary>
    public int levelMod;

    public bool CREATE;

    /// <summary>
    /// Receiver of the generated item's LootPackage; without it the created item is only logged.
    /// </summary>
    public GameObject OnCreateShareWith;

    /// <summary>
    /// Holds the last generated item; each new creation replaces it.
    /// </summary>
    private InventoryItem item;

    public bool RESET;

    /// <summary>
    /// A fresh package is built per creation, so each share carries exactly the one new item.
    /// </summary>
    private LootPackage lootPackage;

    private bool DEBUG_log = true;

    /// <summary>
    /// Maps lowercase rarity names to FORCE_Quality; any other string, including other casing,
    /// leaves it unchanged. Only the field changes here; the generator receives it on the next
    /// trigger.
    /// </summary>
    public virtual void SM_SetRarity(string r)
    {
        switch (r)
        {
            case "common":
                FORCE_Quality = InventoryItem.RarityCategory.Common;
                break;
            case "uncommon":
                FORCE_Quality = InventoryItem.RarityCategory.Uncommon;
                break;
            case "rare":
                FORCE_Quality = InventoryItem.RarityCategory.Rare;
                break;
            case "epic":
                FORCE_Quality = InventoryItem.RarityCategory.Epic;
                break;
            case "legendary":
                FORCE_Quality = InventoryItem.RarityCategory.Legendary;
                break;
        }
    }

    /// <summary>
    /// Only Weapon, Armor and Shield have handlers; any other type logs with this object as context
    /// and stops.
    /// </summary>
    public override void TriggerEffect(EventClass caller)
    {
        switch (itemType)
        {
            case InventoryItem.ItemType.Weapon:
                DoWeapon();
                break;
            case InventoryItem.ItemType.Armor:
                DoArmor();
                break;
            case InventoryItem.ItemType.Shield:
                DoShield();
                break;
            default:
                UnityEngine.Debug.Log(RuntimeServices.op_Addition(this, " does not have an itemType defined and will not execute"), gameObject);
                break;
        }
    }

    /// <summary>
    /// Message receiver that makes the given text the forced name for the next trigger.
    /// </summary>
    public virtual void SM_ShareInputText(string s)
    {
        FORCE_Name = s;
        UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " force name was remotely set to "), s), gameObject);
    }

    /// <summary>
    /// Uses FORCE_ShieldCategory_On and FORCE_ShieldCategory as the forced type; the weapon and
    /// armor type fields are ignored on this path.
    /// </summary>
    private void DoShield()
    {
        ItemGenerator_Shield instance = ItemGenerator_Shield.GetInstance();
        // Unity's object truth test: a missing or destroyed generator logs an error and ends the
        // call.
        if (!instance)
        {
            UnityEngine.Debug.LogError(RuntimeServices.op_Addition(this, " does could not find instance of ItemGenerator_Shield and will not execute"), gameObject);
        }
        else if (RESET)
        {
            // RESET wins over every force and over CREATE; it only clears the generator.
            instance.ResetAllForces();
        }
        else
        {
            if (FORCE_Manufacturer != string.Empty)
            {
                instance.Set_FORCE_Manufacturer(FORCE_Manufacturer);
            }
            if (FORCE_ShieldCategory_On)
            {
                instance.Set_FORCE_Type(FORCE_ShieldCategory);
            }
            if (FORCE_Quality != InventoryItem.RarityCategory.Null)
            {
                instance.Set_FORCE_Quality(FORCE_Quality);
            }
            if (FORCE_Color != string.Empty)
            {
                instance.Set_FORCE_Color(FORCE_Color);
            }
            if (FORCE_Name != string.Empty)
            {
                instance.Set_FORCE_Name(FORCE_Name);
            }
            // Without CREATE the forces are left set on the generator and no item is made.
            if (!CREATE)
            {
                return;
            }
            // Mission difficulty is used when a mission exists; otherwise the party's highest
            // level is the base.
            if ((bool)Game.GetMission())
            {
                item = instance.GenerateShield_Good(Game.GetMission().GetEffectiveDifficulty() + levelMod);
            }
            else
            {
                item = instance.GenerateShield_Good(Game.GetPlayerInfo().Party.HighestLevel() + levelMod);
            }
            // A failed generation skips sharing without any log.
            if ((bool)item)
            {
                if ((bool)OnCreateShareWith)
                {
                    lootPackage = new LootPackage();
                    lootPackage.Add(item);
                    // With DontRequireReceiver, if OnCreateShareWith has no handler the package is
                    // dropped without an error.
                    OnCreateShareWith.SendMessage("SM_SetLootPackage", lootPackage, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " created "), item.GetDisplayName()), " but does not have a target to share it with"), gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Follows the shield flow, with FORCE_ArmorCategory_On and FORCE_ArmorCategory as the forced
    /// type.
    /// </summary>
    private void DoArmor()
    {
        ItemGenerator_Armor instance = ItemGenerator_Armor.GetInstance();
        if (!instance)
        {
            UnityEngine.Debug.LogError(RuntimeServices.op_Addition(this, " does could not find instance of ItemGenerator_Armor and will not execute"), gameObject);
        }
        else if (RESET)
        {
            instance.ResetAllForces();
        }
        else
        {
            if (FORCE_Manufacturer != string.Empty)
            {
                instance.Set_FORCE_Manufacturer(FORCE_Manufacturer);
            }
            if (FORCE_ArmorCategory_On)
            {
                instance.Set_FORCE_Type(FORCE_ArmorCategory);
            }
            if (FORCE_Quality != InventoryItem.RarityCategory.Null)
            {
                instance.Set_FORCE_Quality(FORCE_Quality);
            }
            if (FORCE_Color != string.Empty)
            {
                instance.Set_FORCE_Color(FORCE_Color);
            }
            if (FORCE_Name != string.Empty)
            {
                instance.Set_FORCE_Name(FORCE_Name);
            }
            if (!CREATE)
            {
                return;
            }
            if ((bool)Game.GetMission())
            {
                item = instance.GenerateArmor_Good(Game.GetMission().GetEffectiveDifficulty() + levelMod);
            }
            else
            {
                item = instance.GenerateArmor_Good(Game.GetPlayerInfo().Party.HighestLevel() + levelMod);
            }
            if ((bool)item)
            {
                if ((bool)OnCreateShareWith)
                {
                    lootPackage = new LootPackage();
                    lootPackage.Add(item);
                    OnCreateShareWith.SendMessage("SM_SetLootPackage", lootPackage, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " created "), item.GetDisplayName()), " but does not have a target to share it with"), gameObject);
                }
            }
        }
    }

    /// <summary>
    /// Follows the shield flow, but the weapon generator takes both a forced type and a forced
    /// subtype, each behind its own _On flag.
    /// </summary>
    private void DoWeapon()
    {
        ItemGenerator_Weapon instance = ItemGenerator_Weapon.GetInstance();
        if (!instance)
        {
            UnityEngine.Debug.LogError(RuntimeServices.op_Addition(this, " does could not find instance of ItemGenerator_Weapon and will not execute"), gameObject);
        }
        else if (RESET)
        {
            instance.ResetAllForces();
        }
        else
        {
            if (FORCE_Manufacturer != string.Empty)
            {
                instance.Set_FORCE_Manufacturer(FORCE_Manufacturer);
            }
            if (FORCE_Type_On)
            {
                instance.Set_FORCE_Type(FORCE_Type);
            }
            // The subtype is forced independently of the type; either can be on without the other.
            if (FORCE_SubType_On)
            {
                instance.Set_FORCE_SubType(FORCE_SubType);
            }
            if (FORCE_Quality != InventoryItem.RarityCategory.Null)
            {
                instance.Set_FORCE_Quality(FORCE_Quality);
            }
            if (FORCE_Color != string.Empty)
            {
                instance.Set_FORCE_Color(FORCE_Color);
            }
            if (FORCE_Name != string.Empty)
            {
                instance.Set_FORCE_Name(FORCE_Name);
            }
            if (!CREATE)
            {
                return;
            }
            if ((bool)Game.GetMission())
            {
                item = instance.GenerateWeapon_Good(Game.GetMission().GetEffectiveDifficulty() + levelMod);
            }
            else
            {
                item = instance.GenerateWeapon_Good(Game.GetPlayerInfo().Party.HighestLevel() + levelMod);
            }
            if ((bool)item)
            {
                if ((bool)OnCreateShareWith)
                {
                    lootPackage = new LootPackage();
                    lootPackage.Add(item);
                    OnCreateShareWith.SendMessage("SM_SetLootPackage", lootPackage, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(this, " created "), item.GetDisplayName()), " but does not have a target to share it with"), gameObject);
                }
            }
        }
    }
}
