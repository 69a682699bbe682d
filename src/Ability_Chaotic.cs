/*
 * Implements an ability that grows stronger and riskier each time it is used in a fight. Execute
 * starts the MalfunctionCheck coroutine. If a malfunction is resolved, the coroutine ends there.
 * Otherwise it attacks with the caster's weapon, and at two or more points a crit adds a status
 * effect the target lacks. After each attack it adds to a stored crit bonus, rerolls the hit
 * modifier and raises the malfunction chance. Reset puts these back to base at combat start, on
 * stun and on prototype overload. SetLeveledStats sets the per-rank values that the menu and
 * tooltip text read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Ability_Chaotic : Ability {

	/// <summary>
	/// Crit bonus built up over uses in this fight; it is copied into _critChanceMod before the
	/// tooltip numbers and before each attack.
	/// </summary>
	private float _crit;
	private int accMin;
	private int accMax;
	/// <summary>
	/// Base value that Reset and SetLeveledStats write back into _baseErrorChance.
	/// </summary>
	private int _malfunctionBase = 10;
	private float _malfunctionBoost;
	private float _critBoost;
	private float _critBoostMin;
	private int critReduction = 5;
	private int _hitCount;
	private PASSIVE_Prototype prototype;
	private bool resetAfterUse;
	private float critDmgBoost = 0.25f;
	private float critDmgBoostMax = 0.5f;
	private float dmgBonus = 1f;

	public GameObject chaoticParticle;

	
	public override void Init () {
		_name = "Chaotic";
		_cooldown = 1;
		_tuMod = 0.5f;
		_hitCount = 0;
		_useCasterWeapon = true;
		_malfunctionBase = 10;
		_malfunctionBoost = 10;
		_hitMod = 0;
		TargetsSingleEnemy = true;

		SetLeveledStats(PointsInvested());
	}

	public override void CombatStart () {
		Reset();
	}

	public override void RefreshDisplay () {
		if (_owner.Inventory.GetWeapon().isMelee == true) _name = "Chaotic Strike";
		if (_owner.Inventory.GetWeapon().isRanged == true) _name = "Chaotic Shot";
	}

	public override void SetLeveledStats (int points) {

		// Points 0 and 1 share the same stats; any other value leaves the earlier stats as they
		// were.
		switch (points) {

		case 0:
		case 1:
			_dmgMod = 0.5f; 
			_critBoostMin = 0.03f;
			_critBoost = 0.05f;
			accMin = -13;
			accMax = 5;
			break;

		case 2:
			_dmgMod = 0.75f;
			_critBoostMin = 0.05f;
			_critBoost = 0.08f;
			accMin = -8;
			accMax = 8;
			break;

		case 3:
			_dmgMod = 1f;
			_critBoostMin = 0.08f;
			_critBoost = 0.13f;
			accMin = -5;
			accMax = 13;
			break;
		}

		// Any stored malfunction increase is dropped whenever the stats are set again.
		_baseErrorChance = _malfunctionBase;
	}

	public override void AbilityIcon_Exit (AbilityIcon aI) {
		Proto().UpdateMeter();
	}
	
	public override void AbilityIcon_Enter (AbilityIcon aI) {
		// While the icon is hovered, the meter shows the current malfunction chance; leaving the
		// icon calls UpdateMeter with no argument.
		Proto().UpdateMeter(_baseErrorChance);
	}

	public override string GetDescriptiveText () {
		return GetMenuText();
	}

	public override string GetMenuText () {
		bool isMelee = true;
		string text = string.Empty;

		RefreshDisplay();

		// isMelee is always true here, so each test checks a weapon flag against true; a weapon
		// with both flags gets both verbs.
		if (_owner.Inventory.GetWeapon().isMelee == isMelee) 
			text += "Strike ";
		if (_owner.Inventory.GetWeapon().isRanged == isMelee) 
			text += "Shoot ";

		text +="for "+lC+Mathf.Round(_dmgMod * 100)+"%"+lCe+" weapon damage "; 

		text += "and boost crit chance "+lC+Mathf.Round(_critBoostMin * 100)+"% to "+ Mathf.Round(_critBoost * 100) + "%"+lCe+", ";
		text += "change hit chance " + lC + accMin + "% to +" + accMax + "%" + lCe + ", and increase malfunction chance " + lC + Mathf.Round(_malfunctionBoost) + "%" + lCe + ". ";
		text += "If " + stunWordStatus + ", these effects reset. ";

		if (PointsInvested () >= 2) {
			text += "\n\n" + "On crit you " + blindWord + ", " + corruptWord + ", or " + shockWord + " the target. ";

			if (PointsInvested () >= 3) 
				text += "If the target is afflicted with all of these effects, deal " + lC + Mathf.Round (dmgBonus * 100) + "%" + lCe + " bonus weapon damage.";
		}

		text += "\n";
		
		text += errorDisclaimer + _baseErrorChance + "%. ";
		
		text += errorLong;

		// Text that previews the ranks not yet reached.
		if (PointsInvested () < 1) 
			text += "\n" + _rankTwoTextPreview + lG + "On crit you Blind, Corrupt, or Shock the target" + "." + lCe;

		if (PointsInvested () < 2) 
			text += "\n" + _rankThreeTextPreview + lG + "If the target is afflicted with all of these effects, deal " + Mathf.Round (dmgBonus * 100) + "% bonus weapon damage." + lCe;

		return text;
	}

	public override string GetMenuText_NextLevel () {
		string text = string.Empty;
		
		text += "Deal "+lC+Mathf.Round(_dmgMod * 100)+"%"+lCe+" damage. ";

		text += "Boost crit chance " + lC + Mathf.Round(_critBoostMin * 100) + "%" + lCe + " to " + lC + Mathf.Round (_critBoost * 100) + "%" + lCe + " " + "and hit chance " + lC + accMin + "%" + lCe + " to " + lC + "+" + accMax + "%" + lCe + ". ";

		if (PointsInvested () == 1) 
			text += "\n" + _rankTwoText + lC + "On crit you Blind, Corrupt, or Shock the target" + "." + lCe;

		if (PointsInvested () == 2) 
			text += "\n" + _rankThreeText + lC + "If the target is afflicted with all of these effects, deal " + Mathf.Round (dmgBonus * 100) + "% bonus weapon damage." + lCe;

		return text;
	}

	public override int GetTuCost () {
		// Rounds the weapon cost to a multiple of 5 before adding the caster modifier. With TUCost
		// 20 and a modifier of 0: 20/5*0.5 = 2, times 5 gives 10. The result is never lower than
		// 5.
		int cost = (int)((Mathf.Round(_casterWeapon.TUCost/5*_tuMod)*5+_casterTuMod));

		if (cost < 5)
			cost = 5;

		return cost;
	}

	public override int GetTooltip (FloatingTooltipController tooltip) {

		int timeUnits = GetTuCost();

		// Damage and hit chance in the tooltip include the crit bonus stored so far.
		_critChanceMod = _crit;
		CalculateDamageRange(_dmgMod);
		
		hC = GetHitChance();

		string hitString = GetHitString(hC);

		tooltip.text_TU.text = timeUnits + " Time Units";
		tooltip.text_title.text = _name;

		// The component is looked up once and kept for later calls.
		if (!prototype) 
			prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();

		tooltip.text_hit.text = hitString;
		tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
		tooltip.text_special.text = "Each use boosts crit, malfunction chance, and changes hit chance.";

		if (PointsInvested () >= 2) {
			tooltip.text_special.text += "\n" + "On crit Blind, Corrupt, or Shock.";

			if (PointsInvested () >= 3)
				tooltip.text_special.text +=  "Deals bonus damage if these effects are already applied.";
		}

		tooltipCreated = tooltip;

		CombatTargetingScript.CreateElipse(_target, true); 

		return timeUnits;
	}

	public override IEnumerator Execute () {
		// Returns an empty enumerator at once; the coroutine started here does the work and ends
		// with Complete.
		StartCoroutine(MalfunctionCheck());
		return new object[0].GetEnumerator();
	}

	private IEnumerator MalfunctionCheck (){

		// A resolved malfunction ends the coroutine with no attack and no build-up; an unresolved
		// one only adds a wait.
		if (MalfunctionCheck(_baseErrorChance)){
			if (MalfunctionResolution(this) == true) {
				yield return null;
				yield break;
			}
			else yield return new WaitForSeconds(GetErrorResolveTime());
		}
		
		PlaySound("event:/abilities/prototype/precision_strike");
		DoChromaEffect();
		
		GameObject particle = Instantiate(chaoticParticle, _target.myHitFx.transform.position, Quaternion.identity);
		yield return new WaitForSeconds(1);

		_completeDelay = 0.1f;
		// Cleared before the attack, so the crit test after it depends only on what DoWeaponAttack
		// sets.
		_critTarget = false;
		_critChanceMod = _crit;

		DoWeaponAttack(_dmgMod, true);

		if (_target && _target.GetIsAlive() && PointsInvested () >= 2 && _critTarget) {
			
			Debug.Log("Chaotic critical!");
			// Lists only the statuses the target lacks, and one of them is picked at random.
			List<string> effects = new List<string> ();

			if (!HasBlind (_target)) 
				effects.Add ("blind");

			if (!HasShock (_target)) 
				effects.Add ("shock");

			if (!HasCorrupt (_target)) 
				effects.Add ("corrupt");

			// At rank 3, a target that already has all three statuses takes an extra hit at 100%
			// weapon damage. That hit replaces dmgMin and dmgMax.
			if (PointsInvested () >= 3 && effects.Count == 0) {
				Debug.Log("Chaotic : Bonus damage applied!");
				CalculateDamageRange(dmgBonus);

				InflictDamage(_target, _caster, Random.Range (dmgMin, dmgMax), true, true, true);
			}

			if (effects.Count > 0) {

				string choose = effects[Random.Range(0,effects.Count)];

				Debug.Log("Chaotic effect : " + choose);

				switch (choose) {

				case "blind":
				ApplyBlind(_target, _caster);
				break;

				case "shock":
				ApplyShock(_target, _caster);
				break;

				case "corrupt":
				ApplyCorrupt(_target, _caster);
				break;
				}
			}
		}
		
		yield return new WaitForSeconds(_completeDelay);
		
		// The build-up happens after the attack, so it affects the next use. The int Random.Range
		// excludes its upper bound, so the +1 makes accMax possible: rank 2 rolls from -8 to 8.
		_crit += Random.Range(_critBoostMin, _critBoost);
		_hitMod = Random.Range(accMin, accMax + 1);

		// Malfunction chance rises by 10 on each use, for example 10, 20, 30, until Reset.
		_baseErrorChance = (int)(_baseErrorChance + _malfunctionBoost);
		
		Complete(0.1f);
	}

	public override void SM_StunInflicted () {
		Debug.Log("STUN reset " + this);
		Reset();
	}

	/// <summary>
	/// Only the three built-up values are restored; the leveled stats stay as they are.
	/// </summary>
	private void Reset () {
		_crit = 0;
		_hitMod = 0;
		_baseErrorChance = _malfunctionBase;
	}

	public override void PrototypeMalfunctionOverload () {
		Reset();
	}
}
