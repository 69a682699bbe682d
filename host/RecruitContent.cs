// The hub's recruiting: the recruit menu behind the medbay's new-character button, and the item generators that equip a recruit (templates, names, a maker and icon batches in their plainest form); art stays blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class RecruitContent
{
	// Every rarity a generator can roll (all but Null).
	static readonly InventoryItem.RarityCategory[] Rarities =
	{
		InventoryItem.RarityCategory.Common, InventoryItem.RarityCategory.Uncommon, InventoryItem.RarityCategory.Rare,
		InventoryItem.RarityCategory.Epic, InventoryItem.RarityCategory.Legendary,
	};

	static readonly Item_Weapon.SubTypeCategory[] SubTypes =
		{ Item_Weapon.SubTypeCategory.Basic, Item_Weapon.SubTypeCategory.Heavy, Item_Weapon.SubTypeCategory.Multishot };

	// The maker every generated item gets, in a list for each rarity (the generators index their lists by rarity).
	// Made once a process, as assets on disk are.
	static ManufacturerList[] s_makers;

	static ManufacturerList[] Makers()
	{
		if (s_makers != null) return s_makers;
		Example_Manufacturer maker = EngineHost.NewPrefab("Maker_Plain").AddComponent<Example_Manufacturer>();
		maker.displayName = "Plain";
		maker.itemPrefix = "Plain ";
		maker.ManufacturerTag = "PLN";
		ManufacturerList list = EngineHost.NewPrefab("Makers_Plain").AddComponent<ManufacturerList>();
		list.manufacturers = new[] { new ManufacturerListItem { manufacturer = maker, weight = 1 } };
		s_makers = new ManufacturerList[Rarities.Length];
		for (int i = 0; i < s_makers.Length; i++) s_makers[i] = list;
		return s_makers;
	}

	// Hooked into the hub: the item generators, the shout-out box a recruit's joining is told in, and the recruit
	// menu the medbay's new-character button opens.
	public static void AddToHub(HubControl hub)
	{
		AddGenerators(hub.gameObject);
		var shoutObject = new GameObject("ShoutOut");
		shoutObject.transform.SetParent(hub.transform, false);
		ShoutOut shout = shoutObject.AddComponent<ShoutOut>();
		Placeholders.Fill(shout, 1);
		Panels.Nest(shout);

		GameObject group = hub.medGroup;
		var menuObject = new GameObject("Menu_Recruit");
		menuObject.transform.SetParent(group.transform, false);
		menuObject.SetActive(false);
		Menu_Recruit menu = menuObject.AddComponent<Menu_Recruit>();
		// The classes on offer, one class button each (a class already in the party has its button hidden).
		menu.playerClasses = Content.HeroClasses;
		Placeholders.Fill(menu, 1, "abilityMenu", "proto");
		// The class buttons, the Hire button and the other controls, as the scene wires them.
		Wiring.Recruit(menu, menu.gameObject, menu.RecruitNewTeamMember);

		var opener = new GameObject("newCharacterButton");
		opener.transform.SetParent(group.transform, false);
		opener.AddComponent<Button>().onClick.AddListener(() => { menu.Show(); menu.Init(); });
	}

	// The central item generator and the weapon, armor and shield generators with their icon generators.
	public static void AddGenerators(GameObject parent)
	{
		var go = new GameObject("ItemGenerator");
		go.transform.SetParent(parent.transform, false);
		ManufacturerList[] makers = Makers();
		ItemGenerator central = go.AddComponent<ItemGenerator>();
		central.Manufacturers = new[] { makers[0].manufacturers[0].manufacturer };

		ItemGenerator_Weapon weapons = go.AddComponent<ItemGenerator_Weapon>();
		IconGenerator_Weapon weaponIcons = go.AddComponent<IconGenerator_Weapon>();
		weapons.iconGen = weaponIcons;
		weapons.Manufacturers_Pistol = weapons.Manufacturers_SMG = weapons.Manufacturers_Rifle = makers;
		weapons.Manufacturers_Shotgun = weapons.Manufacturers_Heavy = weapons.Manufacturers_Melee = makers;
		weapons.Templates_Pistol = WeaponTemplates("Pistol");
		weapons.Templates_SMG = WeaponTemplates("SMG");
		weapons.Templates_Rifle = WeaponTemplates("Rifle");
		weapons.Templates_Shotgun = WeaponTemplates("Shotgun");
		weapons.Templates_Heavy = WeaponTemplates("Cannon");
		weapons.Templates_Melee = WeaponTemplates("Blade");
		weaponIcons.Pistol_Batches = weaponIcons.Pistol_Heavy_Batches = weaponIcons.SMG_Batches = weaponIcons.SMG_Heavy_Batches =
			weaponIcons.Shotgun_Batches = weaponIcons.Rifle_Batches = weaponIcons.Heavy_Batches = weaponIcons.Melee_Basic_Batches =
			weaponIcons.Melee_Multishot_Batches = weaponIcons.Melee_Heavy_Batches = new[]
			{
				new SpriteBatch_Weapon { rarities = Rarities, types = SubTypes, parts_0 = Blank(), parts_1 = Blank(), parts_2 = Blank(), parts_3 = Blank() },
			};

		ItemGenerator_Armor armors = go.AddComponent<ItemGenerator_Armor>();
		IconGenerator_Armor armorIcons = go.AddComponent<IconGenerator_Armor>();
		armors.iconGen = armorIcons;
		armors.Manufacturers_Lite = armors.Manufacturers_Medium = armors.Manufacturers_Heavy = makers;
		armors.Templates_Armor_Lite = new[] { new ItemTemplate_Armor { rarities = Rarities, names = new[] { "Vest" } } };
		armors.Templates_Armor_Medium = new[] { new ItemTemplate_Armor { rarities = Rarities, names = new[] { "Armor" } } };
		armors.Templates_Armor_Heavy = new[] { new ItemTemplate_Armor { rarities = Rarities, names = new[] { "Plate" } } };
		armorIcons.Light_Batches = armorIcons.Medium_Batches = armorIcons.Heavy_Batches = new[]
		{
			new SpriteBatch_Armor { rarities = Rarities, parts_0 = Blank(), parts_1 = Blank(), parts_2 = Blank(), parts_3 = Blank() },
		};

		ItemGenerator_Shield shields = go.AddComponent<ItemGenerator_Shield>();
		IconGenerator_Shield shieldIcons = go.AddComponent<IconGenerator_Shield>();
		shields.iconGen = shieldIcons;
		shields.Manufacturers_Lite = shields.Manufacturers_Medium = shields.Manufacturers_Heavy = makers;
		shields.Templates_Shield_Lite = new[] { new ItemTemplate_Shield { rarities = Rarities, names = new[] { "Buckler" } } };
		shields.Templates_Shield_Medium = new[] { new ItemTemplate_Shield { rarities = Rarities, names = new[] { "Shield" } } };
		shields.Templates_Shield_Heavy = new[] { new ItemTemplate_Shield { rarities = Rarities, names = new[] { "Bulwark" } } };
		shieldIcons.Light_Batches = shieldIcons.Medium_Batches = shieldIcons.Heavy_Batches = new[]
		{
			new SpriteBatch_Shield { rarities = Rarities, parts_0 = Blank(), parts_1 = Blank(), parts_2 = Blank(), parts_3 = Blank() },
		};

		central.weaponGen = weapons;
		central.armorGen = armors;
		central.shieldGen = shields;
	}

	// A weapon category's one template: every rarity and subtype, one name, no hit effect or sound.
	static ItemTemplate_Weapon[] WeaponTemplates(string name)
	{
		return new[]
		{
			new ItemTemplate_Weapon { templateName = name, rarities = Rarities, types = SubTypes, names = new[] { name }, hitEffectPath = new[] { "" }, FMODevent = new[] { "" } },
		};
	}

	// An icon layer's one blank picture.
	static Sprite[] Blank()
	{
		return new Sprite[1];
	}
}
