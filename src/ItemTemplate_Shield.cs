/*
 * Serializable record of a template name, the rarities and shield categories it covers, and names.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ItemTemplate_Shield{
	public string templateName = "ITEM TEMPLATE NAME";
	
	public	InventoryItem.RarityCategory[]		rarities;
	public	Item_Shield.ShieldCategory[]		types;
	
	public	string[]			names;
}
