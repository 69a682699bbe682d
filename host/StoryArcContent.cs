// The level's story arc and the event generator's timed event: a story arc under Resources/StoryArcs for the station's theme (its
// first event a walk-over the storyteller places on a free node, met once the crew has heard the regulars at Sam's bar; its
// options record the arc's result; its next event comes on a later level), and the mission scene's event generator with one
// event it may give a generated job, triggered after a number of steps; made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;

public static class StoryArcContent
{
	public const string ArcTitle = "The Regulars' Stash";
	public const string FirstText = "Behind a loose panel lies the stash the regulars at Sam's bar spoke of, a lockbox beside it.";
	public const string BribeText = "Buy the lockbox's code from its owner.";
	public const int BribeAmount = 5000;
	public const string BribeDoneText = "The owner reads out the code; the lockbox is yours.";
	public const string TakeText = "Take what you can carry.";
	public const int TakeAmount = 40;
	public const string NextText = "The rest of the regulars' stash waits in its second hiding place.";
	public const string ClearText = "Clear it out.";
	public const int ClearAmount = 60;
	// The generator's event: the steps a generated job's party walks before it comes.
	public const int CallSteps = 12;
	public const string CallText = "A dock worker hails the crew: a patrol sweeps the site soon.";
	public const string StallText = "Pay him to stall the patrol.";
	public const int StallAmount = 5000;
	public const string StallDoneText = "He pockets the credits and heads for the patrol.";
	public const string TipText = "Swap news for his spare chips.";
	public const int TipAmount = 30;

	static StoryArc s_arc;
	static GameObject s_call;

	public static void Register(MapTheme theme)
	{
		if (s_arc == null) Build(theme);
		Resources.Register("StoryArcs/" + s_arc.name, s_arc);
	}

	static void Build(MapTheme theme)
	{
		s_arc = EngineHost.NewPrefab("SA_RegularsStash").AddComponent<StoryArc>();
		s_arc.Title = ArcTitle;
		s_arc.Themes.Add(theme);
		EventTrigger_WalkOver next = ArcEvent("SAE_Stash_2", NextText);
		GameObject clear = EventContent.ClosingOption(next.TriggeredEvent, "Option_Clear", ClearText);
		clear.AddComponent<EventEffect_AdjustCredits>().amount = ClearAmount;
		clear.AddComponent<EventEffect_StoryArcResult>();
		EventTrigger_WalkOver first = ArcEvent("SAE_Stash_1", FirstText);
		s_arc.FirstEvent = first.GetComponent<StoryArcEvent>();
		s_arc.FirstEvent.NextEvents = new[] { next.GetComponent<StoryArcEvent>() };
		first.TriggerIfStoryKey = HubPlaces.BarTalkKey;
		first.IfStoryKeyEquals = 1;
		EventOption_Creds bribe = EventContent.PayOrTake(first.TriggeredEvent, BribeText, BribeAmount, TakeText, TakeAmount);
		first.TriggeredEvent.options[1].gameObject.AddComponent<EventEffect_StoryArcResult>();
		EventContent.PaidFollowUp(bribe, BribeDoneText).AddComponent<EventEffect_StoryArcResult>();

		s_call = EngineHost.NewPrefab("TE_PatrolCall");
		EventClass call = EventContent.TriggeredEvent(s_call.AddComponent<EventTrigger>(), "Event_Call", CallText);
		EventContent.PaidFollowUp(EventContent.PayOrTake(call, StallText, StallAmount, TipText, TipAmount), StallDoneText);
	}

	// An arc's event: the event, its walk-over trigger and its event.
	static EventTrigger_WalkOver ArcEvent(string name, string text)
	{
		GameObject go = EngineHost.NewPrefab(name);
		go.AddComponent<StoryArcEvent>();
		EventTrigger_WalkOver trigger = go.AddComponent<EventTrigger_WalkOver>();
		EventContent.TriggeredEvent(trigger, "Event_" + name, text);
		return trigger;
	}

	// The mission scene's event generator, live, with its one event for a generated job.
	public static void AddToScene(List<GameObject> roots)
	{
		EventGenerator generator = roots.Find(r => r.name == "EventGenerator").GetComponent<EventGenerator>();
		generator.isLive = true;
		var patrol = new TriggeredEvent();
		patrol.name = s_call.name;
		patrol.@event = s_call;
		patrol.triggerTime = CallSteps;
		generator.TriggeredEvents.Add(patrol);
	}
}
