// The mission scene, the hub's mission board, and the content a first mission needs (a mission, its packed map, a room prefab with nav nodes, the explore player), made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static GameObjects;

public static class MissionScene
{
	// Grid step of the nav nodes (NavNode links neighbours up to 102 apart).
	const float Step = 100f;

	sealed class Set
	{
		public Faction faction;
		public Mission mission;
		public GameObject room;
		public GameObject player;
		public UI_JobListing listing;
		public UI_JobListing skipTurnListing;
		public GameObject miniMapTile;
		public GameObject playerTab;
	}

	// Made once a process, as assets on disk are.
	static Set s_set;

	static Set Assets()
	{
		if (s_set == null) s_set = Build();
		return s_set;
	}

	// The faction that gives and hosts the first job, its standing saved and loaded by the faction manager.
	public static Faction Faction { get { return Assets().faction; } }

	// Registers the mission scene and the Resources the mission path loads; the first mission on the board is
	// the player info's tutorial mission (PlayerInfo.NewGame puts it on the static mission list), whose end opens
	// the first job.
	public static void Register()
	{
		Set set = Assets();
		SceneManager.RegisterScene(Scenes.Mission, BuildScene);
		Resources.Register("Prefabs/Player", set.player);
		Resources.Register("Prefabs/StaticMissions/" + set.mission.InternalName, set.mission);
		Content.PlayerInfoPrefab.tutorialMission = TutorialContent.Register(set.mission);
		StoryContent.Register(set.mission);
		DemoContent.Register(set.mission);
		JobContent.Register(set.room, set.mission.MapPrefab);
		CombatContent.Register();
		EventContent.Register();
		TriggerContent.Register();
		LevelContent.Register();
		StoryArcContent.Register(set.mission.MapPrefab.Theme);
		// The faction joins both faction managers, after the board's.
		Content.AddFaction(set.faction);
	}

