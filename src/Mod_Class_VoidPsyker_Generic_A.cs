/*
 * On combat kickoff, if RollCheck passes with Chance (50 by default), drains a random number of
 * shield pips from each living, shielded mob. The total drained becomes void energy for the caster
 * at voidGain per pip. Each drained pip from a mob spawns a particle whose controller is given the
 * mob's hit effect as spawn and the caster's void meter label as target. The particle prefab is
 * loaded from Resources on first need and kept in voidParticle.
 */
using UnityEngine;

[System.Serializable]
public class Mod_Class_VoidPsyker_Generic_A : Mod_Class {
	
	public int Chance;
	public string displayName;
	public int drainMin;
	public int drainMax;
	public int voidGain;
	
	public GameObject voidParticle;
	
	public Mod_Class_VoidPsyker_Generic_A() {
		Chance = 50;
		displayName = "Vampiric Aura";
		voidGain = 5;
	}
	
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
		if (!RollCheck(ite, Chance)) return;
		
		PASSIVE_VoidEnergy vp = caster.gameObject.GetComponent<PASSIVE_VoidEnergy>();
		CombatManager cm = CombatManager.GetInstance();
		Character[] targets = cm.GetMobArray();
		int amountTotal = 0;
		
		foreach (Character target in targets) {
			if (target && target.GetIsAlive() && target.GetIsShielded()) {
				int amt = UnityEngine.Random.Range (drainMin,drainMax + 1);
				UnityEngine.Random.seed ++;
				if (amt > 0) {
					// The roll is clamped to the shield's current capacity, so rolling 4 against 2
					// remaining drains 2 and credits 2.
					if (amt > target.Inventory.GetShield().GetCurrentCapacity()) {
						amt = target.Inventory.GetShield().GetCurrentCapacity();
					}
					target.RemoveShieldPips (amt);
					target.UpdateTab();
					amountTotal += amt;
					
					if (!voidParticle) voidParticle = (GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/VPsyker/VoidEnergy_Gain");
					GameObject part = null;
					
					if (target.GetIsMob() == true) {
						for (int i = 0; i < amt; i++) {
							part = Instantiate(voidParticle, target.myHitFx.transform.position, Quaternion.identity);
							VoidPsyker_VoidEnergyGain_Controller vpcEffectController=part.GetComponent<VoidPsyker_VoidEnergyGain_Controller>();
							vpcEffectController.spawn = target.myHitFx;
							vpcEffectController.target = vp.myMeterScript.myLabel.gameObject;
							// Each particle gets its own random delay from 0 to 0.5.
							vpcEffectController.delay = UnityEngine.Random.Range(0.0f, 0.5f);
							part.transform.SetParent(cm.BattleBox.transform);
						}
					}
				}
			}
		}
		
		if (amountTotal > 0) {
			// The gain is applied once for the whole sweep: 3 pips drained across all mobs with
			// voidGain 5 adds 15.
			vp.SM_AddVoidEnergy_Safe(amountTotal*voidGain);
		}
	}
}
