// The content the mission's looting needs (a supply locker in the start room whose loot table holds one item, and the loot menu and item tooltip the mission scene holds), made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class LootContent
{
	// The start room's free node (MissionScene's grid: W, D, D from the spawn node) the locker stands beside.
	public const string LootNode = "NavNode 2,1";
	public const string LockerName = "LootLocker";
	public const string LockerText = "SUPPLY LOCKER";
	public const string ItemName = "Pistol";

	// Made once a process, as assets on disk are.
	static LootTable s_table;
	static UIItemDraggable s_icon;

	// A loot table of one item.
	public static LootTable Table(string name, InventoryItem item)
	{
		var table = new LootTable();
		table.name = name;
		table.Loot.Add(item);
		return table;
	}

	// A plain item of the type, named (its prefab too) and valued as given.
	public static T Item<T>(string name, InventoryItem.ItemType type, int value) where T : InventoryItem
	{
		T item = EngineHost.NewPrefab(name).AddComponent<T>();
		item.Type = type;
		item.BaseName = item.DisplayName = name;
		item.SellValue = value;
		return item;
	}

	// The room prefab gets the locker half a step behind the loot node; its loot comes from its own table (one item, no
	// credits) when it is first opened, and a click opens it when the player is in reach.
	public static void AddTo(GameObject room)
	{
		if (s_table == null)
		{
			s_table = Table("LOOT_Locker", Item<Item_Weapon>(ItemName, InventoryItem.ItemType.Weapon, 50));
		}
		GameObject locker = Child(room, LockerName);
		locker.transform.localPosition = room.transform.Find(LootNode).localPosition + new Vector3(0f, 0f, 50f);
		LootContainer container = locker.AddComponent<LootContainer>();
		container.NameOverride = LockerText;
		container.LootTableOverride = s_table;
		container.LOOT_UseNewLoot = false;
		container.MinItems = container.MaxItems = 1;
	}

	// The mission scene's loot menu (hidden until a container opens it: the container's name, a layout of item icons,
	// a take-all button) on the party holder, and the item tooltip the menu and its icons use.
	public static void AddToScene(List<GameObject> roots, PlayerMain playerMain)
	{
		GameObject canvas = Root(roots, "UI_LootCanvas");
		Menu_LootContainer menu = Child(canvas, "Menu_LootContainer", false).AddComponent<Menu_LootContainer>();
		menu.ContainerName = Child(menu.gameObject, "ContainerName").AddComponent<Text>();
		menu.ItemLayout = Child(menu.gameObject, "ItemLayout").AddComponent<GridLayoutGroup>();
		menu.ItemPrefab = Icon();
		menu.GameObjectsToDisable = new GameObject[0];
		Placeholders.Fill(menu, 1, "Bank", "blur", "ItemTooltip");
		Wiring.Click(menu.takeAllButton, menu.TakeAll);
		playerMain.LootContainerMenu = menu;

		UIItem_Tooltip tooltip = HubContent.WithIcon(Child(canvas, "ItemTooltip").AddComponent<UIItem_Tooltip>());
		Placeholders.Fill(tooltip, 1);
		Panels.Nest(tooltip);
	}

	// An item's icon in the menu (a draggable icon, as the menu needs; its picture has four layers, its name and price, as the shop's).
	public static UIItemDraggable Icon()
	{
		if (s_icon == null)
		{
			s_icon = HubContent.FillIcon(HubContent.WithIcon(EngineHost.NewPrefab("LootIcon").AddComponent<UIItemDraggable>()));
		}
		return s_icon;
	}
}
