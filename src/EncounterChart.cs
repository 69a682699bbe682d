/*
 * Holds encounter groups and an optional battleroom prefab. GetRandomEncounter picks one group
 * uniformly, because the integer Range excludes its upper bound, so the array must not be empty.
 */
using System;
using Boo.Lang.Builtins;
using UnityEngine;

[Serializable]
public class EncounterChart : ScriptableObject
{
	public EncounterGroup[] EncounterGroups;
	public GameObject BattleroomOverride;

	public EncounterChart()
	{
		EncounterGroups = new EncounterGroup[0];
	}

	public virtual EncounterGroup GetRandomEncounter()
	{
		return EncounterGroups[UnityEngine.Random.Range(0, EncounterGroups.Length)];
	}

	public virtual GameObject GetBattleroomOverride()
	{
		Builtins.print(BattleroomOverride);
		return BattleroomOverride;
	}
}
