/*
 * Base component for manufacturers. It holds the naming fields, the tag stamped on items, and the
 * upgrade tables, plus lookups over those tables. Subclasses override ModifyItem and usually end
 * with GenerateUpgrade. GenerateUpgrade finds the first table whose type and category match the
 * item, asks that table for an index, and adds the selected upgrade. RegenerateUpgrade uses the
 * same matching with a caller-given index and only returns the upgrade. UpgradeTables must be
 * assigned, but entries that test false are skipped.
 */
using UnityEngine;

[System.Serializable]
public class Manufacturer : MonoBehaviour
{
	public string displayName = "COMPANY NAME HERE";
	public string itemPrefix = "PREFIX ";

	//This identifies what company made the item, for example a Weapon identified with AMR would know that it was made by Auroch.
	public string ManufacturerTag = "MUST BE DEFINED";
	
	//This reference a UpgradeTable
	public UpgradeTable[] UpgradeTables;
	
	/// <summary>
	/// The base version returns null; subclasses supply the per-type changes.
	/// </summary>
	public virtual InventoryItem ModifyItem(InventoryItem item)
	{
		return null;
	}
	
	/// <summary>
	/// Searches tables in array order and returns the first non-null FindUpgrade result, or null if
	/// no table has that name.
	/// </summary>
	public virtual ItemUpgrade GetUpgradeByName(string name)
	{
		ItemUpgrade upgradeItem = null;
		
		foreach(UpgradeTable ui in UpgradeTables)
		{
			if(ui)
			{
				upgradeItem = ui.FindUpgrade(name);
				if(upgradeItem != null)
					return upgradeItem;
			}
		}
		
		return null;
	}
	
	public virtual ItemUpgrade RegenerateUpgrade(InventoryItem item, int index)
	{
		return iRegenerateUpgrade(item, index);
	}
	
	/// <summary>
	/// Returns the upgrade chosen by the first matching table for the item's rarity at index.
	/// Weapons must match both category and subtype; armor and shields match on category only. Any
	/// other item type never matches and gives null.
	/// </summary>
	private ItemUpgrade iRegenerateUpgrade(InventoryItem item, int index)
	{
		ItemUpgrade upgrade = null;
		
		foreach(UpgradeTable ui in UpgradeTables)
		{
			if(ui)
			{
				if(item.Type == ui.Type)
				{
					switch(item.Type)
					{
						case InventoryItem.ItemType.Weapon:
							Item_Weapon weaponItem = item as Item_Weapon;
					
							if(weaponItem.Category == ui.Weapon_Category && weaponItem.SubType == ui.Weapon_SubType)
							{
								upgrade = ui.SelectUpgrade(weaponItem.Rarity, index);
								return upgrade;
							}
							break;
						case InventoryItem.ItemType.Armor:
							Item_Armor armorItem = item as Item_Armor;
					
							if(armorItem.Category == ui.Armor_Category)
							{
								upgrade = ui.SelectUpgrade(armorItem.Rarity, index);
								return upgrade;
							}
							break;
						case InventoryItem.ItemType.Shield:
							Item_Shield shieldItem = item as Item_Shield;
					
							if(shieldItem.Category == ui.Shield_Category)
							{
								upgrade = ui.SelectUpgrade(shieldItem.Rarity, index);
								return upgrade;
							}
							break;
					}
				}
			}
		}
		
		return null;
	}

	/// <summary>
	/// Sets ManufacturerTag even when no table matches. Only the first matching table adds one
	/// upgrade, and the same item object is returned either way.
	/// </summary>
	public virtual InventoryItem GenerateUpgrade(InventoryItem item)
	{
		InventoryItem returnItem;
		int index;
		
		returnItem = item;
		
		returnItem.ManufacturerTag = ManufacturerTag;
		
		foreach(UpgradeTable ui in UpgradeTables)
		{
			if(ui)
			{
				if(item.Type == ui.Type)
				{
					switch(item.Type)
					{
						case InventoryItem.ItemType.Weapon:
							Item_Weapon weaponItem = item as Item_Weapon;
					
							if(weaponItem.Category == ui.Weapon_Category && weaponItem.SubType == ui.Weapon_SubType)
							{
								// The index is computed once and passed to both SelectUpgrade and
								// AddUpgrade, so both use the same slot.
								index = ui.GetUpgradeIndex(weaponItem, weaponItem.Rarity);
								weaponItem.AddUpgrade(ui.SelectUpgrade(weaponItem.Rarity, index), index);
								returnItem = weaponItem;
								return returnItem;
							}
							break;
						case InventoryItem.ItemType.Armor:
							Item_Armor armorItem = item as Item_Armor;
					
							if(armorItem.Category == ui.Armor_Category)
							{
								index = ui.GetUpgradeIndex(armorItem, armorItem.Rarity);
								armorItem.AddUpgrade(ui.SelectUpgrade(armorItem.Rarity, index), index);
								returnItem = armorItem;
								return returnItem;
							}
							break;
						case InventoryItem.ItemType.Shield:
							Item_Shield shieldItem = item as Item_Shield;
					
							if(shieldItem.Category == ui.Shield_Category)
							{
								index = ui.GetUpgradeIndex(shieldItem, shieldItem.Rarity);
								shieldItem.AddUpgrade(ui.SelectUpgrade(shieldItem.Rarity, index), index);
								returnItem = shieldItem;
								return returnItem;
							}
							break;
					}
				}
			}
		}
		
		return returnItem;
	}
}
