/*
 * Enables or disables a list of GameObjects and one optional behaviour, and can detach each target
 * from its parent and send it a message. It registers with the map's component registry and
 * reports triggers to the map unless ignoreLogging is set.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetObjectsActive : EventEffect {
	
	public GameObject[] targets;
	public bool setActiveTo;
	public bool nullTargetParents;
	public string OPT_SendMessage;
	public bool ignoreLogging;
	public MonoBehaviour behaviour;
	
	public EventEffect_SetObjectsActive(){
		setActiveTo = true;
		OPT_SendMessage = string.Empty;
		if( Game.GetMapFoo() ) Game.GetMapFoo().RegisterComponent( this, "EventEffect" );
	}
	
	public override void LogTrigger(){
		if( !ignoreLogging && Game.GetMap() ) Game.GetMap().LogEventEffectTrigger( this ); 
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( behaviour ) behaviour.enabled = setActiveTo;
		foreach( GameObject target in targets ){
			// Null entries are skipped. Each live target is switched first, then unparented, then
			// messaged.
			if( target ){
				target.SetActive( setActiveTo );
				if( nullTargetParents ) target.transform.parent = null;
				// An empty name sends no message, and DontRequireReceiver stops an error when no
				// script handles it.
				if( OPT_SendMessage != string.Empty ) target.SendMessage( OPT_SendMessage, SendMessageOptions.DontRequireReceiver );
			}
		}
	}// TRIGGER
	
}
