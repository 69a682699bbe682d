// The map's faction items: item locators in the second room, the faction loot item the map places on one (a clickable prop whose confirm popup hands over a stolen item, at a cost in reputation), and the mission scene's lore control (no dossier of the station's faction: no datapad is placed); made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class FactionItemContent
{
	public const string ItemName = "Ledger";
	static FactionLootItem s_item;
	static FactionLootItemEvent s_popup;

	// The faction item prefab: the prop, its popup (confirm and cancel) and the item it hands over.
	static FactionLootItem Item()
	{
		if (s_item != null) return s_item;
		s_item = EngineHost.NewPrefab("FactionItem_Ledger").AddComponent<FactionLootItem>();
		s_item.gameObject.AddComponent<InteractiveProp>();
		s_item.itemNames.Add(ItemName);
		s_item.itemFlavorTexts.Add("Someone's books, kept by hand.");
		InventoryItem ledger = EngineHost.NewPrefab("StolenLedger").AddComponent<InventoryItem>();
		ledger.Type = InventoryItem.ItemType.Junk;
		s_item.itemPrefab = ledger;
		s_item.@event = Popup();
		return s_item;
	}

	// The popup a faction loot item asks with (confirm and cancel).
	public static FactionLootItemEvent Popup()
	{
		if (s_popup != null) return s_popup;
		FactionLootItemEvent popup = EngineHost.NewPrefab("FactionItemPopup").AddComponent<FactionLootItemEvent>();
		popup.popCanvas = Child(popup.gameObject, "popCanvas").AddComponent<Canvas>();
		popup.confirmTitle = Child(popup.gameObject, "confirmTitle").AddComponent<Text>();
		popup.confirmText = Child(popup.gameObject, "confirmText").AddComponent<Text>();
		popup.valueText = Child(popup.gameObject, "valueText").AddComponent<Text>();
		popup.rating = Child(popup.gameObject, "rating").AddComponent<Text>();
		popup.btn_yes = Child(popup.gameObject, "btn_yes").AddComponent<Button>();
		popup.btn_yes.onClick.AddPersistentListener(popup.Button_ConfirmLoot);
		popup.btn_no = Child(popup.gameObject, "btn_no").AddComponent<Button>();
		popup.btn_no.onClick.AddPersistentListener(popup.Button_Cancel);
		Placeholders.Fill(popup, 1, "Caller");
		return s_popup = popup;
	}

	// Item locators beside the room's node (in reach from it); the map offers the faction item and places one or two.
	public static void AddTo(GameObject room, Map map, string nodeName)
	{
		foreach (Vector3 offset in new[] { new Vector3(0f, 0f, -50f), new Vector3(-50f, 0f, -50f) })
		{
			GameObject locator = Child(room, "FactionItemLocator");
			locator.transform.localPosition = room.transform.Find(nodeName).localPosition + offset;
			locator.AddComponent<FactionItemLocator>();
		}
		map.FactionItems.Add(Item());
		map.FI_Min = 1;
		map.FI_Max = 2;
	}

	public static void AddToScene(List<GameObject> roots)
	{
		Root(roots, "LoreControl").AddComponent<LoreControl>();
	}
}
