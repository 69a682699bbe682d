/*
 * Picks a random unused terminal objective prop on the map, marks it used and not replaceable, and
 * adds an on-click trigger carrying TriggeredEvent to that prop's interactive prop. A clone of
 * this event is placed at the terminal's position and gets the arc title in its result effects.
 * Unlike the base Spawn, it uses no nav nodes. CanBePlacedOn is a separate check against a
 * RandomProp.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StoryArcEvent_Prop : StoryArcEvent
{
	public List<RandomProp.PropCategory> PropCategories;
	public EventClass TriggeredEvent;
	public bool DEBUG_StoryArcEvent_PropSpam;

	public StoryArcEvent_Prop()
	{
		PropCategories = new List<RandomProp.PropCategory>();
		DEBUG_StoryArcEvent_PropSpam = true;
	}
	
	public override StoryArcEvent Spawn (Map map, string arcTitle)
	{
		StoryArcEvent eventDone = null;
		List<ObjectiveProp> objectiveProps = map.GetObjectiveProps();
		List<ObjectiveProp> validProps = new List<ObjectiveProp>();
		foreach(ObjectiveProp o in objectiveProps) {
			// Only Terminal props not yet used qualify; PropCategories is not consulted here.
			if(o.ObjectiveCategory == ObjectiveProp.ObjectivePropCategories.Terminal && !o.isUsed) {
				validProps.Add(o);
			}
		}
		
		if(DEBUG_StoryArcEvent_PropSpam)
			Debug.Log("STORYARC: " + gameObject.name + " was selected for use" );
		// If no terminal qualifies, nothing is cloned and null is returned.
		if(validProps.Count > 0) {
			eventDone = GameObject.Instantiate(this);
			ObjectiveProp chosenObjectiveProp = validProps[UnityEngine.Random.Range(0, validProps.Count)];

			chosenObjectiveProp.PickAnObjectiveProp();
			chosenObjectiveProp.gameObject.name += "_STORYARC";
			eventDone.transform.position = chosenObjectiveProp.transform.position;
			
			// Setting isUsed makes the filter above skip this terminal on later Spawn calls.
			chosenObjectiveProp.isUsed = true;
			chosenObjectiveProp.CanBeReplaced = false;
			
			InteractiveProp interactiveProp = chosenObjectiveProp.interactiveProp;
			if(interactiveProp) {
				if(DEBUG_StoryArcEvent_PropSpam)
					Debug.Log("STORYARC Found interactive prop: " + interactiveProp);
				// The trigger goes on the interactive prop's object, not on the cloned event,
				// which only takes the terminal's position.
				EventTrigger_OnClick trigger = interactiveProp.gameObject.AddComponent<EventTrigger_OnClick>();
				trigger.TriggeredEvent = TriggeredEvent;
				trigger.Init();
				if(DEBUG_StoryArcEvent_PropSpam)
					Debug.Log("STORYARC attached event: " + TriggeredEvent + " to trigger on: " + trigger.gameObject.name);
			}
			else {
				if(DEBUG_StoryArcEvent_PropSpam)
					Debug.LogError("Chose terminal: " + chosenObjectiveProp.gameObject.name + " but it has no InteractiveProp component!");
			}
				
			SetResultEffectTitles(eventDone.gameObject, arcTitle);
		}
		
		return eventDone;
	}

	/// <summary>
	/// All three must hold, in order: replaceable, objective-capable, and category listed in
	/// PropCategories; once one is false, the later checks are skipped.
	/// </summary>
	public virtual bool CanBePlacedOn(RandomProp prop)
	{
		bool canBePlaced = prop.CanBeReplaced;
		if(canBePlaced)
			canBePlaced = prop.canBeObjective;
		if(canBePlaced)
			canBePlaced = PropCategories.Contains(prop.Category);
		
		return canBePlaced;
	}
}
