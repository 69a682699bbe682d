using UnityEngine;

/// <summary>
/// Passive skill whose stats are chosen by rank in SetLeveledStats and copied onto a
/// PASSIVE_SpiritArmor component on the owner; it also hands every fighter a resistance buff when
/// combat starts.
/// </summary>
[System.Serializable]
public class Ability_SpiritArmor : Ability {

	private PASSIVE_SpiritArmor _passiveEffect;

	private float threatBoost;
	private float dmgBoost;
	private float health;
	private float lowBoost;

	private float armorBlock;
	private float resistAll;

	private float energyHeal;
	private float elementalShield;

	public Ability_SpiritArmor() : base()
	{
		//default stats
		health = 0.2f;
		// health, lowBoost and energyHeal are set only here, so they stay the same at every rank.
		lowBoost = 0.5f;
		resistAll = 0.05f;
		energyHeal = 0.05f;
		elementalShield = 0.05f;
	}

	/// <summary>
	/// Init stats for ability base on points in ability
	/// </summary>
	public override void Init()
	{
		_name = "Spirit Armor";

		IsPassive = true;
		// Runs UpdatePassive as well, so the owner's passive is created or refreshed the moment
		// the ability initialises.
		SetLeveledStats(PointsInvested());
	}
	public override void SetLeveledStats(int points)
	{
		// Ranks outside 0 to 3 match no case and keep the values from the last call or the
		// constructor.
		switch (points)
		{
			// Rank 0 uses the same numbers as rank 1, so the menu texts can still show real values
			// before any point is spent.
			case 0:
				threatBoost = 0.5f;
				dmgBoost = 1;
				armorBlock = 1;
				resistAll = 0.05f;
				elementalShield = 0.03f;
				break;

			case 1:
				threatBoost = 0.5f;
				dmgBoost = 1;
				armorBlock = 1;
				resistAll = 0.05f;
				elementalShield = 0.03f;
				break;
			case 2:
				threatBoost = 0.75f;
				dmgBoost = 1.5f;
				armorBlock = 2f;
				resistAll = 0.1f;
				elementalShield = 0.03f;
				break;
			case 3:
				threatBoost = 1f;
				dmgBoost = 2f;
				armorBlock = 3f;
				resistAll = 0.15f;
				elementalShield = 0.05f;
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
		// When the owner is null only an error is logged and the method carries on; the copy
		// step below is skipped unless a passive was found on an earlier call.
		if (_owner == null)
		{
			Debug.LogError("Owner is null!");
		}
		else if(_passiveEffect == null)
		{
			// Reuses a passive already on the owner and adds one only when none exists, so
			// repeated calls never stack two copies.
			_passiveEffect = _owner.gameObject.GetComponent<PASSIVE_SpiritArmor>();
			if (_passiveEffect == null)
				_passiveEffect = _owner.gameObject.AddComponent<PASSIVE_SpiritArmor>();
		}
		#endregion

		#region Pass Values to passive
		if (_passiveEffect == null)
			return;
		//Below code passes along the values of the ability to the passive skill found on a character object
		_passiveEffect.abilityLevel = PointsInvested();
		_passiveEffect.threatBoost = threatBoost;
		_passiveEffect.dmgBoost = dmgBoost;
		_passiveEffect.armorBlock = armorBlock;

		// Below rank 2 the passive's elementalShield is not written, so it keeps whatever value it
		// already had.
		if (PointsInvested() >= 2)
			_passiveEffect.elementalShield = elementalShield;

		// health and energyHeal reach the passive only from rank 3 on; at lower ranks the passive
		// keeps its own values.
		if (PointsInvested() >= 3)
		{
			_passiveEffect.health = health;
			_passiveEffect.energyHeal = energyHeal;
		}

		_passiveEffect.lowBoost = lowBoost;
		_passiveEffect.reference = this;
		_passiveEffect.resistAll = resistAll;
		#endregion
	}

	/// <summary>
	/// //provide boost at start of combat
	/// </summary>
	public override void CombatStart ()
	{
		//if this ability is not invested then return
		if (PointsInvested() <= 0)
			return;

		//get all characters currently in combat
		var target = CombatManager.GetInstance().GetPlayerAndNpcArray();

		//for every player and npc in combat
		foreach (Character i in target)
			if (i)//if the npc is not null
			{
				//give buff
				var dex = i.gameObject.AddComponent<EFFECT_ModResistance>();

				//set stats
				dex.ModResistanceToAll(resistAll);
				// A new EFFECT_ModResistance is added to each fighter every time combat starts;
				// Init gets the same resistAll amount, e.g. 0.1 at rank 2.
				dex.isPersistent = true;
				dex.showAsBuff = true;
				dex.display_name = "Spirit Armor";
				
                //info
				dex.Init(i,_caster,resistAll, 1);
			}
	}

	//DESCRIPTION INFO GENERATION-------------------------------------------------------
	/// <summary>
	/// gets the DESCRIPTIVE description of the ability
	/// </summary>
	/// <returns></returns>
	public override string GetDescriptiveText()
    {
        // Percentages are the fractions times 100 and rounded, e.g. threatBoost 0.75 shows as 75%.
        string text = string.Empty;

        //base description
        text +=  threatWord + " caused is boosted by " +
            lC + Mathf.Round(threatBoost * 100) + "%" + lCe + ". ";

        //points 1 description PASSIVE
        text +=  "When combat begins, all allies gain " +
            lC + Mathf.Round(resistAll * 100) + "%" + lCe + " elemental resistance.";

        //points 2 description
        if(PointsInvested() >= 2)
            text += "\nWhen you take elemental damage you gain " +
                lC + Mathf.Round(elementalShield * 100) + "%" + lCe + " resistance to that element for 1 turn.";

        //points 3 description
        if(PointsInvested() >= 3)
            text += "\n\nWhen your health is below " + lC + Mathf.Round(health * 100) + "%" + lCe + ", you heal " +
                lC + Mathf.Round(energyHeal * 100) + "%" + lCe + " of your max health each turn.";

		return text;
	}
	/// <summary>
	/// gets the menu description of the ability
	/// </summary>
	/// <returns></returns>
	public override string GetMenuText()
	{
		// The preview checks read the rank one step early: the rank 2 preview shows only at 0
		// points and the rank 3 preview at 0 or 1 point.
		string outVal = GetDescriptiveText();

		//IF REANK 2 IS LOCKED, INCLUDE PREVIEW
		if (PointsInvested() < 1)
			outVal += "\n" + _rankTwoTextPreview + lG + "When you take elemental damage you gain " + Mathf.Round(elementalShield * 100) + "% resistance to that element for 1 turn." + lCe;

		//IF REANK 3 IS LOCKED, INCLUDE PREVIEW
		if (PointsInvested() < 2)
			outVal += "\n" +_rankThreeTextPreview + lG + "When your health is below " + Mathf.Round(health * 100) + "% you heal " + Mathf.Round(energyHeal * 100) + "% of your max health each turn." + lCe;

		return outVal;
	}
	/// <summary>
	/// Description of how the next level will change the ability
	/// </summary>
	/// <returns></returns>
	public override string GetMenuText_NextLevel()
	{
		// Shows the current rank's numbers followed by a line for the rank that comes next; at
		// rank 3 no line is added for a next rank.
		string outVal = string.Empty;

		//base pasive text
		outVal += threatWord + " boosted by " + lC + Mathf.Round(threatBoost * 100) + "%" + lCe + ". ";
		outVal += "Allies gain " + lC + Mathf.Round(resistAll * 100) + "%" + lCe + " resistance to elemental damage. ";

		//anti element
		if (PointsInvested() >= 2)
			outVal += "You gain " + lC + Mathf.Round(elementalShield * 100) + "%" + lCe + " resistance when taking elemental damage.";

		//description of rank two
		if (PointsInvested() == 1)
			outVal += "\n" + _rankTwoText + lC + "When you take elemental damage you gain " + Mathf.Round(elementalShield * 100) + "% resistance to that element for 1 turn." + lCe;       //description of rank three
		else if(PointsInvested() == 2)
			outVal += "\n" +_rankThreeText + lC + "When your health is below " + Mathf.Round(health * 100) + "% you heal " + Mathf.Round(energyHeal * 100) + "% of your max health each turn." + lCe;

		return outVal;
	}
}
