/*
 * Titan leaves weapons, shields and other types unchanged apart from branding and an upgrade.
 * Heavy armor gains crit resistance, proportional damage reduction and a TUModifier amount that
 * depends on rarity. Each handler changes the passed item in place and calls GenerateUpgrade last.
 */
using UnityEngine;

[System.Serializable]
public class Titan_Manufacturer : Manufacturer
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
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Armor DoArmorMod(Item_Armor item)
	{
		// The name is set before the stat changes here, but GenerateUpgrade still runs after them.
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		// Non-Heavy armor skips the rarity table entirely.
		switch(item.Category)
		{
			case Item_Armor.ArmorCategory.Heavy:
			// Common and any unlisted rarity get nothing. Damage reduction grows by a share of
			// itself: 0.40 at Epic becomes 0.48. Legendary adds no TUModifier, and lower rarities
			// add more of it.
			switch(item.Rarity)
			{
				case InventoryItem.RarityCategory.Uncommon:
					item.CritResistance += 0.10f;
					item.DamageReduction += item.DamageReduction * 0.10f;
					item.TUModifier += 40;
					break;
				case InventoryItem.RarityCategory.Rare:
					item.CritResistance += 0.15f;
					item.DamageReduction += item.DamageReduction * 0.10f;
					item.TUModifier += 30;
					break;
				case InventoryItem.RarityCategory.Epic:
					item.CritResistance += 0.25f;
					item.DamageReduction += item.DamageReduction * 0.20f;
					item.TUModifier += 20;
					break;
				case InventoryItem.RarityCategory.Legendary:
					item.CritResistance += 0.25f;
					item.DamageReduction += item.DamageReduction * 0.30f;
					break;
			}
			break;
		}
		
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
