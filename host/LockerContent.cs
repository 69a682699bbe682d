// The loot lockers the cartographer places: a loot prop beside a node in each of the map's rooms, offering a locker prefab whose loot the mission's item generator rolls (the generic cred loot and the map theme's table); made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class LockerContent
{
	public const string LockerName = "Locker_Supply";
	public const string GenericItem = "Scrap Circuitry";
	public const string ThemeItem = "Ration Pack";

	static GameObject s_locker;
	static LootTable s_generic, s_theme;

	static void Build()
	{
		if (s_locker != null) return;
		// A locker as the game's prefab holds it: a loot container on its defaults (new loot, 1 to 3 items).
		s_locker = EngineHost.NewPrefab(LockerName);
		s_locker.AddComponent<LootContainer>().NameOverride = "SUPPLY LOCKER";
		s_generic = LootContent.Table("LOOT_GenericCred", LootContent.Item<InventoryItem>(GenericItem, InventoryItem.ItemType.Junk, 40));
		s_theme = LootContent.Table("LOOT_Station", LootContent.Item<InventoryItem>(ThemeItem, InventoryItem.ItemType.Junk, 60));
	}

	// A loot prop half a step beside the node, offering the locker.
	public static void AddTo(GameObject room, string nodeName, Vector3 offset)
	{
		Build();
		GameObject prop = Child(room, "LootProp_" + nodeName);
		prop.transform.localPosition = room.transform.Find(nodeName).localPosition + offset;
		LootProp loot = prop.AddComponent<LootProp>();
		loot.potentialProps = new[] { s_locker };
		loot.destroyTheseOnUse = new GameObject[0];
		Child(prop, "Placeholder");
	}

	// The map's theme carries its loot table.
	public static void AddTo(Map map)
	{
		Build();
		map.Theme.lootTable = s_theme;
	}

	// The mission's item generator (the hub's kind: its weapon, armor and shield generators with their tables and
	// utilities) has the generic cred loot and the void essence a void psyker's overload may leave.
	public static void AddToScene(List<GameObject> roots)
	{
		Build();
		GameObject parent = Root(roots, "ItemGenerators");
		RecruitContent.AddGenerators(parent);
		ItemGenerator central = parent.GetComponentsInChildren<ItemGenerator>(true)[0];
		EconomyContent.AddTables(central);
		central.GenericCredLoot = s_generic;
		VoidPsykerTrees.AddEssence(central);
		Placeholders.Fill(central);
	}
}
