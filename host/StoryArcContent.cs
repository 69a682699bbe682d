// The level's story arc and the event generator's timed event: a story arc under Resources/StoryArcs for the station's theme (its
// first event a walk-over the storyteller places on a free node, met once the crew has heard the regulars at Sam's bar; its
// options record the arc's result; its next event comes on a later level), and the mission scene's event generator with one
// event it may give a generated job, triggered after a number of steps; made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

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
	public const string LeaveText = "Leave.";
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
		Pays(EventContent.ClosingOption(next.TriggeredEvent, "Option_Clear", ClearText), ClearAmount).AddComponent<EventEffect_StoryArcResult>();
		EventTrigger_WalkOver first = ArcEvent("SAE_Stash_1", FirstText);
		s_arc.FirstEvent = first.GetComponent<StoryArcEvent>();
		s_arc.FirstEvent.NextEvents = new[] { next.GetComponent<StoryArcEvent>() };
		first.TriggerIfStoryKey = HubPlaces.BarTalkKey;
		first.IfStoryKeyEquals = 1;
		Pays(EventContent.ClosingOption(first.TriggeredEvent, "Option_Take", TakeText), TakeAmount).AddComponent<EventEffect_StoryArcResult>();
		Paid(first.TriggeredEvent, BribeAmount, BribeText, BribeDoneText).AddComponent<EventEffect_StoryArcResult>();

		s_call = EngineHost.NewPrefab("TE_PatrolCall");
		EventClass call = EventContent.TriggeredEvent(s_call.AddComponent<EventTrigger>(), "Event_Call", CallText);
		Pays(EventContent.ClosingOption(call, "Option_Tip", TipText), TipAmount);
		Paid(call, StallAmount, StallText, StallDoneText);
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

	static GameObject Pays(GameObject option, int credits)
	{
		option.AddComponent<EventEffect_AdjustCredits>().amount = credits;
		return option;
	}

	// A paid option (its price taken), put first, that leads on to an event of one closing option beside the event; returns
	// that option.
	static GameObject Paid(EventClass evt, int price, string text, string thenText)
	{
		EventOption_Creds paid = Child(evt.gameObject, "Option_Pay").AddComponent<EventOption_Creds>();
		paid.mainText = text;
		paid.credsNeeded = price;
		paid.takeCredsOnSelect = true;
		evt.options = new EventOption[] { paid, evt.options[0] };
		paid.onSelect = Child(evt.transform.parent.gameObject, "Event_Paid").AddComponent<EventClass>();
		paid.onSelect.mainText = thenText;
		return EventContent.ClosingOption(paid.onSelect, "Option_Leave", LeaveText);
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
