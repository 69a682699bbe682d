/*
 * Configures a PASSIVE_BuiltRealGood component on the owner, which carries Bolty's damage
 * reduction, damage boost and once-per-battle heal. SetLeveledStats picks the values for the rank,
 * then UpdatePassive finds or adds the component and copies them across. Berserk and regen are
 * passed on only at ranks 2 and 3. The text methods print each value as a rounded percentage.
 */
using UnityEngine;

[System.Serializable]
public class Ability_BuiltRealGood : Ability {
	private string _st = "<color=#76DC0F>";
	private string _endTxt = "</color>";
	private string _lockStartTxt = "<color=grey>";

	private PASSIVE_BuiltRealGood _passiveEffect;

	/// <summary>
	/// Health fraction that triggers the heal; 0.5 prints as "below 50%".
	/// </summary>
	private float healthMin;
	private float heal;
	private float dmgShield;

	float regen;
	bool healed;
	float berserk;
	public Ability_BuiltRealGood()
	{
		//DEFAULT
		healthMin = 0.5f; 

		heal = 0.2f;

		// Overwritten by SetLeveledStats, which sets 0.1 or 0.15 for ranks 0 through 3.
		dmgShield = 0.05f;

		regen = 0.05f;
		berserk = 0.25f;
	}

	public override void Init()
	{
		_name = "Built Real Good";

		IsPassive = true;

		SetLeveledStats(PointsInvested());
	}
	
	public override void SetLeveledStats(int points)
	{
		// Rank table for heal/dmgShield/_dmgMod: 0–1 give 0.2/0.1/0.1, 2 gives 0.25/0.1/0.15, 3
		// gives 0.3/0.15/0.2. Any other value keeps the previous values.
		switch (points) {
		case 0:
		case 1:
			heal = 0.2f;
			dmgShield = 0.1f;
			_dmgMod = 0.1f;
			break;
		case 2:
			heal = 0.25f;
			dmgShield = 0.1f;
			_dmgMod = 0.15f;
			break;
		case 3:
			heal = 0.3f;
			dmgShield = 0.15f;
			_dmgMod = 0.2f;
			break;
		}

		UpdatePassive();

	}

	public override void UpdatePassive()
	{
		// An existing component is looked up before one is added, so repeated calls reuse it
		// instead of stacking copies.
		if (_owner == null) {
			Debug.LogError("Owner is null!");
		} else if (_passiveEffect == null) {
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_BuiltRealGood>();
			if (_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_BuiltRealGood>();
		}

		// Values are pushed only when a component is cached. With a null owner and nothing cached,
		// this returns after the log.
		if (_passiveEffect == null)
			return;

		_passiveEffect.level = PointsInvested();
		_passiveEffect.healthMin = healthMin;
		_passiveEffect.heal = heal;
		_passiveEffect._dmgMod = _dmgMod;
		_passiveEffect.dmgShield = dmgShield;

		_passiveEffect.reference = this;

		// Below these ranks, berserk and regen on the component are left as they were.
		if (PointsInvested () >= 2)
			_passiveEffect.berserk = berserk;

		if (PointsInvested () >= 3)
			_passiveEffect.regen = regen;
	}


	public override string GetDescriptiveText()
	{
		string txt= string.Empty;
		// At rank 3, dmgShield 0.15 prints as "15%".
		txt += "Damage Bolty takes is reduced " + _st + (Mathf.Round (dmgShield * 100)) + "%" + _endTxt + " ";
		txt += "and damage dealt is increased " + _st + (Mathf.Round (_dmgMod * 100)) + "%" + _endTxt + ". ";
		txt += "Once per battle, if Bolty's health drops below " + _st + Mathf.Round (healthMin * 100) + "%" + _endTxt + ", ";
		txt += "he heals for " + _st + Mathf.Round (heal * 100) + "%" + _endTxt + " health.";

		if (PointsInvested () >= 3) {
			txt += "\n\nBolty heals " + _st + Mathf.Round (regen * 100) + "%" + _endTxt + " health each turn and if critically hit he goes berserk, boosting damage " + _st + Mathf.Round (berserk * 100) + "%" + _endTxt + " for 1 turn.";
		} else if (PointsInvested () >= 2) {
			txt += "\n\nIf Bolty is critically hit he goes berserk, boosting damage " + _st + Mathf.Round (berserk * 100) + "%" + _endTxt + " for 1 turn.";
		}

		return txt;
	}


	public override string GetMenuText()
	{
		string txt = GetDescriptiveText();
		if (PointsInvested () < 1)
			txt += "\n" + _rankTwoTextPreview + _lockStartTxt + "If Bolty is critically hit he goes berserk, boosting damage " + Mathf.Round (berserk * 100) + "% for 1 turn." + _endTxt;
		
		if (PointsInvested () < 2)
			txt += "\n" + _rankThreeTextPreview + _lockStartTxt + "Bolty heals " + Mathf.Round (regen * 100) + "% health each turn." + _endTxt;

		return txt;
	}


	public override string GetMenuText_NextLevel()
	{
		string txt = string.Empty;
		txt += "Damage taken reduced " + _st + (Mathf.Round (dmgShield * 100)) + "%" + _endTxt + " ";
		txt += "and damage dealt boosted " + _st + (Mathf.Round (_dmgMod* 100)) + "%" + _endTxt + ". ";
		txt += "Bolty heals for " + _st + Mathf.Round (heal * 100) + "%" + _endTxt + " max health.";

		// Exact matches: only ranks 1 and 2 add a next-rank line.
		if (PointsInvested () == 1)
			txt += "\n" + _rankTwoText + _st + "If Bolty is critically hit he goes berserk, boosting damage " + (Mathf.Round (berserk * 100)) + "% for 1 turn." + _endTxt;

		if (PointsInvested () == 2) 
			txt += "\n" + _rankThreeText + _st + "Bolty heals " + (Mathf.Round (regen * 100)) + "% health each turn." + _endTxt;

		return txt;
	}
}
