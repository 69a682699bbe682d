using UnityEngine;

/// <summary>
/// Passive skill that copies crit, force-cost, stun and damage values chosen by rank onto a
/// PASSIVE_SpiritOnslaught component on the owner.
/// </summary>
[System.Serializable]
public class Ability_SpiritOnslaught : Ability {

	private PASSIVE_SpiritOnslaught _passiveEffect;

	//forceboost
	private float _critBoost;
	private float _dmgBoost;
	private int _forceBoostCost;

	//stun dazedstun
	private float _dazeMod, _dazeDmg;

	//stun stun
	private float stunDmg;
	private float heal;

	public Ability_SpiritOnslaught() : base()
	{
		//default stats
		_critBoost = 0.01f;
		// This 0.1 default is replaced by 3/100 or 5/100 once SetLeveledStats runs for ranks 0 to
		// 3.
		_dmgBoost = 0.1f;
		_forceBoostCost = 30;
		stunDmg = 0.2f;
		// heal is set only here and stays 0.05 at every rank.
		heal = 0.05f;
	}

	/// <summary>
	/// Init stats for ability base on points in ability
	/// </summary>
	public override void Init()
	{
		_name = "Spirit Onslaught";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			case 0:
			case 1:
				_critBoost = 0.01f;
				_forceBoostCost = 15;
				stunDmg = 0.2f;
				_dmgBoost = 3f / 100;
				break;

			case 2:
				_critBoost = 0.02f;
				_forceBoostCost = 10;
				stunDmg = 0.25f;
				_dmgBoost = 3f / 100;
				break;
			case 3:
				_critBoost = 0.03f;
				_forceBoostCost = 5;
				stunDmg = 0.3f;
				_dmgBoost = 5f / 100;
				break;
			// Other ranks change nothing, but UpdatePassive still runs with the earlier values.
			default:
				break;
		}

		//update passive
		UpdatePassive();
	}
	/// <summary>
	/// //Pass the corect stats to the passive effect
	/// </summary>
	public override void UpdatePassive()
	{
		#region Update Passive Design
		// A null owner is logged; the copy step still runs if a _passiveEffect was cached earlier,
		// and is skipped otherwise.
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
			if (_passiveEffect == null)
				return;
		}
		else if(_passiveEffect == null)
		{
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_SpiritOnslaught>();
			if (_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_SpiritOnslaught>();
		}

		#endregion
		#region Pass Values to passive
		//Below code passes along the values of the ability to the passive skill found on a character object
		_passiveEffect.abilityLevel = PointsInvested();
		// _critBoost, stunDmg and _forceBoostCost are written at every rank; _dmgBoost and heal
		// are written only from ranks 2 and 3, and until then the passive keeps its own values.
		_passiveEffect._critBoost = _critBoost;


		// second level perk
		if (PointsInvested() >= 2)
			_passiveEffect._dmgBoost = _dmgBoost;

		if (PointsInvested() >= 3)
			_passiveEffect.heal = heal;

		_passiveEffect.stunDmg = stunDmg;
		_passiveEffect._forceBoostCost = _forceBoostCost;
		#endregion
	}

	/// <summary>
	/// gets the DESCRIPTIVE description of the ability
	/// </summary>
	/// <returns></returns>
	public override string GetDescriptiveText()
    {
        string text = string.Empty;

        //base description
        text +=  "Using " + forceWord + " increases your crit chance " + lC + Mathf.Round(_critBoost * 100) + "%" + lCe + " ";

		//force boost text
		if (_forceBoostCost > 1)
			text += "for every " + lC + _forceBoostCost + lCe + " points used until a crit occurs. ";
		else
			text += "for every " + lC + _forceBoostCost + lCe + " point used until a crit occurs. ";

        //points 1 description
        text +=  "Being hit by a "+stunWord+" effect enrages you, increasing crit chance " + lC + Mathf.Round(stunDmg * 100) + "%" + lCe + " for 2 turns.";

        //points 3 description
        if(PointsInvested() >= 3){
            // Rank 3 prints both the heal and the damage boost, so the rank 2 branch below runs
            // only when rank 3 does not.
            text += "\n\nEvery 3rd crit heals for " + lC + Mathf.Round(heal * 100) + "% " + lCe + " health ";
            text += "and all damage dealt is boosted " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + ".";
        }
        //points 2 description
        else if (PointsInvested() >= 2)
            text += "\n\nAll damage you deal is boosted " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + ".";

		return text;
	}
	/// <summary>
	/// gets the menu description of the ability
	/// </summary>
	/// <returns></returns>
	public override string GetMenuText()
	{
		// The rank 2 preview shows only at 0 points and the rank 3 preview at 0 or 1 point; the
		// rank 2 preview uses _dmgBoost, which is 3% at ranks 0 and 1.
		string outVal = GetDescriptiveText();

		//IF REANK 2 IS LOCKED, INCLUDE PREVIEW
		if (PointsInvested() < 1)
			outVal += "\n" + _rankTwoTextPreview + lG + "All damage you deal is boosted " + Mathf.Round(_dmgBoost * 100) + "%." + lCe;

		//IF REANK 3 IS LOCKED, INCLUDE PREVIEW
		if (PointsInvested() < 2)
			outVal += "\n" +_rankThreeTextPreview + lG + "Every 3rd critical hit heals you for " + Mathf.Round(heal * 100) + "% of your maximum health." + lCe;

		return outVal;
	}
	/// <summary>
	/// Description of how the next level will change the ability
	/// </summary>
	/// <returns></returns>
	public override string GetMenuText_NextLevel()
	{
		string outVal = string.Empty;

		//base pasive text

		outVal += "Crit increases " + lC + Mathf.Round(_critBoost * 100) + "%" + lCe + " ";
		//force boost text
		if (_forceBoostCost > 1)
			outVal += "for every " + lC + _forceBoostCost + lCe + " points used. ";
		else
			outVal += "for every " + lC + _forceBoostCost + lCe + " point used. ";

		outVal += stunWord + " increases crit chance " + lC + Mathf.Round(stunDmg * 100) + "%" + lCe + ".";

		//description of rank 2
		if (PointsInvested() == 1)
			outVal += "\n" + _rankTwoText + lC + "All damage you deal is boosted " + Mathf.Round(_dmgBoost * 100) + "%." + lCe;

        //description of rank 3
        if(PointsInvested() == 2)
            outVal += "\n" +_rankThreeText + lC + "Every 3rd critical hit heals you for " + Mathf.Round(heal * 100) + "% of your maximum health." + lCe;
       

		return outVal;
	}
}
