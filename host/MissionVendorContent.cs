// The mission's vendor: a kiosk in the start room whose click event opens the mission vendor menu on its stock (the game's open-vendor effect), and the mission scene's vendor menu (a shop panel and the backpack beside it); made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class MissionVendorContent
{
	public const string KioskName = "VendorKiosk";
	public const string KioskText = "A vending kiosk hums in the corner.";
	public const string BrowseText = "Browse its stock.";
	public const string ItemName = "Field Ration";
	public const int ItemValue = 20;

	static LootTable s_stock;

	// The kiosk half a step behind and beside the node.
	public static void AddTo(GameObject room, string nodeName)
	{
		if (s_stock == null)
		{
			s_stock = LootContent.Table("LOOT_Kiosk", LootContent.Item<InventoryItem>(ItemName, InventoryItem.ItemType.Junk, ItemValue));
		}
		GameObject kiosk = Child(room, KioskName);
		kiosk.transform.localPosition = room.transform.Find(nodeName).localPosition + new Vector3(-50f, 0f, -50f);
		EventTrigger_OnClick trigger = kiosk.AddComponent<EventTrigger_OnClick>();
		trigger.CanRepeat = true;
		GameObject browseObject = EventContent.OneOptionEvent(trigger, "Event_Kiosk", KioskText, "Option_Browse", BrowseText);
		trigger.TriggeredEvent.isRepeatable = true;
		EventEffect_OpenVendorMenu open = browseObject.AddComponent<EventEffect_OpenVendorMenu>();
		open.vendorName = "Kiosk";
		open.vendorItems = s_stock;
		open.MinItems = open.MaxItems = 1;
		open.priceMarkup = 1.5f;
	}

	// The mission vendor menu: its content (hidden until a vendor shows) holds a shop's stock panel, backpack, exit button
	// and the vendor's picture and name.
	public static void AddToScene(List<GameObject> roots)
	{
		GameObject root = Root(roots, "MissionVendorMenu");
		MissionVendorMenu menu = root.AddComponent<MissionVendorMenu>();
		menu.vendorContent = Child(root, "vendorContent");
		menu.vendor = HubContent.Vendor<Menu_Vendor>(menu.vendorContent, "Menu_Vendor", null, "mission").vendorPanel;
		menu.vendor.backpackPanel.BankWidget = roots.Find(r => r.name == "UI_BankWidget").GetComponent<UI_BankWidget>(); // the scene's credit counter
		foreach (GameObject r in roots)
			foreach (UIItem_Tooltip tooltip in r.GetComponentsInChildren<UIItem_Tooltip>(true))
				if (menu.vendor.ItemToolTip == null) menu.vendor.ItemToolTip = tooltip; // the scene's item tooltip
		// Its exit button closes it.
		Wiring.Click(menu.vendorContent, "exitVendorButton", menu.BTN_ExitVendor);
		menu.vendorContent.SetActive(false);
		menu.vendorImage = Child(menu.vendorContent, "vendorImage").AddComponent<Image>();
		menu.vendorName = Child(menu.vendorContent, "vendorName").AddComponent<Text>();
		Placeholders.Fill(menu, 1, "lastVendor");
	}
}
