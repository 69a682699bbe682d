/*
 * Sets up the passive Bloodthirst skill, which holds its rank-based values and copies them into a
 * `PASSIVE_Bloodthirst` component on its owner. SetLeveledStats picks the heal fraction for the
 * rank and then calls UpdatePassive, which finds or adds that component and writes the values into
 * it. The crit bonuses are passed as zero below the rank that unlocks them. The text methods
 * describe the same fields for each rank.
 */
using Boo.Lang;
using UnityEngine;

[System.Serializable]
public class Ability_Bloodthirst : Ability
{
	/// <summary>
	/// Cached after the first lookup so later updates write to the same component.
	/// </summary>
	PASSIVE_Bloodthirst _passiveEffect;
	
	float heal;
	float critTemp;
	float critGrow;
	float critBoost;
	/// <summary>
	/// Defaults for use before Init; `critTemp` and `critGrow` are never changed by rank.
	/// </summary>
	public Ability_Bloodthirst() 
	{
		heal = 0.01f;
		critTemp = 0.05f;
		critGrow = 0.05f;
		critBoost = 0.10f;
	}
	public override void Init()
	{
		_name = "Bloodthirst";
		IsPassive =  true;
		SetLeveledStats(PointsInvested());
	}
	public override void SetLeveledStats(int points)
	{
		// Heal is 1%, 2% or 3% of max health for ranks 0–1, 2 and 3; `critBoost` stays at 0.10 for
		// all of them.
		switch (points) 
		{
			case 0:
			case 1:
				heal = 0.01f;
				critBoost = 0.10f;
				break;
			case 2:
				heal = 0.02f;
				critBoost = 0.10f;
				break;
			case 3:
				heal = 0.03f;
				critBoost = 0.10f;
				break;
		}
		UpdatePassive();
	}
	public override void UpdatePassive()
	{
		// Without an owner there is no object to attach to, so the update is skipped and the
		// component keeps its old values.
		if (_owner == null)
		{
			UnityEngine.Debug.LogError("Owner is null!");
			return;
		}
		
		if (_passiveEffect == null)
		{
			// Reuses an existing component before adding one, so the owner never carries two.
			this._passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Bloodthirst>();
			if (_passiveEffect == null) 
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Bloodthirst>();
		}
		
		this._passiveEffect.abilityLevel = PointsInvested();
		this._passiveEffect.heal = this.heal;
		this._passiveEffect.critTemp = this.critTemp;
		// The crit boost reaches the passive only from rank 2 and the per-turn growth only from
		// rank 3; below those ranks each is sent as 0.
		if (this.PointsInvested() >= 2) { this._passiveEffect.critBoost = this.critBoost;} else { this._passiveEffect.critBoost = 0; }
		if (this.PointsInvested() >= 3) { this._passiveEffect.critGrow = this.critGrow;} else { this._passiveEffect.critGrow = 0; }
	}
	
	public override  string GetDescriptiveText()
	{
		string returnString = string.Empty;
		returnString += "Dealing critical damage heals you for " + lC + Mathf.Round(heal*100) + "%" + lCe + " of your max health ";
		returnString += "and will " + tauntWord + " the target to attack you.";
		if(PointsInvested() >= 2)
		{
			returnString += "\n\nWhen combat begins, crit chance is boosted " + lC + Mathf.Round(critBoost*100) + "%" + lCe;
			if(PointsInvested() >= 3)
				returnString += " and increases " + lC + Mathf.Round(critGrow*100) + "%" + lCe + " each turn until a crit occurs.";
			else
				returnString += ".";
		}
		return returnString;
	}
	
	public override string GetMenuText()
	{
		string returnString = GetDescriptiveText();
		if(PointsInvested() < 1)
			returnString += "\n"+ _rankTwoTextPreview + lG + "When combat begins, crit chance is boosted " + Mathf.Round(critBoost*100) + "%." + lCe;
		if(PointsInvested() < 2)
			returnString += "\n"+ _rankThreeTextPreview + lG + "Critical hit chance increases " + Mathf.Round(critGrow*100) + "% each turn until a critical hit occurs." + lCe;
		return returnString;
	
	}
	
	public override string GetMenuText_NextLevel()
	{
		string returnString = string.Empty;
		returnString += "Critical hits heal for " + lC + Mathf.Round(heal*100) + "%" + lCe + " of max health.";

		if(PointsInvested() == 1)
			returnString += "\n" + _rankTwoText + lC + "When combat begins, crit chance is boosted " + Mathf.Round(critBoost*100) + "%." + lCe;
		if(PointsInvested() == 2)
			returnString += "\n" + _rankThreeText + lC + "Critical hit chance increases " + Mathf.Round(critGrow*100) + "% each turn until a critical hit occurs." + lCe;
		return returnString;
	}
}
