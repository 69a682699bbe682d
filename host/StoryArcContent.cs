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
		StoryArcEvent next = ArcEvent("SAE_Stash_2", NextText);
		Option(next.GetComponent<EventTrigger>().TriggeredEvent, ClearText, ClearAmount).AddComponent<EventEffect_StoryArcResult>();
		s_arc.FirstEvent = ArcEvent("SAE_Stash_1", FirstText);
		s_arc.FirstEvent.NextEvents = new[] { next };
		EventTrigger_WalkOver first = s_arc.FirstEvent.GetComponent<EventTrigger_WalkOver>();
		first.TriggerIfStoryKey = HubPlaces.BarTalkKey;
		first.IfStoryKeyEquals = 1;
		Paid(first.TriggeredEvent, BribeAmount, BribeText, BribeDoneText).AddComponent<EventEffect_StoryArcResult>();
		Option(first.TriggeredEvent, TakeText, TakeAmount).AddComponent<EventEffect_StoryArcResult>();

		s_call = EngineHost.NewPrefab("TE_PatrolCall");
		EventTrigger call = s_call.AddComponent<EventTrigger>();
		call.TriggeredEvent = Event(s_call, "Event", CallText);
		Paid(call.TriggeredEvent, StallAmount, StallText, StallDoneText);
		Option(call.TriggeredEvent, TipText, TipAmount);
	}

	// An arc's event: its walk-over trigger and its event.
	static StoryArcEvent ArcEvent(string name, string text)
	{
		GameObject go = EngineHost.NewPrefab(name);
		go.AddComponent<EventTrigger_WalkOver>().TriggeredEvent = Event(go, "Event", text);
		return go.AddComponent<StoryArcEvent>();
	}

	static EventClass Event(GameObject parent, string name, string text)
	{
		EventClass evt = Child(parent, name).AddComponent<EventClass>();
		evt.mainText = text;
		evt.options = new EventOption[0];
		return evt;
	}

	static GameObject Add(EventClass evt, EventOption option, string text)
	{
		option.mainText = text;
		var options = new List<EventOption>(evt.options);
		options.Add(option);
		evt.options = options.ToArray();
		return option.gameObject;
	}

	// An option that closes the event, paying the credits given.
	static GameObject Option(EventClass evt, string text, int credits)
	{
		EventOption_Default option = Child(evt.gameObject, "Option_" + (evt.options.Length + 1)).AddComponent<EventOption_Default>();
		option.exitOnSelect = true;
		if (credits != 0) option.gameObject.AddComponent<EventEffect_AdjustCredits>().amount = credits;
		return Add(evt, option, text);
	}

	// A paid option (its price taken) that leads on to an event of one closing option beside the first; returns that option.
	static GameObject Paid(EventClass evt, int price, string text, string thenText)
	{
		EventOption_Creds paid = Child(evt.gameObject, "Option_" + (evt.options.Length + 1)).AddComponent<EventOption_Creds>();
		paid.credsNeeded = price;
		paid.takeCredsOnSelect = true;
		Add(evt, paid, text);
		paid.onSelect = Event(evt.transform.parent.gameObject, "Event_Paid", thenText);
		return Option(paid.onSelect, LeaveText, 0);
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
