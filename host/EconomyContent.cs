// The hub's economy: the classes' weapon, armor and shield skills, the utilities and upgrade tables the item generators draw
// from, the store's and the black market's generated stock, and the panels the mission board wipes for a restock; made of the
// game's own classes, art blank.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameObjects;

public static class EconomyContent
{
	sealed class Set
	{
		public InventoryItem[] utilities;
		public UpgradeTable[] weaponTables, armorTables, shieldTables;
		public GameObject crate;
		public Item_Accessory chip;
		public InventoryItem codeSlip;
		public TextAsset backerKeys;
	}

	// Made once a process, as assets on disk are.
	static Set s_set;

	static Set Assets()
	{
		if (s_set == null) s_set = Build();
		return s_set;
	}

	// What each class can equip: its kit, the kinds of gear its own loot gives it (CustomLootPackage, EventEffect_GiveClassItem)
	// and more. The accessories the store draws from: the kit's and a targeting chip (each loaded back by its seed).
	public static void Register()
	{
		ItemGenerator_Accessory accessories = Content.GamePrefab.GetComponentsInChildren<ItemGenerator_Accessory>(true)[0];
		accessories.Accessories = new[] { accessories.FallbackAccessory, Assets().chip };
		Content.GamePrefab.GetComponent<Game>().keys = Assets().backerKeys;
		foreach (CharacterClass c in Resources.LoadAll<CharacterClass>("CharacterClasses"))
			switch (c.InternalName)
			{
				case CharacterClass.ClassName.Soldier:
					Skills(c, new[] { "Pistol", "Rifle", "Shotgun", "Heavy" }, new[] { "Lite", "Medium", "Heavy" }, new[] { "Lite", "Medium", "Heavy" });
					break;
				case CharacterClass.ClassName.Hacker:
					Skills(c, new[] { "Pistol", "SMG" }, new[] { "Lite", "Medium" }, new[] { "Lite", "Medium" });
					break;
				case CharacterClass.ClassName.VoidPsyker:
					Skills(c, new[] { "Pistol", "Melee" }, new[] { "Lite" }, new[] { "Lite" });
					break;
				case CharacterClass.ClassName.ForcePsyker:
					Skills(c, new[] { "Heavy", "Melee" }, new[] { "Heavy" }, new[] { "Heavy" });
					break;
				case CharacterClass.ClassName.Cyberninja:
					Skills(c, new[] { "Melee" }, new[] { "Lite" }, new[] { "Lite" });
					break;
				case CharacterClass.ClassName.Prototype:
					Skills(c, new[] { "Rifle", "Heavy" }, new[] { "Heavy" }, new[] { "Heavy" });
					break;
				case CharacterClass.ClassName.Smuggler:
					Skills(c, new[] { "Pistol" }, new[] { "Lite" }, new[] { "Lite" });
					break;
				default:
					Skills(c, new[] { "Pistol", "SMG", "Shotgun", "Melee" }, new[] { "Lite", "Medium" }, new[] { "Lite", "Medium", "Heavy" });
					break;
			}
	}

