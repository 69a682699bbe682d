/*
 * An armor inventory item: it holds a block value and its modifiers, builds tooltip text from
 * them, and copies its fields to and from an ArmorItemData record for saving. DamageMod is a
 * running bonus. It is cleared at combat start, added to by UpdateDamageMod, and applied only when
 * GetDamageReduction computes the block value. When loading, a stored DamageReduction below 1 is
 * treated as a fraction of the level's mean damage and turned into a whole value.
 */
using UnityEngine;
using System;
using Boo.Lang;

[Serializable]
public class Item_Armor : InventoryItem {

	[Serializable]
	public enum ArmorCategory {
		Lite,
		Medium,
		Heavy,
		Null
	}
	
	public ArmorCategory Category = ArmorCategory.Null;
	public float DamageReduction;
	public float DamageMod;
	public int DodgeChance;
	public int TUModifier;
	public float CritResistance;
	public ElementType workingElement = ElementType.Null;

	/// <summary>
	/// Set by the first InitDamageReduction call so later calls change nothing; SetDamageReduction
	/// ignores this guard.
	/// </summary>
	bool armorInitiated;
	
	public override void Awake () {
		Type = ItemType.Armor;
	}
	
	public override void SetDamageReduction (float f) {
		DamageReduction = f;
	}
	
	public virtual void InitDamageReduction (float f) {
		if (!armorInitiated) {
			armorInitiated = true;
			DamageReduction = f;
		}
	}
	
	/// <summary>
	/// Clears bonuses added by UpdateDamageMod so they do not carry into a new combat.
	/// </summary>
	public override void ItemEvent_OnCombatStart () {
		DamageMod = 0;
	}
	
	public virtual void NegateDamageMod () {
		DamageMod = 0;
	}
	
	/// <summary>
	/// Calls add up, so two calls with 0.1 leave DamageMod at 0.2 until it is reset.
	/// </summary>
	public override void UpdateDamageMod (float a) {
		DamageMod += a;
	}
	
	public override string GetUtilityTypeText () {
		string txt = Rarity.ToString() + " ";
		// A Null rarity replaces the whole prefix with "Poor " instead of showing the enum name.
		if (Rarity == RarityCategory.Null) txt = "Poor ";
		txt += "Defense Utility";
		return txt;
	}
	
	public override string GetItemTypeText () {
		string txt = Rarity.ToString() + " ";
		if (Rarity == RarityCategory.Null) txt = "Poor ";
		switch (Category) {
		case ArmorCategory.Lite:	txt += "Light";	break;
		case ArmorCategory.Medium:	txt += "Tactical";	break;
		case ArmorCategory.Heavy:	txt += "Heavy";	break;
		// An unmatched category, including Null, adds no armor word before " Armor".
		default:	break;
		}
		txt += " Armor";
		return txt;
	}

	public virtual float GetDamageReduction () {
		return GetDamageReduction(null);
	}
	
	/// <summary>
	/// DamageReduction is scaled by one plus DamageMod and rounded up, so 10 with a mod of 0.25
	/// gives 12.5, which becomes 13.
	/// </summary>
	public virtual float GetDamageReduction (Character c) {
		return Mathf.Ceil(DamageReduction + (DamageReduction * DamageMod));
	}
	
	public override string GetMainStatText () {
		return GetMainStatText(null);
	}
	
	public override string GetMainStatText (Character c) {
		// The block figure includes the current DamageMod because it comes from
		// GetDamageReduction.
		return "\nBlock : " + GetDamageReduction() + " Damage";
	}
	
	public override string GetDescriptiveText () {
		string txt = string.Empty;
		
		if (DodgeChance != 0) {
			txt += "Dodge Chance :";
			if (DodgeChance < 0) txt += "<color=red>";
			// The sign text from SignOf is followed by the absolute value, and a negative chance
			// is wrapped in red rich-text tags.
			txt += " " + TextFormatter.SignOf(DodgeChance) + Mathf.Abs(DodgeChance) + "%";
			if (DodgeChance < 0) txt += "</color>";
		}
		
		if (TUModifier != 0) {
			txt += "\n" + TextFormatter.SignOf(TUModifier);
			txt += TUModifier + " TU Modifier";
		}
		
		txt += base.GetDescriptiveText();
		return txt;
	}
	
