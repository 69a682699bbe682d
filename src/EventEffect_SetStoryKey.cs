/*
 * Changes a story progression key when the event fires, either adjusting it by an amount or
 * setting it outright; -999 marks either value as unset.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetStoryKey : EventEffect {
	
	public string key;
	public int adjustBy;
	public int setTo;
	public bool applyInstantly;
	
	public EventEffect_SetStoryKey(){
		key = string.Empty;
		adjustBy = -999;
		setTo = -999;
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( Game.GetPlayerInfo() ){
			StoryProgression storyP = Game.GetPlayerInfo().Progression;
			// adjustBy takes precedence, and setTo is used only while adjustBy is -999.
			if( storyP ) if( adjustBy != -999 ) storyP.AdjustKey( key, adjustBy );
							else if( setTo != -999 ) storyP.SetKey( key, setTo );
		}
	}
}
