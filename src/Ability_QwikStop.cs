using UnityEngine;
using System;


[Serializable]
public class Ability_QwikStop : Ability
{
	PASSIVE_QwikStop _passiveEffect;

	int acc = 10;
	int accMin = 2;
	int accDrop = 5;

	float dmg = 0.1f;
	float dmgMinA = 0.02f;
	float dmgDrop = 0.05f;
	float dmgBoost = 0.05f;

	float crit = 0.05f;

	public override void Init()
	{
		_name = "Qwik Stop";

		IsPassive = true;

		SetLeveledStats(PointsInvested ());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks above 3 hit the default case and keep the stats of the last rank set.
		switch (points)
		{
		//set the stats manually for each different level. In this case, "0" doesn't really matter, so the variables are set the same as at level 1
		case 0:
		case 1:
			// Rank 1 sets acc to 8, so the field's starting value of 10 is never what gets shown
			// or applied.
			acc = 8;
			accMin = 2;
			dmg = 0.1f;
			dmgMinA = 0.02f;
			break;
		case 2:
			acc = 13;
			accMin = 4;
			dmg = 0.13f;
			dmgMinA = 0.04f;
			break;
		case 3:
			acc = 15;
			accMin = 5;
			dmg = 0.15f;
			dmgMinA = 0.05f;
			break;
		default:
			break;
		}

		UpdatePassive();
	}

	public override void UpdatePassive()
	{
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
			return;
		}
		//Is there a script on the mob yet?
		else if (_passiveEffect == null)
		{
			//does the mob have the script but we don't know we have it? -- happens when we go through another combat and the ability hasnt ben reloaded yet
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_QwikStop>();
			// Reuses a component left on the character by an earlier fight so each character
			// carries only one copy of the passive.
			if (_passiveEffect == null) //no script? Create it
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_QwikStop> (); //add the passive effect to the list of components on this character
		}

		// Runs on every SetLeveledStats call, so a rank change reaches the component right away.
		_passiveEffect.level = PointsInvested();
		_passiveEffect.acc = acc;
		_passiveEffect.accMin = accMin;
		// acc, accMin and accDrop are whole percentage points, while the dmg values below are
		// fractions, e.g. 0.1f is shown as 10%.
		_passiveEffect.accDrop = accDrop;

		_passiveEffect.dmg = dmg;
		_passiveEffect.dmgMin = dmgMinA;
		_passiveEffect.dmgDrop = dmgDrop;

		// Crit is copied only from rank 2 and dmgBoost only from rank 3; a lower rank leaves
		// whatever the component already held.
		if (PointsInvested () >= 2)
			_passiveEffect.crit = crit;
		if (PointsInvested () >= 3)
			_passiveEffect.dmgBoost = dmgBoost;
	}

	public override string GetDescriptiveText()
	{
		string text = string.Empty;

		text += "Spend spare time between fights maintaining your teams weapons and armor. Mostly.\n\n";
		text += "Team hit chance boosted " + lC + acc + "%" + lCe + " at the start of battle, " +
		"reducing " + accDrop + "% each turn to " + lC + accMin + "%" + lCe + ". ";
		text += "Team takes " + lC + Mathf.Round(dmg * 100) + "%" + lCe + " less damage at the start of battle, " +
		"reducing " + Mathf.Round(dmgDrop * 100) + "% each turn to " + lC + Mathf.Round(dmgMinA * 100) + "%" + lCe + ".";

		if (PointsInvested () >= 2)
		{
			text += "\n\nTeam critical hit chance increased " + lC + Mathf.Round(crit * 100) + "%" + lCe;
			if (PointsInvested () >= 3)
				text += " and damage boosted " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + ".";
			else
				text += ".";
		}

		return text;
	}

	public override string GetMenuText()
	{	
		string text = GetDescriptiveText();
		// Rank previews are added only while the ability is under that rank.
		if (PointsInvested () < 1)
			text +=  "\n" + _rankTwoTextPreview + lG + "Team critical hit chance increased " + Mathf.Round(crit * 100) + "%." + lCe;
		if (PointsInvested () < 2)
			text +=  "\n" + _rankThreeTextPreview + lG + "Team damage is boosted " + Mathf.Round(dmgBoost * 100) + "%." + lCe;
	
		return text;
	}

	//Defines what displays when the player mouses over the upgrade text
	public override string GetMenuText_NextLevel()
	{
		string text = string.Empty;

		// Shows the current rank's values; the next-rank line below is added only at rank 1 or 2.
		text += "Accuracy boosted " + lC + acc + "%" + lCe + ", " + "reducing to " + lC + accMin + "%" + lCe + " and " + "team takes " + lC + Mathf.Round(dmg * 100) + "%" + lCe + " less damage, " + "reducing to " + lC + Mathf.Round(dmgMinA * 100) + "%" + lCe + ".";

		if (PointsInvested() == 1)
			text += "\n" + _rankTwoText + lC + "Team critical hit chance increased " + Mathf.Round(crit * 100) + "%." + lCe;
		if (PointsInvested() == 2)
			text += "\n" + _rankThreeText + lC + "Team damage is boosted " + Mathf.Round(dmgBoost * 100) + "%." + lCe;
		return text;
	}
}
