/*
 * Changes the story progression index. setTo -1 means a relative change, which is queued through
 * CueChange_Add during a mission and applied directly otherwise; any other setTo sets the index
 * outright.
 */
using System;
using UnityEngine;



[System.Serializable]
public class EventEffect_AdjustStoryProgression : EventEffect {

	public int amount	                = 1;
	public int setTo	                = -1;
	
	public override void TriggerEffect (EventClass caller)
	{
	    Debug.LogError("This class is MFD and should be removed! " + this, gameObject);
        if(setTo == -1)
		{
			if(Game.GetMission())
				Game.GetPlayerInfo().CueChange_Add(amount, false);
			else
				Game.GetPlayerInfo().AdjustProgressionIndex(amount);
		}
		else {
			Debug.Log("Progression set to " + setTo);
			Game.GetPlayerInfo().SetProgressionIndex(setTo);
		
		}
		
	}
}
