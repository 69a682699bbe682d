/*
 * Holds scene settings for a mob-spawning trap. The constructor makes sure the encounters list is
 * never null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SpawnMobTrapHelper : MonoBehaviour
{
	public int modRoomThreat;

	public List<EncounterGroup> encounters;

	public int triggerCount = 3;

	public float spawnDelay;

	public GameObject spawnMesh;

	public GameObject spawnParticle;

	public SpawnMobTrapHelper()
	{
		encounters = new List<EncounterGroup>();
	}
}
