/*
 * On combat kickoff, gives each living mob a random number of combo points from cpMin to cpMax,
 * credited to the kickoff caster. Activate attaches an OnEventMod_OnCombatKickoff component that
 * points back at this mod and its item, and OnLoad simply repeats Activate.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_Cyberninja_Generic_A : Mod_Class {
	
	public string displayName = "Preparation";
	public int cpMin;
	public int cpMax;
	
	public override void Activate (InventoryItem ite) {
		base.Activate (ite);
		OnEventMod oem = AddModComponent (_item.gameObject, "OnEventMod_OnCombatKickoff");
		oem.Reference = this;
		oem.Item = _item;
		
	}
	
	public override void OnLoad (InventoryItem ite) {
		Activate(ite);
	}
	
	public override void Event_OnCombatKickoff (InventoryItem ite, Character caster)
	{
		if (!ClassCheck (ite)) return;
		
		Character[] targets = CombatManager.GetInstance ().GetMobArray ();
		
		foreach (Character target in targets) {
			if (target && target.GetIsAlive ()) {
				// Integer Range excludes its maximum, hence the +1; with cpMin 0 and cpMax 2 the
				// roll is 0, 1 or 2, and a 0 adds nothing.
				int amt = UnityEngine.Random.Range (cpMin,cpMax + 1);
				UnityEngine.Random.seed ++;
				if (amt > 0) {
					AddComboPoints (target, caster, amt);
				}
			}
		}
	}
	
	void AddComboPoints(Character target, Character caster, int amount) {
		EFFECT_ComboPoint c = ComboCheck(target, caster);
		if (c) {
			c.AddComboPoint(amount);
		}
	}
	
	/// <summary>
	/// Returns the target's existing combo point effect, or adds one and initialises it with this
	/// caster; an existing effect keeps whatever caster it already had. Returns null only when
	/// there is no target.
	/// </summary>
	EFFECT_ComboPoint ComboCheck(Character target, Character caster) {
		EFFECT_ComboPoint c = null;
		if (target) {
			c = target.gameObject.GetComponent<EFFECT_ComboPoint>();
			if (c == null) {
				c = target.gameObject.AddComponent<EFFECT_ComboPoint>();
				c.Init(caster);
			}
		}
		return c;
	}
}