	static Set Build()
	{
		var set = new Set();
		set.chip = EngineHost.NewPrefab("TargetingChip").AddComponent<Item_Accessory>();
		set.chip.Type = InventoryItem.ItemType.Accessory;
		set.chip.BaseName = set.chip.DisplayName = "Targeting Chip";
		set.chip.SellValue = 40;
		set.chip.Seed = 2;

		// A slip with a passcode on it, found in play; the black market's dealer takes the code for a package.
		set.codeSlip = EngineHost.NewPrefab("PasscodeSlip").AddComponent<InventoryItem>();
		set.codeSlip.Type = InventoryItem.ItemType.Junk;
		set.codeSlip.BaseName = set.codeSlip.DisplayName = "Passcode Slip";
		set.codeSlip.ItemMainDescription = "A passcode for the black market: <GEN_A>";
		// The backers' list is not part of this repository: an empty text, so no backer's code is known.
		set.backerKeys = new TextAsset(string.Empty);

		// The utilities a generator hands out: a field ration that restores health.
		Item_Medkit ration = EngineHost.NewPrefab("Ration").AddComponent<Item_Medkit>();
		ration.BaseName = ration.DisplayName = "Ration";
		ration.SellValue = 15;
		ration.dropWeight = 1;
		set.utilities = new InventoryItem[] { ration };

		// Every generated weapon, armor and shield gets an upgrade from its tables, unlocked for credits: more health.
		ItemUpgrade upgrade = EngineHost.NewPrefab("Upgrade_Reinforced").AddComponent<ItemUpgrade>();
		upgrade.Description = "Reinforced";
		upgrade.ExtendedDescription = "+10% health";
		Mod_Health health = upgrade.gameObject.AddComponent<Mod_Health>();
		health.Mod_playerHpByPercent = 0.1f;
		upgrade.myMods = new Mod[] { health };
		var weapons = new System.Collections.Generic.List<UpgradeTable>();
		foreach (Item_Weapon.WeaponCategory category in Enum.GetValues(typeof(Item_Weapon.WeaponCategory)))
			foreach (Item_Weapon.SubTypeCategory sub in Enum.GetValues(typeof(Item_Weapon.SubTypeCategory)))
			{
				UpgradeTable t = Table(InventoryItem.ItemType.Weapon, upgrade);
				t.Weapon_Category = category;
				t.Weapon_SubType = sub;
				weapons.Add(t);
			}
		set.weaponTables = weapons.ToArray();
		set.armorTables = new UpgradeTable[3];
		set.shieldTables = new UpgradeTable[3];
		for (int i = 0; i < 3; i++)
		{
			set.armorTables[i] = Table(InventoryItem.ItemType.Armor, upgrade);
			set.armorTables[i].Armor_Category = (Item_Armor.ArmorCategory)i;
			set.shieldTables[i] = Table(InventoryItem.ItemType.Shield, upgrade);
			set.shieldTables[i].Shield_Category = (Item_Shield.ShieldCategory)i;
		}

		// The crate a black-market item comes in, opened from the backpack.
		set.crate = EngineHost.NewPrefab("ItemCrate");
		set.crate.AddComponent<ParticleCleaner>().enabled = false;
		Placeholders.Fill(set.crate.AddComponent<UICrate>(), 1, "uiItem", "item");
		return set;
	}

	static UpgradeTable Table(InventoryItem.ItemType type, ItemUpgrade upgrade)
	{
		UpgradeTable t = EngineHost.NewPrefab("UpgradeTable_" + type).AddComponent<UpgradeTable>();
		t.Type = type;
		t.Upgrades_Common = t.Upgrades_Uncommon = t.Upgrades_Rare = t.Upgrades_Epic = t.Upgrades_Legendary = new[] { upgrade };
		return t;
	}

	// A central item generator's utilities and its gear generators' upgrade tables (the hub's and the mission's).
	public static void AddTables(ItemGenerator central)
	{
		Set set = Assets();
		central.utilityGen = central.gameObject.AddComponent<ItemGenerator_Utility>();
		central.utilityGen.Utilities = set.utilities;
		central.weaponGen.Base_UpgradeTables = central.weaponGen.Affix_UpgradeTables = central.weaponGen.Epic_UpgradeTables =
			central.weaponGen.Legendary_UpgradeTables = set.weaponTables;
		central.armorGen.Base_UpgradeTables = central.armorGen.Affix_UpgradeTables = central.armorGen.Epic_UpgradeTables =
			central.armorGen.Legendary_UpgradeTables = set.armorTables;
		central.shieldGen.Base_UpgradeTables = central.shieldGen.Affix_UpgradeTables = central.shieldGen.Epic_UpgradeTables =
			central.shieldGen.Legendary_UpgradeTables = set.shieldTables;
	}

