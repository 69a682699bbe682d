/*
 * Generates one random item when the event fires. The item is a weapon, armor, shield or
 * accessory, or any item for other types. Its level is that of a random party member plus
 * itemLevelMod. The item is parented under this object, announced with a loot popup and added to
 * the inventory, and the AddItem result is not checked.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable()]
public class EventEffect_GiveRandomItem : EventEffect
{
    public InventoryItem.ItemType itemType;
    public InventoryItem.RarityCategory quality;
    public int itemLevelMod;

    /// <summary>
    /// Null type and Null quality select the generic generator with an unset quality.
    /// </summary>
    public EventEffect_GiveRandomItem()
    {
        itemType = InventoryItem.ItemType.Null;
        quality = InventoryItem.RarityCategory.Null;
    }

    public override void TriggerEffect(EventClass caller)
    {
        InventoryItem item = null;
        switch (this.itemType)
        {
            case InventoryItem.ItemType.Weapon:
                item = ItemGenerator_Weapon.GenerateWeapon_Random(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + itemLevelMod, this.quality);
                break;
            case InventoryItem.ItemType.Armor:
                item = ItemGenerator_Armor.GenerateArmor_Random(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + this.itemLevelMod, this.quality);
                break;
            case InventoryItem.ItemType.Shield:
                item = ItemGenerator_Shield.GenerateShield_Random(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + itemLevelMod, this.quality);
                break;
            // Accessories ignore level and quality. Every other type uses the generic
            // level-and-quality generator.
            default:
                if (this.itemType == InventoryItem.ItemType.Accessory)
                {
                    item = ItemGenerator.GetRandomAccessory();
                    break;
                }
                else
                    item = ItemGenerator.GetRandomItem(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + itemLevelMod, this.quality);
                break;
        }
        // A null result from a generator is only logged, and nothing is given.
        if (item != null)
        {
            item.transform.parent = this.transform;
            PopupMessage.GetInstance().ShowMessage_Loot(item);
            Game.GetPlayerInfo().Inventory.AddItem(item);
        }
        else
            UnityEngine.Debug.Log("ERROR! Attempted to add random inventory item via event, but item object was null");
    }
}
