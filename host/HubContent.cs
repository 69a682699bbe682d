// The hub's menus (store, medbay, character inventory, mailbox) and the content they need (shop stock, a consumable, a faction that writes mail, starting credits), made of the game's own classes; art stays blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameObjects;

public static class HubContent
{
	sealed class Set
	{
		public Item_ApplySyndrome stim;
		public Faction faction;
		public LootTable medbayStock;
		public UIItemPurchase purchaseIcon;
		public UIItemDraggable backpackIcon;
		public MailItem mailItem;
		public MedBaySyndromeItem syndromeItem;
	}

	// Made once a process, as assets on disk are.
	static Set s_set;

	static Set Assets()
	{
		if (s_set == null) s_set = Build();
		return s_set;
	}

	// The faction the player can deal with, its standing saved and loaded by the faction manager.
	public static Faction Faction { get { return Assets().faction; } }
	public static InventoryItem Stim { get { return Assets().stim; } }

	// Hands the content to the prefabs that hold it: the faction to both faction managers, the mail
	// prefab to both player infos, and starting credits to the backstory choices of each class.
	public static void Register()
	{
		Set set = Assets();
		Content.AddFaction(set.faction);
		Content.PlayerInfoPrefab.MailItemPrefab = set.mailItem;
		((GameObject)Resources.Load("Prefabs/LoadedPlayerInfo")).GetComponent<PlayerInfo>().MailItemPrefab = set.mailItem;
		foreach (CharacterClass c in Resources.LoadAll<CharacterClass>("CharacterClasses"))
			foreach (CharacterClass.ClassOriginItem origin in c.classOrigins) origin.mod_credits = 100;
		EconomyContent.Register();
	}

	static Set Build()
	{
		var set = new Set();

		// A faction the player knows from the start; while its favor is not above zero it sends the
		// player a notice once.
		set.faction = new Faction();
		set.faction.name = "Syndicate";
		set.faction.Name = "Syndicate";
		set.faction.NameShort = "Syndicate";
		set.faction.Internal = "Syndicate";
		set.faction.Discovered = true;
		var notice = new Faction.FactionOperation();
		notice.name = "OP_Notice";
		notice.mail_subject = "Syndicate Notice";
		notice.mail_randomMessages.Add("We are watching your crew.");
		notice.mail_randomSenderNames.Add("Syndicate");
		set.faction.FactionOperations.Add(notice);

		// The medbay's stock: a stim that wins favour with the faction (the store's is generated).
		set.stim = EngineHost.NewPrefab("Stim").AddComponent<Item_ApplySyndrome>();
		set.stim.Type = InventoryItem.ItemType.Consumable;
		set.stim.BaseName = set.stim.DisplayName = "Stim";
		set.stim.ItemScript = "Item_ApplySyndrome";
		set.stim.SellValue = 20;
		set.stim.OnConsume_ModRepWith = set.faction;
		set.stim.ModRepBy = 10;
		set.stim.RepBreaksNeutral = true;
		set.stim.GenericString_A = "STIM_JITTERS";
		set.medbayStock = LootContent.Table("MEDBAY", set.stim);

		// An item on sale (bought with a right click) and an item in the backpack (dragged or right
		// clicked).
		set.purchaseIcon = Icon<UIItemPurchase>("PurchaseIcon");
		set.backpackIcon = Icon<UIItemDraggable>("BackpackIcon");
		// Dragged, a copy of its picture follows the pointer (and the backpack lights the slots and the trash that take it).
		set.backpackIcon.DraggablePrefab = WithIcon(EngineHost.NewPrefab("BackpackIcon_Drag").AddComponent<UIItem>());

		// A row of the medbay's list of a character's ailments.
		set.syndromeItem = EngineHost.NewPrefab("MedBaySyndromeItem").AddComponent<MedBaySyndromeItem>();
		// Its button pays for the row's revive, cure or heal (each copy's own row); pointed at, it shows what it does and
		// its cost (the row's tooltip, on the button), pointed away from, no longer.
		Button cleanse = Wiring.Click(set.syndromeItem.gameObject, "cleanseButton", set.syndromeItem.Purge);
		set.syndromeItem.cleanseButton = cleanse.gameObject;
		set.syndromeItem.tooltip = cleanse.gameObject.AddComponent<ShowSimpleTooltip>();
		Wiring.On(cleanse, EventTriggerType.PointerEnter, set.syndromeItem.tooltip.OnPointerEnter);
		Wiring.On(cleanse, EventTriggerType.PointerExit, set.syndromeItem.tooltip.OnPointerExit);
		Placeholders.Fill(set.syndromeItem, 1, "medbay", "character", "syndrome");

		// A mail in the mailbox list; a click on it opens the mail (each copy its own).
		set.mailItem = EngineHost.NewPrefab("MailItem").AddComponent<MailItem>();
		Wiring.Click(set.mailItem.gameObject.AddComponent<Button>(), set.mailItem.Button_Pressed);
		Placeholders.Fill(set.mailItem, 1, "mailSystem");
		return set;
	}

