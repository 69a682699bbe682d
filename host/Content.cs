// The prefabs and Resources content the start and a new game need, each in its plainest working form made of the game's own classes; art stays blank.
using System;
using UnityEngine;
using static GameObjects;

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

	static Set Build()
	{
		var set = new Set();

		// Starting gear: one plain item a slot. A loaded accessory is looked up by its seed.
		Item_Weapon weapon = Item<Item_Weapon>("Weapon", InventoryItem.ItemType.Weapon);
		CombatContent.Arm(weapon);
		Item_Armor armor = Item<Item_Armor>("Armor", InventoryItem.ItemType.Armor);
		Item_Shield shield = Item<Item_Shield>("Shield", InventoryItem.ItemType.Shield);
		armor.Category = Item_Armor.ArmorCategory.Lite;
		shield.Category = Item_Shield.ShieldCategory.Lite;
		Item_Accessory accessory = Item<Item_Accessory>("Accessory", InventoryItem.ItemType.Accessory);
		accessory.Seed = 1;

		// Classes a new hero can take, in the code's own order (ClassName); the two figures a class has for the gender toggles.
		set.classes = new[]
		{
			Class(CharacterClass.ClassName.Soldier, "Male", weapon, armor, shield, accessory),
			Class(CharacterClass.ClassName.Hacker, "Female", weapon, armor, shield, accessory),
			Class(CharacterClass.ClassName.VoidPsyker, "Female", weapon, armor, shield, accessory),
			Class(CharacterClass.ClassName.ForcePsyker, "Male", weapon, armor, shield, accessory),
			Class(CharacterClass.ClassName.Engineer, "Male", weapon, armor, shield, accessory),
			Class(CharacterClass.ClassName.Cyberninja, "Female", weapon, armor, shield, accessory),
			Class(CharacterClass.ClassName.Prototype, "Male", weapon, armor, shield, accessory),
			Class(CharacterClass.ClassName.Smuggler, "Male", weapon, armor, shield, accessory),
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
		foreach (DefaultCharacterEquipment e in new[] { defaults.SoldierItems, defaults.HackerItems, defaults.VoidPsykerItems, defaults.NinjaItems,
			defaults.EngineerItems, defaults.ForcePsykerItems, defaults.PrototypeItems, defaults.SmugglerItems, defaults.RiggoItems })
		{
			e.Weapon = weapon; e.Armor = armor; e.Shield = shield; e.Accessory = accessory;
		}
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
