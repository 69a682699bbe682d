/*
 * Sets the player's progression index to setTo, which defaults to 1, when the event fires.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetStoryProgression : EventEffect {
	public int setTo;
	
	public EventEffect_SetStoryProgression(){ setTo = 1; }
	
	public override void TriggerEffect( EventClass caller ){
		Game.GetPlayerInfo().SetProgressionIndex( setTo );
	}
	
}
