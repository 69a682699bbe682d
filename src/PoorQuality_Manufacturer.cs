/*
 * For weapons only, picks a random poorQualityNames entry as both prefix and manufacturer and
 * rebuilds the name; no upgrade is added.
 */
using UnityEngine;

[System.Serializable]
public class PoorQuality_Manufacturer : Manufacturer
{
	public string[] poorQualityNames;
	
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
		// The int Range excludes Length, so the index is valid whenever the array has entries; an
		// empty array makes this indexing throw.
		item.PrefixName = poorQualityNames[Random.Range(0, poorQualityNames.Length)];
		item.Manufacturer = item.PrefixName;
		item.GenerateDisplayName();
		
		return item;
	}
}
