// The prefabs and Resources content the start and a new game need, each in its plainest working form made of the game's own classes; art stays blank.
using System;
using UnityEngine;
using static GameObjects;
using WeaponKind = Item_Weapon.WeaponCategory;
using SubKind = Item_Weapon.SubTypeCategory;
using ArmorKind = Item_Armor.ArmorCategory;
using ShieldKind = Item_Shield.ShieldCategory;

public static class Content
{
	// What the scenes refer to.
	public static GameObject GamePrefab { get { return Assets().game; } }
	public static PlayerInfo PlayerInfoPrefab { get { return Assets().playerInfo; } }
	// The hero classes as the new-game screen and the recruit menu list them (a class button each, in the same order).
	public static System.Collections.Generic.List<CharacterClass> HeroClasses { get { return new System.Collections.Generic.List<CharacterClass>(Assets().classes); } }

	sealed class Set
	{
		public GameObject game;
		public PlayerInfo playerInfo;
		public GameObject loadedPlayerInfo;
		public GameObject loadedFactionManager;
		public CharacterClass[] classes;
		public CharacterClass[] mercClasses;
	}

	// Made once a process, as assets on disk are: the game keeps class assets in statics (CharacterClass.AllClasses).
	static Set s_set;

	static Set Assets()
	{
		if (s_set == null) s_set = Build();
		return s_set;
	}

	// Registers the Resources paths the code loads (after EngineHost.Reset has cleared them).
	public static void Register()
	{
		Set set = Assets();
		foreach (CharacterClass c in set.classes) Resources.Register("CharacterClasses/" + c.name, c);
		foreach (CharacterClass c in set.mercClasses) Resources.Register("MercClasses/" + c.name, c);
		Resources.Register("Prefabs/LoadedPlayerInfo", set.loadedPlayerInfo);
		Resources.Register("Prefabs/LoadedFactionManager", set.loadedFactionManager);
		HubContent.Register();
		TooltipContent.Register();
	}

	// Adds a faction, once, to both faction managers: the player info prefab's and the one a load reads (Prefabs/LoadedFactionManager).
	public static void AddFaction(Faction faction)
	{
		var managers = new System.Collections.Generic.List<FactionManager>(PlayerInfoPrefab.GetComponentsInChildren<FactionManager>(true));
		managers.Add(Assets().loadedFactionManager.GetComponent<FactionManager>());
		foreach (FactionManager fm in managers)
			if (!fm.Factions.Contains(faction)) fm.Factions.Add(faction);
	}

