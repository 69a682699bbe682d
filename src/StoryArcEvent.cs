/*
 * Places a copy of a story-arc event at a random free nav node of a map, registers the copy's
 * walk-over trigger with that node, and writes the arc title into every story-arc result effect
 * under the copy. Subclasses can override Spawn and reuse SetResultEffectTitles.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class StoryArcEvent : MonoBehaviour {
	public StoryArcEvent[] NextEvents;
	public bool DEBUG_StoryArcEvent_Spam;

	public StoryArcEvent ()
	{
		DEBUG_StoryArcEvent_Spam = true;
	}

	public virtual StoryArcEvent Spawn (Map map, string arcTitle)
	{
		StoryArcEvent eventDone = null;
		List<NavNode> validNodes = map.GetUnoccupiedNavNodes();
		if(DEBUG_StoryArcEvent_Spam)
			Debug.Log("STORYARC " + gameObject.name + " was selected for use. Node count: " + validNodes.Count);
		// With no free node nothing is cloned and null is returned, so callers must check the
		// result.
		if(validNodes.Count > 0) {
			eventDone = GameObject.Instantiate(this);
			// The clone is moved, not this template; with 5 free nodes, Random.Range(0, 5) picks
			// an index from 0 to 4.
			NavNode selectedNode = validNodes[UnityEngine.Random.Range(0, validNodes.Count)];
			eventDone.gameObject.transform.position = selectedNode.transform.position;
			EventTrigger_WalkOver trigger = eventDone.gameObject.GetComponent<EventTrigger_WalkOver>();
			if(!trigger)
				Debug.Log("Missing EventTrigger_WalkOver on Story Arc Event: " + gameObject);
			else {
				selectedNode.AddEventTrigger(trigger);
				trigger.Init();
			}
			SetResultEffectTitles(eventDone.gameObject, arcTitle);
		}

		return eventDone;
	}

	protected virtual void SetResultEffectTitles(GameObject go, string arcTitle)
	{
		// Passing true includes inactive children, so disabled result effects still get the title.
		EventEffect_StoryArcResult[] resultEffects = go.GetComponentsInChildren<EventEffect_StoryArcResult>(true);
		foreach(EventEffect_StoryArcResult resultEffect in resultEffects)
			resultEffect.SetStoryArcTitle(arcTitle);
	}
}
