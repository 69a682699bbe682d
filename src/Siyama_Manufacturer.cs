/*
 * Siyama weapons trade a little damage for accuracy, while other types are only branded and
 * upgraded. ModifyItem routes by type, and each handler edits the item in place before
 * GenerateUpgrade.
 */
using UnityEngine;

[System.Serializable]
public class Siyama_Manufacturer : Manufacturer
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
		// The int Range excludes 6, so Accuracy gains 2 to 5 and is then capped at 100.
		item.Accuracy += Random.Range(2, 6);
		if(item.Accuracy > 100)
			item.Accuracy = 100;
		
		// Each bound loses 5 to 10 percent, truncated. Here a DamageMax below DamageMin is set
		// equal to it, so the two bounds can match.
		item.DamageMin = (int)(item.DamageMin - (item.DamageMin * 1.0f * Random.Range(0.05f, 0.1f)));
		if(item.DamageMin < 1)
			item.DamageMin = 1;
		
		item.DamageMax = (int)(item.DamageMax - (item.DamageMax * 1.0f * Random.Range(0.05f, 0.1f)));
		if(item.DamageMax < item.DamageMin)
			item.DamageMax = item.DamageMin;
		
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
