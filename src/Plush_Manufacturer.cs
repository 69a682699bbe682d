/*
 * Handles weapons only. displayName becomes both manufacturer and prefix and the name is rebuilt,
 * with no upgrade; other types return null.
 */
using UnityEngine;

[System.Serializable]
public class Plush_Manufacturer : Manufacturer
{
	public override InventoryItem ModifyItem(InventoryItem item)
	{
		InventoryItem modifiedItem = null;
		
		switch(item.Type)
		{
			case InventoryItem.ItemType.Weapon:
				modifiedItem = DoWeaponMod(item as Item_Weapon);
				break;
		}
		
		return modifiedItem;
	}
	
	public virtual Item_Weapon DoWeaponMod(Item_Weapon item)
	{
		item.Manufacturer = displayName;
		item.PrefixName = displayName;
		item.GenerateDisplayName();
		
		return item;
	}
}
