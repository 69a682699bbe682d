/*
 * When pips are added and the Chance roll passes, replaces the target's Explosive_Rigging crit
 * effect with a new one. The new effect is sized from the shield's current capacity, times
 * critPercent, over 100.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnAddPips_ModCritbyPips : Mod_OnAddPips {
	
    public int critPercent;
    public string myDisplayName;

		
	 public Mod_OnAddPips_ModCritbyPips(){
		}
		
    public override void Event_OnAddPips(InventoryItem item, Character target, float pips){
		if (RollCheck(item, Chance)) {
			// The item is read as a shield: a capacity of 4 with critPercent 5 gives 4*5/100 =
			// 0.2.
			float amount = (item as Item_Shield).GetCurrentCapacity();
			amount *= critPercent;
			amount /= 100;
			// Every earlier effect with this internal name is removed first, so one remains after
			// the add.
			EFFECT_ModCrit[] c = target.gameObject.GetComponents<EFFECT_ModCrit>();
			foreach (EFFECT_ModCrit e in c) {
				if (e && e.internal_name == "Explosive_Rigging") e.RemoveEffect();
			}
	        EFFECT_ModCrit crit = target.gameObject.AddComponent<EFFECT_ModCrit>();
			crit.internal_name = "Explosive_Rigging";
			crit.display_name = myDisplayName;
	        crit.Init(target, target, amount, 1);
			crit.isPersistent = true;
		}
    }
}
