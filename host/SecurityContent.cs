// The level's security: the mission's security responders (the encounter Mission.SM_SummonSecurity brings), a
// security hall packed off the start room (a door node added S of NavNode 2,0) whose trap the room's trap roll arms (a
// summoning trap, tripped on its node or by its camera's scan marker), and a security door on the hall's far door (its
// spawner, its panel's event: a hacker's bypass, forcing the panel into the alarm that summons the responders);
// made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class SecurityContent
{
	// The start room's node added for the hall's door (S from NavNode 2,0); in the hall (entered on its 0,0): S, D to
	// the trap's node (1,1); D to the camera's first scan node (1,0); S, S to the security door's node (0,2).
	public const string EntryNode = "NavNode 2,-1";
	public const string HallGroup = "ROOM_SecurityHall", VaultGroup = "ROOM_Vault";
	public const string PanelName = "SecurityPanel";
	public const string LowText = "A security door. Its panel glows green: low security.";
	public const string HackText = "Bypass the lock.";
	public const string ForceText = "Force the panel.";
	public const string LeaveText = "Leave it.";
	public const string UnlockedText = "The lock disengages.";
	public const string AlarmText = "The panel shorts out and an alarm blares: security is on its way.";
	public const string FightText = "Stand your ground.";
	public const string KeyName = "SecurityKey", KeyText = "A key card for a security door lies here.", TakeKeyText = "Take it.";
	public const string UseKeyText = "Use the key card.";
	static readonly Vector3 EntryPosition = new Vector3(200f, 0f, -100f), HallPosition = new Vector3(200f, 0f, -200f);

	// Made once a process, as assets on disk are.
	static GameObject s_hall, s_vault, s_trap, s_cam, s_marker;
	static EncounterGroup s_responders;

	// The trap and camera parts TrapProp and TrapTriggerSpawner load by path.
	public static void Register()
	{
		if (s_trap == null)
		{
			s_trap = EngineHost.NewPrefab("Trap_SpawnMob");
			TRAP_SpawnMob trap = s_trap.AddComponent<TRAP_SpawnMob>();
			trap.Category = Trap.TrapType.SpawnMob;
			trap.isActive = true;

			// The camera: its eye (tinted by state) bobs; the scan marker is a trigger volume with a light.
			s_cam = EngineHost.NewPrefab("TrapTrigger_Cam");
			TrapTrigger_Camera cam = s_cam.AddComponent<TrapTrigger_Camera>();
			cam.isActive = true;
			cam.myEye = Child(s_cam, "Eye");
			cam.myEye.AddComponent<MeshRenderer>();
			cam.mySineWaveBounce = cam.myEye.AddComponent<SineWaveBounce>();
			cam.myScanColor = Color.green;
			cam.myHuntColor = Color.yellow;
			cam.myAlertColor = Color.red;
			cam.deathEffect = EngineHost.NewPrefab("FX_CamDeath");
			s_marker = EngineHost.NewPrefab("TrapPart_Cam_ScanMarker");
			s_marker.AddComponent<Trap_CameraScanMarker>().myLight = Child(s_marker, "Light").AddComponent<Light>();
			BoxCollider box = s_marker.AddComponent<BoxCollider>();
			box.isTrigger = true;
			box.size = new Vector3(60f, 200f, 60f);
		}
		Resources.Register("Prefabs/Traps/SpawnMob/Trap_SpawnMob", s_trap);
		Resources.Register("Prefabs/Traps/Cam/TrapTrigger_Cam", s_cam);
		Resources.Register("Prefabs/Traps/Cam/TrapPart_Cam_ScanMarker", s_marker);
	}

	static NavNode Node(GameObject room, int x, int z)
	{
		GameObject go = Child(room, "NavNode " + x + "," + z);
		go.transform.localPosition = new Vector3(x * 100f, 0f, -z * 100f);
		return go.AddComponent<NavNode>();
	}

	// The start room gets the hall's door node; the hall and the vault behind it are packed S of it; the mission
	// gets its responders (the lair's drone as a security encounter of its own).
	public static void AddTo(GameObject startRoom, Map map, Mission mission)
	{
		Door door = startRoom.transform.Find(DoorContent.DoorNode).GetComponent<NavNode>().DoorPrefab;
		if (s_hall == null)
		{
			s_responders = EngineHost.NewPrefab("ENC_SecurityResponders").AddComponent<EncounterGroup>();
			s_responders.SetCharacter(CombatContent.Encounter.GetCharacter(EncounterGroup.EncounterSlot.Center), EncounterGroup.EncounterSlot.Center);
			s_responders.ExploreModeSlot = EncounterGroup.EncounterSlot.Center;

			s_hall = EngineHost.NewPrefab(HallGroup);
			s_hall.AddComponent<Room>().PrefabGroupName = HallGroup;
			s_hall.GetComponent<Room>().isHallway = true;
			var nodes = new Dictionary<string, NavNode>();
			for (int x = 0; x < 3; x++)
				for (int z = 0; z < 2; z++)
					nodes[x + "," + z] = Node(s_hall, x, z);
			DoorContent.DoorSide(nodes["0,0"], door, new Vector3(0f, 0f, 50f));
			DoorContent.DoorSide(Node(s_hall, 0, 2), door, new Vector3(0f, 0f, -50f));
			AddTrap(s_hall, nodes);
			TrapPanelContent.AddTo(s_hall, "NavNode 0,0");
			AddDoor(s_hall);

			s_vault = EngineHost.NewPrefab(VaultGroup);
			s_vault.AddComponent<Room>().PrefabGroupName = VaultGroup;
			s_vault.GetComponent<Room>().isHallway = true;
			DoorContent.DoorSide(Node(s_vault, 0, 0), door, new Vector3(0f, 0f, 50f));
		}
		NavNode entry = Child(startRoom, EntryNode).AddComponent<NavNode>();
		entry.transform.localPosition = EntryPosition;
		DoorContent.DoorSide(entry, door, new Vector3(0f, 0f, -50f));
		map._packedRooms.Add(new PackedRoom(HallGroup, new RoomProperties(), new List<MapTheme>(), HallPosition, Quaternion.identity));
		map._packedRooms.Add(new PackedRoom(VaultGroup, new RoomProperties(), new List<MapTheme>(), HallPosition + new Vector3(0f, 0f, -300f), Quaternion.identity));
		mission.SecurityResponders = s_responders;
	}

	// The hall's one trap: a summoning trap (its prop on node 2,1, one summon from the map's mob chart) tripped on node
	// 1,1, and a trigger control whose camera sweeps nodes 1,0 and 2,0.
	static void AddTrap(GameObject hall, Dictionary<string, NavNode> nodes)
	{
		GameObject controlObject = Child(hall, "TrapControl_SpawnMob");
		controlObject.AddComponent<TrapControl>().myTrapTriggerNodes = new[] { nodes["1,1"].gameObject };
		GameObject prop = Child(controlObject, "TrapProp_SpawnMob");
		prop.transform.localPosition = nodes["2,1"].transform.localPosition;
		prop.AddComponent<TrapProp>().TrapToSpawn = Trap.TrapType.SpawnMob;
		prop.AddComponent<SpawnMobTrapHelper>().triggerCount = 1;

		GameObject triggerControl = Child(controlObject, "TrapTriggerControl");
		triggerControl.AddComponent<TrapTriggerControl>();
		GameObject spawner = Child(triggerControl, "TrapTriggerSpawner_Cam");
		spawner.transform.localPosition = new Vector3(150f, 100f, 50f);
		spawner.AddComponent<TrapTriggerSpawner>().TriggerToSpawn = TrapTriggerSpawner.TrapTriggerType.Cam;
		TrapTrigger_Camera template = spawner.AddComponent<TrapTrigger_Camera>();
		foreach (string n in new[] { "1,0", "2,0" })
		{
			var scan = new ScanNode();
			scan.MyNavNode = nodes[n];
			template.Nodes.Add(scan);
		}
	}

	// The security door's spawner by the hall's far door node, and the door it places, locked: the map's key roll
	// leaves it with no key, puts its key card pickup on an item locator out of its rooms, or hands the card to a drone
	// (dropped as its loot); its panel's event offers the card (when carried), a hacker's bypass (sure at low
	// security), forcing the panel (the alarm: the door's summon effect) and leaving.
	static void AddDoor(GameObject hall)
	{
		GameObject doorObject = EngineHost.NewPrefab("SecurityDoor");
		SecurityDoor sd = doorObject.AddComponent<SecurityDoor>();
		sd.validKeyHolders.Add("Drone"); // the lair drone (its internal name is its display name: Character.GetInternalName)
		sd.keyInventory = Child(doorObject, "SecurityKeyCard").AddComponent<InventoryItem>();
		sd.keyInventory.DisplayName = "Security Key Card";
		sd.keyInventory.Type = InventoryItem.ItemType.Quest;
		sd.key = Child(doorObject, KeyName);
		EventTrigger_OnClick pickup = sd.key.AddComponent<EventTrigger_OnClick>();
		pickup.DestroyWhenResolved = true;
		EventEffect_GiveInventoryItem give = EventContent.OneOptionEvent(pickup, "Event_Key", KeyText, "Option_Take", TakeKeyText)
			.AddComponent<EventEffect_GiveInventoryItem>();
		give.openLootScreen = false;
		give.item = sd.keyInventory;
		sd.myLight = Child(doorObject, "Light").AddComponent<Light>();
		sd.LowColor = Color.green;
		sd.MediumColor = Color.yellow;
		sd.HighColor = new Color(1f, 0.5f, 0f);
		sd.UltraColor = Color.red;
		sd.unlockColor = Color.white;
		sd.LowText = LowText;
		sd.MediumText = "A security door. Its panel glows yellow: medium security.";
		sd.HighText = "A security door. Its panel glows orange: high security.";
		sd.UltraText = "A security door. Its panel glows red: top security.";
		sd.onUnlockDestroyThese = new GameObject[0];
		sd.hacker_default_success = new[] { 100, 75, 50, 25 };
		sd.hacker_default_fail = new[] { 0, 25, 50, 75 };
		sd.hacker_special_success = new[] { 100, 100, 75, 50 };
		sd.hacker_special_fail = new[] { 0, 0, 25, 50 };

		GameObject panel = Child(doorObject, PanelName);
		panel.transform.localPosition = new Vector3(50f, 0f, 0f);
		EventTrigger_OnClick trigger = panel.AddComponent<EventTrigger_OnClick>();
		trigger.CanRepeat = true;
		EventClass evt = Child(panel, "Event_SecurityDoor").AddComponent<EventClass>();
		sd.EventTriggerText = evt;
		trigger.TriggeredEvent = evt;

		EventClass unlocked = Child(panel, "Event_Unlocked").AddComponent<EventClass>();
		unlocked.mainText = UnlockedText;
		EventEffect_SendMessage open = EventContent.ClosingOption(unlocked, "Option_Through", "Go through.").AddComponent<EventEffect_SendMessage>();
		open.target = doorObject;
		open.message = "SM_Unlocked";

		EventClass alarm = Child(panel, "Event_Alarm").AddComponent<EventClass>();
		alarm.mainText = AlarmText;
		sd.securitySummonEffect = EventContent.ClosingOption(alarm, "Option_Fight", FightText).AddComponent<EventEffect_SummonSecurity>();
		sd.securitySummonEffect.ProximityMarker = doorObject; // the responders come to the door's room (events are lifted out of the level)

		sd.eoc_hacker_default = Bypass(evt, "Option_Hack", unlocked, alarm);
		sd.eoc_hacker_special = Bypass(evt, "Option_HackSpecial", unlocked, alarm);
		sd.eoc_hacker_special.needsAbilityTree = AbilityTree.TreeName_Label.HACKER_A;
		sd.eoc_hacker_special.minPointsInTree = 1;
		EventOption_Default force = Child(evt.gameObject, "Option_Force").AddComponent<EventOption_Default>();
		force.mainText = ForceText;
		force.onSelect = alarm;
		EventOption_Item useKey = Child(evt.gameObject, "Option_Key").AddComponent<EventOption_Item>();
		useKey.mainText = UseKeyText;
		useKey.itemsNeeded.Add(sd.keyInventory);
		useKey.consumeItemOnSelect = true;
		useKey.onSelect = unlocked;
		EventOption leave = EventContent.ClosingOption(evt, "Option_Leave", LeaveText).GetComponent<EventOption>();
		evt.options = new EventOption[] { useKey, sd.eoc_hacker_default, sd.eoc_hacker_special, force, leave };

		GameObject spawnerObject = Child(hall, "Spawner_SecurityDoor");
		spawnerObject.transform.localPosition = new Vector3(0f, 0f, -240f);
		spawnerObject.AddComponent<Spawner_SecurityDoor>().@object = doorObject;
	}

	// A hacker's option whose roll opens the door or sounds the alarm (the door sets the odds by its rating).
	static EventOption_Class Bypass(EventClass evt, string name, EventClass success, EventClass fail)
	{
		EventOption_Class option = Child(evt.gameObject, name).AddComponent<EventOption_Class>();
		option.mainText = HackText;
		option.needsClass = EventOption_Class.ClassCategory.Hacker;
		var win = new EventOption_Class.Option();
		win.Result = success;
		var lose = new EventOption_Class.Option();
		lose.Result = fail;
		option.outcomes = new[] { win, lose };
		return option;
	}

	public static void AddToAtlas(Atlas atlas)
	{
		atlas.roomPrefabs.Add(s_hall);
		atlas.roomPrefabs.Add(s_vault);
	}
}
