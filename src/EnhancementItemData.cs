using UnityEngine;

/*//////////////////////////////////////////////////////////////////////////////
                             Item Package for Generic Enhancements
*///////////////////////////////////////////////////////////////////////////////

[System.Serializable]
class EnhancementItemData //Data that tells what this item is applied to.
{
	//Init to none.
	public InventoryItem.ItemType AppliesTo = InventoryItem.ItemType.Null;

	/// <summary>
	/// Enhancement TU change is stored as a signed offset.
	/// </summary>
	public int Mod_TUModifier;

	/// <summary>
	/// The category requirement is applied only when its Use flag is set.
	/// </summary>
	public bool Use_ArmorCategory;
	public Item_Armor.ArmorCategory Req_ArmorCategory;

	public bool Use_WeaponCategory;
	public Item_Weapon.WeaponCategory Req_WeaponCategory;
}
