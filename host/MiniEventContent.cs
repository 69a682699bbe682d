// The storyteller's mini events and the map theme's fillers: item locators in the second room (the map places one mini event prop on one, filler props on a share of those left), a filler crate, and a mini event for the map's theme (a clickable crate whose event is drawn from its list: a MINIEVENT_TRIGGER event whose option pays out); made of the game's own classes, art blank.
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

	public const string FillerName = "Filler_Crate";

	// Item locators beside the room's node; the map places one mini event, and the theme's filler crate on a share
	// (FI_Fill) of the locators left.
	public static void AddTo(GameObject room, Map map, string nodeName)
	{
		Build(map.Theme);
		foreach (Vector3 offset in new[] { new Vector3(50f, 0f, -50f), new Vector3(-50f, 0f, 50f), new Vector3(50f, 0f, 50f), new Vector3(0f, 0f, -60f) })
		{
			GameObject locator = Child(room, "FactionItemLocator_MiniEvent");
			locator.transform.localPosition = room.transform.Find(nodeName).localPosition + offset;
			locator.AddComponent<FactionItemLocator>();
		}
		map.ME_Item_Min = map.ME_Item_Max = 1;
		if (map.Theme.fillerItems.Count == 0) map.Theme.fillerItems.Add(EngineHost.NewPrefab(FillerName));
	}

	// The scene's storyteller lists the mini event.
	public static void AddToScene(List<GameObject> roots)
	{
		foreach (GameObject r in roots)
			if (r.GetComponent<Storyteller>() != null) r.GetComponent<Storyteller>().miniEvent.Add(s_event);
	}
}
