/*
 * Raises security when an event fires. It either boosts threat across the map, or counts triggers,
 * notifies listeners once the count reaches TriggerMax, summons security into the room nearest a
 * marker, and then starts a fight or ends the player's turn.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class EventEffect_SummonSecurity : EventEffect {
	
	public string SecurityMessage;
	public GameObject ProximityMarker;
	public int TriggerMax;
	private int triggerCount;
	public List<GameObject> TriggerMaxNotifiers;
	private bool notified;
	public int boostThreatBy;
	public bool triggerFight;
	public bool endPlayerTurn;
	private Enemy_AI_Explore ai;
	public bool boostThreatGlobally;
	public bool DoesNotSummon;
	
	public EventEffect_SummonSecurity(){
		SecurityMessage = string.Empty;
		TriggerMax = 3;
		TriggerMaxNotifiers = new List<GameObject>();
		boostThreatBy = 1;
		triggerFight = true;
		endPlayerTurn = true;
		
	}
	
	public override void TriggerEffect( EventClass caller ){
		// The global path skips counting, notifying and summoning entirely.
		if( boostThreatGlobally ) Game.GetMap().BoostGlobalThreat( boostThreatBy );
		else{
			PlayerControl pc = PlayerControl.GetInstance();
			// Without a marker, this object's own position is used.
			if( !ProximityMarker ) ProximityMarker = gameObject;
			if( !notified ){
				triggerCount++;
				// With the default TriggerMax of 3, the third trigger sends SM_SecurityMessage to
				// every notifier. notified then stops the counting, so the message goes out once.
				if( triggerCount >= TriggerMax ){ notified = true; 
					foreach( GameObject notifier in TriggerMaxNotifiers ) if( notifier ) notifier.SendMessage( "SM_SecurityMessage", SecurityMessage, SendMessageOptions.DontRequireReceiver );
				}
			}
			if( !DoesNotSummon ){
				// Summoning needs a mission, a nav node near the marker and a room for that node;
				// if any is missing, ai keeps its earlier value.
				if( ProximityMarker ){ Mission m = Game.GetMission();
					if( m ){ NavNode nodey = Game.GetMap().FindNearestNodeTo( ProximityMarker.transform.position );
						if( nodey ){ Room r = nodey.GetRoom();
							if( r ) ai = m.SM_SummonSecurity( r, boostThreatBy );
						}
					}
				}
				// With triggerFight set the turn is not ended, even when there is no AI.
				// endPlayerTurn matters only when triggerFight is off, and DoesNotSummon skips
				// both.
				if( triggerFight ){ if( ai ) ai.StartFight(); }
				else if( endPlayerTurn && pc ) pc.PlayerTurnOver();
			}
		}
	}
	
}
