/*
 * Passive armor ability that keeps per-rank bonuses for light, medium and heavy armor and copies
 * them onto a PASSIVE_AdaptiveArmor component on the owner's game object. Init calls
 * SetLeveledStats with the invested points, which overwrites the tier fields and then calls
 * UpdatePassive to push them to the component. The menu-text methods format these same fields as
 * percentages. The owner must be set before Init runs; otherwise UpdatePassive logs an error and
 * copies nothing.
 */
using UnityEngine;

[System.Serializable]
public class Ability_AdaptiveArmor : Ability {

	private PASSIVE_AdaptiveArmor _passiveEffect;

	/// <summary>
	/// These initial values stay in effect only when SetLeveledStats gets a point count that
	/// matches none of its cases.
	/// </summary>
	private int LIGHT_dodgeBoost = 15;
	private int LIGHT_evadeChance = 15;

	private float MEDIUM_dmgBoost = 0.1f;
	private float MEDIUM_dmgReduction = 0.1f;
	/// <summary>
	/// No rank changes this threshold, so the text always shows it as 50%.
	/// </summary>
	private float MEDIUM_hpThreshold = 0.5f;

	private float HEAVY_dmgReduction = 0.15f;
	private float HEAVY_hpBoost = 0.15f;

	/// <summary>
	/// Fixed at 0.25, which matches the hard-coded "25%" in the menu text.
	/// </summary>
	private float _critHeal = 0.25f;

	public override void Init(){
		//Primary settings
		_name = "Adaptive Armor";

		_tuMod = 1;
		_dmgMod = 1;

		IsPassive = true;
		
		SetLeveledStats (PointsInvested());
	}

	public override void SetLeveledStats(int points){

		// Ranks 0 and 1 share values. Any other count above 3 or below 0 keeps the previous
		// values, but UpdatePassive still runs.
		switch (points) {
		//Zero / One points
		case 0:
		case 1:
			LIGHT_dodgeBoost = 5;
			LIGHT_evadeChance = 3;

			MEDIUM_dmgBoost = 0.05f;
			MEDIUM_dmgReduction = 0.05f;

			HEAVY_dmgReduction = 0.03f;
			HEAVY_hpBoost = 0.10f;
			break;
		case 2:
			LIGHT_dodgeBoost = 7;
			LIGHT_evadeChance = 5;
			
			MEDIUM_dmgBoost = 0.08f;
			MEDIUM_dmgReduction = 0.08f;
			
			HEAVY_dmgReduction = 0.05f;
			HEAVY_hpBoost = 0.13f;
			break;
		case 3:
			LIGHT_dodgeBoost = 10;
			LIGHT_evadeChance = 7;
			
			MEDIUM_dmgBoost = 0.10f;
			MEDIUM_dmgReduction = 0.10f;
			
			HEAVY_dmgReduction = 0.07f;
			HEAVY_hpBoost = 0.15f;
			break;
		}

		UpdatePassive ();
	}

	public override void UpdatePassive(){
		if (_owner == null) Debug.LogError ("Owner is null!");
		else if (_passiveEffect == null) {
			// An existing component is reused, so repeated calls do not stack duplicate components
			// on the owner.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_AdaptiveArmor>();
			
			if (_passiveEffect == null){
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_AdaptiveArmor>();
			}
		}

		// The effect is still null here only when the owner was null.
		if (_passiveEffect == null) return;

		_passiveEffect.abilityLevel = PointsInvested ();
		_passiveEffect.reference = this;

		_passiveEffect._critHeal = _critHeal;

		_passiveEffect.LIGHT_dodgeBoost = LIGHT_dodgeBoost;
		_passiveEffect.LIGHT_evadeChance = LIGHT_evadeChance;
		
		_passiveEffect.MEDIUM_dmgBoost = MEDIUM_dmgBoost;
		_passiveEffect.MEDIUM_dmgReduction = MEDIUM_dmgReduction;
		_passiveEffect.MEDIUM_hpThreshold = MEDIUM_hpThreshold;
		
		_passiveEffect.HEAVY_dmgReduction = HEAVY_dmgReduction;
		_passiveEffect.HEAVY_hpBoost = HEAVY_hpBoost;

		// This line only ever sets the flag to true. Dropping below 3 points does not clear it
		// here.
		if (PointsInvested() >= 3) _passiveEffect.hasElementalArmor = true;
	}

