/*
 * UpgradeTable keeps item upgrades in five arrays, one for each rarity. Two edit helpers maintain
 * them: one appends the staged upgrade to every array, the other empties them all. When an upgrade
 * is rolled, GetUpgradeIndex picks a random position in the array for the rarity. For weapons,
 * shields and armour it then either steers that pick toward the item's workingElement or gives the
 * item the element of the upgrade it picked. The indices it returns are positions in that rarity's
 * array and are read back with SelectUpgrade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Corale.Colore.Razer;
using UnityScript.Lang;

[Serializable()]
public class UpgradeTable : MonoBehaviour
{
    public InventoryItem.ItemType Type;
    public Item_Weapon.WeaponCategory Weapon_Category;
    public Item_Weapon.SubTypeCategory Weapon_SubType;
    public Item_Armor.ArmorCategory Armor_Category;
    public Item_Shield.ShieldCategory Shield_Category;
    public ItemUpgrade[] Upgrades_Common;
    public ItemUpgrade[] Upgrades_Uncommon;
    public ItemUpgrade[] Upgrades_Rare;
    public ItemUpgrade[] Upgrades_Epic;
    public ItemUpgrade[] Upgrades_Legendary;
    /// <summary>
    /// This is a staging slot: AddNewUpgrade copies it into all five arrays and then resets it to
    /// null.
    /// </summary>
    public ItemUpgrade EDIT_AddToTable;
    /// <summary>
    /// Each array is rebuilt from its non-null entries, and the staged upgrade is appended at the
    /// end, so empty slots are dropped as well; for example, Common [A, null, B] becomes [A, B, X].
    /// No duplicate check is made, so staging the same upgrade twice lists it twice.
    /// </summary>
    public virtual void  AddNewUpgrade ()
{
	if (  EDIT_AddToTable)
	{
		var table= new List<ItemUpgrade>();
		var u=0;
		
		foreach(var ui in Upgrades_Common)
		{
			if(ui)table.Add(ui);
		}
		
		table.Add(EDIT_AddToTable);
		Upgrades_Common = new ItemUpgrade[table.Count];
		for( u=0; u < Upgrades_Common.Length; ++u)
		{
			Upgrades_Common[u]=table[u];
		}
		
		
		
		
		table = new List<ItemUpgrade>();
		
		foreach(var uaa in Upgrades_Uncommon)
		{
			if(uaa)table.Add(uaa);
		}
		
		table.Add(EDIT_AddToTable);
		Upgrades_Uncommon = new ItemUpgrade[table.Count];
		for( u=0; u < Upgrades_Uncommon.Length; ++u)
		{
			Upgrades_Uncommon[u]=table[u];
		}
		
		
		
		table = new List<ItemUpgrade>();
		
		foreach(var uab in Upgrades_Rare)
		{
			if(uab)table.Add(uab);
		}
		
		table.Add(EDIT_AddToTable);
		Upgrades_Rare = new ItemUpgrade[table.Count];
		for( u=0; u < Upgrades_Rare.Length; ++u)
		{
			Upgrades_Rare[u]=table[u];
		}
		
		
		
		
		table=new List<ItemUpgrade>();
		
		foreach(var uac in Upgrades_Epic)
		{
			if(uac)table.Add(uac);
		}
		
		table.Add(EDIT_AddToTable);
		Upgrades_Epic = new ItemUpgrade[table.Count];
		for( u=0; u < Upgrades_Epic.Length; ++u)
		{
			Upgrades_Epic[u]=table[u];
		}
		
		
		
		table = new List<ItemUpgrade>();
		
		foreach(var uad in Upgrades_Legendary)
		{
			if(uad)table.Add(uad);
		}
		
		table.Add(EDIT_AddToTable);
		Upgrades_Legendary = new ItemUpgrade[table.Count];
		for( u=0; u < Upgrades_Legendary.Length; ++u)
		{
			Upgrades_Legendary[u]=table[u];
		}
		
		
		
		Debug.Log("Added "+EDIT_AddToTable+" to all upgrade tables.");
		
		// Clearing the slot makes a second call do nothing until another upgrade is staged.
		EDIT_AddToTable = null;
	}
}

	public virtual void  ClearTables ()
{
		// The arrays are set to empty ones rather than null, so later loops and Length reads still
		// work.
		Upgrades_Common = new ItemUpgrade[0];
		Upgrades_Uncommon = new ItemUpgrade[0];
		Upgrades_Rare = new ItemUpgrade[0];
		Upgrades_Epic = new ItemUpgrade[0];
		Upgrades_Legendary = new ItemUpgrade[0];
	}

	/// <summary>
	/// The arrays are searched from Common to Legendary by object name, and the first match is
	/// returned; if the same name is in several arrays, the lowest rarity wins, and null comes back
	/// when nothing matches.
	/// </summary>
	public virtual ItemUpgrade FindUpgrade (string name)
{
		var me=this;
		ItemUpgrade result= null;
		
		result = me.SearchTable(Upgrades_Common,name);
		if(!result)result = me.SearchTable(Upgrades_Uncommon,name);
		if(!result)result = me.SearchTable(Upgrades_Rare,name);
		if(!result)result = me.SearchTable(Upgrades_Epic,name);
		if(!result)result = me.SearchTable(Upgrades_Legendary,name);
		
		return result;
		
}
		
		private ItemUpgrade SearchTable(ItemUpgrade[] t, string name)
		{
			ItemUpgrade result=null;
			
			foreach(var ui in t)
			{
				// The implicit bool check skips empty entries before their name is read.
				if(ui && ui.name==name)
				{
					return ui;
				}
			}
			
			return result;
		}
	
	/// <summary>
	/// If any upgrade in the rarity's array favours the class, one of them is picked at random and
	/// its position is returned; otherwise the index passed in comes back unchanged. For example,
	/// with Rare [A favours X, B favours Y, C favours Y] and favour Y, the result is 1 or 2. A
	/// rarity not listed in the switch leaves target null and also returns the index unchanged.
	/// </summary>
	public virtual int  GetUpgradeIndexFor (CharacterClass.ClassName favor, InventoryItem.RarityCategory rarity, int index)
{
		var result = index;
	
		var matchTable = new List<ItemUpgrade>();
		ItemUpgrade[] target= null;
		
		switch(rarity)
		{
		
		case InventoryItem.RarityCategory.Common:
		target= Upgrades_Common;
		break;
		case InventoryItem.RarityCategory.Uncommon:
		target = Upgrades_Uncommon;
		break;
		case InventoryItem.RarityCategory.Rare:
		target = Upgrades_Rare;
		break;
		case InventoryItem.RarityCategory.Epic:
		target = Upgrades_Epic;
		break;
		case InventoryItem.RarityCategory.Legendary:
		target = Upgrades_Legendary;
		break;
		
		}
		
		
		if(target!=null)
		{
			//// build list of possible matches ////
		
		foreach(var ui in target)
		{
			if(ui && ui.FavorsClass == favor )matchTable.Add(ui);
		}
		
		//// if at least one is a match, use a new random selection instead ////
		/// and then set result to the index of the table//
		
		if(matchTable.Count > 0)
		{
		var item = matchTable[UnityEngine.Random.Range(0,matchTable.Count)];
		
		// The match is found by reference, so an upgrade listed twice always resolves to its first
		// position.
		for(var i =0; i < target.Length; ++i)
		{
			if(target[i] == item)
			{
				result = i;
				break;
			}
		}
		}
		
		}
		
		
		return result;
		
}
	
	public virtual int  GetUpgradeIndex (InventoryItem item, InventoryItem.RarityCategory rarity)
{
		// Integer Random.Range excludes its upper bound, so the roll falls between 0 and Length-1
		// of that rarity's array.
		var result = 0;
		
	switch(rarity)
		{
		
		case InventoryItem.RarityCategory.Common:
		result = UnityEngine.Random.Range(0, Upgrades_Common.Length);
		break;
		case InventoryItem.RarityCategory.Uncommon:
		result = UnityEngine.Random.Range(0, Upgrades_Uncommon.Length);
		break;
		case InventoryItem.RarityCategory.Rare:
		result = UnityEngine.Random.Range(0, Upgrades_Rare.Length);
		break;
		case InventoryItem.RarityCategory.Epic:
		result = UnityEngine.Random.Range(0, Upgrades_Epic.Length);
		break;
		case InventoryItem.RarityCategory.Legendary:
		result = UnityEngine.Random.Range(0,Upgrades_Legendary.Length);
		break;	
		}
		
		// If the weapon already has an element and the rolled upgrade favours another one, the
		// pick is redirected to an upgrade favouring the weapon's element when such an upgrade
		// exists. If the weapon's element is Null, it takes on the rolled upgrade's element, so
		// later rolls for that item keep to it. The shield and armour blocks below do the same.
		if( item as Item_Weapon)
		{
			var select = this.SelectUpgrade(rarity, result);
			
			if((item as Item_Weapon).workingElement != ElementType.Null)
			{
			if(select.FavorsElement != (item as Item_Weapon).workingElement)
			{
				// Passing result as the fallback keeps the original roll when no upgrade in the
				// array favours this element.
				result = this.GetUpgradeIndexFor((item as Item_Weapon).workingElement,rarity,result);
			}
			}else  (item as Item_Weapon).workingElement = select.FavorsElement;
		}
	
		if( item as Item_Shield)
		{
			var select = this.SelectUpgrade(rarity, result);
			
			if((item as Item_Shield).workingElement != ElementType.Null)
			{
			if(select.FavorsElement != (item as Item_Shield).workingElement)
			{
				result = this.GetUpgradeIndexFor((item as Item_Shield).workingElement,rarity,result);
			}
			}else  (item as Item_Shield).workingElement = select.FavorsElement;
		}
		
		if( item as Item_Armor)
		{
			var select = this.SelectUpgrade(rarity, result);
			
			if((item as Item_Armor).workingElement != ElementType.Null)
			{
			if(select.FavorsElement != (item as Item_Armor).workingElement)
			{
				result = this.GetUpgradeIndexFor((item as Item_Armor).workingElement,rarity,result);
			}
			}else  (item as Item_Armor).workingElement = select.FavorsElement;
		}
	

		return result;
}
	
	/// <summary>
	/// This overload works like the class-based one but matches on FavorsElement; for example,
	/// favour Fire over [A Cryo, B Fire] always returns 1.
	/// </summary>
	public virtual int  GetUpgradeIndexFor(ElementType favor, InventoryItem.RarityCategory rarity, int index)
	{
		var result = index;
	
		var matchTable = new List<ItemUpgrade>();
		ItemUpgrade[] target= null;
		
		switch(rarity)
		{
		
		case InventoryItem.RarityCategory.Common:
		target= Upgrades_Common;
		break;
		case InventoryItem.RarityCategory.Uncommon:
		target = Upgrades_Uncommon;
		break;
		case InventoryItem.RarityCategory.Rare:
		target = Upgrades_Rare;
		break;
		case InventoryItem.RarityCategory.Epic:
		target = Upgrades_Epic;
		break;
		case InventoryItem.RarityCategory.Legendary:
		target = Upgrades_Legendary;
		break;
		
		}
		
		
		if(target!=null)
		{
			//// build list of possible matches ////
		
		foreach(var ui in target)
		{
			if(ui && ui.FavorsElement == favor )matchTable.Add(ui);
		}
		
		//// if at least one is a match, use a new random selection instead ////
		/// and then set result to the index of the table//
		
		if(matchTable.Count > 0)
		{
		var item = matchTable[UnityEngine.Random.Range(0,matchTable.Count)];
		
		for(var i =0; i < target.Length; ++i)
		{
			if(target[i] == item)
			{
				result = i;
				break;
			}
		}
		}
		
		}
		
		
		return result;
		
	}
	
	/// <summary>
	/// Returns the upgrade at that position in the rarity's array, or null for a rarity not listed
	/// in the switch; the index must be inside that array's bounds.
	/// </summary>
	public virtual ItemUpgrade  SelectUpgrade (InventoryItem.RarityCategory rarity, int index)
{
	var result = null as ItemUpgrade;
	
	switch(rarity)
		{
		
		
		
		case InventoryItem.RarityCategory.Common:
		result = Upgrades_Common[index];
		break;
		case InventoryItem.RarityCategory.Uncommon:
		result = Upgrades_Uncommon[index];
		break;
		case InventoryItem.RarityCategory.Rare:
		result = Upgrades_Rare[index];
		break;
		case InventoryItem.RarityCategory.Epic:
		result = Upgrades_Epic[index];
		break;
		case InventoryItem.RarityCategory.Legendary:
		result = Upgrades_Legendary[index];
		break;	
		}

	return result;
}

public virtual void  Main ()
{
}



}
