/*
 * Passes a forced-movement flag, a direction string and a speed override to the PlayerControl
 * instance, and does nothing if there is none.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetForceMovement : EventEffect {
	
	public bool setForceTo;
	public string forceDirection;
	public float overrideSpeed;
	
	public EventEffect_SetForceMovement(){
		forceDirection = string.Empty;
	}
	
	public override void TriggerEffect( EventClass caller ){
		if( PlayerControl.GetInstance() ) PlayerControl.GetInstance().SetForcedMovement( setForceTo, forceDirection, overrideSpeed );
	}
	
}