	static Set Build()
	{
		var set = new Set();

		// Plain gear, one item a slot (a pistol, light armor and shield) for the merc and the hack program. Every class
		// starts with the accessory; a loaded accessory is looked up by its seed.
		Item_Weapon weapon = Item<Item_Weapon>("Weapon", InventoryItem.ItemType.Weapon);
		CombatContent.Arm(weapon);
		Item_Armor armor = Item<Item_Armor>("Armor", InventoryItem.ItemType.Armor);
		Item_Shield shield = Item<Item_Shield>("Shield", InventoryItem.ItemType.Shield);
		armor.Category = Item_Armor.ArmorCategory.Lite;
		shield.Category = Item_Shield.ShieldCategory.Lite;
		Item_Accessory accessory = Item<Item_Accessory>("Accessory", InventoryItem.ItemType.Accessory);
		accessory.Seed = 1;

		// Classes a new hero can take, in the code's own order (ClassName): the name the code shows (EventOption_Class), the
		// figure the gender toggles start on, and the kind of weapon, armor and shield the class's own loot favours
		// (CustomLootPackage, EventEffect_GiveClassItem: its first pick), which its kit and its recruits' gear are.
		set.classes = new[]
		{
			Hero(CharacterClass.ClassName.Soldier, "Soldier", "Male", WeaponKind.Heavy, SubKind.Basic, ArmorKind.Heavy, ShieldKind.Heavy,
				"A front-line gunner in heavy armor.", "Grenades, mines, salvos and overwatch fire.", accessory),
			Hero(CharacterClass.ClassName.Hacker, "Hacker", "Female", WeaponKind.Pistol, SubKind.Multishot, ArmorKind.Lite, ShieldKind.Lite,
				"A network intruder who fights with code.", "Viruses, overclocks and hacks that turn machines.", accessory),
			Hero(CharacterClass.ClassName.VoidPsyker, "Void Psyker", "Female", WeaponKind.Melee, SubKind.Basic, ArmorKind.Lite, ShieldKind.Lite,
				"A psyker who draws on the void.", "Void energy spent on bolts, drains, rifts and summoned horrors.", accessory),
			Hero(CharacterClass.ClassName.ForcePsyker, "Force Psyker", "Male", WeaponKind.Melee, SubKind.Heavy, ArmorKind.Heavy, ShieldKind.Heavy,
				"A psyker who bends force into wards and blows.", "Force energy spent on barriers, prisms and empathic strikes.", accessory),
			Hero(CharacterClass.ClassName.Engineer, "Engineer", "Male", WeaponKind.Shotgun, SubKind.Heavy, ArmorKind.Medium, ShieldKind.Medium,
				"A builder who turns scrap into allies.", "Junk spent on Bolty, turrets, shields and upgrades.", accessory),
			Hero(CharacterClass.ClassName.Cyberninja, "Cyberninja", "Female", WeaponKind.Melee, SubKind.Multishot, ArmorKind.Lite, ShieldKind.Lite,
				"A blade fighter who strikes from stealth.", "Stealth, flurries, kicks and toxins.", accessory),
			Hero(CharacterClass.ClassName.Prototype, "Prototype", "Male", WeaponKind.Heavy, SubKind.Basic, ArmorKind.Heavy, ShieldKind.Heavy,
				"A war machine that neither bleeds nor takes a cure.", "Systems run past their safeties, at the risk of a malfunction.", accessory),
			Hero(CharacterClass.ClassName.Smuggler, "Smuggler", "Male", WeaponKind.Pistol, SubKind.Basic, ArmorKind.Lite, ShieldKind.Lite,
				"A gunslinger who trusts luck and a pistol.", "Pistol tricks, traps and games of chance.", accessory),
		};
		CharacterClass merc = Class(CharacterClass.ClassName.Null, "Male", weapon, armor, shield, accessory);
		merc.name = "Merc";
		merc.MercClassName = "MERC_Merc";
		set.mercClasses = new[] { merc };

		// The hack program every player info keeps (HackingControl.NewGame builds it).
		CharacterClass hackClass = Class(CharacterClass.ClassName.Null, "Male", weapon, armor, shield, accessory);
		hackClass.name = "HackProgram";
		GameObject hackObject = EngineHost.NewPrefab("HackProgram");
		PlayerCharacter hack = hackObject.AddComponent<PlayerCharacter>();
		hack.Class = hackClass;
		hack.isHackProgram = true;
		// The name the code gives a deck by default (HackingControl, Menu_Deck), which its tile shows until the deck menu renames it.
		hack.DisplayName = "Deck Core";
		hack.tags = new System.Collections.Generic.List<string> { "HACK_PLAYER_CORE" };
		Child(hackObject, "Abilities").AddComponent<AbilitySet>();

		// The player's state: party, inventory, stash, story progression and faction standing.
		GameObject info = EngineHost.NewPrefab("PlayerInfo");
		set.playerInfo = info.AddComponent<PlayerInfo>();
		set.playerInfo.Party = Child(info, "Party").AddComponent<PlayerParty>();
		set.playerInfo.Inventory = Child(info, "Inventory").AddComponent<PlayerInventory>();
		set.playerInfo.Stash = Child(info, "Stash").AddComponent<PlayerStash>();
		set.playerInfo.Progression = Child(info, "Progression").AddComponent<StoryProgression>();
		Child(info, "FactionManager").AddComponent<FactionManager>();
		set.playerInfo.HACK_prefab = hack;

		// A save rebuilds party, inventory, stash, progression and factions itself.
		set.loadedPlayerInfo = EngineHost.NewPrefab("LoadedPlayerInfo");
		set.loadedPlayerInfo.AddComponent<PlayerInfo>().HACK_prefab = hack;
		set.loadedFactionManager = EngineHost.NewPrefab("LoadedFactionManager");
		set.loadedFactionManager.AddComponent<FactionManager>();

		// The persistent core: the game, its scene loaders, and the services that live as long.
		set.game = EngineHost.NewPrefab("Game");
		Game game = set.game.AddComponent<Game>();
		game.PlayerInfoPrefab = set.playerInfo;
		EndContent.AddToGame(game);
		game.ChromaObject = DeviceContent.ChromaObject();
		set.game.AddComponent<MissionLoader>();
		set.game.AddComponent<HubLoader>();
		DefaultInventory defaults = set.game.AddComponent<DefaultInventory>();
		// Each class's entry its kit (in the classes' order), Riggo's the plain one.
		DefaultCharacterEquipment[] entries = { defaults.SoldierItems, defaults.HackerItems, defaults.VoidPsykerItems, defaults.ForcePsykerItems,
			defaults.EngineerItems, defaults.NinjaItems, defaults.PrototypeItems, defaults.SmugglerItems };
		for (int i = 0; i < entries.Length; i++)
		{
			CharacterClass c = set.classes[i];
			entries[i].Weapon = c.DefaultWeapon; entries[i].Armor = c.DefaultArmor; entries[i].Shield = c.DefaultShield; entries[i].Accessory = accessory;
		}
		defaults.RiggoItems.Weapon = weapon; defaults.RiggoItems.Armor = armor; defaults.RiggoItems.Shield = shield; defaults.RiggoItems.Accessory = accessory;
		Child(set.game, "CharacterLeveling").AddComponent<CharacterLeveling>();
		Child(set.game, "LevelScaling").AddComponent<LevelScaling>();
		HackContent.AddTo(Child(set.game, "HackingControl").AddComponent<HackingControl>(), hackClass);
		ItemGenerator_Accessory accessories = Child(set.game, "ItemGenerator_Accessory").AddComponent<ItemGenerator_Accessory>();
		accessories.Accessories = new[] { accessory };
		accessories.FallbackAccessory = accessory;
		return set;
	}

