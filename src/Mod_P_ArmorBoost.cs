/*
 * On activation, raises the armor's DamageReduction by itself times Amount, rounded. Example: 12
 * with Amount 0.25 becomes 15.
 */
using UnityEngine; 
using System;
 
[Serializable]
public class Mod_P_ArmorBoost : Mod
{
 
	protected Item_Armor _armor;
	public float Amount;
	public Mod_P_ArmorBoost()
	{ 
	} 
	
	public override void Activate(InventoryItem ite)
	{
		base.Activate(ite);

		_armor = _item as Item_Armor;
		_armor.DamageReduction += Mathf.Round(_armor.DamageReduction * Amount);
	}



	 
}
