// A secret door in the second room: a node behind its north wall, a secret door spawner whose door blocks that node,
// wall locators the map puts the door's event on, and the storyteller's fallback secret door event (a click on the
// wall's seam, whose option opens the door); made of the game's own classes, art blank.
using UnityEngine;
using static GameObjects;

public static class SecretDoorContent
{
	public const string HiddenNode = "NavNode 0,1";
	public const string EventName = "SecretDoorEvent";
	public const string EventText = "A hairline seam runs down the wall panel.";
	public const string OpenText = "Press along the seam.";

	static GameObject s_door, s_event;

	// The room's hidden node, the spawner between its two nodes and two wall locators beside its first node.
	public static void AddTo(GameObject room, string nodeName)
	{
		if (s_door == null) Build();
		Vector3 at = room.transform.Find(nodeName).localPosition;
		Child(room, HiddenNode).AddComponent<NavNode>().transform.localPosition = at + new Vector3(0f, 0f, 100f);
		GameObject spawnerObject = Child(room, "Secret_DoorSpawner");
		spawnerObject.transform.localPosition = at + new Vector3(0f, 0f, 40f);
		spawnerObject.AddComponent<Secret_DoorSpawner>().secretPrefab = s_door;
		foreach (float x in new[] { -50f, 50f })
		{
			GameObject locator = Child(room, "WallLocator");
			locator.transform.localPosition = at + new Vector3(x, 0f, 0f);
			locator.AddComponent<FactionItemLocator>().isWall = true;
		}
	}

	// The door (its blocker on the hidden node, 60 past the spawner) and the event the storyteller falls back to.
	static void Build()
	{
		s_door = EngineHost.NewPrefab("Secret_Door");
		Secret_Door door = s_door.AddComponent<Secret_Door>();
		door.anim = s_door.AddComponent<Animator>();
		door.door = Child(s_door, "door");
		door.coll = s_door.AddComponent<BoxCollider>();
		door.MakeMiniMapTile = false;
		GameObject blocker = Child(s_door, "NavNode_Blocker");
		blocker.transform.localPosition = new Vector3(0f, 0f, 60f);
		door.blocker = blocker.AddComponent<NavNode_Blocker>();

		s_event = EngineHost.NewPrefab(EventName);
		EventTrigger_OnClick trigger = s_event.AddComponent<EventTrigger_OnClick>();
		EventContent.OneOptionEvent(trigger, "Event_SecretDoor", EventText, "Option_Open", OpenText).AddComponent<EventEffect_SecretDoor>();
	}

	// The scene's storyteller falls back to that event for a theme with no secret door events of its own.
	public static void AddToScene(System.Collections.Generic.List<GameObject> roots)
	{
		roots.Find(r => r.name == "Storyteller").GetComponent<Storyteller>().fallbackSecretDoorEvent = s_event;
	}
}