	static T Item<T>(string name, InventoryItem.ItemType type) where T : InventoryItem
	{
		T item = EngineHost.NewPrefab(name).AddComponent<T>();
		item.Type = type;
		item.BaseName = name;
		item.DisplayName = name;
		return item;
	}

	// A hero class: its name, texts and gender, the kinds of gear it favours and a kit of one plain item of each.
	static CharacterClass Hero(CharacterClass.ClassName id, string displayName, string gender, WeaponKind weaponKind, SubKind subKind,
		ArmorKind armorKind, ShieldKind shieldKind, string text, string abilities, Item_Accessory accessory)
	{
		Item_Weapon weapon = Item<Item_Weapon>("Weapon", InventoryItem.ItemType.Weapon);
		CombatContent.Arm(weapon);
		weapon.Category = weaponKind;
		weapon.SubType = subKind;
		weapon.isMelee = weaponKind == WeaponKind.Melee;
		weapon.isRanged = !weapon.isMelee;
		weapon.isHeavy = weaponKind == WeaponKind.Heavy;
		Item_Armor armor = Item<Item_Armor>("Armor", InventoryItem.ItemType.Armor);
		armor.Category = armorKind;
		Item_Shield shield = Item<Item_Shield>("Shield", InventoryItem.ItemType.Shield);
		shield.Category = shieldKind;
		CharacterClass c = Class(id, gender, weapon, armor, shield, accessory);
		c.DisplayName = c.ClassSelectionTitle = c.DefaultCharacterName = displayName;
		c.ClassSelectionText = text;
		c.AbilityDescription = abilities;
		c.FavoredWeaponClass = weaponKind;
		c.FavoredWeaponSubClass = subKind;
		c.FavoredArmorClass = armorKind;
		c.FavoredShieldClass = shieldKind;
		return c;
	}

	// A class: its name, default hero name and gender, starting gear, and the nine backstory choices
	// (childhood 0-2, adulthood 3-5, now 6-8) the new-game screen offers.
	static CharacterClass Class(CharacterClass.ClassName id, string gender, Item_Weapon weapon, Item_Armor armor, Item_Shield shield, Item_Accessory accessory)
	{
		var c = new CharacterClass();
		c.name = id.ToString();
		c.InternalName = id;
		c.DisplayName = id.ToString();
		c.ClassSelectionTitle = id.ToString();
		c.DefaultCharacterName = id.ToString();
		c.DefaultGender = gender;
		c.DefaultWeapon = weapon;
		c.DefaultArmor = armor;
		c.DefaultShield = shield;
		c.DefaultAccessory = accessory;
		string[] stages = { "Childhood", "Adulthood", "Now" };
		for (int i = 0; i < 9; i++)
			c.classOrigins.Add(new CharacterClass.ClassOriginItem { title = stages[i / 3] + " " + (char)('A' + i % 3) });
		return c;
	}
}
