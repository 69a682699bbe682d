// The content the mission's hacking needs (a terminal with a data jack and its jack-in event in the start room, a hack map
// with its nodes and node events, the hack deck's core gear and fallback program (DeckContent adds the others), the hack
// mob chart with its sentry, the hacking interface and its loss notices, the hacking battle room with the hack program's
// battle-bar tile, the mission HUD (its deck menu from DeckContent) and message popup the jack-in reads, the explore view a
// node's approach hides), made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameObjects;

public static class HackContent
{
	// The terminal beside the spawn node (within the reach of a click from it) and what its event says.
	public const string TerminalName = "Terminal_DataJack";
	public const string TerminalText = "A network terminal glows on the wall; its data jack is live.";
	public const string JackInText = "Jack into the network.";
	public const string DeadText = "The deck has no hardening left; the jack refuses it.";
	// What the notice of a lost hack says.
	public const string DeathText = "Deck destroyed. Connection lost.";
	public const string UnmaskedText = "Deck unmasked. Connection traced.";
	// The hack map's nodes as the map names them (HackNode_<index>_<type>, in hierarchy order): the data jack's port,
	// a data node next to it, a security node next to it, and the core behind the security node.
	public const string PortNode = "HackNode_0_PORT";
	public const string DataNode = "HackNode_1_DATA";
	public const string SecurityNode = "HackNode_2_SEC";
	public const string CoreNode = "HackNode_3_CORE";
	// What a node's event offers: closing its readout, or on the data node copying paydata.
	public const string CloseText = "Close the readout.";
	public const string DataText = "Copy the station's account ledger.";
	public const int DataAmount = 75;
	// The deck core's hardening (HACK_HP) and masking (HACK_MP).
	public const int DeckHardening = 20;
	public const int DeckMasking = 10;
	// The deck core's attack power (HACK_AP), which a program's damage is a multiple of.
	public const int DeckPower = 30;

	// What a sentry's shot takes off the deck.
	public const int SentryDamage = 6;

	static HackMap s_map;
	static HackingControl.HackMapThemeObject s_chart;
	static GameObject s_battleRoom;
	static GameObject s_coreIcon;

