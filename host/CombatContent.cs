// The content a first fight needs (an encounter group, a mob prefab with its strike and gear, a battle room prefab, the starting pistol's stats) and the battle stage the combat manager finds by name (the turn-order bar, the ability wheel, the flee button, the battle outro), made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameObjects;

public static class CombatContent
{
	sealed class Set
	{
		public EncounterGroup encounter;
		public EncounterGroup bruteEncounter;
		public GameObject mob;
		public GameObject failCanvas;
		public GameObject battleRoom;
		public GameObject marker;
		public GameObject battleIcon;
		public GameObject nemesisMarker;
		public GameObject targetMark;
		public UICharacter_Debrief outroCard;
		public Item_Medkit medkit;
		public GameObject inventoryIcon;
		public RuntimeAnimatorController battleIntro;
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
	// An encounter with a mob too tough for the starting pistol, whose strikes hit hard.
	public static EncounterGroup BruteEncounter { get { return Assets().bruteEncounter; } }
	// The room a fight is staged in when neither the mob, the nav node's room nor the map names one.
	public static GameObject BattleRoom { get { return Assets().battleRoom; } }

	public static void Register()
	{
		Set set = Assets();
		// The encounters the code loads all of (MobPlacer.GetAppropriateEncounter).
		Resources.Register("EncounterGroups/" + set.encounter.name, set.encounter.gameObject);
		Resources.Register("EncounterGroups/" + set.bruteEncounter.name, set.bruteEncounter.gameObject);
		Resources.Register("Prefabs/UI/UI_FailCanvas", set.failCanvas);
		Resources.Register("Prefabs/UI/UI_FailCanvas_Ironmode", set.failCanvas);
		Resources.Register("Prefabs/GUI/BattleIcon", set.battleIcon);
		Resources.Register("MiniMap/MiniMap_Mob", set.marker);
		Resources.Register("MiniMap/MiniMap_Mob_Nemesis", set.nemesisMarker);
	}

	// The starting weapon (a pistol, as its category says): a ranged gun that a shot can hit and hurt with.
	public static void Arm(Item_Weapon weapon)
	{
		weapon.isRanged = true;
		weapon.DamageMin = 30;
		weapon.DamageMax = 40;
		weapon.TUCost = 40;
		weapon.Accuracy = 100;
		weapon.ShotCount = 1;
	}

	// A battle room's mob slots: one slot child per encounter slot (named as the code finds it, Slot0..Slot4), listed on the room script.
	public static void AddMobSlots(BattleRoomScript room)
	{
		var slots = new List<CombatMobSlot>();
		for (int i = 0; i < 5; i++)
		{
			CombatMobSlot slot = Child(room.gameObject, "Slot" + i).AddComponent<CombatMobSlot>();
			slot.SlotID = i;
			// In a row in front of the battle camera (which looks along +z from the room's origin).
			slot.transform.localPosition = new Vector3(3f * i - 6f, 0f, 10f);
			slots.Add(slot);
		}
		room.mobSlots = slots.ToArray();
	}

	// A fighter's tile in the battle bar: its bars and texts are blank placeholders; the fighter it shows is set by the fight.
	// Pointed at, it lists the fighter's effects below it (its short list); pointed away from, no longer.
	public static GameObject NewBattleIcon(string name)
	{
		GameObject prefab = EngineHost.NewPrefab(name);
		RectTransform iconRect = prefab.AddComponent<RectTransform>();
		BattleIcon icon = prefab.AddComponent<BattleIcon>();
		icon.trans = iconRect;
		icon.shortListPrefab = ShortList();
		Placeholders.Fill(icon, 2, "character", "preCharacter");
		// Its highlight, lit while its fighter is targeted.
		icon.highlight.gameObject.SetActive(false);
		// A shielded fighter's pips, made from the pip prefab.
		Placeholders.Fill(icon.shieldPipPrefab.AddComponent<ShieldPipIcon>(), 1);
		Wiring.On(icon, EventTriggerType.PointerEnter, icon.Inspect_ShortList);
		Wiring.On(icon, EventTriggerType.PointerExit, icon.Inspect_Clear);
		return prefab;
	}

	static UI_EffectShortList s_shortList;

	// The list of a fighter's effects under its tile: its headers and a row for each effect, its short name.
	static UI_EffectShortList ShortList()
	{
		if (s_shortList != null) return s_shortList;
		s_shortList = EngineHost.NewPrefab("UI_EffectShortList").AddComponent<UI_EffectShortList>();
		s_shortList.trans = s_shortList.gameObject.AddComponent<RectTransform>();
		s_shortList.EffectPrefab = EngineHost.NewPrefab("UI_Effect_Short").AddComponent<UI_Effect_Short>();
		Placeholders.Fill(s_shortList.EffectPrefab, 1);
		Placeholders.Fill(s_shortList, 1);
		return s_shortList;
	}

