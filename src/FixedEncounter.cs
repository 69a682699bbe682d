/*
 * A map-placed marker that spawns one randomly chosen group at its nearest map node, with its own
 * room and music overrides.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FixedEncounter : MonoBehaviour
{
	public List<EncounterGroup> PossibleEncounters;

	public GameObject BattleRoomOverride;
	public MusicPlayer.SongName BattleMusicOverride;

	public FixedEncounter()
	{ PossibleEncounters = new List<EncounterGroup>(); }
	
	public virtual void Spawn(Map map) {
		var node = map.FindNearestNodeTo (transform.position);
		// The int overload of Random.Range excludes the upper bound, giving indices from 0 to
		// Count-1, so the list must not be empty.
		MobPlacer.SpawnEncounter(PossibleEncounters[Random.Range(0, PossibleEncounters.Count)], node, "_FixedSpawn", BattleRoomOverride, BattleMusicOverride);
		// Only this component is destroyed; the game object stays.
		Destroy(this);
	}

	public virtual void OnDrawGizmos()
	{
		Gizmos.DrawIcon(transform.position, "FixedEncounterIcon.psd");
	}
}