	static Set Build()
	{
		var set = new Set();

		// The faction that gives and hosts the mission, known from the start.
		var faction = set.faction = new Faction();
		faction.name = "Station";
		faction.Name = "Station";
		faction.NameShort = "Station";
		faction.Internal = "Station";
		faction.Discovered = true;

		// A room prefab: a 3 x 2 grid of nav nodes that link themselves by distance.
		set.room = EngineHost.NewPrefab("Room_Start");
		Room room = set.room.AddComponent<Room>();
		room.PrefabGroupName = "ROOM_Start";
		for (int x = 0; x < 3; x++)
			for (int z = 0; z < 2; z++)
			{
				var node = new GameObject("NavNode " + x + "," + z);
				node.transform.SetParent(set.room.transform, false);
				node.transform.localPosition = new Vector3(x * Step, 0f, z * Step);
				node.AddComponent<NavNode>();
			}

		// The map: one packed room that the map atlas unpacks.
		GameObject mapObject = EngineHost.NewPrefab("MAP_Station");
		Map map = mapObject.AddComponent<Map>();
		map.InternalName = "MAP_Station";
		map.DisplayName = "Station";
		map.AssociatedFactions.Add(faction);
		map.wallFillChance = 99; // a filler on every wall locator (FillerContent)
		map.secretDoorMin = map.secretDoorMax = 1; // the second room's secret door (SecretDoorContent)
		map.Theme = new MapTheme();
		map.Theme.name = "Station";
		map._packedRooms.Add(new PackedRoom(room.PrefabGroupName, new RoomProperties(), new List<MapTheme>(), Vector3.zero, Quaternion.identity));
		map.packed = true;

		// The mission: a static story job on that map, finished by an event-controlled objective.
		GameObject missionObject = EngineHost.NewPrefab("MISSION_First");
		Mission mission = missionObject.AddComponent<Mission>();
		mission.Name = "First Job";
		mission.InternalName = "MISSION_First";
		mission.StaticMission = true;
		mission.MapPrefab = map;
		mission.AssigningFaction = faction;
		mission.TargetFaction = faction;
		mission.AllowRandomEvents = true; // the story arcs' events (StoryArcContent)
		mission.TrapActivationAmount = 0f;
		mission.AddPrimaryObjective(missionObject.AddComponent<Objective_EventControlled>());
		mission.PrimaryObjective.ObjectiveKey = "PRIMARY_OBJECTIVE"; // the key a primary objective has, that a mission save restores it by
		set.mission = mission;
		EventContent.AddTo(set.room, mission);
		DoorContent.AddTo(set.room, map);
		PlacementContent.AddTo(set.room, map);
		HackContent.AddTo(set.room, map);
		DebriefContent.AddTo(set.room, mission);
		EconomyContent.AddToRoom(set.room);
		LootContent.AddTo(set.room);
		LevelContent.AddTo(set.room, map, mission);
		AlarmContent.AddTo(set.room, DebriefContent.SpawnNode);
		SecretDoorContent.AddTo(DoorContent.SecondRoom, "NavNode 0,0");
		LiftContent.AddTo(DoorContent.SecondRoom, SecretDoorContent.HiddenNode);
		FillerContent.AddTo(DoorContent.SecondRoom, "NavNode 0,0", map, map._packedRooms.Find(p => p.PrefabGroupName == DoorContent.SecondRoomGroup));

		// A job on the hub's board: a listing with its texts, a button that selects it, pointed at its display alpha; and
		// the board's skip-turn entry.
		set.listing = Listing("UI_JobListing");
		set.skipTurnListing = Listing("UI_SkipTurnListing");
		set.skipTurnListing.isSkipTurn = true;

		// The mini map's tile for a nav node.
		set.miniMapTile = EngineHost.NewPrefab("MiniMapTile");
		set.miniMapTile.AddComponent<MiniMapMarker>();

		// A party member's status tab in explore mode.
		set.playerTab = EngineHost.NewPrefab("PlayerTab");
		PlayerTabExplore tab = set.playerTab.AddComponent<PlayerTabExplore>();
		Placeholders.Fill(tab);
		Panels.Nest(tab);

		// The explore player: its controller makes its own mover; the camera is blank.
		set.player = EngineHost.NewPrefab("Player");
		set.player.AddComponent<PlayerControl>();
		var cam = new GameObject("ExploreCam");
		cam.transform.SetParent(set.player.transform, false);
		cam.AddComponent<Camera>();
		TriggerContent.AddTo(set.room, set.player);
		return set;
	}

	static UI_JobListing Listing(string name)
	{
		UI_JobListing listing = EngineHost.NewPrefab(name).AddComponent<UI_JobListing>();
		// Its board is the one that lists it.
		Placeholders.Fill(listing, 2, "Board");
		Wiring.Click(listing.gameObject.AddComponent<Button>(), listing.OnClick);
		Wiring.On(listing, EventTriggerType.PointerEnter, listing.BTN_OnMouseOver);
		Wiring.On(listing, EventTriggerType.PointerExit, listing.BTN_OnMouseOut);
		return listing;
	}

