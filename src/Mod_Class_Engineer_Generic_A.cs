/*
 * At the start of a living player's turn, grows a named damage-caused buff on that player and on
 * every construct whose master is that player. Each call replaces the old buff with one worth its
 * amount plus dmgBoost, until the old amount has reached dmgMax. Event_StartTurn stores the player
 * in caster before calling Buff, and Buff uses it as the caster of each new buff.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_Engineer_Generic_A : Mod_Class {
	
	public string displayName = "Grinding Gears";
	public float dmgBoost;
	public float dmgMax;
	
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
		
		EFFECT_ModDamageCaused[] dmgC = target.gameObject.GetComponents<EFFECT_ModDamageCaused>();
		float t = dmgBoost;
		
		// Only the first effect named displayName counts. Below dmgMax, its amount rolls into t
		// and it is removed, so dmgBoost 0.1 over an old 0.2 gives a new 0.3 buff. At or above
		// dmgMax, no buff is added.
		foreach (EFFECT_ModDamageCaused e in dmgC) {
			if (dmgC != null && e.internal_name == displayName) {
				if (e.amount < dmgMax) {
					t += e.amount;
					e.RemoveEffect();
					break;
				} else {
					return;
				}
			}
		}
	
		EFFECT_ModDamageCaused dmg = target.gameObject.AddComponent<EFFECT_ModDamageCaused>();
		dmg.internal_name = displayName;
		dmg.display_name = displayName;
		dmg.isBuff = true;
		dmg.isPersistent = true;
		dmg.Init (target, caster, t, 100);
	}
	
	public override void Event_StartTurn (InventoryItem ite, Character target)
	{
		if (!ClassCheck (ite)) return;
		
		if (!target) return;
		if (!target.GetIsAlive()) return;
		if (!target.GetIsPlayer()) return;

		caster = target;
		
		Buff(caster);
		
		Character[] players = CombatManager.GetInstance().GetPlayerAndNpcArray();
		foreach (Character c in players) {
			if (c) {
				AI_Engineer_Construct e = c.gameObject.GetComponent<AI_Engineer_Construct>();
				if (e && e.GetMaster() == caster) {
					Buff(c);
				}
			}
		}
	}
}
