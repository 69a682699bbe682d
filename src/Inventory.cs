/*
 * Declares two serializable data holders with no behaviour of their own. The first pairs an
 * inventory item with an integer weight. The second is a flat record of an item's values: identity
 * and type, generation seed, upgrades, charges, texts and sprite names, level and class
 * requirements, sale flags, stat modifiers, resistances, crate texts and tags. Each field starts
 * from an explicit default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Corale.Colore.Razer;
using UnityScript.Lang;

[Serializable()]
public class WeightedInventoryItem
{
	public InventoryItem Item;
	/// <summary>
	/// Weight is a plain int defaulting to 0, and nothing here stops it from being negative.
	/// </summary>
	public int Weight=0;
}

[Serializable()]
internal class  InventoryItemData
{
	public string Name = null;
	public InventoryItem.ItemType Type;
 	public InventoryItem.RarityCategory Rarity;
 	
 	/// <summary>
 	/// The name and description strings default to null, while the script, sprite, upgrade, generic
 	/// and crate strings default to String.Empty, so readers must handle both null and empty.
 	/// </summary>
 	public string PluralDisplayName = null;	
 	
 	public int GenLevel = 0;
 	public int Seed = 0;
 	
 	/// <summary>
 	/// TypeData is typed as object, so readers must cast it back to whatever type was stored there.
 	/// </summary>
 	public object TypeData =  null;
	public string ItemScript = String.Empty;
	
	
	
	public int UpgradeLevel = 0;
	/// <summary>
	/// UpgradeIndexes starts as null rather than an empty array, so it must be null-checked before
	/// iterating.
	/// </summary>
	public int[] UpgradeIndexes= null;
	
	public string ManufacturerTag = null;
	
	public string VersionFlag = String.Empty;
	
	/// <summary>
	/// Both charge counts start at -1 rather than 0, which sets a fresh record apart from one that
	/// holds zero charges.
	/// </summary>
	public int Charges = -1;
	public int MaxCharges = -1;
	 
	public string ItemMainDescription = null;
	public string FlavorText = null;
	public string FlavorSpeaker = null;
	public string Sprite0 = String.Empty;
	public string Sprite1 = String.Empty;
	public string Sprite2 = String.Empty;
	public string Sprite3 = String.Empty;
	
	public int ItemLevel = 0;
	public int RequiredLevel=0;
		
	public CharacterClass.ClassName RequiredClass;
	public int SellValue = 0;
	public int VendorMarkup = 0;
	public bool canBeAuctioned;
	/// <summary>
	/// canBeAuctioned defaults to false, while selling, trashing and annihilating default to true.
	/// </summary>
	public bool canBeSold = true;
	
	public bool canBeTrashed = true;
	public bool canBeAnnihilated = true;
	
	//////// item upgrades ///////
	public string Upgrade0 = String.Empty;
	public string Upgrade1 = String.Empty;
	public string Upgrade2 = String.Empty;
	public string Upgrade3 = String.Empty;
	public string Upgrade4 = String.Empty;
	
	public int Mod_Accuracy=0;
	public float Mod_ArmorBlock=0.0f;
	public float Mod_Crit=0.0f;
	public float Mod_CritResist=0.0f;
	public float Mod_Damage=0.0f;
	public float Mod_DamageResist=0.0f;
	public float Mod_Dodge=0.0f;
	public float Mod_Health=0.0f;
	public float Mod_Initiative=0.0f;
	public float Mod_ShieldBlock=0.0f;
	public int Mod_ShieldCharge=0;
	public int Mod_ShieldRecharge=0;
	public int Mod_TU=0;
	public float Mod_TreasureFind=0.0f;
	public float Mod_Special_A=0.0f;
	public float Mod_Special_B=0.0f;
	public float Mod_Special_C=0.0f;
	public int Mod_StunResist=0;
	public int Mod_FearResist=0;
	public float Mod_Exp=0.0f;
	public float Mod_Threat=0.0f;
	
	//Weapon Special Attributes
	public float Mod_ArmorPierce=0.0f;
	public float Mod_ArmorDestroy=0.0f;
	public float Mod_ShieldPierce=0.0f;
	public float Mod_CritDamage=0.0f;
	public int Mod_ShieldBreaker=0;
	public float Mod_Aggression=0.0f;
	public int Mod_Zeroing=0;
	public int Mod_Hyperburst=0;
	public int Mod_Maneuver=0;

	//Shield Special Attributes
	public float Mod_ShieldPower=0.0f;
	public int Mod_ShieldRegen=0;
	public float Mod_ShieldGuard=0.0f;
	
	public float  Resist_Energy = 0f;
	public float Resist_Fire=0f;
	public float Resist_Cryo=0f;
	public float Resist_Chemical=0f;
	public float Resist_Nanite=0f;
	public float Resist_Void=0f;

	public string GenericString_A= String.Empty;
	public string GenericString_B= String.Empty;
	public string GenericString_C= String.Empty;
	public string Enhancement= String.Empty;
	
	public bool isCrated = false;
	public string crateText = String.Empty;
	public string unlockText = String.Empty;
	public int crateColor=0;
	
		/// <summary>
		/// Each record gets its own empty list, so tags can be added without a null check and are
		/// never shared between records.
		/// </summary>
		public List<string> Tags = new List<string>();
		


}
