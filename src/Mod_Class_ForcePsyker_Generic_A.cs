/*
 * Uses the same stacking scheme for crit chance. At any character's turn start, every player and
 * NPC has its named crit buff replaced by one raised by critBoost, until the prior amount reaches
 * critMax. The turn's character becomes the caster without any life or player check.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_ForcePsyker_Generic_A : Mod_Class {
	
	public string displayName = "Force Psyker's Boon";
	
	public float critBoost;
	public float critMax;
	
	Character caster;
	
	public override void Activate (InventoryItem ite) {
		base.Activate (ite);
		OnEventMod oem = AddModComponent (_item.gameObject, "OnEventMod_OnStartTurn");
		oem.Reference = this;
		oem.Item = _item;
	}
	
	public override void OnLoad (InventoryItem ite) {
		Activate(ite);
	}
	
	void Buff (Character target) {
		
		if (!target) return;
		if (!target.GetIsAlive()) return;
		
		EFFECT_ModCrit[] critEffects = target.gameObject.GetComponents<EFFECT_ModCrit>();
		float t = critBoost;
		
		// An effect at or over critMax ends this character's buff. Below it, its amount joins t,
		// so critBoost 0.05 over 0.1 gives 0.15.
		foreach (EFFECT_ModCrit e in critEffects) {
			if (critEffects != null && e.internal_name == displayName) {
				if (e.amount < critMax) {
					t += e.amount;
					e.RemoveEffect();
					break;
				} else {
					return;
				}
			}
		}
		
		
		EFFECT_ModCrit crit = target.gameObject.AddComponent<EFFECT_ModCrit>();
		crit.internal_name = displayName;
		crit.display_name = displayName;
		crit.isBuff = true;
		crit.isPersistent = true;
		crit.Init(target, caster, t, 100);
	}
	
	public override void Event_StartTurn (InventoryItem ite, Character target)
	{
		if (!ClassCheck (ite)) return;
		
		caster = target;
		
		Character[] players = CombatManager.GetInstance().GetPlayerAndNpcArray();
		foreach (Character c in players) {
			if (c) {
				Buff(c);
			}
		}
	}
}
