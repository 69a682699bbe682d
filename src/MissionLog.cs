/*
 * Keeps an ordered list of log entries; NewEntry builds an entry from a mission, appends it and
 * returns it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionLog
{
	public List<MissionLogEntry> Entries = new List<MissionLogEntry>();
	public virtual MissionLogEntry NewEntry (Mission mission)
	{
		MissionLogEntry missionLogEntry = new MissionLogEntry(mission);
		Entries.Add(missionLogEntry);
		return missionLogEntry;
	}
}