	public override string GetSubStatText () {
		string txt = string.Empty;
		// Tracks whether a line has been written, so a newline goes only between entries and never
		// before the first one.
		bool addSpace = false;
		
		if (DodgeChance != 0) {
			addSpace = true;
			if (DodgeChance > 0) txt += "Dodge Chance : " + Mathf.Abs(DodgeChance) + "%";
			else txt += "Dodge Chance : <color=red>" + TextFormatter.SignOf(DodgeChance) + Mathf.Abs(DodgeChance) + "%</color>";
		}
		if (Resist_Energy != 0) {
			if(addSpace) txt += "\n";
			addSpace = true;
			// Resistances are fractions, so 0.25 shows as 25%.
			txt += "Energy Resistance : " + Mathf.Round(Resist_Energy * 100) + "%";
		}
		if (Resist_Fire != 0) {
			if(addSpace) txt += "\n";
			addSpace = true;
			txt += "Fire Resistance : " + Mathf.Round(Resist_Fire * 100) + "%";
		}
		if (Resist_Chemical != 0) {
			if(addSpace) txt += "\n";
			addSpace = true;
			txt += "Chemical Resistance : " + Mathf.Round(Resist_Chemical * 100) + "%";
		}
		if (Resist_Nanite != 0) {
			if(addSpace) txt += "\n";
			addSpace = true;
			txt += "Nanite Resistance : " + Mathf.Round(Resist_Nanite * 100) + "%";
		}
		if (Resist_Void != 0) {
			if(addSpace) txt += "\n";
			addSpace = true;
			txt += "Void Resistance : " + Mathf.Round(Resist_Void * 100) + "%";
		}
		if (TUModifier != 0) {
			if(addSpace) txt += "\n";
			addSpace = true;
			// The sign picks the wording, so -3 reads "TU costs reduced by : 3".
			if (TUModifier > 0) txt += "TU costs increased by : " + TUModifier;
			else if (TUModifier < 0) txt += "TU costs reduced by : " + Mathf.Abs(TUModifier);
		}
		
		return txt;
	}

	public override object SerializeTypeSpecificData () {
		ArmorItemData aid = new ArmorItemData();
		aid.Category = Category;
		aid.DamageReduction = DamageReduction;
		aid.DodgeChance = DodgeChance;
		aid.TUModifier = TUModifier;
		// The int cast drops the fraction, so 2.7 is saved as 2.
		aid.CritResistance = (int)CritResistance;
		return aid;
	}
	
	public override void DeserializeTypeSpecificData (object dataObject) {
		// If the object is not an ArmorItemData, the as-cast yields null and the next line throws.
		ArmorItemData aid = dataObject as ArmorItemData;
		Category = aid.Category;
		DamageReduction = aid.DamageReduction;
		// This must run after DamageReduction is assigned, so that a fractional stored value gets
		// converted.
		CheckDamageReduction();
		DodgeChance = aid.DodgeChance;
		TUModifier = aid.TUModifier;
		CritResistance = aid.CritResistance;
	}

	/// <summary>
	/// Values of 1 or more are left as they are. A smaller value is multiplied by the mean damage
	/// for RequiredLevel and rounded up, after RequiredLevel is raised to at least 1 and written
	/// back. For example, 0.3 with a mean of 25 gives 7.5, which becomes 8, and 0 stays 0.
	/// </summary>
	void CheckDamageReduction () {
		if (DamageReduction >= 1) return;
		if (RequiredLevel < 1) RequiredLevel = 1;
		int avg = LevelScaling.CalculateDamageMeanScaled(RequiredLevel);
		DamageReduction = Mathf.Ceil(DamageReduction * avg);
	}
	
	public override void Main () {}

}