	// The hacking control of the persistent core: the deck's core gear on the hack program's class, its fallback program,
	// the hack map it generates, its interface, node events and theme chart.
	public static void AddTo(HackingControl hc, CharacterClass hackClass)
	{
		Item_Armor core = EngineHost.NewPrefab("DeckCore").AddComponent<Item_Armor>();
		core.Type = InventoryItem.ItemType.Armor;
		core.BaseName = core.DisplayName = "Deck Core";
		core.Mod_Health = DeckHardening;
		core.Mod_Threat = DeckMasking;
		core.Mod_Damage = DeckPower;
		hackClass.DefaultArmor = core;

		// The fallback program, equipped in the first slot: a plain single-target hit.
		Program_Generic jolt = Child(hc.gameObject, "PROG_Jolt").AddComponent<Program_Generic>();
		jolt._name = "Jolt";
		jolt._internalName = "JOLT";
		jolt.PROG_dmgBase = 1f;
		jolt._tuMod = 50;
		jolt.PROG_attackParticles = new GameObject[0];
		((System.Collections.IList)hc.PROGRAMS_Security).Add(jolt);
		DeckContent.AddPrograms(hc);

		hc.HACKMAPS = new[] { Map() };
		hc.hackMapThemes = new[] { Chart() };
		hc.hackMobCharts = new[] { MobChart };
		// A node's defender gets this much hardening a security level (times its level).
		hc.HackMob_HpPerSecLevel = 20;
		hc.uniqueHackMobs = new EncounterGroup[0];
		hc.allHackMobs = new[] { Sentry().GetCharacters()[(int)EncounterGroup.EncounterSlot.Center] };

		// The hack view: the scroll view the map is put in, inactive panels until the hack shows them.
		GameObject view = Child(hc.gameObject, "HackInterface");
		view.AddComponent<RectTransform>();
		hc.hackInterface = view;
		GameObject scroll = Child(view, "NavScroll");
		hc.navScrollRect = scroll.AddComponent<ScrollRect>();
		GameObject viewport = Child(scroll, "Viewport");
		hc.navScrollRect.viewport = viewport.AddComponent<RectTransform>();
		hc.navigation = Child(view, "Navigation");
		hc.interaction = Child(view, "Interaction");
		hc.jackoutWarning = Child(view, "JackoutWarning");
		hc.HackFail_Death = FailPanel(hc, "HackFail_Death", DeathText);
		hc.HackFail_Unmasked = FailPanel(hc, "HackFail_Unmasked", UnmaskedText);
		hc.JackInAnim = Child(view, "JackInAnim");
		hc.JackOutAnim = Child(view, "JackOutAnim");
		foreach (GameObject panel in new[] { view, hc.interaction, hc.jackoutWarning, hc.HackFail_Death, hc.HackFail_Unmasked, hc.JackInAnim, hc.JackOutAnim })
			panel.SetActive(false);

		// The node events a revealed node makes a copy of.
		hc.HackingEvent_Port = NodeEvent(hc.gameObject, "HackEvent_Port", CloseText, 0);
		hc.HackingEvent_Data = NodeEvent(hc.gameObject, "HackEvent_Data", DataText, DataAmount);
		hc.HackingEvent_Security = NodeEvent(hc.gameObject, "HackEvent_Security", CloseText, 0);
		hc.HackingEvent_Security.TriggeredEvent.options[0].gameObject.AddComponent<EventEffect_DisarmTraps>(); // the security node shuts the map's traps down
		hc.HackingEvent_Core = NodeEvent(hc.gameObject, "HackEvent_Core", CloseText, 0);
		hc.HackingEvent_Control = NodeEvent(hc.gameObject, "HackEvent_Control", CloseText, 0);
		Placeholders.Fill(hc, 1, "callback", "currentNode", "fleeNode", "DEBUG_HackNode", "DEBUG_testAi", "inHackDeckMenu");
		Panels.Nest(hc);
		// The node's readout, the deck's bars and the jack-out button are part of the hack view.
		foreach (Component c in new Component[] { hc.INFO_nodeIcon, hc.INFO_nodeBase, hc.INFO_nodeTitle, hc.INFO_nodeText, hc.BTN_Deck, hc.BTN_JackOut,
			hc.DECK_title, hc.DECK_stats, hc.hackHP_bar, hc.hackHP_text, hc.hackMP_bar, hc.hackMP_text, hc.hackHP_critical.transform, hc.hackMP_critical.transform })
			c.transform.SetParent(hc.navigation.transform, false);
		// A click on the jack-out button jacks out.
		Wiring.Click(hc.BTN_JackOut, hc.JackOut_BTN);
	}

	// A lost hack's notice, beside the hack view (which the fight has hidden): its text and a button (wired with the
	// mission scene).
	static GameObject FailPanel(HackingControl hc, string name, string text)
	{
		GameObject panel = Child(hc.gameObject, name);
		Child(panel, "Text").AddComponent<Text>().text = text;
		Child(panel, "Button").AddComponent<Button>();
		return panel;
	}

	static EncounterGroup s_sentry;
	static HackingControl.HackMapThemeObject s_mobChart;

	// The hack mob chart a node's defender is drawn from (any level): one sentry program.
	public static HackingControl.HackMapThemeObject MobChart
	{
		get
		{
			if (s_mobChart == null)
			{
				s_mobChart = new HackingControl.HackMapThemeObject();
				s_mobChart.title = "Sentries";
				s_mobChart.levelMin = int.MinValue;
				s_mobChart.levelMax = int.MaxValue;
				s_mobChart.encounters = new[] { Sentry() };
			}
			return s_mobChart;
		}
	}

	// The sentry encounter: a security-themed hack mob (its name keeps the slot letter and theme the theme swap
	// reads; as a hack program its hardening grows with the node's security level) with one shot, which a core
	// that has already fought outlasts.
	static EncounterGroup Sentry()
	{
		if (s_sentry != null) return s_sentry;
		GameObject mobObject = EngineHost.NewPrefab("HackMob_A_Security");
		Character mob = mobObject.AddComponent<Character>();
		mob.DisplayName = "Sentry";
		mob.isMob = true;
		mob.isHackProgram = true;
		mob.Abilities = Child(mobObject, "Abilities").AddComponent<AbilitySet>();
		// Its one attack, the plain hack shot (the fight gives the mob its battle AI, which picks it).
		HACK_MA_Shoot shot = mobObject.AddComponent<HACK_MA_Shoot>();
		shot._abilityName = "Spike";
		shot._tuCost = 50;
		shot.HACK_hitChance = 100;
		shot.HACK_dmgMin = shot.HACK_dmgMax = SentryDamage;
		shot.DamageDelay = 0.2f;
		CombatContent.MobGear(mobObject, "Spike");
		Child(mobObject, "Model").AddComponent<Animator>();
		Child(mobObject, "Hit_FX");
		s_sentry = EngineHost.NewPrefab("ENC_HackSentry").AddComponent<EncounterGroup>();
		s_sentry.SetCharacter(mob, EncounterGroup.EncounterSlot.Center);
		s_sentry.ExploreModeSlot = EncounterGroup.EncounterSlot.Center;
		return s_sentry;
	}

