/*
 * Retargets an EventTrigger to fire other events: the main and the alternate event are each
 * replaced only when set here. It registers with the map's component registry when constructed and
 * reports each trigger to the map through LogEventEffectTrigger.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetEventToTrigger : EventEffect {
	
	public EventTrigger TriggerToSet;
	public EventClass EventToTrigger;
	public EventClass SetAltTriggerTo;
	
	public EventEffect_SetEventToTrigger(){
		if( Game.GetMapFoo() ) Game.GetMapFoo().RegisterComponent( this, "EventEffect" );
	}
	
	public override void LogTrigger(){
		if( Game.GetMap() ) Game.GetMap().LogEventEffectTrigger( this );
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( TriggerToSet ){
			if( EventToTrigger )		TriggerToSet.TriggeredEvent = EventToTrigger;
			if( SetAltTriggerTo )		TriggerToSet.TriggeredEvent_Alt = SetAltTriggerTo;
		}
	}

	
}
