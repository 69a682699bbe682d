/*
 * Copies a mission's name, map, employer, target, job type and description into serializable
 * strings, and collects milestones for that entry. The map and the factions are not stored as
 * objects; they are looked up again from the saved names when asked for.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MissionLogEntry
{
	public string MissionName = string.Empty;

	public string MapDisplayName = string.Empty;

	public string EmployerName = string.Empty;
	private string EmployerInternal = string.Empty;

	public string TargetName = string.Empty;
	private string TargetInternal = string.Empty;

	public string JobType = string.Empty;

	public string Description = string.Empty;

	public List<MissionLogMilestone> Milestones = new List<MissionLogMilestone>();

	public MissionLogEntry (Mission mission)
	{
		MissionName = mission.Name;
		MapDisplayName = mission.GetMap().DisplayName;
		EmployerName = mission.AssigningFaction.Name;
		EmployerInternal = mission.AssigningFaction.Internal;
		// The target faction is optional; without one, TargetName and TargetInternal stay empty
		// strings.
		var hasTarget = (bool)mission.TargetFaction;
		if (hasTarget)
		{
			TargetName = mission.TargetFaction.Name;
			TargetInternal = mission.TargetFaction.Internal;
		}
		JobType = TextFormatter.CapitalizeFirst(mission.PrimaryObjective.TypeWord());
		Description = mission.Description();
	}

	public virtual void AddMilestone (string text, MissionLogMilestone.MilestoneType type)
	{
		Milestones.Add(new MissionLogMilestone(text, type));
	}

	public virtual Map GetMap ()
	{
		// The map is found by its display name, so the result depends on the map list at the time
		// of the call.
		return Game.GetMapList().GetMapPrefabByDisplayName(MapDisplayName);
	}

	public virtual Faction GetEmployer ()
	{
		return Faction.GetFaction(EmployerInternal);
	}

	public virtual Faction GetTarget ()
	{
		return Faction.GetFaction(TargetInternal);
	}
}
