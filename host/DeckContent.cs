// The deck's content: the programs the hacking control knows (sold as installers at the hackshop), the deck menu (its texts,
// core images and add-core button, name field, utility and program tabs, loadout slots, backpack, program grid and the five
// program slots) in the hub and in the mission's hack view, and the hackshop with its generated stock and its deck repair;
// made of the game's own classes, art blank.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameObjects;

public static class DeckContent
{
	// What the hackshop's owner says of a repair: done, not needed, not paid for.
	public const string RepairText = "Good as new. Try not to fry it again.";
	public const string RepairNoneText = "Your deck is fine. Come back when it isn't.";
	public const string RepairPoorText = "No credits, no repair.";
	// The repair's price over the retail price of an item at the hacking level (at level 1: 60 credits for a dead deck).
	public const float RepairMarkup = 10f;

	// The programs of each family besides Jolt (the code draws a shop's installers from them, four a shop, each once).
	static readonly string[][] Programs =
	{
		new[] { "Spike", "Flood", "Trace" },
		new[] { "Rot", "Worm", "Decay", "Glitch" },
		new[] { "Mirage", "Ghost", "Veil", "Echo" },
	};

	// The hacking control's program families, a plain single-target hit of its family's element each.
	public static void AddPrograms(HackingControl hc)
	{
		var lists = new[] { hc.PROGRAMS_Security, hc.PROGRAMS_Corruption, hc.PROGRAMS_Deception };
		var elements = new[] { ElementType.Security, ElementType.Corruption, ElementType.Deception };
		for (int i = 0; i < lists.Length; i++)
			foreach (string name in Programs[i])
			{
				Program_Generic p = Child(hc.gameObject, "PROG_" + name).AddComponent<Program_Generic>();
				p._name = name;
				p._internalName = name.ToUpperInvariant();
				p.DamageType = elements[i];
				p.PROG_dmgBase = 1f;
				p._tuMod = 50;
				p.PROG_attackParticles = new GameObject[0];
				lists[i].Add(p);
			}
	}

	static UIItem_Prog s_progPrefab;

	// A program in the deck menu's grid: its icon, name, text, TU and cooldown, dragged as an ability box.
	static UIItem_Prog ProgPrefab()
	{
		if (s_progPrefab != null) return s_progPrefab;
		s_progPrefab = EngineHost.NewPrefab("UIItem_Prog").AddComponent<UIItem_Prog>();
		s_progPrefab.DraggablePrefab = EngineHost.NewPrefab("UIAbility_Drag").AddComponent<UIAbility>();
		s_progPrefab.icon = Child(s_progPrefab.gameObject, "icon").AddComponent<Image>();
		s_progPrefab.title = Child(s_progPrefab.gameObject, "title").AddComponent<Text>();
		s_progPrefab.descrip = Child(s_progPrefab.gameObject, "descrip").AddComponent<Text>();
		Placeholders.Fill(s_progPrefab, 1, "dragContainer", "dragIcon", "dammitRocky", "abilityTooltip", "DraggablePrefab");
		return s_progPrefab;
	}

	// The deck menu (closed) under the canvas: the backpack (the deck's storage) is the given one.
	public static Menu_Deck Menu(GameObject canvas, UIBackpack backpack)
	{
		Menu_Deck menu = Child(canvas, "Menu_Deck", false).AddComponent<Menu_Deck>();
		menu.CoreImages = new GameObject[4];
		menu.CoreImagesX = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			menu.CoreImages[i] = Child(menu.gameObject, "CoreImage" + i);
			menu.CoreImagesX[i] = Child(menu.gameObject, "CoreImageX" + i);
		}
		menu.UtilityMenu = Child(menu.gameObject, "UtilityMenu", false);
		menu.ProgramMenu = Child(menu.gameObject, "ProgramMenu", false);
		backpack.transform.SetParent(menu.UtilityMenu.transform, false);
		backpack.deckPanel = menu;
		backpack.isDeckInventory = true;
		backpack.Listeners = new[] { menu.gameObject };
		menu.BackpackUI = backpack;

