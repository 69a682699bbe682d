using UnityEngine;
using System;
using System.Collections.Generic;

[System.Serializable]
public class EventEffect_DisarmTraps : EventEffect 
{
	/// <summary>
	/// Fraction of all gathered trap triggers to shut down, e.g. 0.5 of 8 triggers cuts 4; any
	/// positive value cuts at least one.
	/// </summary>
	public float disarmAmount=1;
	public TrapTriggerControl disarmThisTrap;
	public bool alsoDisarmTraps=true;
	public bool crashMap=false;

	public override void TriggerEffect (EventClass caller)
	{
		// Crashing the map clears the single target and forces a full sweep, so every trigger is
		// shut down after doors unlock and the alarm drops to zero.
		if(crashMap == true)
		{
			disarmThisTrap = null;
			disarmAmount = 1;
			Game.GetMap().UnlockAllSecurityDoors();
			if(AlarmControl.GetInstance())
				AlarmControl.GetInstance().SetAlarmLevel(0);
			HackingControl.CrashMap();
		}

		// A named trap is handled alone: zeroing the amount makes the random sweep below return
		// early.
		if(disarmThisTrap != null)
		{
			disarmThisTrap.ShutDown();
			disarmAmount = 0;
			if(alsoDisarmTraps == true && disarmThisTrap.myTrap != null)
			{
				disarmThisTrap.myTrap.ShutDown();
			}
		}
		
		if(disarmAmount <= 0)
			return;

		Map map = Game.GetMap();
		if(!map)
			return;
		
		List<TrapTriggerControl> allDisarmableTraps = new List<TrapTriggerControl>();
		
		foreach(Room r in map.GetRooms())
		{
			// gather up the trap triggers
			if(r && r.GetTrapTriggers().Count > 0)
			{
				allDisarmableTraps.AddRange(r.GetTrapTriggers());
			}
		}
		
		if(allDisarmableTraps.Count > 0)
		{
			// Truncates toward zero, so 0.1 of 5 traps gives 0 and is raised to 1; an amount above
			// 1 is capped at the number of triggers.
			int toCut = (int)(allDisarmableTraps.Count * disarmAmount);
			if(toCut < 1)
				toCut = 1;
			if(toCut > allDisarmableTraps.Count)
				toCut = allDisarmableTraps.Count;

				int count = 0;
				int first = 0;
				// toCut never exceeds the list size, so the list is never indexed once empty.
				while(count < toCut)
				{
					count ++;
					first = UnityEngine.Random.Range(0,allDisarmableTraps.Count);
					allDisarmableTraps[first].ShutDown();
					if(alsoDisarmTraps == true && allDisarmableTraps[first].myTrap != null)
					{
						allDisarmableTraps[first].myTrap.ShutDown();
					}
					// Removing the picked trigger means no trigger is chosen twice and the list
					// shrinks each pass.
					allDisarmableTraps.RemoveAt(first);
				}
		}
		else
		{
			Debug.Log("No traps found to shutdown!");
		}
	}
}
