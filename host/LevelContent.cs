// The mission level's own content, hooked into the mission scene in one place: the trap panel of the armed room, the locked door's console, the credsticks and bank widget, the loot lockers, the floor event, the faction item, the mini event and fillers, the mission vendor, the map's music.
using System.Collections.Generic;
using UnityEngine;

public static class LevelContent
{
	public const MusicPlayer.SongName MapTrack = MusicPlayer.SongName.ExploringMystery;

	public static void Register()
	{
		TrapPanelContent.Register();
		CredstickContent.Register();
		FloorEventContent.Register();
		SecurityContent.Register();
	}

	// The start room and the map get the level's content.
	public static void AddTo(GameObject room, Map map, Mission mission)
	{
		TrapPanelContent.AddTo(room, DebriefContent.SpawnNode);
		DoorConsoleContent.AddTo(room, DoorContent.DoorNode, room.transform.Find("NavNode_DoorLock"));
		CredstickContent.AddTo(room, DebriefContent.SpawnNode, new Vector3(-50f, 0f, 50f), new Vector3(50f, 0f, 50f));
		LockerContent.AddTo(room, DebriefContent.SpawnNode, new Vector3(50f, 0f, -50f));
		LockerContent.AddTo(DoorContent.SecondRoom, "NavNode 0,0", new Vector3(0f, 0f, 50f));
		LockerContent.AddTo(map);
		FloorEventContent.AddTo(DoorContent.SecondRoom, "NavNode 0,0", map._packedRooms.Find(p => p.PrefabGroupName == DoorContent.SecondRoomGroup).LocalPosition, map.Theme);
		MissionVendorContent.AddTo(room, DebriefContent.SpawnNode);
		FactionItemContent.AddTo(DoorContent.SecondRoom, map, "NavNode 0,0");
		MiniEventContent.AddTo(DoorContent.SecondRoom, map, "NavNode 0,0");
		SecurityContent.AddTo(room, map, mission);
		MiniEventContent.AddToStartRoom(room, map, DebriefContent.SpawnNode);
		// The map's music: an explore track (its ambient track is the map's default, the ship's hum).
		map.MapTracks.Add(MapTrack);
	}

	public static void AddToScene(List<GameObject> roots)
	{
		CredstickContent.AddToScene(roots);
		LockerContent.AddToScene(roots);
		MissionVendorContent.AddToScene(roots);
		FactionItemContent.AddToScene(roots);
		MiniEventContent.AddToScene(roots);
	}
}
