/*
 * Zuse weapons gain accuracy, a lower TU cost and extra critical chance, and armor gains dodge.
 * Shields and other types are only branded. Each handler edits the item in place, then names it
 * and calls GenerateUpgrade.
 */
using UnityEngine;

[System.Serializable]
public class Zuse_Manufacturer : Manufacturer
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
		// rng is 1 to 6, which weights the bonus: +2 and +3 each come up 1 in 6, while +4 and +5
		// each come up 2 in 6.
		int rng = Random.Range(1, 7);
		
		switch(rng)
		{
			case 1:
				item.Accuracy += 2;
				break;
			case 2:
				item.Accuracy += 3;
				break;
			case 3:
			case 4:
				item.Accuracy += 4;
				break;
			case 5:
			case 6:
				item.Accuracy += 5;
				break;
		}
		
		if(item.Accuracy > 100)
			item.Accuracy = 100;
		
		// TU cost falls by 15 half the time, 20 a third of the time and 25 a sixth of the time. It
		// is then floored at 10, so 30 minus 25 gives 5, which is raised to 10.
		int rng2 = Random.Range(1, 7);
		switch(rng2)
		{
			case 1:
			case 2:
			case 3:
				item.TUCost -= 15;
				break;
			case 4:
			case 5:
				item.TUCost -= 20;
				break;
			case 6:
				item.TUCost -= 25;
				break;
		}
		
		if(item.TUCost < 10)
			item.TUCost = 10;
		
		// The float overload of Random.Range includes both ends, so the increase lies between 0.01
		// and 0.5.
		item.CriticalChance += Random.Range(0.01f, 0.5f);
		if(item.CriticalChance > 100)
			item.CriticalChance = 100;
		
		item.Manufacturer = displayName;
		item.GenerateDisplayName();
		
		GenerateUpgrade(item);
		
		return item;
	}
	
	public virtual Item_Armor DoArmorMod(Item_Armor item)
	{
		// Dodge gains +2 on three of six rolls, +3 on two and +5 on one, so +2 is the most common
		// result.
		int rng = Random.Range(1, 7);
		
		switch(rng)
		{
			case 1:
			case 2:
			case 5:
				item.DodgeChance += 2;
				break;
			case 3:
			case 4:
				item.DodgeChance += 3;
				break;
			case 6:
				item.DodgeChance += 5;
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
