/*
 * Haufen weapons gain extra shots and 5 to 15 percent more damage. Armor, shields and other types
 * are only branded and upgraded. ModifyItem routes by type, and each handler changes the item in
 * place before GenerateUpgrade.
 */
using UnityEngine;

[System.Serializable]
public class Haufen_Manufacturer : Manufacturer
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
		// The int Range excludes 4, so ShotCount rises by 0 to 3 and may not change at all.
		int rng = Random.Range(0, 4);
		item.ShotCount += rng;
		
		// Damage scales up with truncation: DamageMin 10 at 0.12 gives (int)11.2 = 11. The floor
		// at 1 only matters for a starting value of 0 or below.
		item.DamageMin = (int)(item.DamageMin + (item.DamageMin * 1.0f * Random.Range(0.05f, 0.15f)));
		if(item.DamageMin < 1)
			item.DamageMin = 1;
		
		item.DamageMax = (int)(item.DamageMax + (item.DamageMax * 1.0f * Random.Range(0.05f, 0.15f)));
		// A DamageMax below DamageMin is reset to DamageMin + 1.
		if(item.DamageMax < item.DamageMin)
			item.DamageMax = item.DamageMin + 1;
		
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
