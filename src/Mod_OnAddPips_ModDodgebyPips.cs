/*
 * When pips are added and the Chance roll passes, swaps the target's Synaptic_Bridge dodge effect
 * for a new one. The new effect is worth the shield's current capacity times dodgePercent.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnAddPips_ModDodgebyPips : Mod_OnAddPips {
	
    public int dodgePercent;
    public string myDisplayName;

		
	 public Mod_OnAddPips_ModDodgebyPips(){
		}
		
    public override void Event_OnAddPips(InventoryItem item, Character target, float pips){
		if (RollCheck(item, Chance)) {
			// No division by 100 follows, so a capacity of 4 with dodgePercent 5 gives 20.
			float amount = (item as Item_Shield).GetCurrentCapacity();
			amount *= dodgePercent;
			// Every earlier Synaptic_Bridge effect is removed first, so one remains after the add.
			EFFECT_ModDodge[] c = target.gameObject.GetComponents<EFFECT_ModDodge>();
			foreach (EFFECT_ModDodge e in c) {
				if (e && e.internal_name == "Synaptic_Bridge") e.RemoveEffect();
			}
	        EFFECT_ModDodge dodge = target.gameObject.AddComponent<EFFECT_ModDodge>();
			dodge.internal_name = "Synaptic_Bridge";
			dodge.display_name = myDisplayName;
	        dodge.Init(target, target, amount, 1);
			dodge.isPersistent = true;
		}
    }
}
