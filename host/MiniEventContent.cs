// The storyteller's mini events: an item locator in the second room (the map places one mini event prop there) and a mini event for the map's theme (a clickable crate whose event is drawn from its list: a MINIEVENT_TRIGGER event whose option pays out); made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class MiniEventContent
{
	public const string PropName = "ME_Crate";
	public const string EventText = "A sealed supply crate; its lock gives at a kick.";
	public const string TakeText = "Take the cash inside.";
	public const int TakeAmount = 15;

	static MiniEvent s_event;

	// The mini event for the theme.
	static MiniEvent Build(MapTheme theme)
	{
		if (s_event != null) return s_event;
		GameObject evtObject = EngineHost.NewPrefab("ME_Event_Crate");
		EventClass evt = Child(evtObject, "MINIEVENT_TRIGGER").AddComponent<EventClass>();
		evt.mainText = EventText;
		GameObject takeObject = Child(evt.gameObject, "Option_Take");
		EventOption_Default take = takeObject.AddComponent<EventOption_Default>();
		take.mainText = TakeText;
		take.exitOnSelect = true;
		takeObject.AddComponent<EventEffect_AdjustCredits>().amount = TakeAmount;
		evt.options = new EventOption[] { take };

		s_event = EngineHost.NewPrefab(PropName).AddComponent<MiniEvent>();
		s_event.Themes.Add(theme);
		s_event.events.Add(evtObject);
		s_event.eventTrigger = s_event.gameObject.AddComponent<EventTrigger_OnClick>();
		return s_event;
	}

	// An item locator beside the room's node; the map places one mini event.
	public static void AddTo(GameObject room, Map map, string nodeName)
	{
		Build(map.Theme);
		GameObject locator = Child(room, "FactionItemLocator_MiniEvent");
		locator.transform.localPosition = room.transform.Find(nodeName).localPosition + new Vector3(50f, 0f, -50f);
		locator.AddComponent<FactionItemLocator>();
		map.ME_Item_Min = map.ME_Item_Max = 1;
	}

	// The scene's storyteller lists the mini event.
	public static void AddToScene(List<GameObject> roots)
	{
		foreach (GameObject r in roots)
			if (r.GetComponent<Storyteller>() != null) r.GetComponent<Storyteller>().miniEvent.Add(s_event);
	}
}
