/*
 * Serializable record of a template name, the rarities and armor categories it covers, and names.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemTemplate_Armor{
	public string templateName = "ITEM TEMPLATE NAME";
	
	public	InventoryItem.RarityCategory[]		rarities;
	public	Item_Armor.ArmorCategory[]			types;
	
	public	string[]			names;
}
