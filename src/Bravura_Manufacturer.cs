/*
 * Gives Bravura items their stats. Every weapon gains threat. Heavy weapons gain more accuracy,
 * while other weapons lose some damage for a smaller accuracy gain. Armor gains damage reduction
 * and a health modifier. Shields and other types are only branded. Each handler edits the item in
 * place, sets Manufacturer, rebuilds the name, and calls GenerateUpgrade last.
 */
using UnityEngine;

[System.Serializable]
public class Bravura_Manufacturer : Manufacturer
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
		// rng is 1 to 4 because the int Range excludes 5, so Mod_Threat always rises by 0.10 to
		// 0.25.
		int rng = Random.Range(1, 5);
		
		switch(rng)
		{
			case 1:
				item.Mod_Threat += 0.10f;
				break;
			case 2:
				item.Mod_Threat += 0.15f;
				break;
			case 3:
				item.Mod_Threat += 0.20f;
				break;
			case 4:
				item.Mod_Threat += 0.25f;
				break;
		}
		
		// A Heavy value in either SubType or Category selects the accuracy-only branch.
		if(item.SubType == Item_Weapon.SubTypeCategory.Heavy || item.Category == Item_Weapon.WeaponCategory.Heavy)
		{
			int rng2 = Random.Range(1, 5);
	
			switch(rng2)
			{
				case 1:
					item.Accuracy += 2;
					break;
				case 2:
					item.Accuracy += 4;
					break;
				case 3:
					item.Accuracy += 6;
					break;
				case 4:
					item.Accuracy += 8;
					break;
			}
			
			if(item.Accuracy > 100)
				item.Accuracy = 100;
		}
		else
		{
			// Non-heavy weapons lose 4 to 15 percent on each bound, truncated; for example,
			// DamageMin 20 at 0.10 gives 18.
			item.DamageMin = (int)(item.DamageMin - (item.DamageMin * 1.0f * Random.Range(0.04f, 0.15f)));
			if(item.DamageMin < 1)
				item.DamageMin = 1;
			
			item.DamageMax = (int)(item.DamageMax - (item.DamageMax * 1.0f * Random.Range(0.04f, 0.15f)));
			// A DamageMax below DamageMin is rebuilt as DamageMin plus 10 percent plus 1. For
			// example, DamageMin 20 gives (int)(20 + 3) = 23.
			if(item.DamageMax < item.DamageMin)
				item.DamageMax = (int)(item.DamageMin + (item.DamageMin * 0.1f + 1));
			
			int rng3 = Random.Range(1, 5);
	
			switch(rng3)
			{
				case 1:
					item.Accuracy += 1;
					break;
				case 2:
					item.Accuracy += 2;
					break;
				case 3:
					item.Accuracy += 3;
					break;
				case 4:
					item.Accuracy += 4;
					break;
			}
			
			if(item.Accuracy > 100)
				item.Accuracy = 100;
		}
		
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Armor DoArmorMod(Item_Armor item)
	{
		// Two independent rolls of 1 to 4 add flat amounts to DamageReduction and Mod_Health;
		// neither value is capped here.
		int rng = Random.Range(1, 5);
		
		switch(rng)
		{
			case 1:
				item.DamageReduction += 0.03f;
				break;
			case 2:
				item.DamageReduction += 0.05f;
				break;
			case 3:
				item.DamageReduction += 0.08f;
				break;
			case 4:
				item.DamageReduction += 0.10f;
				break;
		}
		
		int rng2 = Random.Range(1, 5);

		switch(rng2)
		{
			case 1:
				item.Mod_Health += 0.03f;
				break;
			case 2:
				item.Mod_Health += 0.05f;
				break;
			case 3:
				item.Mod_Health += 0.08f;
				break;
			case 4:
				item.Mod_Health += 0.10f;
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
