/*
 * Raises Mod_Maneuver by rarity on FoxKin items of every type before branding them. ModifyItem
 * routes by type. Each handler calls FoxKinIt first, then sets Manufacturer, rebuilds the display
 * name, and finishes with GenerateUpgrade.
 */
using UnityEngine;

[System.Serializable]
public class FoxKin_Manufacturer : Manufacturer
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
	
	/// <summary>
	/// Adds 0, 5, 10, 15 or 20 for Common through Legendary; any other rarity leaves the item
	/// unchanged. For example, a Legendary item with Mod_Maneuver 3 ends at 23.
	/// </summary>
	private void FoxKinIt(InventoryItem item)
	{
		switch(item.Rarity)
		{
			case InventoryItem.RarityCategory.Common:
				item.Mod_Maneuver += 0;
				break;
			case InventoryItem.RarityCategory.Uncommon:
				item.Mod_Maneuver += 5;
				break;
			case InventoryItem.RarityCategory.Rare:
				item.Mod_Maneuver += 10;
				break;
			case InventoryItem.RarityCategory.Epic:
				item.Mod_Maneuver += 15;
				break;
			case InventoryItem.RarityCategory.Legendary:
				item.Mod_Maneuver += 20;
				break;
		}
	}
	
	public virtual Item_Weapon DoWeaponMod(Item_Weapon item)
	{
		FoxKinIt(item);
		
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Armor DoArmorMod(Item_Armor item)
	{
		FoxKinIt(item);
		
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Shield DoShieldMod(Item_Shield item)
	{
		FoxKinIt(item);
		
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual InventoryItem DoGenericMod(InventoryItem item)
	{
		FoxKinIt(item);
		
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
}