	// The hub's mission board, opened by the hub's jobBoardButton: the job board with its listings, the mission
	// description with its accept button (the board's, which takes the selected job) and its skip-turn button, the
	// generator of random jobs and the party select that launches the chosen job.
	public static void AddMissionSelect(GameObject canvas)
	{
		GameObject go = new GameObject("Menu_MissionSelect");
		go.SetActive(false);
		Menu_MissionSelect select = go.AddComponent<Menu_MissionSelect>();
		MissionGenerator generator = Child(go, "MissionGenerator").AddComponent<MissionGenerator>();
		select.Generator = generator;
		JobContent.AddToGenerator(generator);
		// The list panel (the board and its listings in it), closed until the board is opened.
		select.missionListPanel = Child(go, "missionListPanel", false);
		Placeholders.Fill(select, 1, "backbutton");
		Panels.Inside(select.missionListPanel, select.JobBoard);
		// The board's back button, in its panel: the job picked put away (its description with it), the panel closed.
		Button back = Wiring.Click(select.missionListPanel, "backbutton", select.JobBoard.DeselectListing);
		back.onClick.AddBoolPersistentListener(select.missionListPanel.SetActive, false);
		select.backbutton = back.gameObject;
		UI_MissionDesc desc = select.MissionDetails;
		EconomyContent.AddToMissionDesc(desc);
		Button accept = Wiring.Click(desc.gameObject, "acceptButton", select.AcceptSelectedMission);
		desc.acceptButton = accept.gameObject;
		desc.skipTurnBtn = Wiring.Click(desc.gameObject, "skipTurnBtn", desc.BUTTON_SkipTurn).gameObject;
		Placeholders.Fill(desc);
		Panels.Nest(desc);
		Placeholders.Fill(select.uiParty, 2, "hackshop", "mailSystem");
		Panels.Nest(select.uiParty);
		Wiring.PartySelect(select.uiParty);
		select.uiParty.mailSystem = MailSystem.GetInstance();
		UIJobBoard board = select.JobBoard;
		board.descPanel = desc;
		board.acceptButton = accept;
		Placeholders.Fill(board, 1, "ListingPrefab", "skipTurnPrefab");
		board.ListingPrefab = Assets().listing;
		board.skipTurnPrefab = Assets().skipTurnListing;
		go.SetActive(true);
		// It opens the board with its back button (an accepted job hid that).
		Button open = Wiring.Click(canvas, "jobBoardButton", select.Init);
		open.onClick.AddBoolPersistentListener(select.missionListPanel.SetActive, true);
		open.onClick.AddBoolPersistentListener(select.backbutton.SetActive, true);
	}