	static Set Build()
	{
		var set = new Set();

		// The medkit: a small one (it heals a fifth of the target's health), used from the battle inventory.
		set.medkit = EngineHost.NewPrefab("Medkit").AddComponent<Item_Medkit>();
		set.medkit.BaseName = set.medkit.DisplayName = "Medkit";
		set.medkit.SellValue = 30;
		set.mob = NewMob("Mob_Drone", "Drone", 10, 0);
		// The drone always drops a medkit.
		set.mob.GetComponent<Character>().MobAlwaysDrops.Add(set.medkit);
		set.encounter = NewEncounter("ENC_Drone", set.mob);
		GameObject brute = NewMob("Mob_Brute", "Brute", 1000, 1000);
		// The brute's health mod, which the fight's level scaling applies on top of the mob's level HP: twenty times more.
		brute.AddComponent<EFFECT_ModHealth>().healthBoost = 20f;
		set.bruteEncounter = NewEncounter("ENC_Brute", brute);

		// The screen a wiped party gets: its fade, loading view and texts are blank placeholders.
		set.failCanvas = EngineHost.NewPrefab("UI_FailCanvas");
		FailScreen fail = set.failCanvas.AddComponent<FailScreen>();
		Placeholders.Fill(fail, 1);
		// Its button returns to the title.
		Wiring.Click(set.failCanvas, "returnButton", fail.ReturnToTitleScreen);

		// The battle room: its root holds the room script, whose mob slots are its slot children, one per encounter slot.
		set.battleRoom = EngineHost.NewPrefab("BR_Plain");
		BattleRoomScript room = set.battleRoom.AddComponent<BattleRoomScript>();
		AddMobSlots(room);
		set.battleIcon = NewBattleIcon("BattleIcon");
		// A fighter's tile in the battle inventory's target grid, which a right click uses the picked item on.
		set.inventoryIcon = NewBattleIcon("BattleIcon_Inventory");
		set.inventoryIcon.GetComponent<BattleIcon>().isBattleInventoryIcon = true;

		// The intro banner's animation: one clip, the banner shown for a second and a half, whose event at its end is
		// IntroComplete.
		set.battleIntro = Clip("BattleIntro", 1.5f, "IntroComplete");

		// The mark put on the battle canvas over the targeted fighter, following its hit point.
		set.targetMark = EngineHost.NewPrefab("Targeter_UI");
		set.targetMark.AddComponent<RectTransform>();
		set.targetMark.AddComponent<FollowTransform>();

		// A fighter's card on the battle outro, showing the XP the fight gave: blank texts and bars.
		set.outroCard = EngineHost.NewPrefab("UICharacter_BattleOutro").AddComponent<UICharacter_Debrief>();
		Placeholders.Fill(set.outroCard, 1, "medbay");

		// A mob's marker on the mini map, following the mob.
		set.marker = EngineHost.NewPrefab("MiniMap_Mob");
		set.marker.AddComponent<FollowTransform>();
		set.nemesisMarker = EngineHost.NewPrefab("MiniMap_Mob_Nemesis");
		set.nemesisMarker.AddComponent<FollowTransform>();
		return set;
	}

	// A mob's gear as children of the mob: its natural weapon (50 TU, never missing), and a shield and plating, none to
	// speak of, that the hits it takes read (the shield on the mob itself, named as it, where its code reads it there).
	// Returns the weapon.
	public static Item_Weapon MobGear(GameObject mob, string weaponName, bool shieldOnMob = false)
	{
		Item_Weapon weapon = Child(mob, weaponName).AddComponent<Item_Weapon>();
		weapon.Type = InventoryItem.ItemType.Weapon;
		weapon.BaseName = weapon.DisplayName = weaponName;
		weapon.TUCost = 50;
		weapon.Accuracy = 100;
		Item_Shield shield = (shieldOnMob ? mob : Child(mob, "Shield")).AddComponent<Item_Shield>();
		shield.Type = InventoryItem.ItemType.Shield;
		shield.BaseName = shield.DisplayName = shield.gameObject.name;
		Item_Armor plating = Child(mob, "Plating").AddComponent<Item_Armor>();
		plating.Type = InventoryItem.ItemType.Armor;
		plating.BaseName = plating.DisplayName = "Plating";
		return weapon;
	}

