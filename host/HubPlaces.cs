// The hub's bar: the bar (samGroup) with its barkeeper (samPic, whose line samTextOverride holds) and a regular to talk to, the spa that stays
// open beside it (spaGroup), and the talk the crew has on first entering the bar (a hub conversation), with the event
// popup and storyteller that the hub's events need; made of the game's own classes, art blank.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;
using Object = UnityEngine.Object;

public static class HubPlaces
{
	public const string BarText = "Sam's bar: a long counter, low light, regulars in the booths.";
	public const string BarkeeperLine = "What'll it be?";
	public const string SpaText = "The spa: steam rooms and a quiet bench.";
	public const string BarTalkText = "The regulars look up as the crew walks in.";
	public const string BarTalkLine = "First round's on me.";
	public const string BarTalkKey = "HUB_BarTalk";
	public const string SitText = "Sit down.";
	public const string PatronText = "A freighter pilot nurses a drink. The Syndicate pays well for data, she says.";
	public const string LeaveText = "Leave her to it.";

	// Made once a process, as assets on disk are.
	static GameObject s_barTalk;

	public static void AddToHub(HubControl hub, GameObject canvas)
	{
		hub.samGroup.SetActive(false);
		Label(hub.samGroup, "barText", BarText);
		Object.DestroyImmediate(hub.samPic);
		hub.samPic = Child(hub.samGroup, "samPic", false);
		hub.samTextOverride = Label(hub.samPic, "samText", BarkeeperLine).gameObject.AddComponent<OnEnable_SetText>();
		Label(hub.spaGroup, "spaText", SpaText);
		AddPatron(hub.samGroup);
		AddConversation(hub, "sam", BarTalk(), BarTalkKey);

		// The event popup and the storyteller, woken with the canvas.
		var roots = new List<GameObject>();
		EventContent.AddToScene(roots);
		Root(roots, "Storyteller").AddComponent<Storyteller>();
		foreach (GameObject root in roots)
		{
			root.transform.SetParent(canvas.transform, false);
			root.SetActive(true);
		}
	}

	// A regular at the bar: a click on her starts her event, as often as the crew likes.
	static void AddPatron(GameObject bar)
	{
		GameObject patron = Child(bar, "patronButton", true);
		EventTrigger trigger = patron.AddComponent<EventTrigger>();
		trigger.CanRepeat = true;
		EventContent.OneOptionEvent(trigger, "Event_Patron", PatronText, "Option_Leave", LeaveText);
		trigger.TriggeredEvent.isRepeatable = true;
		patron.AddComponent<Button>().onClick.AddListener(trigger.TriggerInHub);
	}

	static Text Label(GameObject parent, string name, string text)
	{
		Text label = Child(parent, name, true).AddComponent<Text>();
		label.text = text;
		return label;
	}

	// A hub conversation at the location, on any progression, until its event sets the key.
	static void AddConversation(HubControl hub, string location, GameObject evt, string key)
	{
		const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
		Type type = typeof(HubControl).GetNestedType("HubConversation", BindingFlags.NonPublic);
		object round = Activator.CreateInstance(type, true);
		type.GetField("progIndex").SetValue(round, -1);
		type.GetField("location").SetValue(round, location);
		type.GetField("event").SetValue(round, evt);
		type.GetField("keyReq").SetValue(round, key);
		((IList)typeof(HubControl).GetField("hubConversations", Private).GetValue(hub)).Add(round);
	}

	// The bar talk: the event's text with a line from a member of the crew (any class can say it), the key that
	// marks it heard, and an option that closes it.
	static GameObject BarTalk()
	{
		if (s_barTalk != null) return s_barTalk;
		s_barTalk = EngineHost.NewPrefab("HUB_BarTalk");
		EventTrigger trigger = s_barTalk.AddComponent<EventTrigger>();
		EventContent.OneOptionEvent(trigger, "Event_BarTalk", BarTalkText, "Option_Sit", SitText);
		EventClass evt = trigger.TriggeredEvent;
		EventEffect_Conversation talk = evt.gameObject.AddComponent<EventEffect_Conversation>();
		var convo = new EventEffect_Conversation.ClassConversation();
		foreach (CharacterClass c in Resources.LoadAll<CharacterClass>("CharacterClasses"))
			convo.Convos.Add(new EventEffect_AppendClassText.ClassComment { Class = c.InternalName, Comment = BarTalkLine });
		talk.Conversations.Add(convo);
		EventEffect_SetStoryKey heard = evt.gameObject.AddComponent<EventEffect_SetStoryKey>();
		heard.key = BarTalkKey;
		heard.setTo = 1;
		return s_barTalk;
	}
}
