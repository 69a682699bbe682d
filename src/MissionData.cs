/*
 * Serializable mission record holding faction names, objective and reward lists, map and
 * difficulty values, and reward or penalty figures. ReputationPackageData pairs one faction name
 * with an amount.
 */
using System.Collections.Generic;

[System.Serializable]
public class MissionData
{
	/// <summary>
	/// Entries are untyped objects, so readers must cast each one themselves.
	/// </summary>
	public List<System.Object> Objectives;
	public string TargetFaction;
	public string AssigningFaction;
	public string HackAssigningFaction;
	public int PrimaryObjective;
	public string MapName;
	/// <summary>
	/// Only Objectives and HackAssigningFaction get starting values; every other field keeps its
	/// default (null, zero or false).
	/// </summary>
	public MissionData()
	{
		Objectives = new List<object>();
		HackAssigningFaction = string.Empty;
	}

	public int Difficulty;
	public int DifficultyMod;
	public string DangerRating;
	public string ObjectiveCustomizationTitle;
	public float ObjectiveCustomizationSeed;

	// values for reward screens
	public int RewardXP;
	public int ObjectiveXpReward;
	public int ObjectiveCredReward;
	/// <summary>
	/// Both reputation lists are untyped object lists and start out null.
	/// </summary>
	public List<System.Object> RewardReputationPackage;
	public List<System.Object> PenaltyReputationPackage;
}

[System.Serializable]
public class ReputationPackageData {
    public string faction;
    public int amount;
}
