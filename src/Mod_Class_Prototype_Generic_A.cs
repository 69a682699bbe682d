/*
 * When combat starts, adds an EFFECT_ModTuCosts to the given character, named displayName and
 * built from tuMod.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_Prototype_Generic_A : Mod_Class {
	
	public string displayName = "Integration";
	public int tuMod;
	
	public override void Activate (InventoryItem ite) {
		base.Activate (ite);
		OnEventMod oem = AddModComponent (_item.gameObject, "OnEventMod_OnCombatStart");
		oem.Reference = this;
		oem.Item = _item;
		
	}
	
	public override void OnLoad (InventoryItem ite) {
		Activate(ite);
	}
	
	public override void Event_OnCombatStart (InventoryItem ite, Character caster)
	{
		if (!ClassCheck (ite)) return;
		
		EFFECT_ModTuCosts tuEffect = caster.gameObject.AddComponent<EFFECT_ModTuCosts>();
		tuEffect.display_name = displayName;
	    // The sign is flipped before Init, so a tuMod of 2 is passed as -2.
	    tuEffect.Init(caster,caster,-tuMod,0);
	}
}
