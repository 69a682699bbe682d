/*
 * Adds Mod_critResist onto the item's existing crit resist when activated, so each activation adds
 * it again.
 */
using UnityEngine;

[System.Serializable]
public class Mod_CritResist : Mod {
	//Permanent modification.
	public float Mod_critResist;
	
    public Mod_CritResist(){
	}

	public override void Activate (InventoryItem ite){
		_item=ite;
		_owner=_item._owner;
		if(ite){
			float temp = ite.Mod_CritResist;
			float bonusCritResist=ite.Mod_CritResist;
			bonusCritResist = temp + Mod_critResist;
			ite.Mod_CritResist = bonusCritResist;
		}
	}
}
