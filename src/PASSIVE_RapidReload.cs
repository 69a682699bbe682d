using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class PASSIVE_RapidReload : Effect {
	/*
	Reduce the time cost of your equipped weapon when scoring a critical hit, until the next turn.
	
	AL3: Also deal more damage for the same period.
	*/
	public Character _caster;
	public float _dmgMod;
	public float _tuMod;
	public Ability_RapidReload reference;
	public int abilityLevel;
	private bool triggered;
	private bool primed;
	public override void SM_Init (){
		isHidden = true;
		_caster = gameObject.GetComponent<Character>();
	}
	public override void SM_EffectLateUpdate () {
		if (primed){
			primed = false;
			Reset();
		}
	}
	public override float EffectUpdate () {
		// Reset is deferred to the next late update after an EffectUpdate so the reduced cost
		// lasts until the next turn rather than ending at once.
		if (triggered)
			primed = true;
		return 0;
	}
	public override void RemoveEffect () {
		Reset();
	}
	private void Reset () {
		if (!triggered) return;
		triggered = false;
		// GetTuBoost is recomputed here rather than stored, so if the equipped weapon changed
		// since the crit, the amount restored can differ from the amount removed.
		_caster.UpdateTuCostMod(GetTuBoost());
		if (abilityLevel >= 3)
			_caster.UpdateDamageMod(-_dmgMod);
	}
	public override void SM_CriticalDamage (Character target){
		if (abilityLevel == 0) return;
		// Only the first crit before a reset applies the reduction; later crits do not stack it.
		if (triggered) return;
		triggered = true;
		_caster.UpdateTuCostMod(-GetTuBoost());
		if (abilityLevel >= 3)
			_caster.UpdateDamageMod(_dmgMod);
	}
	private int GetTuBoost () {
		// The weapon cost is scaled in steps of 5; e.g. a cost of 40 with _tuMod 0.25 gives
		// Round(8 * 0.25) * 5 = 10. With an int cost the division by 5 is integer division, so 43
		// is treated as 40.
		int reduction = (int)(Mathf.Round(_caster.GetEquippedWeapon_TUCost() / 5 * _tuMod) * 5);
		// At least 5 is always removed, even for cheap weapons or a zero _tuMod.
		if (reduction < 5) reduction = 5;
		return reduction;
	}
}
