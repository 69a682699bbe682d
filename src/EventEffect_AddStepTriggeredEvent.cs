/*
 * Schedules a triggered event to fire after a random number of steps. Inside a mission it first
 * filters on the target faction, the map theme and whether the target equals the assigning
 * faction, then adds the event to the mission. Outside a mission it hands the same filters to
 * Game.AddTriggeredEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class EventEffect_AddStepTriggeredEvent : EventEffect {
	public string eventName				= "Triggered Event";
	public GameObject @event            = null;
	public int stepTriggerTimeMin		= 10;
	public int stepTriggerTimeMax		= 10;
	public bool bypassThreats			= true;
	public List<Faction> REQ_MapOwner	= new List<Faction>();
	public List<MapTheme> REQ_MapTheme	= new List<MapTheme>();
	public bool REQ_BlockIfOwnerEqualsTarget = false;
	
	public Faction OPT_Faction			= null;
	
	public override void SM_TriggerEffect () {
	
		TriggerEffect(null);
	}
	
	public override void TriggerEffect (EventClass caller) {
		Mission m = Game.GetMission();
		TriggeredEvent t = null;
		
		if(m) {
			bool add = true;
		
			// An empty list means no faction requirement; a mission without a target faction fails
			// a non-empty list.
			if(REQ_MapOwner.Count > 0) {
				if(m.TargetFaction) {
					if(!REQ_MapOwner.Contains(m.TargetFaction))
						add = false;
				}
				else add = false;
			}
			
			if(REQ_MapTheme.Count > 0) {
				if(Game.GetMap().Theme) {
					if(!REQ_MapTheme.Contains(Game.GetMap().Theme))
						add = false;
				}
				else add = false;
			}
			
			if(m.TargetFaction == m.AssigningFaction && REQ_BlockIfOwnerEqualsTarget)
				add = false;
			
			if(add) {
				// The integer overload of Random.Range excludes its maximum, so the +1 makes
				// stepTriggerTimeMax reachable; min 10 and max 12 give 10, 11 or 12.
				t = m.AddTriggeredEvent_InProgress(@event, UnityEngine.Random.Range(stepTriggerTimeMin, stepTriggerTimeMax + 1), eventName, OPT_Faction);
				t.bypassThreats = bypassThreats;
			}
		}
		else {
			t = Game.AddTriggeredEvent(@event, UnityEngine.Random.Range(stepTriggerTimeMin, stepTriggerTimeMax + 1), REQ_MapOwner, REQ_MapTheme, eventName, OPT_Faction, REQ_BlockIfOwnerEqualsTarget);
			
			t.bypassThreats = bypassThreats;
		}
	}
	
}
