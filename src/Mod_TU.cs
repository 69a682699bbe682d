/*
 * Adds a flat TU amount to an item's generic Mod_TU on activation, and logs the old and new
 * totals.
 */
using UnityEngine;

[System.Serializable()]
public class Mod_TU : Mod {
	
	public int Mod_tuCosts;
	private IU_EFFECT_ModTuCosts _effect;
	
	public Mod_TU(){}
	
	public override void Activate(InventoryItem ite)
	{
		_item = ite;
		_owner = _item._owner;
		if (ite)
		{
			int start = 0;
			int end = 0;
			start = ite.Mod_TU;
			end = ite.Mod_TU;
			// Mod_tuCosts is a signed flat delta: Mod_TU 2 plus -3 gives -1, with no floor.
			end = start+Mod_tuCosts;
			print("MOD TU COST: permanently changed TU cost of "+ite.DisplayName+" from "+start+" to "+end);
			ite.Mod_TU = end;
		}
	}
}
