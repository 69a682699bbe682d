/*
 * Adds Mod_playerHpByPercent to the given item's Mod_Health, without storing the item or owner.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Health : Mod {
	
	//Permanent modification.
	public float Mod_playerHpByPercent;
	
    public Mod_Health(){
		
	}

	public override void Activate (InventoryItem i){
		i.Mod_Health+=Mod_playerHpByPercent;
	}
}