	// The mission: the map builder (Cartographer), the level runner (Main with its mob manager), the party
	// holder (PlayerMain), the room atlas, the key bindings object, and the explore and combat services the
	// level start asks for.
	static void BuildScene()
	{
		Set set = Assets();
		var roots = new List<GameObject>();

		// The scene's key bindings, in plain defaults.
		Root(roots, "cObject");
		Bindings.Set();

		Atlas atlas = Root(roots, "MapAtlas").AddComponent<Atlas>();
		atlas.roomPrefabs.Add(set.room);
		DoorContent.AddToAtlas(atlas);
		TutorialContent.AddToAtlas(atlas);
		PlacementContent.AddToScene(roots, atlas);
		JobContent.AddToAtlas(atlas);
		SecurityContent.AddToAtlas(atlas);

		GameObject mainObject = Root(roots, "Main");
		Main main = mainObject.AddComponent<Main>();
		mainObject.AddComponent<MobManager>();
		Placeholders.Fill(main);

		Root(roots, "Cartographer").AddComponent<Cartographer>();

		PlayerMain playerMain = Root(roots, "PlayerMain").AddComponent<PlayerMain>();
		playerMain.playerParty = new GameObject[4];
		playerMain.playerTab = set.playerTab;
		LootContent.AddToScene(roots, playerMain);
		Placeholders.Fill(playerMain);

		Root(roots, "Mobs");

		// The fight's stage, found by name (the combat manager's fields for it are left for it to find); the fight's
		// turn state (whose turn, selected mob, debug picks) and its resource meters stay unset.
		GameObject battleCamera = Root(roots, "BattleBgCamera");
		battleCamera.AddComponent<Camera>();
		battleCamera.AddComponent<Animator>();
		battleCamera.AddComponent<BattleCamShaker>();
		Root(roots, "BattleBgCamMover");
		Child(Child(Root(roots, "BattleRig"), "BattleCameras"), "BattleUiCamera").AddComponent<Camera>();
		Root(roots, "ExploreUICamera").AddComponent<Camera>();
		Root(roots, "UI_BattleCanvas");
		Root(roots, "UI_Battle");
		Root(roots, "BattleBox");
		Root(roots, "Containers");
		GameObject battleBits = Root(roots, "BattleBits");
		Placeholders.Fill(battleBits.AddComponent<FloatingCombatTextManager>());
		// The shields' effects are left for the manager to load from their Resources paths (the player's shield, once shown,
		// is the one it keeps).
		Placeholders.Fill(battleBits.AddComponent<ParticleManager>(), 2, "playerShield", "shieldShatter", "playerShieldObject", "shieldSphereObject");
		BattleInventoryControl battleInventory = Root(roots, "BattleInventoryControl").AddComponent<BattleInventoryControl>();
		// The item list in the item panel, the target grid and its tip in the target panel: hidden with them once an item
		// is used, listed anew when the inventory opens.
		battleInventory.ItemGrid = Child(battleInventory._item_panel = Child(battleInventory.gameObject, "_item_panel"), "ItemGrid");
		battleInventory.TargetPanel = Child(battleInventory.gameObject, "TargetPanel");
		battleInventory.targetIconGrid = Child(battleInventory.TargetPanel, "targetIconGrid");
		battleInventory.targetSelectionTip = Child(battleInventory.TargetPanel, "targetSelectionTip").AddComponent<UnityEngine.UI.Text>();
		Placeholders.Fill(battleInventory, 1, "battleIconPrefab");
		GameObject combatObject = mainObject; // the code finds the combat manager and targeting on Main
		CombatManager combat = combatObject.AddComponent<CombatManager>();
		Placeholders.Fill(combatObject.AddComponent<CombatTargeting>(), 1);
		combat.BattleInventory = battleInventory;
		CombatContent.AddToScene(roots, combat);
		HackContent.AddToScene(roots, combat);
		Placeholders.Fill(combat, 1, "activeCharacter", "lastActiveCharacter", "mobSelected", "DEBUG_HideThisMob", "DEBUG_RevealThisMob",
			"currentHackNode", "myBattleRoom", "c1", "c2", "c3", "c4", "m1", "m2", "m3", "m4", "m5", "malMeter", "voidMeter", "forceMeter", "junkMeter",
			"battleCanvas", "BattleBgCam", "BattleUi", "BattleUiGo", "BattleBgCamMover", "ExploreUi", "containers", "ShakerScript");
		Panels.Nest(combat);
		MiniMap miniMap = Service<MiniMap>(roots);
		miniMap.TilePrefab = set.miniMapTile;
		LiftContent.AddToMiniMap(miniMap);
		Service<MobPlacer>(roots);
		// The storyteller's references are prefabs of the game's ending and characters it caches itself.
		EndContent.AddTo(Root(roots, "Storyteller").AddComponent<Storyteller>());
		Service<minimapSize>(roots);
		Service<CredGenerator>(roots);
		Service<EventGenerator>(roots);
		Service<MapOccluder>(roots);
		EventContent.AddToScene(roots);
		LevelContent.AddToScene(roots);
		AlarmContent.AddToScene(roots);
		SecretDoorContent.AddToScene(roots);
		StoryArcContent.AddToScene(roots);
		MissionMenus.AddToScene(roots, combat);
		EconomyContent.Syndromes(roots.Find(r => r.name == "SyndromeManager").GetComponent<SyndromeManager>());

		CoreSetup core = Root(roots, "CoreSetup").AddComponent<CoreSetup>();
		core.CorePrefab = Content.GamePrefab;
		foreach (GameObject r in roots) r.SetActive(true);
	}

	// A service the level start finds by type, with blank placeholders for what the scene would assign.
	static T Service<T>(List<GameObject> roots) where T : Component
	{
		T c = Root(roots, typeof(T).Name).AddComponent<T>();
		Placeholders.Fill(c);
		return c;
	}
}
