// The job site's level content, through the builders the station's level uses: a side room through a door on a node west
// of the spawn node (a hallway; its gas trap and the trap's panel, a loot locker, the floor event's location, the faction item's, mini
// events' and wall locators), the start room's credsticks and loot locker, and the map's faction item, loot table and
// music; made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class JobSiteContent
{
	public const string SideGroup = "ROOM_JobSide";
	// The start room's door node a step -x of the spawn node (A); the side room's node through the door (A again), the
	// floor event's node a step further (A), the gas trap on it.
	public const string DoorNode = "NavNode -1,0";
	public const string SideNode = "NavNode 0,0";
	public const string TrapNode = "NavNode -1,0";
	static readonly Vector3 SidePosition = new Vector3(-200f, 0f, 0f);

	static GameObject s_room;

	public static void AddTo(GameObject startRoom, Map map, Door door)
	{
		s_room = EngineHost.NewPrefab(SideGroup);
		Room side = s_room.AddComponent<Room>();
		side.PrefabGroupName = SideGroup;
		side.isHallway = true; // as the station's second room (no boosted threat; a retrieve job's spread may still reach it)

		PlacementContent.DoorNodeAt(s_room, SideNode, Vector3.zero, new Vector3(50f, 0f, 0f), door);
		PlacementContent.DoorNodeAt(startRoom, DoorNode, new Vector3(-100f, 0f, 0f), new Vector3(-50f, 0f, 0f), door);
		var packed = new PackedRoom(SideGroup, new RoomProperties(), new List<MapTheme>(), SidePosition, Quaternion.identity);
		map._packedRooms.Add(packed);

		CredstickContent.AddTo(startRoom, DebriefContent.SpawnNode, new Vector3(-50f, 0f, 50f), new Vector3(50f, 0f, 50f));
		LockerContent.AddTo(startRoom, DebriefContent.SpawnNode, new Vector3(50f, 0f, -50f));
		LockerContent.AddTo(s_room, SideNode, new Vector3(0f, 0f, 50f));
		LockerContent.AddTo(map);
		FloorEventContent.AddTo(s_room, SideNode, SidePosition, map.Theme);
		EventContent.AddTrap(s_room, TrapNode);
		TrapPanelContent.AddTo(s_room, SideNode);
		FactionItemContent.AddTo(s_room, map, SideNode);
		MiniEventContent.AddTo(s_room, map, SideNode);
		FillerContent.AddTo(s_room, SideNode, map, packed);
		map.MapTracks.Add(LevelContent.MapTrack);
	}

	public static void AddToAtlas(Atlas atlas)
	{
		atlas.roomPrefabs.Add(s_room);
	}
}
