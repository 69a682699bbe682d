/*
 * At the start of each living player's turn, rolls a crit modifier between critMin and critMax. It
 * applies that modifier to the player for duration turns, 1 by default, and labels it lucky or
 * unlucky by its sign.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_Smuggler_Generic_A : Mod_Class {
	
	public string displayName;
	public float critMin;
	public float critMax;
	public int duration;

	public Mod_Class_Smuggler_Generic_A() {
		displayName = "Gambit";
		duration = 1;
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
		
		// Rounds to two decimals: a roll of 0.1234 becomes 12.34, then 12, then 0.12. A result of
		// exactly 0 adds no effect.
		float crit = Mathf.Round (Random.Range(critMin, critMax)*100);
		crit/=100;
		if(crit!=0){
			EFFECT_ModCrit buff = target.gameObject.AddComponent<EFFECT_ModCrit>();
			if(crit>0)
				buff.display_name = "Lucky Gambit";
			else
				buff.display_name = "Unlucky Gambit";
	        buff.Init(target, target, crit, duration);
		}
	}
}
