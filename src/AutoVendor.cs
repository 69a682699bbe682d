/*
 * Sells each item as soon as it enters the player's backpack: the player gets its sell value in
 * credits and the item is removed.
 */
using System;
using UnityEngine;

[Serializable]
public class AutoVendor : MonoBehaviour
{
    public virtual void SM_OnAddToBackpack(InventoryItem i)
    {
        // Both checks use Unity's object truthiness, so a destroyed item or missing player info
        // skips the sale.
        if ((bool)i && (bool)Game.GetPlayerInfo())
        {
            // Credits are added before the item is removed, while `i.SellValue` can still be read
            // from the item being sold.
            Game.GetPlayerInfo().Inventory.AdjustCredits(i.SellValue);
            Game.GetPlayerInfo().Inventory.RemoveItem(i);
        }
    }
}