	// An item's icon: its picture has four layers, its name and price; the item's type, stats, description, upgrades
	// and prompts are the tooltip's, which the icon fills when pointed at (only then is deck gear shown as such).
	static T Icon<T>(string name) where T : UIItem
	{
		return FillIcon(WithIcon(EngineHost.NewPrefab(name).AddComponent<T>()));
	}

	// What an icon holds besides its picture, as the shop's and the loot's have it.
	public static T FillIcon<T>(T icon) where T : UIItem
	{
		// The menus and panels an icon acts on are set by the menu that shows it.
		Placeholders.Fill(icon, 1, "loadoutPanel", "deckPanel", "_sellPanel", "dragContainer", "battleInventory", "auctionMenu",
			"uiBackpack", "itemTooltip", "callback", "itemVendor", "mailItem", "draggablePrefab", "DraggablePrefab", "crate", "cratePrefab",
			"TypeText", "ReqLevel", "PrimaryStatText", "SubStatText", "DescriptionText", "UpgradeHeaderText", "UpgradeDetailsText", "FlavorText",
			"currentlyEquipped", "SpacerMiddle", "RightMousePrompt", "replace_header", "replace_content", "statPanel");
		Panels.Inside(icon.SellValueIcon, icon.SellValueImage);
		// Pointed at, it shows the item's tooltip; pointed away from, hides it (each copy its own item).
		Wiring.On(icon, EventTriggerType.PointerEnter, icon.MakeTooltip);
		Wiring.On(icon, EventTriggerType.PointerExit, icon.hideTooltip);
		return icon;
	}

	// The item's picture: four layers.
	public static T WithIcon<T>(T icon) where T : UIItem
	{
		icon.IconImage = Child(icon.gameObject, "IconImage", true).AddComponent<ItemIcon>();
		icon.IconImage.images = new Image[4];
		for (int i = 0; i < 4; i++) icon.IconImage.images[i] = Child(icon.IconImage.gameObject, "Layer" + i, true).AddComponent<Image>();
		return icon;
	}

