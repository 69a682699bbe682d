/*
 * Turns barrier health stored on the caster's EFFECT_WardensWrath component (its amount) into
 * damage split across every enemy, paid for with energy from the caster's PASSIVE_ForceEnergy.
 * Init and SetLeveledStats set the damage multiplier, force cost and stun length from the points
 * invested. GetTooltip and RequirementsAreMet find or add the effect component and check the
 * stored amount and the force energy. Execute relies on that lookup having run first: it computes
 * damage, empties the store, hits each target, and deducts force energy once. SM_CombatOver
 * empties the store when combat ends.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_WardensWrath : Ability {
	
	#region Variables
	public PASSIVE_ForceEnergy forceEnergyEffect;
	public int forceEnergy;
	/// <summary>
	/// SetLeveledStats overwrites this with 45, 40 or 35 as soon as Init runs.
	/// </summary>
	private int _forceCost = 15; //Default is 15
	private float barrierAmount = 0.05f;

	private int _barrierChargeTotal;
	private int _barrierCount;
	private int _barrierChargeMax = 1000;
	private int stunAmount = 50;
	private float ExplodeDelay = 1.0f;

	EFFECT_WardensWrath ww;

	public GameObject p_impact;
	#endregion
	
	public override void Init() {
		_name = "Warden's Wrath";
		_tuMod = 1.0f;
		_cooldown = 0;
		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points) {
		// Zero and one points share the first rank's stats; any value above three matches no case
		// and keeps the previous values.
		switch (points) {
			case 0:
			case 1:
				_dmgMod = 1.0f;
				_forceCost = 45;
				stunAmount = 50;
				break;
			case 2:
				_dmgMod = 1.5f;
				_forceCost = 40;
				stunAmount = 50;
				break;
			case 3:
				_dmgMod = 2.0f;
				_forceCost = 35;
				stunAmount = 100;
				break;
		}
		// Built after the switch so the requirement text shows this rank's cost.
		_useReqMetText = "Requires " + _forceCost + " Force Energy ";
	}
	
	public override string GetDescriptiveText() {
		string finalText = string.Empty;
		finalText += "When you create or reinforce a " + barrierWord + ", " + _name + " gains " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " of the health as damage. ";
		finalText += "\n\nExpend " + oC + _forceCost + lCe + " " + forceWord + " to unleash " + _name + ", splitting the stored damage between all enemies.";

		if (PointsInvested() >= 2)
			finalText += "\n\nCritical hits " + stunWord + " all targets for " + lC + stunAmount + lCe + " Time Units";

		if (PointsInvested() >= 3)
			finalText += " and create a " + barrierWord + " on each ally for " + lC + Mathf.Round((barrierAmount + GetBarrierBoost()) * 100) + "%" + lCe + " of your current health";

		finalText += "."; //final!
			finalText += "\n\nDamage resets at the end of combat.";

		return finalText;
	}
	
	public override string GetMenuText() {
		string menuText = GetDescriptiveText();
		// Previews of the ranks not yet reached are added to the full description.
		if (PointsInvested() < 1) menuText += "\n" + _rankTwoTextPreview + lG + "Critical hits Stun all targets for " + stunAmount + " Time Units." + lCe;
		if (PointsInvested() < 2) menuText += "\n" + _rankThreeTextPreview + lG +"Critical hits create a Barrier on each ally for " + Mathf.Round((barrierAmount + GetBarrierBoost()) * 100) + "% of your current health." + lCe;
		return menuText;
	}
	
	public override string GetMenuText_NextLevel() {
		string finalLevelText = string.Empty;
		finalLevelText += "Gains " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " of " + barrierWord + " health as damage. ";
		finalLevelText += "Expend " + oC + _forceCost + lCe + " " + forceWord + " to unleash. ";
		if (PointsInvested() == 1) finalLevelText += "\n" + _rankTwoText + lC + "Critical hits Stun all targets for " + stunAmount + " Time Units." + lCe;

		if (PointsInvested() == 2) finalLevelText += "\n" + _rankThreeText + lC + "Critical hits create a Barrier on each ally for " + Mathf.Round((barrierAmount + GetBarrierBoost()) * 100) + "% of your current health." + lCe;

		return finalLevelText;
	}
	
	public override int GetTuCost() {
		// The caster modifier is added after rounding. For example, TUCost 20, _tuMod 1.0 and
		// _casterTuMod 3 give 4 * 5 + 3 = 23, which is not a multiple of 5.
		int realTuCost = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5) + _casterTuMod; //Round to nearest multiple of 5
		if (realTuCost < 5) { realTuCost = 5; } //Cannot go lower than 5

		return realTuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip) {
		forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>(); //Force Energy
		forceEnergy = forceEnergyEffect.forceEnergy;

		// Adds the effect component if it is missing, so ww.amount can be read before any barrier
		// has been made.
		if (!ww) { ww = _caster.gameObject.GetComponent<EFFECT_WardensWrath>(); if (!ww) ww = _caster.gameObject.AddComponent<EFFECT_WardensWrath>(); }
		int tuCost = 5; tuCost = GetTuCost(); 
		
		if (ww && ww.amount > 0) {
			
			// Worked example: a stored 200 times _dmgMod 1.5 is 300; split over 3 targets that is
			// 100; a _casterDmgMod of 0.2 raises it to 120.
			dmgMin = ww.amount;
			dmgMin *= _dmgMod;
			dmgMin /= _targets.Count;
			dmgMin += (dmgMin * _casterDmgMod);
			hC = GetHitChance();
			string hitText = GetHitString(hC);
			tooltip.text_damage.text = Mathf.Round(dmgMin).ToString();
			tooltip.text_hit.text = hitText;
			tooltip.text_special.text = "\nCreating Barriers increases damage";
			
			if (PointsInvested() >= 2) {
				tooltip.text_special.text += " and crits Stun ";
				if (PointsInvested() >= 3)
					tooltip.text_special.text += " and create a Barrier with " + Mathf.Ceil(_caster.GetHealth() * (barrierAmount + GetBarrierBoost())) + " health on each ally";
			}
			tooltip.text_special.text += ".";

			tooltip.SetDamageHeader("DAMAGE PER TARGET");
			
		}
		
		tooltip.text_TU.text = tuCost + " Time Units";
		tooltip.text_title.text = _name;
		tooltip.ShowForceCost(_forceCost);
		
		tooltipCreated = tooltip;
		
		
		//Had to add the checsk to ability tooltips because END TURN doesn't reactivate this
		forceEnergy = forceEnergyEffect.forceEnergy;
		if (forceEnergy < _forceCost) AbilityFail(_useReqMetText);
		// With nothing stored the ability fails even when force energy is enough.
		if (ww.amount <= 0) AbilityFail("No Barrier health to use");

		// Selects every enemy and returns the time-unit cost to the caller.
		TargetAllMobs();
		return tuCost;
	}
	
	public override void SM_CombatOver() {
		// If the ability was never used, _caster may be unset; ww then stays null and nothing is
		// consumed.
		if (!ww && _caster) ww = _caster.gameObject.GetComponent<EFFECT_WardensWrath>();
		if (ww) ww.Consumed();
	}

	public override bool RequirementsAreMet(Character caster, Character target) {
		if (!ww) { _caster = caster; ww = caster.gameObject.GetComponent<EFFECT_WardensWrath>(); if (!ww) ww = caster.gameObject.AddComponent<EFFECT_WardensWrath>(); }
		// The stored amount is checked before force energy, so an empty store returns false
		// without looking at the energy component.
		if (ww.amount <= 0) return false;

		if (!forceEnergyEffect) forceEnergyEffect = caster.gameObject.GetComponent<PASSIVE_ForceEnergy>(); //Force Energy
		forceEnergy = forceEnergyEffect.forceEnergy;
		if (forceEnergy < _forceCost)
			return false;

		return true;
	}
	
	public override IEnumerator Execute() {
		bool yes = true;

		forceEnergy = forceEnergyEffect.forceEnergy; //Force Energy

		PlaySound ("event:/abilities/force_psyker/wardens_wrath");

		// Waits two seconds after the sound before any damage is dealt.
		yield return new WaitForSeconds(2f);

		DoChromaEffect();


		float damage = ww.amount;
		damage *= _dmgMod;
		damage /= _targets.Count;
		damage += (damage * _casterDmgMod);
		// Each target takes at least 1 damage, however small the store is.
		if (damage < 1) damage = 1;

		// The store is emptied before the loop, so one cast spends it all, shared among the
		// targets.
		ww.Consumed();
		
		foreach (Character target in _targets) {
			_target = target;
			GameObject impact = Instantiate(p_impact, _target.myHitFx.transform.position, Quaternion.identity);
			
			if (CombatManagerScript.HitCheck(_caster,_target,_hitMod) == yes) {
				// Stun and ally barriers follow only when InflictDamage returns true, which the
				// description calls a critical hit.
				if (InflictDamage(_target, _caster, damage, true, true, true)) {
					if (PointsInvested() >= 2) {
						ApplyStun(_target, _caster, stunAmount);
						if (PointsInvested() >= 3) {
							Character[] allies = CombatManagerScript.GetPlayerArray();
							// Worked example: 200 current health with 0.05 and no boost gives
							// Ceil(10) = 10. This runs for each qualifying target, so several
							// crits grant barriers to every ally several times.
							int allyShield = (int)Mathf.Ceil(_caster.GetHealth() * (barrierAmount + GetBarrierBoost()));
							foreach (Character ally in allies) if (ally) CreateBarrierOn(ally, _caster, allyShield);
						}
					}
				}
			} else {
				// A miss reports the damage cut down to a whole number.
				DoAbility_Miss(_target, (int)damage);
			}
		}
		// Force energy is paid once per cast, after all targets are handled.
		UseForceEnergy(_forceCost); //Force Energy
		Complete(.1f);

	}

	/// <summary>
	/// An empty hook that subclasses can override.
	/// </summary>
	public virtual void DoAttackParticle(float delay) {

	}

	void UseForceEnergy(int amount){ //Added for Force Energy function
		// Looks up the component again if it has not been cached yet.
		if (!forceEnergyEffect) forceEnergyEffect = _caster.gameObject.GetComponent<PASSIVE_ForceEnergy>();
		forceEnergyEffect.SM_LoseForceEnergy(amount);
	}
}