	// A mob prefab: its character and its battle AI, with its ability set; a damage above 0 sets its strike's weapon damage.
	static GameObject NewMob(string prefabName, string displayName, int hp, int damage)
	{
		GameObject prefab = EngineHost.NewPrefab(prefabName);
		Character mob = prefab.AddComponent<Character>();
		mob.DisplayName = displayName;
		mob.isMob = true;
		mob.hP_max = hp;
		mob.canFightInExplore = true;
		// What the mob's explore AI watches the player's look with once it has spotted the player.
		prefab.AddComponent<PlayerLookMonitor>();
		mob.Abilities = Child(prefab, "Abilities").AddComponent<AbilitySet>();
		// Its one attack, a plain melee strike (the fight gives the mob its battle AI, which picks it).
		MA_Melee_Generic strike = prefab.AddComponent<MA_Melee_Generic>();
		strike._abilityName = "Ram";
		strike._animString = "meleeAttack";
		strike._tuCost = 50;
		// Its second attack, which its battle AI weighs against the strike: a sting that leaves a poison ticking on the
		// target for three turns (no animation event times it).
		MA_Apply_DoT sting = prefab.AddComponent<MA_Apply_DoT>();
		sting._abilityName = "Toxic Sting";
		sting._tuCost = 50;
		sting._cooldown = 2;
		sting.useAnimForTiming = false;
		sting.DoT_DmgMod = 0.5f;
		// Its natural weapon, which the strike reads the caster's speed and weapon type from.
		Item_Weapon claws = MobGear(prefab, "Claws");
		if (damage > 0) claws.DamageMin = claws.DamageMax = damage;
		// Its figure: an animator holding the states set on it, and the point hits and targeting marks are placed at.
		Child(prefab, "Model").AddComponent<Animator>();
		Child(prefab, "Hit_FX");
		// What the pointer finds it by (the mouse events of its explore AI and its targeter in a fight).
		prefab.AddComponent<BoxCollider>();

		return prefab;
	}

	// An encounter group a spawner places: the one mob in the centre slot.
	static EncounterGroup NewEncounter(string name, GameObject mob)
	{
		EncounterGroup encounter = EngineHost.NewPrefab(name).AddComponent<EncounterGroup>();
		encounter.SetCharacter(mob.GetComponent<Character>(), EncounterGroup.EncounterSlot.Center);
		encounter.ExploreModeSlot = EncounterGroup.EncounterSlot.Center;
		return encounter;
	}

