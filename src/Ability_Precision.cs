/*
 * Precision is a single-target weapon attack whose hit, critical and malfunction chances grow with
 * every use in a combat. Each completed use adds _critBoost to _crit, adds _malfunctionBase to
 * _hitMod and raises _baseErrorChance by _malfunctionBoost. Reset returns all three to their base
 * values, and it runs at combat start, on stun and on malfunction overload. The tooltip and the
 * attack both copy _crit into _critChanceMod, so previews match the real roll.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Ability_Precision : Ability {//Assaults with a bonus to hit chance, critical hit chance, and malfunction chance
	
	private float _crit;
	private int _malfunctionBase = 10;
	private float _malfunctionBoost;
	private float _critBoost;
	private int critReduction = 5;

	private int _hitCount;
	private PASSIVE_Prototype prototype;
	private bool resetAfterUse;
	private float critDmgBoost = 0.3f;
	
	public override void Init () { //setup instance references/values here
		
		_name = "Precision";
		_cooldown = 0;
		_tuMod = 1;
		_hitCount = 0;
		_useCasterWeapon = true;
		
		// This overrides the field initializer of 10 and has to come before SetLeveledStats, which
		// copies it into _baseErrorChance.
		_malfunctionBase = 5;
		_malfunctionBoost = 10;
		
		TargetsSingleEnemy = true;
		SetLeveledStats (PointsInvested());
	}

	public override void CombatStart () {
		Reset();
	}

	public override void RefreshDisplay () {
		if (_owner.Inventory.GetWeapon().isMelee == true)
			_name = "Precision Strike";
		if (_owner.Inventory.GetWeapon().isRanged == true)
			_name = "Precision Shot";
	}

	/// <summary>
	/// A points value outside 0–3 keeps the previous _dmgMod and _critBoost.
	/// </summary>
	public override void SetLeveledStats (int points) { //used to create special cases on level up
		switch (points) { //0 upgrades -> 3 upgrades
		case 0://0 upgrades
			//T0
			_dmgMod = 1f;
			_critBoost = 0.05f;
			break;
		case 1:
			//T1
			_dmgMod = 1f;
			_critBoost = 0.05f;
            break;
		case 2:
			//T2
			_dmgMod = 1.25f;
			_critBoost = 0.1f;
			break;
		case 3:
			//T3
			_dmgMod = 1.5f;
			_critBoost = 0.15f;
			break;
		}
		// Recalculating here drops any malfunction chance built up in combat, but it leaves _crit
		// and _hitMod as they are.
		_baseErrorChance = _malfunctionBase; //need to reset malfunction on recalc
	}

	public override void AbilityIcon_Exit (AbilityIcon aI) {
		Proto().UpdateMeter();
	}

	public override void AbilityIcon_Enter (AbilityIcon aI) {
		// Shows the current, possibly boosted, malfunction chance on the prototype meter while the
		// icon is hovered; AbilityIcon_Exit restores the default reading.
		Proto().UpdateMeter(_baseErrorChance);
	}

	public override string GetDescriptiveText () { //text displayed in the menu windows (base skill upgrade, after upgrade, combat menu)
		return GetMenuText();
	}

	public override string GetMenuText () { //text displayed in the menu windows (base skill upgrade, after upgrade, combat menu)
		string text = "";
		if (_owner.Inventory.GetWeapon().isMelee == true)
			text += "Strike ";
		if (_owner.Inventory.GetWeapon().isRanged == true)
			text += "Shoot ";
		
		text += "for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage. ";
		text += "Each use of " + _name + " boosts the hit and critical hit chance by " + lC + Mathf.Round(_critBoost*100) + "%" + lCe + " " + "and the malfunction chance by " + lC + Mathf.Round(_malfunctionBoost) + "%" + lCe + ". ";
		text += "\n\nIf you are affected by "+stunWord+", these boosts reset. ";
		if (PointsInvested() >= 3)
			text += "\n\nIf " + _name + " scores a critical hit, critical damage you inflict increases by " + Mathf.Round(critDmgBoost*100) + "% for 1 turn. ";
		text += "\n"; //new line

		text += errorDisclaimer+_baseErrorChance+"%. ";
		text += errorLong;
		return text;
	}

	public override string GetMenuText_NextLevel () {
		string text = "";

		text += "Attack for " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " damage. ";
		text += "Each use increases the hit and critical hit chance by " + lC + Mathf.Round(_critBoost*100) + "%" + lCe + ". ";
		// At 2 points the next level is rank 3, so the critical-damage bonus is previewed only
		// then.
		if (PointsInvested() == 2)
			text += _rankThreeText + lC + "If " + _name + " scores a critical hit, critical damage you inflict increases by " + Mathf.Round(critDmgBoost*100) + "% for 1 turn. " +lCe;
		
		return text;
	}

	public override int GetTuCost () { //get the actual cost of using the skill
		// Rounds the weapon cost to a multiple of 5 and then adds the caster modifier. For
		// example, a TUCost of 40 with _tuMod 1 gives 8*5 = 40, plus _casterTuMod, with a floor of
		// 5.
		int tu = (int)(Mathf.Round(_casterWeapon.TUCost/5 * _tuMod)*5 + _casterTuMod);
		if (tu < 5)
			tu = 5;
		return tu;
	}

	public override int GetTooltip (FloatingTooltipController tooltip) { //how to display on the tooltip
		int tu = GetTuCost();
		
		_critChanceMod = _crit;
		dmgMin = _casterWeapon.DamageMin;
		dmgMax = _casterWeapon.DamageMax;
		
		dmgMin *= _dmgMod;
		dmgMax *= _dmgMod;
		// The caster modifier applies on top of the scaled damage. For example, a DamageMin of 10
		// with _dmgMod 1.25 gives 12.5, and a _casterDmgMod of 0.2 raises it to 15.
		dmgMin += (dmgMin * _casterDmgMod);
		dmgMax += (dmgMax * _casterDmgMod);
		hC = GetHitChance();
		string hS = GetHitString(hC);

		
		tooltip.text_TU.text = tu + " Time Units";
		tooltip.text_title.text = _name;

		if (!prototype)
			prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();

		tooltip.text_hit.text = hS;
		tooltip.text_damage.text = ""+Mathf.Round(dmgMin)+" - "+Mathf.Round(dmgMax);
		tooltip.text_special.text = "Each use increases hit, critical hit and malfunction chance. ";
		
		tooltipCreated = tooltip;
		CombatTargetingScript.CreateElipse(_target, true);
		
		return tu;
	}

	public override IEnumerator Execute () {
		// Returns at once; the attack runs in the coroutine, which ends by calling Complete.
		StartCoroutine(MalfunctionCheck());
		yield break;
	}

	IEnumerator MalfunctionCheck() {
		// If MalfunctionResolution stops the ability, the coroutine exits before the boosts
		// further down, so a stopped use does not escalate the chances.
		if (MalfunctionCheck (_baseErrorChance)) {
			if (MalfunctionResolution(this)) { //true returned if this ability stops executing
				yield return null;
				yield break;
			}
			yield return new WaitForSeconds (GetErrorResolveTime ());
		
		}

		PlaySound ("event:/abilities/prototype/precision_strike");

		//Start animation
		GameObject particle = (GameObject)Instantiate (Resources.Load ("Prefabs/EFX/Effects/Abilities/Prototype/Precision/Precision_Attack_Particle"), _target.myHitFx.transform.position, Quaternion.identity);
		
		yield return new WaitForSeconds (1);
		
		_completeDelay = 0.1f;
		// Cleared before the attack so that the rank-3 check below reacts only to a critical hit
		// from this use.
		_critTarget = false;
		
		_critChanceMod = _crit;
		DoWeaponAttack (_dmgMod, true);

		if (PointsInvested() >= 3 && _critTarget) {
			EFFECT_ModCrit critMod = _caster.gameObject.AddComponent<EFFECT_ModCrit>();
			critMod.display_name = "Laser-Like Focus";
			critMod.display_description = "Critical damage inflicted is increased by "+ Mathf.Round(critDmgBoost*100) + "% for 1 turn. ";
			critMod.Init(_target, _caster, 0, critDmgBoost, 1);
		}

		yield return new WaitForSeconds(_completeDelay);
		// Boosts are applied after the attack, so each use benefits only from the uses before it.
		// For example, two uses at T2 leave _crit 0.2, _hitMod 10 and _baseErrorChance 5+10+10 =
		// 25.
		_crit += _critBoost;

		// The hit bonus per use is _malfunctionBase, which is 5 after Init.
		_hitMod += _malfunctionBase;
		_baseErrorChance = (int)(_baseErrorChance + _malfunctionBoost);

		Complete(0.1f);
	}

	public override void SM_StunInflicted () { //Called by the skill manager when target is Stunned.
		Debug.Log ("STUN reset "+this);
		Reset();
	}

	/// <summary>
	/// Restores the starting state that Init and SetLeveledStats establish.
	/// </summary>
	void Reset () {
		_crit = 0;
		_hitMod = 0;
		_baseErrorChance = _malfunctionBase;
	}

	public override void PrototypeMalfunctionOverload () {
		Reset();
	}
}