	// The hub's menus: the store behind the "sto" location, the medbay behind "med" (both closed
	// until the player travels there), the character inventory the menu hotkeys open, the mailbox,
	// and the syndrome service consumables apply through.
	public static void AddToHub(HubControl hub, GameObject canvas)
	{
		Set set = Assets();
		// The credit counter the shops and the backpacks update.
		s_bank = Child(hub.gameObject, "BankWidget", true).AddComponent<UI_BankWidget>();
		Placeholders.Fill(s_bank, 1);
		// The item tooltip the menus share.
		UIItem_Tooltip tooltip = WithIcon(Child(hub.gameObject, "ItemTooltip", true).AddComponent<UIItem_Tooltip>());
		Placeholders.Fill(tooltip, 1);
		Panels.Nest(tooltip);
		Panels.Nest(hub);
		hub.stoGroup.SetActive(false);
		hub.medGroup.SetActive(false);
		Travel(hub);

		Vendor<Menu_Vendor>(hub.stoGroup, "Menu_Vendor", null, "talrie");
		Menu_Medbay medbay = Vendor<Menu_Medbay>(hub.medGroup, "Menu_Medbay", set.medbayStock, "medbay");
		medbay.DIFF_Easy_Table = medbay.DIFF_Norm_Table = medbay.DIFF_Hard_Table = medbay.DIFF_Hardcore_Table = set.medbayStock;
		medbay.DIFF_Easy_Kits_Min = medbay.DIFF_Norm_Kits_Min = medbay.DIFF_Hard_Kits_Min = medbay.DIFF_Hardcore_Kits_Min = 1;
		medbay.DIFF_Easy_Kits_Max = medbay.DIFF_Norm_Kits_Max = medbay.DIFF_Hard_Kits_Max = medbay.DIFF_Hardcore_Kits_Max = 1;
		// The refund of the selected member's spent ability points.
		Wiring.Click(medbay.resetPointsButton, medbay.resetPoints);

		Menu_CharacterInventory loadout = CharacterMenus(hub, canvas);
		GameObject menus = loadout.transform.parent.gameObject;
		Menu_CharacterSelector selector = loadout.CharacterSelector;
		// The hub's character button opens the selector on the party and the loadout beside it.
		Button characterButton = Child(menus, "characterButton", true).AddComponent<Button>();
		characterButton.onClick.AddListener(() => { selector.Show(); loadout.Show(); });

		// The mailbox: its list of mails and the mail being read. mailButton (shown while mail waits) opens it; the read mail's
		// buttons collect its credits, take its items or delete it; the close button of either closes the mailbox.
		MailSystem mail = Child(canvas, "MailSystem", true).AddComponent<MailSystem>();
		mail.MailItemPrefab = set.mailItem;
		mail.ItemIconPrefab = set.purchaseIcon;
		mail.mailButton = Wiring.Click(mail.gameObject, "mailButton", mail.Button_OpenMailbox).gameObject;
		Placeholders.Fill(mail, 1);
		Wiring.Click(mail.button_takeCredits, mail.Button_TakeCredits);
		Wiring.Click(mail.button_takeAll, mail.Button_TakeItems);
		Wiring.Click(mail.button_delete, mail.Button_DeleteMail);
		Panels.Nest(mail);
		Wiring.Click(mail.MailBoxObjects, "closeMailboxButton", mail.Button_CloseMailbox);
		Wiring.Click(mail.MailItemObjects, "closeMailButton", mail.Button_CloseMailbox);
		mail.MailBoxObjects.SetActive(false);
		mail.MailItemObjects.SetActive(false);
		mail.mailButton.SetActive(false);

		Child(canvas, "SyndromeManager", true).AddComponent<SyndromeManager>();
	}

	// The hub's places, each reached by its button beside the menu hotkeys (shown while the crew stands in the hub) and
	// left by the hubButton in its group: the bar, the store, the medbay, the black market, the hackshop and the
	// seasonal places.
	static void Travel(HubControl hub)
	{
		var places = new[] { ("sam", "barButton", hub.samGroup), ("sto", "storeButton", hub.stoGroup), ("med", "medbayButton", hub.medGroup),
			("market", "marketButton", hub.marketGroup), ("hackshop", "hackshopButton", hub.hackshopGroup),
			("LNY", "lunarButton", hub.LNYGroup), ("HAL", "halloweenButton", hub.HALGroup) };
		foreach ((string location, string name, GameObject group) in places)
		{
			if (group == null) continue;
			Wiring.Click(hub.menuHotkeys, name).onClick.AddStringPersistentListener(hub.TravelTo, location);
			Wiring.Click(group, "hubButton").onClick.AddStringPersistentListener(hub.TravelTo, "hub");
		}
	}

