/*
 * Turns the Ascendance rank into values on a PASSIVE_Ascendance component on the owner, and into
 * tooltip text. SetLeveledStats picks the Void gain and Void resistance for the rank, then calls
 * UpdatePassive. UpdatePassive finds or adds the component and copies the values across, giving
 * team resistance only from rank 2 and the damage modifier only from rank 3. Init runs
 * SetLeveledStats, so the owner must already be set when Init is called; otherwise UpdatePassive
 * only logs an error.
 */
using UnityEngine;
using System;

[System.Serializable]
public class Ability_Ascendance : Ability
{
	private PASSIVE_Ascendance _passiveEffect;

	private int voidGain;
	private float voidResist;

	private float teamResist;

	/// <summary>
	/// These defaults match rank 1. teamResist is never changed by rank; UpdatePassive only decides
	/// whether to pass it on.
	/// </summary>
	public Ability_Ascendance()
	{
		voidGain = 5;
		voidResist = 0.1f;
		teamResist = 0.5f;
	}
	
	public override void Init()
	{
		_name = "Ascendance";
		IsPassive = true;
		_dmgMod = 0.01f;
		SetLeveledStats(PointsInvested());
	}

	public override void SetLeveledStats(int points)
	{
		// Ranks 0 and 1 share the same values, and any other count leaves the previous values in
		// place.
		switch (points)
		{
		case 0:		voidGain = 5; voidResist = 0.1f; break;
		case 1:		voidGain = 5; voidResist = 0.1f; break;
		case 2:		voidGain = 10; voidResist = 0.2f; break;
		case 3:		voidGain = 15; voidResist = 0.3f; break;
		}

		UpdatePassive();
	}//end SetLeveledStats

	public override void UpdatePassive()
	{
		// With a null owner the error is logged and nothing below runs.
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
			return;
		}
		else if (_passiveEffect == null)
		{
			// The component is looked up before one is added, so repeated updates reuse a single
			// instance on the GameObject.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Ascendance>();
			if (_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Ascendance>();
		}

		_passiveEffect.voidGain = voidGain;
		_passiveEffect.voidResist = voidResist;

		if (PointsInvested() >= 2)
			_passiveEffect.teamResist = teamResist;
		else _passiveEffect.teamResist = 0;

		if (PointsInvested() >= 3)
			_passiveEffect.dmgMod = _dmgMod;
		else _passiveEffect.dmgMod = 0;

		_passiveEffect.abilityLevel = PointsInvested();

		// At rank 3 the Void Energy passive stops decaying outside combat, and lower ranks turn
		// decay back on, so lowering the rank undoes it. If the owner has no such component, this
		// step is skipped.
		PASSIVE_VoidEnergy ve = _owner.GetComponent<PASSIVE_VoidEnergy>();
		if (ve)
		{
			if (PointsInvested() >= 3)
				ve.doExploreDecay = false;
			else ve.doExploreDecay = true;
		}
	}

	public override string GetDescriptiveText()
	{
		string ret = string.Empty;

		ret += "You passively generate " + vC + voidGain + lCe + " " + voidWord + " each turn in combat";

		if (PointsInvested() >= 3)
			ret += " and energy does not decay outside of combat. ";
		else ret += ". ";

		// voidResist is a fraction shown as a percent: 0.3 at rank 3 prints as 30%.
		ret += "When combat begins, your Void resistance is boosted " + lC + Mathf.Round(voidResist*100) + "%" + lCe;

		if (PointsInvested() >= 3)
			ret += " and when you consume energy, boost all damage " + lC + Mathf.Round(_dmgMod*100) + "%" + lCe + " for every point for 1 turn.";
		else ret += ".";
		
		if (PointsInvested() >= 2)
			ret += "\n\nIf you Overload, allies gain " + lC + Mathf.Round(teamResist*100) + "%" + lCe + " Void resistance and Overload cannot kill you.";

		return ret;
	}

	public override string GetMenuText()
	{
		string ret = GetDescriptiveText();

		if (PointsInvested() < 1)
		  ret += "\n" + _rankTwoTextPreview + lG + "If you Overload, allies gain " + Mathf.Round(teamResist*100) + "% Void resistance and Overload cannot kill you." + lCe;
		
		if (PointsInvested() < 2)
		{
		  ret += "\n" + _rankThreeTextPreview + lG + "Void Energy does not decay outside of combat and ";
		  ret += "when you consume energy, boost all damage " + Mathf.Round(_dmgMod*100) + "% for every point for 1 turn." + lCe;
		}

		return ret;
	}
	
	public override string GetMenuText_NextLevel()
	{
		string ret = string.Empty;
		
		ret += "Generate " + lC + voidGain + lCe + " energy and boost Void resistance " + lC + Mathf.Round(voidResist*100) + "%" + lCe + ".";

		if (PointsInvested() == 1)
			ret += "\n" + _rankTwoText + lC + "If you Overload, your allies gain " + Mathf.Round(teamResist*100) + "% Void resistance and Overload cannot kill you." + lCe;
		if (PointsInvested() == 2)
		{
			ret += "\n" + _rankThreeText + lC + "Void Energy does not decay outside of combat and ";
			ret += "when you consume energy, boost all damage " + Mathf.Round(_dmgMod*100) + "% for every point for 1 turn." + lCe;
		}

		return ret;
	}
}//end Ability_Ascendance