	// The mission scene's battle stage: the default battle room, the party tabs and intro banner, the holders the
	// fight's characters go under and the services the fight start finds by name or type.
	public static void AddToScene(List<GameObject> roots, CombatManager combat)
	{
		combat.DefaultBattleroomPrefab = BattleRoom;
		// The party's battle tabs, each in its panel, and the intro banner, shown by activating its panel: its animator
		// plays the banner's clip each time it shows, the clip's end hiding it again.
		combat.c1Tab = Tab(combat, 1);
		combat.c2Tab = Tab(combat, 2);
		combat.c3Tab = Tab(combat, 3);
		combat.c4Tab = Tab(combat, 4);
		combat.battleIntro = Child(Child(combat.gameObject, "BattleIntroPanel"), "battleIntro").AddComponent<BattleIntro>();
		Placeholders.Fill(combat.battleIntro, 1);
		combat.battleIntro.gameObject.AddComponent<Animator>().runtimeAnimatorController = Assets().battleIntro;
		GameObject box = roots.Find(r => r.name == "BattleBox");
		Child(box, "BB_Players");
		Child(box, "BB_Mobs");
		combat.battleIconPrefab = Assets().battleIcon;
		// The turn-order bar: the rows the fighters' icons go in, under the panel the turn order reads them from.
		combat.BattleUIPanel = Child(combat.gameObject, "BattleUIPanel");
		combat.mobIconContainer = Child(combat.BattleUIPanel, "MobIcons");
		combat.npcIconContainer = Child(combat.BattleUIPanel, "NpcIcons");
		combat.playerIconContainer = Child(combat.BattleUIPanel, "PlayerIcons");
		// The ability wheel the targeting opens on a clicked mob: an icon per equipped ability slot; pointing at one readies
		// its ability for the release, pointing away no longer; with the sticky wheel a click on it uses the readied ability.
		CombatTargeting targeting = combat.GetComponent<CombatTargeting>();
		var icons = new List<AbilityIcon>();
		for (int i = 0; i < AbilitySet.NUMBER_OF_EQUIPPED_SLOTS; i++)
		{
			AbilityIcon icon = Child(targeting.abilitySelect, "AbilityIcon" + i).AddComponent<AbilityIcon>();
			icon.slot = i;
			Placeholders.Fill(icon, 1);
			Pointable(icon);
			Wiring.Click(icon.gameObject.AddComponent<Button>(), targeting.BTN_UseAbility);
			icons.Add(icon);
		}
		// The sticky wheel's cancel button, on the wheel: it puts the wheel away with no ability used.
		targeting.stickCancelButton.transform.SetParent(targeting.abilitySelect.transform, false);
		Wiring.Click(targeting.stickCancelButton.AddComponent<Button>(), targeting.BTN_CancelTargeting);
		// The wheel's options icon: pointing at it readies the options menu for the release, pointing away no longer.
		AbilityIcon options = Child(targeting.abilitySelect, "optionsIcon").AddComponent<AbilityIcon>();
		options.isOptionsIcon = true;
		Placeholders.Fill(options, 1);
		Wiring.On(options, EventTriggerType.PointerEnter, data => targeting.SetOptionsMode(true));
		Wiring.On(options, EventTriggerType.PointerExit, data => targeting.SetOptionsMode(false));
		icons.Add(options);
		targeting.abilityIconArray = icons.ToArray();
		targeting.targeterPrefabUi = Assets().targetMark;
		// The combat options menu, on the battle canvas the fight shows: its close button, and its flee entry (the flee
		// ability with its can and cannot flee buttons) whose button brings up the flee overlay, with its chance and its
		// confirm and cancel buttons.
		GameObject canvas = roots.Find(r => r.name == "UI_BattleCanvas");
		Button(targeting.optionMenu, "closeButton", () => { targeting.optionMenu.SetActive(false); combat.SetIsInspecting(false); });
		GameObject flee = Child(targeting.optionMenu, "Flee");
		targeting.fleeAbility = flee.AddComponent<Ability_Flee>();
		Placeholders.Fill(targeting.fleeAbility, 1);
		// Its icon in the options menu: pointing at it shows the flee's tooltip with the try's time units.
		AbilityIcon fleeIcon = flee.AddComponent<AbilityIcon>();
		fleeIcon.isOptionsIcon = true;
		fleeIcon.ability = targeting.fleeAbility;
		fleeIcon.targeter = targeting;
		Placeholders.Fill(fleeIcon, 1);
		Pointable(fleeIcon);
		targeting.optionMenu.transform.SetParent(canvas.transform, false);
		targeting.fleeAbility.fleeButton.AddComponent<Button>().onClick.AddListener(() => combat.DisplayFleeOverlay(targeting.fleeAbility));
		combat.fleeConfirmOverlay = Child(canvas, "FleeConfirmOverlay", false);
		combat.fleeChanceText = Child(combat.fleeConfirmOverlay, "fleeChanceText").AddComponent<Text>();
		Button(combat.fleeConfirmOverlay, "confirmButton", combat.ConfirmFleeAttempt);
		Button(combat.fleeConfirmOverlay, "cancelButton", combat.CancelFleeAttempt);
		// The tooltip an ability fills when its icon is pointed at: blank texts.
		Placeholders.Fill(targeting.tooltipMenu, 1);
		Panels.Nest(targeting.tooltipMenu);
		// The arrow that shows where the acting fighter's icon lands, with its TU text.
		GameObject arrow = Child(combat.BattleUIPanel, "tuArrow");
		RectTransform arrowRect = arrow.AddComponent<RectTransform>();
		combat.tuArrow = arrow.AddComponent<TuArrowControl>();
		combat.tuArrow.tran = arrowRect;
		Placeholders.Fill(combat.tuArrow, 1);
		// Its stand-in at the bar's edge when it lands off screen (a crowded fight), with the TU text it finds by name.
		combat.tuArrowOffScreen = Child(combat.BattleUIPanel, "tuArrowOffScreen", false);
		Child(combat.tuArrowOffScreen, "tu").AddComponent<Text>();
		// The shout-out box the fight start silences and the battle outro it finds by name on the battle canvas.
		Panels.Nest(Service<ShoutOut>(roots));
		UI_BattleOutro outro = Child(canvas, "BattleOutro").AddComponent<UI_BattleOutro>();
		Placeholders.Fill(outro, 1);
		// Its summary panel, shown by a won fight, is clicked through with its button.
		outro.outroPanel.SetActive(false);
		Button(outro.outroPanel, "outroButton", outro.clickUpdate);
		outro.characterPrefab = Assets().outroCard;
		// The explore HUD the fight hides and shows again, with the party's explore tabs on it: shown again after a fight,
		// the tabs show the party's health as the fight left it.
		GameObject exploreView = Root(roots, "ExploreUIView");
		combat.ExploreUIView = exploreView.AddComponent<UIView>();
		combat.ExploreUIView.LockPlayerControls = false;
		roots.Find(r => r.name == "PlayerMain").GetComponent<PlayerMain>().playerTabGrid.transform.SetParent(exploreView.transform, false);
		// The battle inventory: its item icons (right-clicked to pick an item), its target grid's tiles, the ability that uses
		// the item, the button that opens it and the end-turn button; the syndrome service items apply syndromes through.
		BattleInventoryControl inventory = combat.BattleInventory;
		inventory.ItemIconPrefab = LootContent.Icon();
		inventory.battleIconPrefab = Assets().inventoryIcon.GetComponent<BattleIcon>();
		inventory.ability_UseItem = inventory.gameObject.AddComponent<Ability_UseItem>();
		inventory._button_image.onClick.AddListener(inventory.OpenBattleInventory);
		inventory._etbutton.onClick.AddListener(inventory.ET_EndTurn);
		Root(roots, "SyndromeManager").AddComponent<SyndromeManager>();
		// The class meters: the engineer's junk, the void psyker's void energy and the prototype's malfunction found by name
		// (the psykers' also on the combat manager, each showing the energy of the psyker it is given), the prototype's with
		// an icon for each of the five malfunctions before the shutdown (EFFECT_Malfunction.errorMax).
		Service<JunkMeterScript>(roots, 1, "Junk_Widget");
		Placeholders.Fill(combat.voidMeter = Root(roots, "Void_Widget").AddComponent<VoidMeterScript>(), 1, "myVoidEnergy");
		Placeholders.Fill(combat.forceMeter = Root(roots, "Force_Widget").AddComponent<ForceMeterScript>(), 1, "myForceEnergy");
		MalfunctionMeterScript malfunctions = Service<MalfunctionMeterScript>(roots, 1, "Mal_Widget");
		malfunctions.malIcons = new GameObject[5];
		for (int i = 0; i < malfunctions.malIcons.Length; i++) malfunctions.malIcons[i] = Child(malfunctions.gameObject, "malIcon" + i, false);
		// The combat hotswap menu, kept closed by the scene.
		DeckContent.AddHotswap(roots, targeting);
		// The nemesis a hard enough job may roll (Map.GenerateNemesis): the brute, named, boasting, carrying a medkit.
		var nemesis = new NemesisMod { prefab = BruteEncounter, customName = new[] { "Gutter King" },
			customShout = new[] { "You're on my turf." }, loot = new[] { LootContent.Table("NemesisLoot", Assets().medkit) } };
		var nemesisObject = new NemesisObject();
		nemesisObject.mods.Add(nemesis);
		Root(roots, "NemesisControl").AddComponent<NemesisControl>().nemesisList.Add(nemesisObject);
	}

