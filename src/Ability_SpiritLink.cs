using UnityEngine;

/// <summary>
/// Passive skill whose barrier, resistance and damage-boost values come from the rank and are
/// copied onto a PASSIVE_SpiritLink component on the owner.
/// </summary>
[System.Serializable]
public class Ability_SpiritLink : Ability {

	private PASSIVE_SpiritLink _passiveEffect;

	private float barrierAmount;	//percentage of hp
	private float resist;			//percentage of resist to gain
	private float damageBoost;		//percentage of damage to boost barrier

	public Ability_SpiritLink() : base()
	{
		//default stats
		resist = 0.02f;
		// barrierAmount is left at 0 here and only gets a value in SetLeveledStats.
		damageBoost = 0.03f;
	}

	/// <summary>
	/// Init stats for ability base on points in ability
	/// </summary>
	public override void Init()
	{
		_name = "Spirit Link";
		IsPassive = true;
		SetLeveledStats(PointsInvested());
	}
	public override void SetLeveledStats(int points)
	{
		switch (points)
		{
			// Rank 0 shares rank 1's values so the locked-rank texts show real numbers.
			case 0:
			case 1:
				barrierAmount = 0.01f;
				resist = 0.02f;
				damageBoost =  0.03f;
				break;
			case 2:
				barrierAmount = 0.02f;
				resist =  0.03f;
				damageBoost =  0.03f;
				break;
			case 3:
				barrierAmount = 0.03f;
				resist = 0.05f;
				damageBoost = 0.05f;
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
		// A null owner is logged but not returned from, so the copy step still runs if
		// _passiveEffect was found on an earlier call.
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
		}
		else if(_passiveEffect == null)
		{
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_SpiritLink>();
			if (_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_SpiritLink>();
		}
		#endregion
		#region Pass Values to passive
		if (_passiveEffect == null)
			return;
		//Below code passes along the values of the ability to the passive skill found on a character object
		_passiveEffect.abilityLevel = PointsInvested();
		// GetBarrierBoost is added on top of the rank value; the description texts show the same
		// sum, e.g. 0.02 plus a boost of 0.01 shows as 3%.
		_passiveEffect.barrierAmount = barrierAmount + GetBarrierBoost();
		_passiveEffect.reference = this;
		_passiveEffect.resist = resist;

		//damage boost second level perk
		if (PointsInvested() >= 2)
			_passiveEffect.damageBoost = damageBoost;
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
        text +=  "On your first turn of combat, all allies gain a " + barrierWord + " for " + 
         lC + Mathf.Round((barrierAmount + GetBarrierBoost()) * 100) + "%" + lCe + " of your current health. ";

        //points 1 description
        text +=  "When a " + barrierWord + " absorbs elemental damage, all allies gain " + lC + Mathf.Round(resist * 100) + "%" + lCe + " resistance to that element for 1 turn.";

        //points 2 description
        if (PointsInvested() >= 2)
            text += barrierWordAlt + " you create boost ally damage " + lC + Mathf.Round(damageBoost * 100) + "%" + lCe + ".";

        //points 3 description
        if(PointsInvested() >= 3)
            text += "\n\nIf an ally takes damage that would kill them, they instead destroy your weakest "+barrierWord+" and are healed for the health of the " + barrierWord + ".";

		return text;
	}
	/// <summary>
	/// gets the menu description of the ability
	/// </summary>
	/// <returns></returns>
	public override string GetMenuText()
	{
		// As in the other skills, the rank 2 preview appears only at 0 points and the rank 3
		// preview at 0 or 1 point.
		string outVal = GetDescriptiveText();

		//IF REANK 2 IS LOCKED, INCLUDE PREVIEW
		if (PointsInvested() < 1)
			outVal += "\n" + _rankTwoTextPreview + lG + "Your Barriers boost ally damage " + Mathf.Round(damageBoost * 100) + "%." + lCe;

		//IF REANK 3 IS LOCKED, INCLUDE PREVIEW
		if (PointsInvested() < 2)
			outVal += "\n" +_rankThreeTextPreview + lG + "If an ally takes damage that would kill them, they instead destroy your weakest Barrier and are healed for the health of the Barrier." + lCe;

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
		outVal += "Allies gain a " + barrierWord + " for " + lC + Mathf.Round((barrierAmount + GetBarrierBoost()) * 100) + 
			"%" + lCe + " of current health " + "and " + lC + Mathf.Round(resist * 100) + "%" + lCe + " elemental resistance."  ;

		//description of rank 2
		if (PointsInvested() == 1)
			outVal += "\n" + _rankTwoText + lC + "Your Barriers boost ally damage " + Mathf.Round(damageBoost * 100) + "%." + lCe;

        //description of rank 3
        if (PointsInvested() == 2)
			outVal += "\n" +_rankThreeText + lC + "If an ally takes damage that would kill them, they instead destroy your weakest Barrier and are healed for the health of the Barrier." + lCe;

		return outVal;
	}
}
