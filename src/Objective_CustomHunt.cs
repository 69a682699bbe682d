/*
 * Hunt objective bound to fixed content. Awake copies a field-assigned event NPC into the base
 * slot, and ad-lib generation does nothing. The description is fixed briefing text, and the
 * target-found event is taken from an existing scene object found by name rather than built here.
 */
using UnityEngine;

[System.Serializable]
public class Objective_CustomHunt : Objective_Hunt
{
	public EventNPC FixedEventNPCPrefab;

	public string TargetFoundEventGOName;

	public override void Awake()
	{
		this._eventNPCPrefab = this.FixedEventNPCPrefab;
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{

	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string description = string.Empty;

		description += "Prior to the disappearance of the Stella Marin, Dr. Vasily Yakshilov vanished from his onboard lab along with his research materials on genmod fungal food substitutes. ";
		description += "He recently resurfaced on the ship and Agrigen wants to locate him, detain him for contract violations and recover the research. ";
		description += "They've activated his remote tracking implant to aid in the search. If Dr. Yakshilov cannot be retrieved, his research materials are the highest priority. ";

		return description;
	}

	protected override void SpawnTargetFoundEvent()
	{
		// GameObject.Find returns only active objects, so the named object must be active when
		// this runs. On a miss, _targetFoundEvent keeps its previous value and only an error is
		// logged.
		GameObject TargetFoundEventGO = GameObject.Find(TargetFoundEventGOName);

		if (TargetFoundEventGO != null)
			this._targetFoundEvent = TargetFoundEventGO.GetComponentInChildren<EventClass>();
		else
			Debug.LogError("Custom objective found event object " + TargetFoundEventGOName + " was not found on this map!");
	}
}
