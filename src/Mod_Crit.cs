/*
 * Permanently adds crit chance and crit damage to an item when activated. A weapon takes the
 * chance multiplied by 100 into CriticalChance, while any other item keeps the raw fraction in
 * Mod_Crit, so 0.05 becomes 5 and 0.05 respectively.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Crit : Mod {
	
	//Permanent modification.
	public float Mod_critChance;
	public float Mod_critDamage;
	
    public Mod_Crit(){
	}
	
	public override void Activate(InventoryItem ite){
		_item=ite;
		_owner=_item._owner;
		
		if(_item.Type == InventoryItem.ItemType.Weapon) {
			Item_Weapon w = (Item_Weapon)_item;
            if(Mod_critChance!=0)
                w.CriticalChance+=Mod_critChance*100;
            if(Mod_critDamage!=0)
                w.Mod_CritDamage+=Mod_critDamage;
		} else {
            if (Mod_critChance != 0)
                _item.Mod_Crit += Mod_critChance;
            if (Mod_critDamage != 0)
                _item.Mod_CritDamage += Mod_critDamage;
		}
	}
}
