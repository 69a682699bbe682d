/*
 * Raises a shield's damage reduction by a fraction of its own current value on activation.
 */
using UnityEngine;

[System.Serializable()]
public class Mod_P_ShieldBoost : Mod {

	protected Item_Shield _shield;
	public float Amount;
	
	public Mod_P_ShieldBoost(){}
	
	public override void  Activate (InventoryItem ite){
		base.Activate(ite);
		_shield = _item as Item_Shield;
		// Amount is a fraction, so 0.2 turns a reduction of 10 into 12.
		_shield.DamageReduction += (_shield.DamageReduction*Amount);
	}
}