	// Hooked into the hub after its generators are made: their utilities and upgrade tables, the vendors' names.
	public static void AddToHub(HubControl hub, GameObject canvas)
	{
		Set set = Assets();
		AddTables(hub.GetComponentsInChildren<ItemGenerator>(true)[0]);

		s_store = hub.stoGroup.GetComponentsInChildren<Menu_Vendor>(true)[0];
		s_store.vendorName = "Store";
		s_medbay = hub.medGroup.GetComponentsInChildren<Menu_Medbay>(true)[0];
		s_medbay.vendorName = "Medbay";
		// Item icons on sale and in the backpack show a crated item in its crate.
		s_store.vendorPanel.ItemIconPrefab.cratePrefab = s_store.BackpackUI.ItemIconPrefab.cratePrefab = set.crate;

		// The store's upgrade panel, shown in place of the sell panel by the upgrade tab (the sell tab turns it back): a
		// right-clicked backpack item is put on it and its Upgrade button unlocks the item's next upgrade for credits.
		UIUpgradeSlot upgrades = Child(s_store.gameObject, "upgradePanel", false).AddComponent<UIUpgradeSlot>();
		upgrades.bankWidget = s_store.BackpackUI.BankWidget;
		upgrades.backpackMenu = s_store.BackpackUI;
		upgrades.tooltipTag = "Right-click to upgrade";
		Placeholders.Fill(upgrades, 1);
		Panels.Nest(upgrades);
		upgrades.upgradeButton.onClick.AddListener(upgrades.buyUpgrade);
		s_store.upgradePanel = upgrades;
		GameObject sell = s_store.vendorPanel.sellPanel.gameObject;
		Child(s_store.gameObject, "upgradeTab", true).AddComponent<Button>().onClick.AddListener(() => { sell.SetActive(false); upgrades.gameObject.SetActive(true); });
		Child(s_store.gameObject, "sellTab", true).AddComponent<Button>().onClick.AddListener(() => { upgrades.gameObject.SetActive(false); sell.SetActive(true); });

		// The medbay's list of the party: a portrait each, on a button, that selects its member when clicked; a fallen
		// member's, pointed at, shows the revive tooltip (the member's name and the revive's cost), hidden until then.
		if (s_portrait == null)
		{
			s_portrait = EngineHost.NewPrefab("MedbayPortrait").AddComponent<UICharacter_Selectable>();
			s_portrait.characterPanel = s_portrait;
			s_portrait.gameObject.AddComponent<Button>();
			Placeholders.Fill(s_portrait, 1, "medbayPanel", "reviveTooltip", "characterPanel");
			Wiring.On(s_portrait, EventTriggerType.PointerEnter, s_portrait.makeTooltip);
			Wiring.On(s_portrait, EventTriggerType.PointerExit, s_portrait.hideTooltip);
		}
		Placeholders.Fill(s_medbay.reviveTooltip, 1);
		s_medbay.reviveTooltip.gameObject.SetActive(false);
		UnityEngine.Object.DestroyImmediate(s_medbay.portraitPrefab.gameObject);
		s_medbay.portraitPrefab = s_portrait;
		// The medbay's party tab lays out the portraits, the fallen tinted red.
		Child(s_medbay.gameObject, "partyTab", true).AddComponent<Button>().onClick.AddListener(s_medbay.updateCharacterGrid);
		// The syndromes members catch and the medbay cures (or revives from).
		Syndromes(canvas.GetComponentsInChildren<SyndromeManager>(true)[0]);

		// The black market behind the "market" location: crates of gear for the party's level.
		hub.marketGroup.SetActive(false);
		s_market = HubContent.Vendor<Menu_Vendor>(hub.marketGroup, "Menu_BlackMarket", null, "blackmarket", typeof(UIBlackMarket));
		s_market.vendorName = "Black Market";
		// The dealer's passcode box: the code typed into the input, its button checks it, the dealer answers in the chat text.
		s_market.inputButton.AddComponent<Button>().onClick.AddListener(s_market.CheckInput);
		// The store's and the medbay's boxes are the same.
		s_store.inputButton.AddComponent<Button>().onClick.AddListener(s_store.CheckInput);
		s_medbay.inputButton.AddComponent<Button>().onClick.AddListener(s_medbay.CheckInput);
	}