	public override string GetDescriptiveText() {
		return GetMenuText ();
	}
	
	public override string GetMenuText() {
		
		string menuText = "";
		
		menuText += "Integrate your armor into your systems.\n";

		if (PointsInvested() >= 2) menuText += "If critically hit, heal " + lC + "25%" + lCe + " of damage on your turn.\n";

		menuText += "When combat begins, you gain an effect :\n";
		menuText += lightArmorText + lC + LIGHT_dodgeBoost + "%" + lCe + " dodge & " + lC + LIGHT_evadeChance + "%" + lCe + " damage evasion.";
		// Fractions are scaled and rounded for display, e.g. a threshold of 0.5 shows as 50 and a
		// rank-2 boost of 0.08 shows as 8.
		menuText += mediumArmorText + "If health is above " + Mathf.Round(MEDIUM_hpThreshold*100) + "%, " + lC + "+" + Mathf.Round(MEDIUM_dmgBoost*100) + "%" + lCe + " damage dealt. ";
		menuText += "If below " + Mathf.Round(MEDIUM_hpThreshold*100) + "%, " + lC + "-" + Mathf.Round(MEDIUM_dmgReduction*100) + "%" + lCe + " damage taken.";
		menuText += heavyArmorText + lC + "-" + Mathf.Round(HEAVY_dmgReduction*100) + "%" + lCe + " damage taken and " + lC + "+" + Mathf.Round(HEAVY_hpBoost*100) + "%" + lCe + " health.";

		if (PointsInvested() >= 3) menuText += "\n\nYour armor adapts to block elemental damage for the same amount it blocks Physical damage.";

		// At 0 points both previews are appended; at 1 point only the elemental one is.
		if (PointsInvested() < 1) menuText += "\n" + _rankTwoTextPreview + lG + "If critically hit, heal 25% of damage on your turn." + lCe;
		if (PointsInvested() < 2) menuText += "\n" + _rankThreeTextPreview + lG + "Your armor adapts to block elemental damage." + lCe;   
		
		return menuText;
	}
	
	public override string GetMenuText_NextLevel(){
		string menuText = "";

		//Preview text
		menuText += lightArmorText + lC + LIGHT_dodgeBoost + "%" + lCe + " dodge & evade.";
		menuText += mediumArmorText + lC + "+" + Mathf.Round(MEDIUM_dmgBoost*100) + "%" + lCe + " dmg or ";
		menuText += lC + "-" + Mathf.Round(MEDIUM_dmgReduction*100) + "% " + lCe + " dmg taken.";
		menuText += heavyArmorText + lC + "-" + Mathf.Round(HEAVY_dmgReduction*100) + "%" + lCe + " dmg taken & " + lC + "+" + Mathf.Round(HEAVY_hpBoost*100) + "%" + lCe + " health.";

		if (PointsInvested() == 1) menuText += "\n" + _rankTwoText + lC + "If critically hit, heal 25% of damage on your turn." + lCe;
		if (PointsInvested() == 2) menuText += "\n" + _rankThreeText + lC + "Your armor adapts to also block elemental damage." + lCe;   
		
		return menuText;
	}

	public override int GetTuCost() {
		// The weapon cost is scaled by _tuMod and rounded to a multiple of 5, then the caster
		// modifier is added. For example, TUCost 20, _tuMod 1 and _casterTuMod 3 give 4*5+3 = 23.
		int tuCost = (int)(Mathf.Round (_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
		// The result is floored at 5 even if the caster modifier is negative.
		if (tuCost < 5) tuCost = 5;

		return tuCost;
	}

	public override int GetTooltip (FloatingTooltipController tooltipObject) {

		// Returns a constant 5 and does not use the tooltip object.
		return 5;
	}
}
