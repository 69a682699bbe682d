/*
 * Acts only while a mission exists, and each effect is independent. It can adjust the map alarm
 * level, raise a trap alert in the room of the node nearest this object, raise a general alert
 * tied to referenceObject, and trigger every map trap.
 */
using System;
using UnityEngine;



[System.Serializable]
public class EventEffect_AlertMission : EventEffect {

	public GameObject referenceObject   = null;
	public float adjustAlarmLevel       = 0;
	public bool doTrapAlert             = true;
	public int generalAlertAmount       = 0;
	public bool triggerAllMapTraps      = false;

	
	public override void TriggerEffect (EventClass caller)
	{
		Mission m = Game.GetMission();
		
		if(m) {
			if(adjustAlarmLevel != 0) {
				Game.GetMap().AdjustAlarmLevel(adjustAlarmLevel);
			}
			
			if(doTrapAlert) {
				m.SM_TrapAlert(Cartographer.FindNearestNodeTo(transform.position).GetRoom());
			}
			
			if(generalAlertAmount > 0) {
				m.ALERT_Mission(referenceObject, generalAlertAmount);
			}
			
			if(triggerAllMapTraps) {
				Game.GetMap().TriggerAllTraps();
			}
			
		}
	}
	
}
