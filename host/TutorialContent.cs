// The tutorial, a new game's first job (PlayerInfo.tutorialMission): a static job on the tutorial map (TUTORIALMAP) whose
// one room, four nodes in a row, holds a cutscene the party walks into (its trigger volume on the second node), a prompt
// on the third (its tutorial panel, closed by its button) and the end of the tutorial on the last, whose option
// completes the job, makes the first story job available and returns to the hub: D, D, D from the spawn node.
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class TutorialContent
{
	public const string MapName = "TUTORIALMAP", JobName = "MISSION_Tutorial";
	public const string IntroText = "A new crew, a new ship, and a station full of work.";
	public const string CutsceneText = "The station's lights flicker on. Your crew steps out of the airlock.";
	public const string PromptText = "Walk with W, S, A and D; turn with Q and E.";
	public const string EndText = "That's all there is to it. The board has a real job for you.";
	public const string EndOption = "Back to the hub.";

	static Mission s_mission;
	static GameObject s_room;

	// Registers the tutorial job and returns it; its end makes the first story job available.
	public static Mission Register(Mission first)
	{
		if (s_mission == null) Build(first);
		Resources.Register("Prefabs/StaticMissions/" + s_mission.InternalName, s_mission);
		return s_mission;
	}

	// The new-game screen's intro, shown when it first opens.
	public static void AddIntro(Menu_NewGame newGame)
	{
		newGame.introScreen = Child(newGame.gameObject, "introScreen", false);
		Child(newGame.introScreen, "introText").AddComponent<Text>().text = IntroText;
	}

	public static void AddToAtlas(Atlas atlas)
	{
		atlas.roomPrefabs.Add(s_room);
	}

	static void Build(Mission first)
	{
		// A room of four nav nodes in a row (100 apart, as the other rooms).
		s_room = EngineHost.NewPrefab("Room_Tutorial");
		Room room = s_room.AddComponent<Room>();
		room.PrefabGroupName = "ROOM_Tutorial";
		for (int x = 0; x < 4; x++)
		{
			var node = Child(s_room, "NavNode " + x + ",0");
			node.transform.localPosition = new Vector3(x * 100f, 0f, 0f);
			node.AddComponent<NavNode>();
		}

		// The cutscene the party walks into, with its event; the camera turns to the room's far end.
		GameObject cutsceneObject = Child(s_room, "Cutscene_Intro");
		cutsceneObject.transform.localPosition = new Vector3(100f, 0f, 0f);
		BoxCollider volume = cutsceneObject.AddComponent<BoxCollider>();
		volume.isTrigger = true;
		volume.size = new Vector3(100f, 400f, 100f);
		Cutscene cutscene = cutsceneObject.AddComponent<Cutscene>();
		cutscene.cs_event = Child(cutsceneObject, "Event_Intro").AddComponent<EventClass>();
		cutscene.cs_event.mainText = CutsceneText;
		EventContent.ClosingOption(cutscene.cs_event, "Option_Close", "Go on.");
		cutscene.playerLookAt = Child(cutsceneObject, "LookAt");
		cutscene.playerLookAt.transform.localPosition = new Vector3(200f, 0f, 0f);

		// The prompt: walking onto the third node shows the tutorial panel; its button closes it.
		GameObject promptObject = Child(s_room, "TUT_Walk");
		promptObject.transform.localPosition = new Vector3(200f, 0f, 0f);
		EventTrigger_Tutorial_WalkOver prompt = promptObject.AddComponent<EventTrigger_Tutorial_WalkOver>();
		GameObject panel = Child(promptObject, "TutorialPanel", false);
		panel.AddComponent<Tutorial>();
		Child(panel, "tutorialText").AddComponent<Text>().text = PromptText;
		Child(panel, "tutorialOkButton").AddComponent<Button>().onClick.AddPersistentListener(prompt.EventComplete);
		prompt.tutorial = panel;

		// The end: on the far node, the option that finishes the job and opens the first story job.
		EventClass end = EventContent.WalkOverEvent(s_room, "NavNode 3,0", "TutorialEnd", EndText);
		GameObject option = EventContent.ClosingOption(end, "Option_Close", EndOption);
		option.AddComponent<EventEffect_ObjectiveComplete>().UsePrimaryObjective = true;
		option.AddComponent<EventEffect_MissionGate>().TargetMissions = new[] { first };
		option.AddComponent<EventEffect_ReturnToHub>();

		GameObject mapObject = EngineHost.NewPrefab(MapName);
		Map map = mapObject.AddComponent<Map>();
		map.InternalName = MapName;
		map.DisplayName = "Tutorial";
		map.AssociatedFactions.Add(first.AssigningFaction);
		map.Theme = new MapTheme();
		map.Theme.name = "Tutorial";
		// Furnished as the first job's map is (its spawns, events, items, fillers and secret doors).
		Map station = first.MapPrefab;
		map.FLAG_noLootLockers = station.FLAG_noLootLockers;
		map.FLAG_noMobSpawn = station.FLAG_noMobSpawn;
		map.FLAG_noWorldEvents = station.FLAG_noWorldEvents;
		map.FI_Min = station.FI_Min; map.FI_Max = station.FI_Max;
		map.ME_Item_Min = station.ME_Item_Min; map.ME_Item_Max = station.ME_Item_Max;
		map.ME_Wall_Min = station.ME_Wall_Min; map.ME_Wall_Max = station.ME_Wall_Max;
		map.wallFillChance = station.wallFillChance;
		map.secretDoorMin = station.secretDoorMin; map.secretDoorMax = station.secretDoorMax;
		// Its music: the explore track the other maps play.
		map.MapTracks.Add(LevelContent.MapTrack);
		map._packedRooms.Add(new PackedRoom(room.PrefabGroupName, new RoomProperties(), new System.Collections.Generic.List<MapTheme>(), Vector3.zero, Quaternion.identity));
		map.packed = true;

		s_mission = EngineHost.NewPrefab("MISSION_Tutorial").AddComponent<Mission>();
		s_mission.Name = "Tutorial";
		s_mission.InternalName = JobName;
		s_mission.StaticMission = true;
		s_mission.MapPrefab = map;
		s_mission.AssigningFaction = first.AssigningFaction;
		s_mission.TargetFaction = first.TargetFaction;
		s_mission.RewardXP = 0;
		var objective = s_mission.gameObject.AddComponent<Objective_EventControlled>();
		objective.IncompleteProgressText = "Walk to the end of the room.";
		objective.CompleteProgressText = "Done.";
		s_mission.AddPrimaryObjective(objective);
	}
}
