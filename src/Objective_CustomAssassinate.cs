/*
 * Assassination objective that fights one field-assigned encounter instead of a chosen one. Awake
 * copies it into the base target slot, and SpawnQuestElements spawns it and starts the fight at
 * once.
 */
using UnityEngine;

[System.Serializable]
public class Objective_CustomAssassinate : Objective_Assassinate
{
	public QuestEncounter FixedEncounterPrefab;

	public override void Awake()
	{
		this._targetEncounterPrefab = FixedEncounterPrefab;
	}

	public override void SpawnQuestElements(Map map)
	{
		if(FixedEncounterPrefab != null)
		{
			// The encounter spawns on the free node nearest the player's current node rather than
			// elsewhere on the map.
			NavNode spawnNode = Game.GetMap().FindNearestUnoccupiedNodeTo(PlayerControl.GetCurrentNavNode().transform.position);
			this._targetEncounter = MobPlacer.SpawnEncounter(FixedEncounterPrefab.encounter, spawnNode, "_ASSASSINATE_TARGET", FixedEncounterPrefab.encounter.BattleroomOverride, FixedEncounterPrefab.encounter.BattleMusicOverride);
			this._targetEncounter.StartFight();
		}
		else Debug.Log("Encounter to fight is null!");
	}
}
