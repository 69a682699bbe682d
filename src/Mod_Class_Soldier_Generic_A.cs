/*
 * When combat starts, gives every player and NPC a grouped buff made of a crit effect and a hit
 * chance effect, each lasting duration. The aggregate carries the shared name and a combined
 * description, and it receives both child effects before its own Init runs.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_Soldier_Generic_A : Mod_Class {
	
	public string displayName = "Battle Cry";
	public float critBoost;
	public int accuracyBoost;
	public int duration;

	
	public override void Activate (InventoryItem ite) {
		base.Activate (ite);
		OnEventMod oem = AddModComponent (_item.gameObject, "OnEventMod_OnCombatStart");
		oem.Reference = this;
		oem.Item = _item;
		
	}
	
	public override void OnLoad (InventoryItem ite) {
		Activate(ite);
	}
	
	public override void Event_OnCombatStart (InventoryItem ite, Character target) {
		if (!ClassCheck (ite)) return;
		
		Character[] players = CombatManager.GetInstance().GetPlayerAndNpcArray();
		foreach (Character c in players) {
			if (c) {
				
				EFFECT_Aggregate agg = c.gameObject.AddComponent<EFFECT_Aggregate>();
				agg.display_name = displayName;
				agg.isBuff = true;
				// critBoost is a fraction shown as a percent, so 0.15 reads 15%. accuracyBoost is
				// shown unscaled.
				agg.display_description = "Crit chance increased " + (Mathf.Round(critBoost*100)) + "% and hit chance " + Mathf.Round(accuracyBoost) + "%.";
				agg.duration = duration;

				
				EFFECT_ModCrit crit = c.gameObject.AddComponent<EFFECT_ModCrit>();
		        crit.Init(c, target, critBoost, duration);
		        agg.AddEffect(crit);
		        

                EFFECT_ModHitChance hit = c.gameObject.AddComponent<EFFECT_ModHitChance>();
                hit.Init(c, target, accuracyBoost, duration);
                agg.AddEffect(hit);
		   
		        agg.Init(target,target,duration);
			}
		}
	}
}
