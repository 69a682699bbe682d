/*
 * Gives a weapon a random manufacturer from alienNames and rebuilds its display name; ModifyItem
 * returns null for any item that is not a weapon.
 */
using System;
using UnityEngine;

[Serializable]
public class Alien_Manufacturer : Manufacturer
{
    public string[] alienNames;

    public override InventoryItem ModifyItem(InventoryItem item)
    {
        InventoryItem inventoryItem = null;
        if (item.Type == InventoryItem.ItemType.Weapon)
            inventoryItem = this.DoWeaponMod((Item_Weapon)item);
        return inventoryItem;
    }

    public virtual Item_Weapon DoWeaponMod(Item_Weapon item)
    {
        // Integer Random.Range excludes its maximum, so any index from 0 to length - 1 can be
        // picked.
        item.Manufacturer = this.alienNames[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(alienNames))];
        item.GenerateDisplayName();
        return item;
    }
}