		Button[] families = ProgramTab(menu, menu.ProgramMenu, menu.ActiveAbilitySlots, slot => slot.DeckMenu = menu);
		menu.SecurityBtn = families[0];
		menu.CorruptionBtn = families[1];
		menu.DeceptionBtn = families[2];
		menu.OtherBtn = families[3];
		menu.AllBtns = families;
		menu.progGrid = menu.ProgramMenu.transform.Find("progGrid");
		menu.progPrefab = ProgPrefab();
		Placeholders.Fill(menu, 2, "PC", "_playerInventory");
		Wiring.Unequip(menu, menu.WeaponUtil, menu.ArmorUtil, menu.ShieldUtil, menu.AccessoryUtil);
		// The tab buttons, as the scene wires them.
		menu.UtilBtn.AddComponent<Button>().onClick.AddListener(menu.BTN_SwitchToUtils);
		menu.ProgBtn.AddComponent<Button>().onClick.AddListener(menu.BTN_SwitchToProgs);
		CoresAndName(menu, menu.AddCoreButton, menu.deckEdit);
		return menu;
	}

	// A deck menu's add-core button, as the scene wires it: a click buys a core, pointed at it shows the core's price
	// and the credits held; the name field's end of edit keeps the typed name as the deck's.
	static void CoresAndName(SCMenu menu, GameObject addCore, InputField deckEdit)
	{
		Wiring.On(Wiring.Click(addCore.AddComponent<Button>(), menu.BTN_BuyCore), EventTriggerType.PointerEnter, menu.BTN_CalculateCoreCost);
		deckEdit.onEndEdit.AddPersistentListener(menu.BTN_ConfirmNewDeckName);
	}

	// A menu's program tab: a button a family (security, corruption, deception, other) that shows the family, the grid
	// of the shown family's programs and the five slots that take a dropped program for the menu.
	static Button[] ProgramTab(SCMenu menu, GameObject tab, ActiveAbilitySlotIcon[] slots, System.Action<ActiveAbilitySlotIcon> forMenu)
	{
		var families = new Button[4];
		string[] names = { "SecurityBtn", "CorruptionBtn", "DeceptionBtn", "OtherBtn" };
		UnityEngine.Events.UnityAction[] shows = { menu.BTN_Security, menu.BTN_Corruption, menu.BTN_Deception, menu.BTN_Other };
		for (int i = 0; i < families.Length; i++)
		{
			families[i] = Child(tab, names[i]).AddComponent<Button>();
			families[i].onClick.AddListener(shows[i]);
		}
		Child(tab, "progGrid");
		for (int i = 0; i < slots.Length; i++)
		{
			ActiveAbilitySlotIcon slot = Child(tab, "ProgramSlot" + i).AddComponent<ActiveAbilitySlotIcon>();
			forMenu(slot);
			slot.AbilityUI = Child(slot.gameObject, "Ability").AddComponent<UIAbility>();
			slot.AbilityUI.NameText = Child(slot.AbilityUI.gameObject, "NameText").AddComponent<Text>();
			Placeholders.Fill(slot, 1, "CharacterAbilitiesMenu", "DeckMenu", "DeckHotswap", "simpleTooltipOverride", "AbilityUI");
			Wiring.On(slot, EventTriggerType.Drop, slot.AcceptDroppedAbility);
			slots[i] = slot;
		}
		return families;
	}

	// The hack fight's hotswap menu (closed) on its canvas, opened from the ability wheel's hotswap icon: the deck's
	// stats, the program tab (its slots hotswap slots, a cooling program's slot taking no drop), the TU cost and the
	// hotswapper program that charges it, the confirm and cancel buttons.
	public static void AddHotswap(System.Collections.Generic.List<GameObject> roots, CombatTargeting targeting)
	{
		GameObject canvas = Root(roots, "HotswapCanvas");
		canvas.AddComponent<RectTransform>();
		canvas.AddComponent<Canvas>();
		Menu_Hotswap menu = Child(canvas, "Menu_Hotswap", false).AddComponent<Menu_Hotswap>();
		menu.CoreImages = new GameObject[0];
		menu.CoreImagesX = new GameObject[0];
		menu.ProgramMenu = Child(menu.gameObject, "ProgramMenu");
		Button[] families = ProgramTab(menu, menu.ProgramMenu, menu.ActiveAbilitySlots, slot => { slot.DeckHotswap = menu; slot.isHotswap = true; });
		menu.SecurityBtn = families[0];
		menu.CorruptionBtn = families[1];
		menu.DeceptionBtn = families[2];
		menu.OtherBtn = families[3];
		menu.AllBtns = families;
		menu.progGrid = menu.ProgramMenu.transform.Find("progGrid");
		menu.progPrefab = ProgPrefab();
		// The hotswapper runs on after the menu closes, so it is beside the menu, not on it.
		menu.hotswapProg = Child(canvas, "PROG_Hotswap").AddComponent<Program_Hotswap>();
		menu.hotswapProg._name = "Hotswap";
		menu.CT = targeting;
		Placeholders.Fill(menu, 2, "PC", "_playerInventory", "CM");
		Wiring.Unequip(menu, menu.WeaponUtil, menu.ArmorUtil, menu.ShieldUtil, menu.AccessoryUtil);
		CoresAndName(menu, menu.AddCoreButton, menu.deckEdit);
		Child(menu.gameObject, "ConfirmBtn").AddComponent<Button>().onClick.AddListener(menu.BTN_ConfirmHotswap);
		Child(menu.gameObject, "CancelBtn").AddComponent<Button>().onClick.AddListener(menu.BTN_CancelHotswap);
		targeting.hotswapMenu = menu;
		// The wheel's hotswap icon (shown in a hack fight).
		AbilityIcon icon = targeting.hotswapButton.AddComponent<AbilityIcon>();
		icon.isHotswapIcon = true;
		icon.targeter = targeting;
		Placeholders.Fill(icon, 1);
		// Pointed at, it readies the hotswap menu for the release; pointed away from, no longer.
		Wiring.On(icon, EventTriggerType.PointerEnter, icon.ActiveAbility);
		Wiring.On(icon, EventTriggerType.PointerExit, icon.InactiveAbility);
	}

	// The hub: the deck menu on the canvas, opened by the hub's deck button and closed by its own; the hackshop's stock
	// generator.
	public static void AddToHub(HubControl hub, GameObject canvas)
	{
		Menu_Deck menu = Menu(canvas, HubContent.Backpack(canvas));
		hub.deckMenuBtn.AddComponent<Button>().onClick.AddListener(menu.Show);
		Wiring.Click(menu.gameObject, "deckCloseButton", menu.Hide);
		Generator(hub.GetComponentsInChildren<ItemGenerator>(true)[0]);
	}

	// The mission: the player menu canvas with the deck menu the hack view opens, and the button that closes it.
	public static void AddToScene(System.Collections.Generic.List<GameObject> roots, MissionHudControl hud)
	{
		GameObject canvas = Root(roots, "PlayerMenuCanvas");
		canvas.AddComponent<RectTransform>();
		hud.playerMenuCanvas = canvas.AddComponent<Canvas>();
		GameObject backpackHolder = Child(canvas, "DeckStorage");
		hud.deckMenu = Menu(canvas, HubContent.Backpack(backpackHolder));
		hud.inHackDeckBtn = Child(canvas, "InHackDeckBtn", false);
		hud.inHackDeckBtn.AddComponent<Button>().onClick.AddListener(hud.deckMenu.BTN_InHackDeckClose);
		// The hack view's deck button on the live hacking control.
		HackingControl hc = HackingControl.GetInstance();
		hc.BTN_Deck.onClick.RemoveAllListeners();
		hc.BTN_Deck.onClick.AddListener(hc.BTN_OpenDeck);
	}

	// What the hackshop's generated stock reads off the item generator: the program and utility icons and the
	// utilities' name parts.
	static void Generator(ItemGenerator generator)
	{
		IconGenerator icons = generator.gameObject.AddComponent<IconGenerator>();
		icons.Sprites_Hack_Progs = new Sprite[4];
		foreach (string path in new[] { "HackIconsRed", "HackIconsGreen", "HackIconsOrange", "HackIconsBlue", "HackIconsB", "HackIconsC", "HackIconsOther" })
		{
			string sprite = "Inventory/Items/Hack/" + path + "/" + path;
			if (Resources.LoadAll<Sprite>("Inventory/Items/Hack/" + path).Length == 0) Resources.Register(sprite, Resources.Load<Sprite>(sprite));
		}
		generator.iconGen = icons;
		generator.UtilityNames_Weapon = new[] { "Breaker" };
		generator.UtilityNames_Armor = new[] { "Firewall" };
		generator.UtilityNames_Shield = new[] { "Buffer" };
		generator.UtilityNames_Accessory = new[] { "Booster" };
		generator.UtilityNames_Other = new[] { "Chip" };
		generator.UtilityNames_Common = generator.UtilityNames_Uncommon = generator.UtilityNames_Rare = new[] { "" };
		generator.UtilityNames_Epic = generator.UtilityNames_Legendary = new[] { "" };
	}

	// The hackshop behind the hub's "hackshop" location: its vendor (generated hackshop stock, the deck's storage as its
	// backpack) with the repair option and what the owner says.
	public static Menu_Vendor Hackshop(HubControl hub)
	{
		hub.hackshopGroup.SetActive(false);
		Menu_Vendor shop = HubContent.Vendor<Menu_Vendor>(hub.hackshopGroup, "Menu_Hackshop", null, "hackshop");
		shop.vendorName = "Hackshop";
		shop.isHackshop = true;
		shop.BackpackUI.isDeckInventory = true;
		shop.hack_repairStrings = new[] { RepairText };
		shop.hack_repairStringNone = RepairNoneText;
		shop.hack_repairNotEnough = RepairPoorText;
		shop.hack_repairMarkup = RepairMarkup;
		// The repair option is a button, as the scene wires it.
		shop.hack_repairOptionText.gameObject.AddComponent<Button>().onClick.AddListener(shop.DoDeckRepair);
		return shop;
	}
}
