// What the level's mob placer needs: rooms beside the start room that the threat can fall on (two lairs in a row,
// behind a door off a node added to the start room that no other content uses) and the mission scene's mob chart control, whose fallback
// chart lists the encounters by threat for the map's theme; made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class PlacementContent
{
	// The node added to the start room for the lairs' door (MissionScene's grid, a step +x of NavNode 2,0: D, D, D from
	// the spawn node); the first lair lies a grid step further +x, the far lair beyond it.
	public const string DoorNode = "NavNode 3,0";
	public const string LairGroup = "ROOM_Lair";
	static readonly Vector3 DoorNodePosition = new Vector3(300f, 0f, 0f);
	static readonly Vector3 LairPosition = new Vector3(400f, 0f, 0f);

	// Made once a process, as assets on disk are.
	static GameObject[] s_lairs;
	static MapTheme s_theme;

	// A door node at the position (DoorContent.DoorSide marks the door's side).
	public static NavNode DoorNodeAt(GameObject room, string name, Vector3 position, Vector3 towardDoor, Door door)
	{
		GameObject go = Child(room, name);
		go.transform.localPosition = position;
		NavNode node = go.AddComponent<NavNode>();
		DoorContent.DoorSide(node, door, towardDoor);
		return node;
	}

	// A lair room: a door node on its -x side, plain nodes +x of it and, if it leads on, a door node on its +x side.
	static GameObject Lair(string name, Door door, bool leadsOn)
	{
		GameObject lair = EngineHost.NewPrefab(name);
		lair.AddComponent<Room>().PrefabGroupName = name;
		DoorNodeAt(lair, "NavNode 0,0", Vector3.zero, new Vector3(-50f, 0f, 0f), door);
		foreach (Vector3 p in new[] { new Vector3(100f, 0f, 0f), new Vector3(100f, 0f, 100f) })
			Child(lair, "NavNode " + p.x / 100f + "," + p.z / 100f).AddComponent<NavNode>().transform.localPosition = p;
		if (leadsOn) DoorNodeAt(lair, "NavNode 2,0", new Vector3(200f, 0f, 0f), new Vector3(50f, 0f, 0f), door);
		else Child(lair, "NavNode 2,0").AddComponent<NavNode>().transform.localPosition = new Vector3(200f, 0f, 0f);
		return lair;
	}

	// The start room gets the door node; the two lairs are packed in a row beside it. The second room, one door node
	// between the start room and nothing else, is a hallway: the threat falls on one of the two lairs.
	public static void AddTo(GameObject startRoom, Map map)
	{
		Door door = startRoom.transform.Find(DoorContent.DoorNode).GetComponent<NavNode>().DoorPrefab;
		if (s_lairs == null)
		{
			s_lairs = new[] { Lair(LairGroup, door, true), Lair(LairGroup + "_Far", door, false) };
			// The far lair's last node spawns a drone when the player discovers the room.
			GameObject spawnerObject = Child(s_lairs[1], "NavNode_SpawnMob");
			spawnerObject.transform.localPosition = new Vector3(200f, 0f, 0f);
			NavNode_SpawnMob spawner = spawnerObject.AddComponent<NavNode_SpawnMob>();
			spawner.EncounterToFight = CombatContent.Encounter;
			spawner.SpawnOnPlayerEnterRoom = true;
			spawner.RandomEncounterToFight = spawner.RandomEncounterToFight_NewGamePlus = spawner.RandomEncounterToFight_NewGamePlusPlus = new EncounterGroup[0];
			// Its side node holds the level's boss event.
			BossContent.AddEvent(s_lairs[1]);
		}
		DoorNodeAt(startRoom, DoorNode, DoorNodePosition, new Vector3(50f, 0f, 0f), door);
		for (int i = 0; i < s_lairs.Length; i++)
			map._packedRooms.Add(new PackedRoom(s_lairs[i].name, new RoomProperties(), new List<MapTheme>(), LairPosition + new Vector3(300f * i, 0f, 0f), Quaternion.identity));
		s_theme = map.Theme;
		// The encounters are for the map's theme (what a random event's fight looks them up by).
		foreach (EncounterGroup e in new[] { CombatContent.Encounter, CombatContent.BruteEncounter })
			if (!e.Themes.Contains(s_theme)) e.Themes.Add(s_theme);
	}

	// The scene's room atlas holds the lairs; the mob chart control's one chart (its fallback too) is for the map's
	// theme: threat 1 to 3 brings the drone, above that the brute.
	public static void AddToScene(List<GameObject> roots, Atlas atlas)
	{
		atlas.roomPrefabs.AddRange(s_lairs);
		GameObject control = Root(roots, "MobChartControl");
		MobChart chart = Child(control, "MobChart_Station").AddComponent<MobChart>();
		chart.title = "Station";
		chart.mapThemes.Add(s_theme);
		for (int threat = 1; threat <= 4; threat++)
		{
			var entry = new MobChart.MobChartEntry();
			entry.encounters.Add(threat <= 3 ? CombatContent.Encounter : CombatContent.BruteEncounter);
			chart.entries.Add(entry);
		}
		control.AddComponent<MobChartControl>().fallbackChart = chart;
	}
}
