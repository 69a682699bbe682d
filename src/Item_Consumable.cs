/*
 * A consumable inventory item and its save record. The item has the same five fields as
 * ConsumableItemData and copies them both ways when saving and loading. Whether it can be used in
 * combat comes straight from CanBeUsedInCombat.
 */
using UnityEngine;
using System;

[Serializable]
class ConsumableItemData {
	public int TuCost = 100;
	public bool CanBeUsedInCombat = true;
	public bool CanBeUsedInExplore = true;
	public bool DestroyOnConsume = true;
	public bool DestroyAtZeroCharges = true;
}

[Serializable]
public class Item_Consumable : InventoryItem {
	
	public int TuCost = 100;
	public bool CanBeUsedInCombat = true;
	public bool CanBeUsedInExplore = true;
	public bool DestroyOnConsume = true;
	/// <summary>
	/// The item defaults this to false, while ConsumableItemData defaults it to true.
	/// </summary>
	public bool DestroyAtZeroCharges;
	
	public override string GetItemTypeText () {
		return "Consumable";
	}

	public override void Start () {
		base.Start();
		// Runs after base.Start so an empty DisplayName falls back to BaseName.
		if (DisplayName == string.Empty) DisplayName = BaseName;
	}
	
	public virtual void UseFromInventory (PlayerInventory inventory) {}

	public override bool ValidForCombatUse () {
		return CanBeUsedInCombat;
	}

	public override object SerializeTypeSpecificData () {
		ConsumableItemData cid = new ConsumableItemData();
		cid.TuCost = TuCost;
		cid.CanBeUsedInCombat = CanBeUsedInCombat;
		cid.CanBeUsedInExplore = CanBeUsedInExplore;
		cid.DestroyOnConsume = DestroyOnConsume;
		cid.DestroyAtZeroCharges = DestroyAtZeroCharges;
		return cid;
	}
	
	public override void DeserializeTypeSpecificData (object dataObject) {
		// A record of any other type gives null here, and the next line throws.
		ConsumableItemData cid = dataObject as ConsumableItemData;
		TuCost = cid.TuCost;
		CanBeUsedInCombat = cid.CanBeUsedInCombat;
		CanBeUsedInExplore = cid.CanBeUsedInExplore;
		DestroyOnConsume = cid.DestroyOnConsume;
		DestroyAtZeroCharges = cid.DestroyAtZeroCharges;
	}

	public override void Main () {}
	
}
