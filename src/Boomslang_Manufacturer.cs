/*
 * Brands Boomslang items without changing any stats. ModifyItem routes by item type, and each
 * handler sets Manufacturer to displayName, rebuilds the display name, then calls GenerateUpgrade.
 * Every handler returns the same object it received.
 */
using UnityEngine;

[System.Serializable]
public class Boomslang_Manufacturer : Manufacturer
{
	public override InventoryItem ModifyItem(InventoryItem item)
	{
		InventoryItem modifiedItem = null;
		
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
		
		// GenerateUpgrade also stamps ManufacturerTag, and it adds at most one upgrade, from the
		// first matching table.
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
