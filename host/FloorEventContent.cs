// The storyteller's floor events: an event location in a room off the spawn room (its bounds as saved with the map, in the map's coordinates) and a floor event prefab for the map's theme under Prefabs/Events/FloorEvents/SH, whose options are a paid one and a free one; made of the game's own classes, art blank.
using UnityEngine;
using static GameObjects;

public static class FloorEventContent
{
	public const string EventText = "A stranded courier waves you over; he sells a passkey and shares his water.";
	public const string BuyText = "Buy his passkey.";
	public const int BuyAmount = 5000;
	public const string TakeText = "Share his water and his tip.";
	public const int TakeAmount = 25;

	static GameObject s_event;

	// The floor event for the map's theme (built with the map).
	public static void Register()
	{
		Resources.Register("Prefabs/Events/FloorEvents/SH/" + s_event.name, s_event);
	}

	static void Build(MapTheme theme)
	{
		if (s_event == null)
		{
			s_event = EngineHost.NewPrefab("FE_Courier");
			EventTrigger trigger = s_event.AddComponent<EventTrigger>();
			trigger.EventThemes.Add(theme);
			EventContent.PayOrTake(EventContent.TriggeredEvent(trigger, "Event_Courier", EventText), BuyText, BuyAmount, TakeText, TakeAmount);
		}
	}

	// A room's event location: a node a step -x of the given one, and the location between the two, its bounds over
	// both (the room is packed at the given map position). A turn the player ends inside the bounds meets the event.
	public static void AddTo(GameObject room, string nodeName, Vector3 roomPosition, MapTheme theme)
	{
		Build(theme);
		Vector3 node = room.transform.Find(nodeName).localPosition;
		Child(room, "NavNode -1,0").AddComponent<NavNode>().transform.localPosition = node + new Vector3(-100f, 0f, 0f);
		GameObject location = Child(room, "EventLocation");
		location.transform.localPosition = node + new Vector3(-50f, 0f, 0f);
		EventHelper_EventLocation helper = location.AddComponent<EventHelper_EventLocation>();
		helper.bounds = new Bounds(roomPosition + location.transform.localPosition, new Vector3(200f, 1000f, 100f));
	}
}
