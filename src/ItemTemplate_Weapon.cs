/*
 * Serializable weapon template listing rarities, subtypes and weapon categories, along with string
 * arrays of names, hit effect paths and FMODevent entries.
 */
using UnityEngine;
using System;

[Serializable]
public class ItemTemplate_Weapon{
	public string templateName = "ITEM TEMPLATE NAME";
	
	public	InventoryItem.RarityCategory[]		rarities;
	public	Item_Weapon.SubTypeCategory[]		types;
	public	Item_Weapon.WeaponCategory[]		categories;
	
	public	string[]			names;
	
	public	string[]			hitEffectPath;
	
	public	string[]			FMODevent;
}
