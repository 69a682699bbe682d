/*
 * A plain serializable record of a syndrome's settings: names and description, kind flags, a
 * withdrawal link, stat and resistance modifiers, step-based purge and faction favor settings, a
 * cost modifier and a stack count. It holds no logic.
 */
using System;

[Serializable]
public class SyndromeData
{
	// Never set by Serialize; kept out of the save, where a component type cannot go.
	[NonSerialized]
	public Character character;

	public string display_name;

	public string display_description;

	public string display_nameShort;

	public string internal_name;

	public bool isPermanent;

	public bool isGrievous;

	public bool isDisease;

	public bool isBoon;

	public bool affectProto;

	public string withdrawalSyndrome;

	public int withdrawalChance;

	public int Mod_Accuracy;

	public float Mod_Crit;

	public float Mod_CritResist;

	public float Mod_Damage;

	public float Mod_DamageResist;

	public float Mod_Dodge;

	public float Mod_Health;

	public int Mod_TU;

	public float Mod_Threat;

	public float Mod_Exp;

	public float ModResist_Energy;

	public float ModResist_Fire;

	public float ModResist_Cryo;

	public float ModResist_Chemical;

	public float ModResist_Nanite;

	public float ModResist_Void;

	public int ModResist_Fear;

	public int PurgeAfterStepCount;

	public string ApplyAfterStepPurge;

	public string OnMissionSuccess_ModFavorWith;

	public string OnMissionFail_ModFavorWith;

	public string TargetFactionMustBe;

	public int ModFavorBy;

	public string OnMissionSuccess_NegateRepLossWith;

	public string OnMissionFail_NegateRepLossWith;

	public float CostMod;

	public int stack;

	/// <summary>
	/// Every string field starts empty rather than null, so a record built here and saved with no
	/// further setup carries empty names. Numeric and bool fields keep their default of zero or
	/// false.
	/// </summary>
	public SyndromeData()
	{
		display_name = string.Empty;
		display_description = string.Empty;
		display_nameShort = string.Empty;
		internal_name = string.Empty;
		withdrawalSyndrome = string.Empty;
		ApplyAfterStepPurge = string.Empty;
		OnMissionSuccess_ModFavorWith = string.Empty;
		OnMissionFail_ModFavorWith = string.Empty;
		TargetFactionMustBe = string.Empty;
		OnMissionSuccess_NegateRepLossWith = string.Empty;
		OnMissionFail_NegateRepLossWith = string.Empty;
	}
}
