/*
 * At the start of each living player's turn, adds a new EFFECT_VirusUpdate to that player carrying
 * chance and durationBoost. The constructor defaults are a chance of 10 and a boost of 1.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_Hacker_Generic_A : Mod_Class {
	
	public string displayName;
	public int durationBoost;
	public int chance;
	
	public Mod_Class_Hacker_Generic_A() {
		displayName = "Jailbreak";
		durationBoost = 1;
		chance = 10;
	}
	
	public override void Activate (InventoryItem ite) {
		base.Activate (ite);
		OnEventMod oem = AddModComponent (_item.gameObject, "OnEventMod_OnStartTurn");
		oem.Reference = this;
		oem.Item = _item;
	}
	
	public override void OnLoad (InventoryItem ite) {
		Activate(ite);
	}
	
	public override void Event_StartTurn (InventoryItem ite, Character target)
	{
		if (!ClassCheck (ite)) return;
		
		if (!target) return;
		if (!target.GetIsAlive()) return;
		if (!target.GetIsPlayer()) return;

		// A new component is added every turn; this code does not look for an earlier one.
		EFFECT_VirusUpdate virus = target.gameObject.AddComponent<EFFECT_VirusUpdate>();
		virus.chance = chance;
		virus.durationBoost = durationBoost;
	}
}