	// A shop: the menu, its stock panel (with the sell panel that takes items back) and the player's
	// backpack beside it.
	public static T Vendor<T>(GameObject group, string name, LootTable stock, string vendorType, Type panelType = null) where T : Menu_Vendor
	{
		Set set = Assets();
		T menu = Child(group, name, true).AddComponent<T>();
		UIVendor panel = (UIVendor)Child(menu.gameObject, "vendorPanel", true).AddComponent(panelType ?? typeof(UIVendor));
		panel.VendorPanel = panel;
		panel.LootTable = stock;
		panel.MinItems = panel.MaxItems = 1;
		panel.vendorType = vendorType;
		panel.ItemIconPrefab = set.purchaseIcon;
		UIBackpack backpack = Backpack(menu.gameObject);
		backpack.vendorPanel = menu;
		SellItemIcon sell = Child(panel.gameObject, "sellPanel", true).AddComponent<SellItemIcon>();
		sell.buybackItems = new List<InventoryItem>();
		sell.backpackPanel = backpack;
		sell.vendor = panel;
		Placeholders.Fill(sell, 1);
		panel.sellPanel = sell;
		panel.backpackPanel = backpack;
		panel.backpackMenu = backpack;
		Placeholders.Fill(panel, 1);
		// Its buy-back button lists what the player sold here; its sell-junk button sells the backpack's junk: pointed at, it
		// shows what the junk fetches (the simple tooltip) and dims the rest, pointed away from, no longer.
		Wiring.Click(panel.buyBackButton.AddComponent<Button>(), panel.itemBuyBack);
		Button sellJunk = Wiring.Click(panel.autoVendorButton.AddComponent<Button>(), panel.AutoVendorJunk);
		Wiring.On(sellJunk, EventTriggerType.PointerEnter, panel.CalculateAutoVendorValue);
		Wiring.On(sellJunk, EventTriggerType.PointerExit, panel.ClearAutoVendor);
		Wiring.On(sellJunk, EventTriggerType.PointerExit, panel.AutoVendor_showSimpleTooltip.OnPointerExit);
		menu.vendorPanel = panel;
		menu.BackpackUI = backpack;
		// The medbay sets its stock panel's table by difficulty.
		Menu_Medbay medbay = menu as Menu_Medbay;
		if (medbay)
		{
			medbay.DIFF_VendorPanel = panel;
			medbay.syndromeItemPrefab = set.syndromeItem;
		}
		Placeholders.Fill(menu, 1, "upgradePanel", "gearPanel", "hack_launch", "characterSelector");
		return menu;
	}

	// The character menus (the hub's, and the mission's): the selector and the loadout with its backpack, which hears the
	// backpack's clicks.
	public static Menu_CharacterInventory CharacterMenus(HubControl hub, GameObject canvas)
	{
		GameObject menus = Child(canvas, "CharacterMenus", true);
		Menu_CharacterSelector selector = Child(menus, "CharacterSelector", false).AddComponent<Menu_CharacterSelector>();
		Menu_CharacterInventory loadout = Child(menus, "Menu_CharacterInventory", false).AddComponent<Menu_CharacterInventory>();
		selector.loadoutPanel = loadout;
		Placeholders.Fill(selector, 1, "overviewPanel");
		loadout.CharacterSelector = selector;
		loadout.hub = hub;
		loadout.BackpackUI = Backpack(loadout.gameObject);
		loadout.BackpackUI.loadoutPanel = loadout;
		loadout.BackpackUI.isInLoadout = true;
		loadout.BackpackUI.Listeners = new[] { loadout.gameObject };
		Placeholders.Fill(loadout, 2);
		Panels.Nest(loadout);
		Wiring.Loadout(loadout);
		Wiring.Syndromes(loadout.syndromePanel, loadout.syndrome_some, loadout.Button_SyndromeCheck);
		return loadout;
	}

	public static UIBackpack Backpack(GameObject parent)
	{
		UIBackpack backpack = Child(parent, "BackpackUI", true).AddComponent<UIBackpack>();
		backpack.ItemIconPrefab = Assets().backpackIcon;
		backpack.BankWidget = s_bank;
		// The trash icon takes an item dropped on it (lit while one is dragged); the confirmation asks before a rarer item goes,
		// its buttons destroying it or keeping it.
		backpack.DiscardIcon = Child(backpack.gameObject, "DiscardIcon", true).AddComponent<DiscardItemIcon>();
		backpack.DiscardIcon.backpack = backpack;
		Placeholders.Fill(backpack.DiscardIcon, 1);
		backpack.DiscardIcon.HighlightImage.gameObject.SetActive(false);
		Wiring.On(backpack.DiscardIcon, EventTriggerType.Drop, backpack.DiscardIcon.AcceptDroppedItem);
		backpack.confirmWindow = Child(backpack.gameObject, "confirmWindow", false);
		backpack.confirmText = Child(backpack.confirmWindow, "confirmText").AddComponent<Text>();
		Wiring.Click(backpack.confirmWindow, "confirmDestroyButton", backpack.BTN_ConfirmDestroy);
		Wiring.Click(backpack.confirmWindow, "cancelDestroyButton", backpack.BTN_CancelDestroy);
		Placeholders.Fill(backpack, 2, "vendorPanel", "loadoutPanel", "deckPanel", "stash", "sellPanel", "iSort",
			"eonCube_txt", "lunarCoin_txt", "skullCandy_txt");
		return backpack;
	}

	// The hub being built's credit counter.
	static UI_BankWidget s_bank;
}
