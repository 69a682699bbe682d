// The board's generated jobs: two known factions at odds that give and take jobs, the map list the generator picks
// from (a job site of two rooms joined by a door: the start room with the exit door and its leave event, the target
// room with an objective locker and two objective terminals; JobSiteContent adds a side room and the level's content),
// the quest item the ad-libber themes to the map, and the
// generator's settings and objective customizer with the text formatter it writes with; made of the game's own
// classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class JobContent
{
	// The objective types the factions give and take.
	public static readonly MissionObjective.PrimaryObjectiveType[] Objectives =
		{ MissionObjective.PrimaryObjectiveType.Retrieve, MissionObjective.PrimaryObjectiveType.Interact };
	public const string MapName = "MAP_JobSite";
	public const string StartGroup = "ROOM_JobStart";
	public const string TargetGroup = "ROOM_JobTarget";
	public const string ItemName = "Data Core";
	public const string LeaveText = "The job site's airlock. Leave?";
	// The Syndicate's own retrieve jobs, as its customizer writes them, and the reputation they pay with it.
	public const string CustomTitle = "Lift the Cartel's data core";
	public const int CustomRep = 10;
	public const string CustomDebrief = "The Syndicate has its core.";
	// The target room lies two grid steps ahead of the spawn node (W, W: the door node, then through the door).
	static readonly Vector3 TargetPosition = new Vector3(0f, 0f, 200f);

	sealed class Set
	{
		public Faction rival;
		public MapList mapList;
		public Map map;
		public GameObject startRoom;
		public GameObject targetRoom;
		public InventoryItem questItem;
		public TextAsset description;
	}

	static Set s_set;

	public static Faction Rival { get { return s_set.rival; } }
	public static Map Map { get { return s_set.map; } }

	// The factions join both faction managers; the game prefab gets the map list. The station room gives the exit
	// door and the inner door to copy, its map the furnishing.
	public static void Register(GameObject stationRoom, Map stationMap)
	{
		if (s_set == null) s_set = Build(stationRoom, stationMap);
		Content.AddFaction(s_set.rival);
		Content.GamePrefab.GetComponent<Game>().MapListPrefab = s_set.mapList;
	}

	static Set Build(GameObject stationRoom, Map stationMap)
	{
		var set = new Set();
		set.rival = new Faction();
		set.rival.name = set.rival.Name = set.rival.NameShort = set.rival.Internal = "Cartel";
		set.rival.Discovered = true;
		Rivals(HubContent.Faction, set.rival);
		Rivals(set.rival, HubContent.Faction);

		MapTheme theme = stationMap.Theme;
		set.questItem = EngineHost.NewPrefab("QuestItem").AddComponent<InventoryItem>();
		set.questItem.Type = InventoryItem.ItemType.Accessory;
		set.questItem.BaseName = set.questItem.DisplayName = ItemName;
		set.questItem.gameObject.AddComponent<QuestElement>().Themes.Add(theme);

		Door door = stationRoom.transform.Find(DoorContent.DoorNode).GetComponent<NavNode>().DoorPrefab;
		set.startRoom = Room(StartGroup, 2, door, new Vector3(0f, 0f, 50f));
		set.targetRoom = Room(TargetGroup, 1, door, new Vector3(0f, 0f, -50f));
		ExitDoor(set.startRoom, stationRoom.GetComponentsInChildren<ExitDoorSpawner>(true)[0].ExitDoorPrefab);
		Prop(set.targetRoom, ObjectiveProp.ObjectivePropCategories.Container, new Vector3(50f, 0f, 0f));
		Prop(set.targetRoom, ObjectiveProp.ObjectivePropCategories.Terminal, new Vector3(-50f, 0f, 0f));
		Prop(set.targetRoom, ObjectiveProp.ObjectivePropCategories.Terminal, new Vector3(0f, 0f, 50f));

		GameObject mapObject = EngineHost.NewPrefab(MapName);
		set.map = mapObject.AddComponent<Map>();
		set.map.InternalName = MapName;
		set.map.DisplayName = "Job Site";
		set.map.AssociatedFactions.Add(HubContent.Faction);
		set.map.AssociatedFactions.Add(set.rival);
		set.map.Theme = theme;
		// Furnished as the station's map is (its theme, spawns, events, items, fillers and secret doors).
		set.map.FLAG_noLootLockers = stationMap.FLAG_noLootLockers;
		set.map.FLAG_noMobSpawn = stationMap.FLAG_noMobSpawn;
		set.map.FLAG_noWorldEvents = stationMap.FLAG_noWorldEvents;
		set.map.FI_Min = stationMap.FI_Min; set.map.FI_Max = stationMap.FI_Max;
		set.map.ME_Item_Min = stationMap.ME_Item_Min; set.map.ME_Item_Max = stationMap.ME_Item_Max;
		set.map.ME_Wall_Min = stationMap.ME_Wall_Min; set.map.ME_Wall_Max = stationMap.ME_Wall_Max;
		set.map.wallFillChance = stationMap.wallFillChance;
		set.map.secretDoorMin = stationMap.secretDoorMin; set.map.secretDoorMax = stationMap.secretDoorMax;
		set.map._packedRooms.Add(new PackedRoom(StartGroup, Properties(), new List<MapTheme>(), Vector3.zero, Quaternion.identity));
		set.map._packedRooms.Add(new PackedRoom(TargetGroup, Properties(), new List<MapTheme>(), TargetPosition, Quaternion.identity));
		set.map.packed = true;
		JobSiteContent.AddTo(set.startRoom, set.map, door);

		set.description = new TextAsset("{TITLE}" + CustomTitle + "{/TITLE}{BRIEF}The Syndicate wants the Cartel's data core in its hands."
			+ "{/BRIEF}{DEBRIEF_WIN}" + CustomDebrief + "{/DEBRIEF_WIN}");
		set.mapList = EngineHost.NewPrefab("MapList").AddComponent<MapList>();
		set.mapList.MapPrefabs.Add(set.map);
		return set;
	}

	static void Rivals(Faction f, Faction enemy)
	{
		f.ObjectivesCanRunFor = new List<MissionObjective.PrimaryObjectiveType>(Objectives);
		f.ObjectivesCanRunAgainst = new List<MissionObjective.PrimaryObjectiveType>(Objectives);
		f.EnemyFactions = new List<Faction.EnemyFaction> { new Faction.EnemyFaction { faction = enemy } };
	}

	static RoomProperties Properties()
	{
		var p = new RoomProperties();
		p.AppropriateObjectives.AddRange(Objectives);
		return p;
	}

	// A room of nodes in a row along +z; its last node holds the door to the next room, on the side given.
	static GameObject Room(string group, int nodes, Door door, Vector3 doorSide)
	{
		GameObject room = EngineHost.NewPrefab(group);
		room.AddComponent<Room>().PrefabGroupName = group;
		NavNode node = null;
		for (int z = 0; z < nodes; z++)
		{
			node = Child(room, "NavNode 0," + z).AddComponent<NavNode>();
			node.transform.localPosition = new Vector3(0f, 0f, z * 100f);
		}
		if (doorSide.z < 0) node = room.GetComponentsInChildren<NavNode>(true)[0];
		DoorContent.DoorSide(node, door, doorSide);
		return room;
	}

	// The exit door behind the spawn node, its click bringing up the job site's leave event (leave, or stay).
	static void ExitDoor(GameObject room, ExitDoor prefab)
	{
		EventClass evt = DebriefContent.LeaveOrStay(room, "Event_JobLeave", LeaveText);

		GameObject spawnerObject = Child(room, "ExitDoorSpawner");
		spawnerObject.transform.localPosition = DebriefContent.ExitDoorOffset;
		ExitDoorSpawner spawner = spawnerObject.AddComponent<ExitDoorSpawner>();
		spawner.ExitDoorPrefab = prefab;
		spawner.OnClickEvent = evt;
	}

	// An objective prop beside the room's node: its helper child, and the prop it places (a locker, or a terminal).
	static void Prop(GameObject room, ObjectiveProp.ObjectivePropCategories category, Vector3 offset)
	{
		ObjectiveProp prop = Child(room, "ObjectiveProp_" + category).AddComponent<ObjectiveProp>();
		prop.transform.localPosition = offset;
		prop.ObjectiveCategory = category;
		Child(prop.gameObject, "Helper");
		GameObject placed = EngineHost.NewPrefab(category == ObjectiveProp.ObjectivePropCategories.Container ? "QuestLocker" : "QuestTerminal");
		if (category == ObjectiveProp.ObjectivePropCategories.Container)
			placed.AddComponent<LootContainer>().NameOverride = "QUEST LOCKER";
		else
			placed.AddComponent<InteractiveProp>();
		prop.potentialProps = new[] { placed };
	}

	// The generator's settings as the hub scene gives them (no objective override, the job site as the fallback map,
	// the Syndicate's customizer of its retrieve jobs: their texts and a bigger reputation reward), the hub's text
	// formatter the customizer writes with, and its ad-libber with the quest items it themes to the map.
	public static void AddToGenerator(MissionGenerator generator)
	{
		generator.DEBUG_ObjOverride = MissionObjective.PrimaryObjectiveType.Null;
		generator.fallbackMap = s_set.map;
		GameObject custom = Child(generator.gameObject, "CUST_SyndicateRetrieve");
		ObjectiveCustomizer customizer = custom.AddComponent<ObjectiveCustomizer>();
		customizer.factions.Add(HubContent.Faction);
		customizer.objective = MissionObjective.PrimaryObjectiveType.Retrieve;
		customizer.descriptions.Add(s_set.description);
		OC_Effect_ModRep rep = custom.AddComponent<OC_Effect_ModRep>();
		rep.ForResult = OC_Effect_ModRep.MissionResult.Win;
		rep.ForFaction = OC_Effect_ModRep.WhichFaction.Assigner;
		rep.RepAmount = CustomRep;
		new GameObject("MissionTextFormatter").AddComponent<MissionTextFormatter>();
		new GameObject("AdLibber").AddComponent<AdLibber>().QuestItemsPrefabs.Add(s_set.questItem.GetComponent<QuestElement>());
	}

	public static void AddToAtlas(Atlas atlas)
	{
		atlas.roomPrefabs.Add(s_set.startRoom);
		atlas.roomPrefabs.Add(s_set.targetRoom);
		JobSiteContent.AddToAtlas(atlas);
	}
}
