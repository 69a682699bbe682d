/*
 * Changes a weapon's TU cost by a fraction of its current cost, rounded to a multiple of 5, and
 * logs the old cost, new cost and percentage.
 */
using UnityEngine;

[System.Serializable()]
public class Mod_P_TU : Mod {

	protected Item_Weapon _weapon;
	public float Amount;
	
	public Mod_P_TU(){}
	
	public override void  Activate (InventoryItem ite){
		base.Activate(ite);
		_weapon = _item as Item_Weapon;
		print((((((((("Perm mod Activated(): " + _weapon) + " changed TU cost from: ") + _weapon.TUCost) + " to ") + (_weapon.TUCost + GetTuCost(_weapon.TUCost, Amount))) + "(") + Mathf.Round(Amount*100)) + "%)"));
		_weapon.TUCost += GetTuCost(_weapon.TUCost, Amount);
	}
	
	/// <summary>
	/// _base/5 is integer division, so the remainder is dropped first: base 23 with mod 0.2 gives
	/// 4*0.2=0.8, which rounds to 1 and times 5 gives +5.
	/// </summary>
	private int GetTuCost (int _base, float mod){
		int _result = (int)(Mathf.Round((_base/5)*mod)*5);
		print(("raw result: " + _result));
		return _result;
	}
}
