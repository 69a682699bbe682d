/*
 * Brands items without changing stats. ModifyItem routes by type, and each handler sets
 * Manufacturer, regenerates the display name, and calls GenerateUpgrade, which also stamps
 * ManufacturerTag.
 */
using UnityEngine;

[System.Serializable]
public class Example_Manufacturer : Manufacturer
{
	public override InventoryItem ModifyItem(InventoryItem item)
	{
		InventoryItem modifiedItem = null;
		
		// Weapon, Armor and Shield go to typed handlers through as-casts. Any other type goes to
		// DoGenericMod, which works on the base InventoryItem.
		switch(item.Type)
		{
			case InventoryItem.ItemType.Weapon:
				modifiedItem = DoWeaponMod(item as Item_Weapon);
				break;
			case InventoryItem.ItemType.Armor:
				modifiedItem = DoArmorMod(item as Item_Armor);
				break;
			case InventoryItem.ItemType.Shield:
				modifiedItem = DoShieldMod(item as Item_Shield);
				break;
			default:
				modifiedItem = DoGenericMod(item);
				break;
		}
		
		return modifiedItem;
	}
	
	public virtual Item_Weapon DoWeaponMod(Item_Weapon item)
	{
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Armor DoArmorMod(Item_Armor item)
	{
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Shield DoShieldMod(Item_Shield item)
	{
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual InventoryItem DoGenericMod(InventoryItem item)
	{
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
}
