// The content a first fight needs (an encounter group, a mob prefab, a battle room prefab) and the battle stage the combat manager finds by name, made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;

public static class CombatContent
{
	sealed class Set
	{
		public EncounterGroup encounter;
		public GameObject mob;
		public GameObject battleRoom;
		public GameObject marker;
		public GameObject battleIcon;
		public GameObject nemesisMarker;
	}

	// Made once a process, as assets on disk are.
	static Set s_set;

	static Set Assets()
	{
		if (s_set == null) s_set = Build();
		return s_set;
	}

	// The encounter a spawner places: one mob in the centre slot.
	public static EncounterGroup Encounter { get { return Assets().encounter; } }
	// The room a fight is staged in when neither the mob, the nav node's room nor the map names one.
	public static GameObject BattleRoom { get { return Assets().battleRoom; } }

	public static void Register()
	{
		Set set = Assets();
		Resources.Register("Prefabs/Encounters/" + set.encounter.name, set.encounter.gameObject);
		Resources.Register("Prefabs/Battlerooms/" + set.battleRoom.name, set.battleRoom);
		Resources.Register("Prefabs/GUI/BattleIcon", set.battleIcon);
		Resources.Register("MiniMap/MiniMap_Mob", set.marker);
		Resources.Register("MiniMap/MiniMap_Mob_Nemesis", set.nemesisMarker);
	}

	static Set Build()
	{
		var set = new Set();

		// A mob: its character and its battle AI, with its ability set.
		set.mob = EngineHost.NewPrefab("Mob_Drone");
		Character mob = set.mob.AddComponent<Character>();
		mob.DisplayName = "Drone";
		mob.isMob = true;
		mob.hP_max = 10;
		mob.canFightInExplore = true;
		mob.Abilities = Child(set.mob, "Abilities").AddComponent<AbilitySet>();
		set.mob.AddComponent<Enemy_AI_Battle>();
		// Its figure: an animator holding the states set on it.
		Child(set.mob, "Model").AddComponent<Animator>();

		GameObject encounterObject = EngineHost.NewPrefab("ENC_Drone");
		set.encounter = encounterObject.AddComponent<EncounterGroup>();
		set.encounter.SetCharacter(mob, EncounterGroup.EncounterSlot.Center);
		set.encounter.ExploreModeSlot = EncounterGroup.EncounterSlot.Center;

		// The battle room: its root holds the room script, whose mob slots are its slot children, one per encounter slot.
		set.battleRoom = EngineHost.NewPrefab("BR_Plain");
		BattleRoomScript room = set.battleRoom.AddComponent<BattleRoomScript>();
		var slots = new List<CombatMobSlot>();
		for (int i = 0; i < 5; i++)
		{
			CombatMobSlot slot = Child(set.battleRoom, "MobSlot" + i).AddComponent<CombatMobSlot>();
			slot.SlotID = i;
			slots.Add(slot);
		}
		room.mobSlots = slots.ToArray();
		// A fighter's tile in the battle bar: its bars and texts are blank placeholders; the fighter it shows is set by the fight.
		set.battleIcon = EngineHost.NewPrefab("BattleIcon");
		Placeholders.Fill(set.battleIcon.AddComponent<BattleIcon>(), 2, "character", "preCharacter");

		// A mob's marker on the mini map, following the mob.
		set.marker = EngineHost.NewPrefab("MiniMap_Mob");
		set.marker.AddComponent<FollowTransform>();
		set.nemesisMarker = EngineHost.NewPrefab("MiniMap_Mob_Nemesis");
		set.nemesisMarker.AddComponent<FollowTransform>();
		return set;
	}

	// The mission scene's battle stage: the default battle room, the party tabs and intro banner, the holders the
	// fight's characters go under and the services the fight start finds by name or type.
	public static void AddToScene(List<GameObject> roots, CombatManager combat)
	{
		combat.DefaultBattleroomPrefab = BattleRoom;
		// The party's battle tabs, each in its panel, and the intro banner, shown by activating its panel.
		combat.c1Tab = Tab(combat, 1);
		combat.c2Tab = Tab(combat, 2);
		combat.c3Tab = Tab(combat, 3);
		combat.c4Tab = Tab(combat, 4);
		combat.battleIntro = Child(Child(combat.gameObject, "BattleIntroPanel"), "battleIntro").AddComponent<BattleIntro>();
		Placeholders.Fill(combat.battleIntro, 1);
		GameObject box = roots.Find(r => r.name == "BattleBox");
		Child(box, "BB_Players");
		Child(box, "BB_Mobs");
		combat.battleIconPrefab = Assets().battleIcon;
		// The shout-out box the fight start silences and the battle outro it finds by name.
		Service<ShoutOut>(roots);
		Service<UI_BattleOutro>(roots, 1, "BattleOutro");
		// The engineer's junk meter, found by name.
		Service<JunkMeterScript>(roots, 1, "Junk_Widget");
		// The combat hotswap menu, kept closed by the scene; only hidden on the path so far, its own fields stay unset.
		var hotswap = new GameObject("Menu_Hotswap");
		hotswap.SetActive(false);
		combat.GetComponent<CombatTargeting>().hotswapMenu = hotswap.AddComponent<Menu_Hotswap>();
	}

	// A service the fight finds by type, with blank placeholders for what the scene would assign.
	static T Service<T>(List<GameObject> roots, int depth = 2, string name = null) where T : Component
	{
		var go = new GameObject(name ?? typeof(T).Name);
		go.SetActive(false);
		roots.Add(go);
		T c = go.AddComponent<T>();
		Placeholders.Fill(c, depth);
		return c;
	}

	static GameObject Tab(CombatManager combat, int n)
	{
		GameObject tab = Child(Child(combat.gameObject, "c" + n + "TabPanel"), "c" + n + "Tab");
		Placeholders.Fill(tab.AddComponent<PlayerTab>(), 1);
		return tab;
	}

	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}
}
