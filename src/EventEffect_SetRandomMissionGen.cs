/*
 * Holds a setTo flag, but triggering it has no effect because TriggerEffect is empty.
 */
using UnityEngine;

[System.Serializable]
public class EventEffect_SetRandomMissionGen : EventEffect {
	
	public bool setTo;
	
	public override void TriggerEffect( EventClass caller ){
		
	}
	
	
}
