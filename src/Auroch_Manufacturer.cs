/*
 * Gives Auroch-made items their stats and branding. Weapons get a random accuracy bonus, and
 * non-melee weapons also lose some damage. Lite and Medium armor gets a dodge bonus. Shields and
 * other types are only branded. ModifyItem routes each item by type to a Do...Mod handler. The
 * handler changes the passed object in place, sets Manufacturer, rebuilds the display name, and
 * calls the base GenerateUpgrade last.
 */
using UnityEngine;

[System.Serializable]
public class Auroch_Manufacturer : Manufacturer
{
	public override InventoryItem ModifyItem(InventoryItem item)
	{
		InventoryItem modifiedItem = null;
		
		// The as-casts assume Type matches the runtime class; on a mismatch the handler receives
		// null.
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
		// The int overload of Random.Range excludes its upper bound, so rng is 1 to 4 and exactly
		// one case runs.
		int rng = Random.Range(1, 5);
		
		switch(rng)
		{
			case 1:
				item.Accuracy += 3;
				break;
			case 2:
				item.Accuracy += 5;
				break;
			case 3:
				item.Accuracy += 8;
				break;
			case 4:
				item.Accuracy += 13;
				break;
		}
		
		if(item.Category != Item_Weapon.WeaponCategory.Melee)
		{
			// Each bound drops by 8 to 21 percent and is truncated. For example, DamageMin 10 at
			// 0.15 gives (int)8.5 = 8, and the result is floored at 1.
			item.DamageMin = (int)(item.DamageMin - (item.DamageMin * 1.0f * Random.Range(0.08f, 0.21f)));
			if(item.DamageMin < 1)
				item.DamageMin = 1;
			
			item.DamageMax = (int)(item.DamageMax - (item.DamageMax * 1.0f * Random.Range(0.08f, 0.21f)));
			// This keeps the range non-empty: a DamageMax that fell below DamageMin becomes
			// DamageMin + 1.
			if(item.DamageMax < item.DamageMin)
				item.DamageMax = item.DamageMin + 1;
		}
		
		if(item.Accuracy > 100)
			item.Accuracy = 100;
			
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Armor DoArmorMod(Item_Armor item)
	{
		// Armor categories other than Lite and Medium skip to branding with no stat change.
		switch(item.Category)
		{
			case Item_Armor.ArmorCategory.Lite:
				int rng3 = Random.Range(1, 5);
		
				switch(rng3)
				{
					case 1:
						item.DodgeChance += 1;
						break;
					case 2:
						item.DodgeChance += 3;
						break;
					case 3:
						item.DodgeChance += 5;
						break;
					case 4:
						item.DodgeChance += 8;
						break;
				}
				break;
			case Item_Armor.ArmorCategory.Medium:
				int rng2 = Random.Range(1, 5);
		
				switch(rng2)
				{
					case 1:
						item.DodgeChance += 1;
						break;
					case 2:
						item.DodgeChance += 3;
						break;
					case 3:
						item.DodgeChance += 5;
						break;
					case 4:
						item.DodgeChance += 8;
						break;
				}
				break;
		}
		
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