	// The mission's credit cache holds a passcode slip with the credits: taking them issues a code, worth a targeting chip
	// at the black market.
	public static void AddToRoom(GameObject room)
	{
		Set set = Assets();
		EventEffect_CreatePasscodeItem code = room.transform.Find("EVT_CreditCache/Event_CreditCache/Option_Take").gameObject
			.AddComponent<EventEffect_CreatePasscodeItem>();
		code.USE_presetItems.Add(set.chip);
		code.itemMin = code.itemMax = 1;
		code.giveReminderItem = set.codeSlip;
	}

	// The mission board wipes the hub's stock when a job is taken, so the vendors restock for the next visit.
	public static void AddToMissionDesc(UI_MissionDesc desc)
	{
		desc.shop = s_store.vendorPanel;
		desc.medbay = s_medbay.vendorPanel;
		desc.blackmarket = (UIBlackMarket)s_market.vendorPanel;
	}

	static Menu_Vendor s_store;
	static Menu_Medbay s_medbay;
	static Menu_Vendor s_market;
	// Made once a process, as a prefab on disk is.
	static UICharacter_Selectable s_portrait;

	// A syndrome manager's list (serialized, private), in the hub and in the mission: the stim's jitters, a trap's radiation, death and the missing parts a
	// free revive leaves.
	public static void Syndromes(SyndromeManager manager)
	{
		IList list = (IList)typeof(SyndromeManager).GetField("syndromes", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(manager);
		list.Clear();
		list.Add(SyndromeEntry("STIM_JITTERS", "Jitters", "Shaky hands after a stim.", -5));
		list.Add(SyndromeEntry("TRAP_RADIATION", "Radiation Sickness", "Exposed to a radiation trap.", -10));
		list.Add(SyndromeEntry("MISSING_PARTS", "Missing Parts", "Revived on the cheap.", -5));
		list.Add(SyndromeEntry("DEATH", "Dead", "Fortunately you are only mostly dead.", 0));
	}

	// A harmful syndrome, permanent until cured: a name, a description and an accuracy penalty.
	static object SyndromeEntry(string internalName, string name, string description, int accuracy)
	{
		Type type = typeof(SyndromeManager).GetNestedType("SyndromePrefab", BindingFlags.NonPublic);
		object entry = Activator.CreateInstance(type, true);
		type.GetField("internal_name").SetValue(entry, internalName);
		type.GetField("display_name").SetValue(entry, name);
		type.GetField("display_nameShort").SetValue(entry, name);
		type.GetField("display_description").SetValue(entry, description);
		type.GetField("isPermanent").SetValue(entry, true);
		type.GetField("Mod_Accuracy").SetValue(entry, accuracy);
		return entry;
	}

	// A class asset's serialized (private) skill lists get the named categories once each.
	static void Skills(CharacterClass c, string[] weapons, string[] armors, string[] shields)
	{
		foreach (string w in weapons) Skill(c, "weaponProficiencies", "WeaponPro", "weaponClass", Enum.Parse(typeof(Item_Weapon.WeaponCategory), w));
		foreach (string a in armors) Skill(c, "armorProficiencies", "ArmorPro", "armorClass", Enum.Parse(typeof(Item_Armor.ArmorCategory), a));
		foreach (string s in shields) Skill(c, "shieldProficiencies", "ShieldPro", "shieldClass", Enum.Parse(typeof(Item_Shield.ShieldCategory), s));
	}

	static void Skill(CharacterClass c, string listName, string typeName, string fieldName, object category)
	{
		const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;
		IList list = (IList)typeof(CharacterClass).GetField(listName, Private).GetValue(c);
		Type proType = typeof(CharacterClass).GetNestedType(typeName, BindingFlags.NonPublic);
		FieldInfo field = proType.GetField(fieldName);
		foreach (object pro in list)
			if (pro != null && field.GetValue(pro).Equals(category)) return;
		object entry = Activator.CreateInstance(proType, true);
		field.SetValue(entry, category);
		list.Add(entry);
	}
}