	// The theme chart: the station's maps get a security-themed network (the room hook adds the map's theme).
	static HackingControl.HackMapThemeObject Chart()
	{
		if (s_chart == null)
		{
			s_chart = new HackingControl.HackMapThemeObject();
			s_chart.title = "Station";
			s_chart.hackThemes = new[] { HackingControl.HackMapTheme.Security };
		}
		return s_chart;
	}

	// A node's event: the terminal readout and one option that closes it, paying out credits if amount is set.
	static EventTrigger_HackNode NodeEvent(GameObject parent, string name, string optionText, int amount)
	{
		GameObject triggerObject = Child(parent, name);
		triggerObject.SetActive(false);
		EventTrigger_HackNode trigger = triggerObject.AddComponent<EventTrigger_HackNode>();
		trigger.CanRepeat = true;
		GameObject optionObject = EventContent.OneOptionEvent(trigger, "Event", "C:\\> ", "Option", optionText);
		if (amount != 0) optionObject.AddComponent<EventEffect_AdjustCredits>().amount = amount;
		return trigger;
	}

	// The hack map: four nodes, the port linked to the data node and to the security node, the security node to the core.
	static HackMap Map()
	{
		if (s_map != null) return s_map;
		GameObject mapObject = EngineHost.NewPrefab("HackMap_Station");
		mapObject.AddComponent<RectTransform>();
		HackMap map = mapObject.AddComponent<HackMap>();
		HackNode port = Node(mapObject, "Port", HackNode.HackNodeType.Port, new Vector3(0f, 0f, 0f));
		HackNode data = Node(mapObject, "Data", HackNode.HackNodeType.Data, new Vector3(200f, 0f, 0f));
		HackNode security = Node(mapObject, "Security", HackNode.HackNodeType.Security, new Vector3(0f, 200f, 0f));
		HackNode core = Node(mapObject, "Core", HackNode.HackNodeType.Core, new Vector3(0f, 400f, 0f));
		Link(port, data);
		Link(port, security);
		Link(security, core);
		map.routePrefab = Child(mapObject, "RoutePrefab").AddComponent<Image>();
		map.routePrefab.gameObject.SetActive(false);
		map.clearedPrefab = Child(mapObject, "ClearedPrefab");
		map.clearedPrefab.SetActive(false);
		map.highlight = Child(mapObject, "Highlight").AddComponent<ParticleSystem>();
		Placeholders.Fill(map, 1, "Node_CPU", "MP");
		s_map = map;
		return map;
	}

	static HackNode Node(GameObject map, string name, HackNode.HackNodeType type, Vector3 position)
	{
		GameObject go = Child(map, name);
		go.transform.localPosition = position;
		HackNode node = go.AddComponent<HackNode>();
		node.NodeType = type;
		node.hiddenIcon = Child(go, "Hidden").AddComponent<Image>();
		node.myBase = Child(go, "Base").AddComponent<Image>();
		node.myIcon = Child(go, "Icon").AddComponent<Image>();
		// A click on the node travels to it; pointed at, it shows the route there and its readout (name and security),
		// pointed away from, the current node's again.
		Wiring.Click(go.AddComponent<Button>(), node.TravelTo);
		Wiring.On(node, EventTriggerType.PointerEnter, node.TraceRoute);
		Wiring.On(node, EventTriggerType.PointerExit, node.ClearRoute);
		return node;
	}

	static void Link(HackNode a, HackNode b)
	{
		a.ConnectTo(b);
		b.ConnectTo(a);
	}

