// The mission map's second room, joined to the start room through a door the map's node linking builds, with a door lock the level's messages lock and unlock; made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class DoorContent
{
	// The start room's node the door is on (MissionScene's grid: the player spawns on 0,0 facing +z, so W reaches
	// it); the second room's one node lies a grid step to its -x side (A, strafe left, from there).
	public const string DoorNode = "NavNode 0,1";
	public const string SecondRoomGroup = "ROOM_Second";
	// The door node's position in the start room, and where the second room is packed on the map.
	static readonly Vector3 DoorNodePosition = new Vector3(0f, 0f, 100f);
	static readonly Vector3 SecondRoomPosition = new Vector3(-100f, 0f, 100f);

	// Made once a process, as assets on disk are.
	static Door s_door;
	static GameObject s_room;
	public static GameObject SecondRoom { get { return s_room; } }

	// A door node: a node that may hold a door, with a marker child on the side the door is (the linking reads
	// the door's axis from the first child's offset, and the door removes the marker).
	public static void DoorSide(NavNode node, Door door, Vector3 towardDoor)
	{
		node.DoorPrefab = door;
		Child(node.gameObject, "DoorSide").transform.localPosition = towardDoor;
	}

	// The start room's node gets the door's side and a door lock (on its defaults: it locks the door when the level
	// starts); the second room is packed beside it.
	public static void AddTo(GameObject startRoom, Map map)
	{
		if (s_door == null)
		{
			// The door: its animator opens and closes it over a second; its two lights take the lock colours.
			GameObject door = EngineHost.NewPrefab("Door_Plain");
			s_door = door.AddComponent<Door>();
			door.AddComponent<DoorAnimator>();
			s_door.Light1 = Child(door, "Light1").AddComponent<Light>();
			s_door.Light2 = Child(door, "Light2").AddComponent<Light>();

			// The second room: one door node, a hallway (the mob placer's threat falls on no hallway).
			s_room = EngineHost.NewPrefab("Room_Second");
			Room second = s_room.AddComponent<Room>();
			second.PrefabGroupName = SecondRoomGroup;
			second.isHallway = true;
			DoorSide(Child(s_room, "NavNode 0,0").AddComponent<NavNode>(), s_door, new Vector3(50f, 0f, 0f));
		}

		DoorSide(startRoom.transform.Find(DoorNode).GetComponent<NavNode>(), s_door, new Vector3(-50f, 0f, 0f));
		GameObject lockObject = Child(startRoom, "NavNode_DoorLock");
		lockObject.transform.localPosition = DoorNodePosition;
		lockObject.AddComponent<NavNode_DoorLock>();

		map._packedRooms.Add(new PackedRoom(SecondRoomGroup, new RoomProperties(), new List<MapTheme>(), SecondRoomPosition, Quaternion.identity));
	}

	// The scene's room atlas holds the second room's prefab.
	public static void AddToAtlas(Atlas atlas)
	{
		atlas.roomPrefabs.Add(s_room);
	}
}
