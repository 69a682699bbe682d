/*
 * A base walk-over trigger that ties itself to a NavNode and fires only when its optional
 * story-key and mission-objective conditions hold.
 */
using UnityEngine;

[System.Serializable]
public class EventTrigger_WalkOver : EventTrigger {
	public NavNode Node;
	public string TriggerIfStoryKey;
	public int IfStoryKeyEquals;
	private StoryProgression prog;
	
	public string TriggerIfObjective;
	public bool ObjectiveIsComplete;
	public bool ObjectiveIsFailed;
	
	public EventTrigger_WalkOver() {
		TriggerIfStoryKey = string.Empty;
		TriggerIfObjective = string.Empty;
	}
	
	/// <summary>
	/// Loaded triggers link to a node only if they come back active.
	/// </summary>
	public override void LoadFrom(EventTriggerData data) {
		base.LoadFrom(data);
		if (IsActive) {
			Init();
		}
	}
	
	public override void Init() {
		if (Node == null) {
			LinkToNearestNavNode();
		}
		base.Init();
	}
	
	/// <summary>
	/// Registers this trigger on the node nearest its position; if none is found, it logs an error
	/// and Node stays null.
	/// </summary>
	private void LinkToNearestNavNode() {
		NavNode n = Game.GetMap().FindNearestNodeTo(transform.position);
		if (n) {
			n.AddEventTrigger(this);
			Node = n;
		}
		else {
			Debug.LogError("Could not find node to link event " + gameObject.name + " to!");
		}
	}
	
	public override bool Trigger() {
		// A missing progression object or a missing key blocks the trigger just as a different
		// value does; the progression lookup is cached after the first success.
		if (TriggerIfStoryKey != string.Empty) {
			if (!prog) {
				prog = Game.GetPlayerInfo().Progression;
			}
			if (prog) {
				if (prog.HasKey(TriggerIfStoryKey)) {
					if (prog.GetKey(TriggerIfStoryKey) != IfStoryKeyEquals) {
						return false;
					}
				}
				else {
					return false;
				}
			}
			else {
				return false;
			}
		}
		if (TriggerIfObjective != string.Empty) {
			Mission m = Game.GetMission();
			if (m) {
				if (m.HasObjective(TriggerIfObjective)) {
					// ObjectiveIsComplete takes precedence; with neither flag set, the objective
					// condition always blocks.
					if (ObjectiveIsComplete) {
						if (!(m.GetObjective(TriggerIfObjective).IsComplete())) {
							return false;
						}
					}
					else if (ObjectiveIsFailed) {
						if (!m.GetObjective(TriggerIfObjective).IsFailed()) {
							return false;
						}
					}
					else {
						return false;
					}
				}
				else {
					return false;
				}
			}
			else {
				return false;
			}
		}
		return base.Trigger();
	}
}