	// A service the fight finds by type, with blank placeholders for what the scene would assign.
	static T Service<T>(List<GameObject> roots, int depth = 2, string name = null) where T : Component
	{
		T c = Root(roots, name ?? typeof(T).Name).AddComponent<T>();
		Placeholders.Fill(c, depth);
		return c;
	}

	// An ability icon as the wheel's: pointed at, it readies its ability (ActiveAbility); pointed away from, no longer.
	static void Pointable(AbilityIcon icon)
	{
		Wiring.On(icon, EventTriggerType.PointerEnter, icon.ActiveAbility);
		Wiring.On(icon, EventTriggerType.PointerExit, icon.InactiveAbility);
	}

	// An animator's controller of one clip, played once it starts, whose event at its end calls the named method.
	public static RuntimeAnimatorController Clip(string name, float length, string function)
	{
		var clip = new AnimationClip { name = name, length = length };
		clip.events = new[] { new AnimationEvent { functionName = function, time = length } };
		return new RuntimeAnimatorController { name = name, animationClips = new[] { clip } };
	}

	static void Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		Child(parent, name).AddComponent<Button>().onClick.AddListener(onClick);
	}

	static GameObject Tab(CombatManager combat, int n)
	{
		GameObject tab = Child(Child(combat.gameObject, "c" + n + "TabPanel"), "c" + n + "Tab");
		PlayerTab t = tab.AddComponent<PlayerTab>();
		Placeholders.Fill(t, 1);
		Panels.Nest(t);
		// A shielded member's pips, made from the pip prefab into the grid's layout.
		Placeholders.Fill(t.shieldPipPrefab.AddComponent<ShieldPipIcon>(), 1);
		t.shieldGrid.gameObject.AddComponent<GridLayoutGroup>();
		return tab;
	}
}