	// The start room gets the terminal: a data jack that the map links to the hack map's port, clicked through its
	// event trigger, whose event (there each time) offers the jack-in (or, for a dead deck, a refusal) and leaving; the map's theme gets
	// the chart's network theme.
	public static void AddTo(GameObject room, Map map)
	{
		if (!Chart().mapThemes.Contains(map.Theme)) Chart().mapThemes.Add(map.Theme);
		GameObject terminal = Child(room, TerminalName);
		terminal.transform.localPosition = room.transform.Find("NavNode 0,0").localPosition + new Vector3(-50f, 0f, 0f);
		DataJack jack = terminal.AddComponent<DataJack>();
		jack.isStaticStoryDataJack = true;
		EventTrigger_OnClick trigger = terminal.AddComponent<EventTrigger_OnClick>();
		trigger.CanRepeat = true;

		GameObject eventObject = Child(terminal, "Event_Terminal");
		EventClass evt = eventObject.AddComponent<EventClass>();
		evt.mainText = TerminalText;
		evt.isRepeatable = true;
		trigger.TriggeredEvent = evt;

		GameObject deadObject = Child(terminal, "Event_DeckDead");
		EventClass dead = deadObject.AddComponent<EventClass>();
		dead.mainText = DeadText;
		dead.isRepeatable = true;
		dead.options = new EventOption[] { Leave(deadObject) };

		EventOption_StartHackEvent jackIn = Child(eventObject, "Option_JackIn").AddComponent<EventOption_StartHackEvent>();
		jackIn.mainText = JackInText;
		jackIn.myDataJack = jack;
		jackIn.deadOption = dead;
		evt.options = new EventOption[] { jackIn, Leave(eventObject) };
	}

	static EventOption Leave(GameObject eventObject)
	{
		EventOption_Default leave = Child(eventObject, "Option_Leave").AddComponent<EventOption_Default>();
		leave.mainText = "Leave.";
		leave.exitOnSelect = true;
		return leave;
	}

	// The mission scene's hacking parts: the battle room a node is entered through, the mission HUD whose deck
	// menu the jack-in takes over, and the message popup.
	public static void AddToScene(List<GameObject> roots, CombatManager combat)
	{
		if (s_battleRoom == null)
		{
			s_battleRoom = EngineHost.NewPrefab("BR_Hack");
			BattleRoomScript room = s_battleRoom.AddComponent<BattleRoomScript>();
			CombatContent.AddMobSlots(room);
		}
		combat.hackingBattleRoomPrefab = s_battleRoom;
		// The hack program's tile in the battle bar: blank bars and texts; the program it shows is set by the fight.
		if (s_coreIcon == null)
		{
			s_coreIcon = CombatContent.NewBattleIcon("BattleIcon_PlayerHackCore");
		}
		combat.HackbattleIconPrefab = s_coreIcon;
		// The explore view the fight hides while a node is entered: the explore HUD leaves the controls to the game.
		if (combat.ExploreUIView == null)
		{
			var exploreView = new GameObject("ExploreUIView");
			exploreView.SetActive(false);
			roots.Add(exploreView);
			combat.ExploreUIView = exploreView.AddComponent<UIView>();
			combat.ExploreUIView.LockPlayerControls = false;
		}

		// The live hacking control's loss notices: their button closes the notice and hands control back to exploring.
		HackingControl hc = HackingControl.GetInstance();
		foreach (GameObject panel in new[] { hc.HackFail_Death, hc.HackFail_Unmasked })
		{
			Button button = panel.transform.Find("Button").GetComponent<Button>();
			button.onClick.RemoveAllListeners();
			button.onClick.AddListener(() => panel.SetActive(false));
			button.onClick.AddListener(hc.BTN_Dismissed);
		}

		var hud = new GameObject("MissionHud");
		hud.SetActive(false);
		roots.Add(hud);
		MissionHudControl hudControl = hud.AddComponent<MissionHudControl>();
		DeckContent.AddToScene(roots, hudControl);
		Placeholders.Fill(hudControl, 1);
		// The message popup, which the jack-in raises above the hack view.
		var messages = new GameObject("PopupMessage");
		messages.SetActive(false);
		roots.Add(messages);
		PopupMessage popup = messages.AddComponent<PopupMessage>();
		Placeholders.Fill(popup, 1);
		Panels.Nest(popup);
	}
}
