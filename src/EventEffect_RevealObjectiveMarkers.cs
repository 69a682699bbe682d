/*
 * When fired, discovers every hack map node if revealHackMap is set, otherwise reveals the primary
 * mission objective's markers, when one exists.
 */
using System;
using UnityEngine;

[System.Serializable]
public class EventEffect_RevealObjectiveMarkers : EventEffect 
{
	public bool revealHackMap;
	
	public override void TriggerEffect (EventClass caller)
	{
		if(revealHackMap == true)
			HackMap.instance.DiscoverAllNodes();
		else
		{
			MissionObjective mC = Game.GetMission().GetPrimaryObjective();
			if(mC)
				mC.RevealMarkers();
		}
	}
	
}
