// The storyteller's mini events and the map theme's fillers: item locators in the second room (the map places one mini event prop on one, filler props on a share of those left), a filler crate to search, and the mini events for the map's theme: a clickable crate and a floor hatch whose events are drawn from their lists (MINIEVENT_TRIGGER events whose options pay out), a wall screen and a maintenance robot with events of their own (experience; the map's rooms shown), and a ship's terminal (on an objective prop's spot) that opens the scene's ship system's event (the traps shut down); made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class MiniEventContent
{
	public const string PropName = "ME_Crate";
	public const string EventText = "A sealed supply crate; its lock gives at a kick.";
	public const string TakeText = "Take the cash inside.";
	public const int TakeAmount = 15;
	public const string HatchName = "ME_Hatch";
	public const string HatchText = "A floor hatch; a smuggler's pouch is taped under its lid.";
	public const string HatchTakeText = "Take the pouch.";
	public const int HatchAmount = 25;
	public const string WallName = "ME_WallScreen";
	public const string WallText = "A wall screen loops a breach drill.";
	public const string WallWatchText = "Watch it through.";
	public const int WallXp = 20;
	public const string RobotName = "ME_Robot";
	public const string RobotText = "A maintenance robot idles here, its map port open.";
	public const string RobotPlanText = "Pull the deck plan.";
	public const string TerminalName = "ME_ShipTerminal";
	public const string ShipText = "The ship's security system answers at the terminal.";
	public const string ShipDisarmText = "Shut the traps down.";

	static MiniEvent s_event, s_hatch, s_wall, s_robot, s_terminal;

	// An event (its main text) under the parent.
	static EventClass Event(GameObject parent, string name, string text)
	{
		EventClass evt = Child(parent, name).AddComponent<EventClass>();
		evt.mainText = text;
		return evt;
	}

	// A mini event prop for the theme, clicked: either one event drawn from its list (a variant whose MINIEVENT_TRIGGER
	// the prop's trigger gets), or (wall events, robots) its trigger's own event.
	static MiniEvent Prop(string name, MapTheme theme)
	{
		MiniEvent me = EngineHost.NewPrefab(name).AddComponent<MiniEvent>();
		me.Themes.Add(theme);
		me.eventTrigger = me.gameObject.AddComponent<EventTrigger_OnClick>();
		return me;
	}

	static GameObject Drawn(MiniEvent me, string text, string optionText)
	{
		GameObject variant = EngineHost.NewPrefab(me.name + "_Event");
		me.events.Add(variant);
		return EventContent.ClosingOption(Event(variant, "MINIEVENT_TRIGGER", text), "Option", optionText);
	}

	static GameObject Own(MiniEvent me, string text, string optionText)
	{
		return EventContent.OneOptionEvent(me.eventTrigger, "Event", text, "Option", optionText);
	}

	// The storyteller's mini events for the theme.
	static void Build(MapTheme theme)
	{
		if (s_event != null) return;
		s_event = Prop(PropName, theme);
		Drawn(s_event, EventText, TakeText).AddComponent<EventEffect_AdjustCredits>().amount = TakeAmount;
		s_hatch = Prop(HatchName, theme);
		Drawn(s_hatch, HatchText, HatchTakeText).AddComponent<EventEffect_AdjustCredits>().amount = HatchAmount;

		s_wall = Prop(WallName, theme);
		s_wall.isWallEvent = true;
		EventEffect_GiveExperience xp = Own(s_wall, WallText, WallWatchText).AddComponent<EventEffect_GiveExperience>();
		xp.allTargets = true;
		xp.flatAmount = WallXp;
		s_robot = Prop(RobotName, theme);
		s_robot.isRobot = true;
		Own(s_robot, RobotText, RobotPlanText).AddComponent<EventEffect_RevealMapRooms>().revealAllRooms = true;

		// The ship's terminal: its trigger gets the ship system's event when the map registers it.
		s_terminal = Prop(TerminalName, theme);
		s_terminal.isWallEvent = true;
		s_terminal.gameObject.AddComponent<ShipSystemTerminal>().trigger = s_terminal.eventTrigger;
	}

	public const string FillerName = "Filler_Crate";
	public const string FillerLabel = "JUNK CRATE";

	// Item locators beside the room's node; the map places one mini event, and the theme's filler crate on a share
	// (FI_Fill) of the locators left; a hatch locator. The map's wall count (ME_Wall, that also counts hatch and terminal
	// events) places one wall event on a wall locator the secret door left (SecretDoorContent), the wall filler another.
	public static void AddTo(GameObject room, Map map, string nodeName)
	{
		Build(map.Theme);
		Vector3 at = room.transform.Find(nodeName).localPosition;
		foreach (Vector3 offset in new[] { new Vector3(50f, 0f, -50f), new Vector3(-50f, 0f, 50f), new Vector3(50f, 0f, 50f), new Vector3(0f, 0f, -60f) })
		{
			GameObject locator = Child(room, "FactionItemLocator_MiniEvent");
			locator.transform.localPosition = at + offset;
			locator.AddComponent<FactionItemLocator>();
		}
		GameObject hatch = Child(room, "FactionItemLocator_Hatch");
		hatch.transform.localPosition = at + new Vector3(30f, 0f, 30f);
		hatch.AddComponent<FactionItemLocator>().isHatch = true;
		map.ME_Item_Min = map.ME_Item_Max = 1;
		map.ME_Wall_Min = map.ME_Wall_Max = 1;
		if (map.Theme.fillerItems.Count == 0)
		{
			LootContainer crate = EngineHost.NewPrefab(FillerName).AddComponent<LootContainer>();
			crate.NameOverride = FillerLabel;
			map.Theme.fillerItems.Add(crate.gameObject);
		}
	}

	// The start room: a spot a neutral robot may stand on, and an objective prop's spot for a terminal.
	public static void AddToStartRoom(GameObject room, Map map, string nodeName)
	{
		Vector3 at = room.transform.Find(nodeName).localPosition;
		Child(room, "NeutralRobotLocator").AddComponent<NeutralRobotLocator>().transform.localPosition = at + new Vector3(-60f, 0f, 0f);
		ObjectiveProp spot = Child(room, "ObjectiveProp_Terminal").AddComponent<ObjectiveProp>();
		spot.transform.localPosition = at + new Vector3(0f, 0f, -60f);
		spot.ObjectiveCategory = ObjectiveProp.ObjectivePropCategories.Terminal;
		map.ME_Robot_Min = map.ME_Robot_Max = 1;
	}

	// The scene's storyteller lists the mini events; the ship system's event shuts the map's traps down.
	public static void AddToScene(List<GameObject> roots)
	{
		Storyteller st = roots.Find(r => r.name == "Storyteller").GetComponent<Storyteller>();
		st.miniEvent.Add(s_event);
		st.miniHatchEvent.Add(s_hatch);
		st.miniWallEvent.Add(s_wall);
		st.miniRobotEvent.Add(s_robot);
		st.miniTerminalEvent.Add(s_terminal);
		GameObject ship = Root(roots, "ShipSystem");
		EventClass evt = Event(ship, "Event_ShipSystem", ShipText);
		EventContent.ClosingOption(evt, "Option", ShipDisarmText).AddComponent<EventEffect_DisarmTraps>();
		ship.AddComponent<ShipSystem>().shipEvent = evt;
	}
}
