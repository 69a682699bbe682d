/*
 * Escort objective with a field-assigned NPC prefab and fixed description text; ad-lib generation
 * is overridden to do nothing.
 */
using UnityEngine;

[System.Serializable]
public class Objective_CustomEscort : Objective_Escort
{
	public QuestElement FixedCombatNPCPrefab;

	public override void Awake()
	{
		// Casting through object compiles for any assigned element, but throws at runtime if it is
		// non-null and not a QuestNpc.
		this._combatNPCPrefab = (QuestNpc)(object)FixedCombatNPCPrefab;
	}
	
	public override void GenerateAdLibElements(MapTheme theme)
	{
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string description = string.Empty;

		description += "Custom description - because custom descriptions for scenario maps are cool! 8)";

		return description;
	}
}
