// The hub's menus beside the store and medbay: the character overview (rename, portrait, dismiss), the menu hotkeys that
// open the character menus, the info log with the factions' standing and the codex, the stash, the auction, and the mail
// a job sends with credits and items; made of the game's own classes, art blank.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GameObjects;

public static class HubMenus
{
	// The job's mail: the client's thanks, with credits, a stim and stolen goods (a data core that can be auctioned)
	// attached, sent when the data is downloaded; the data is also the first file of the codex's dossier.
	public const string JobMailSubject = "Job Bonus";
	public const int JobMailCredits = 200;
	public const string DataCoreName = "Stolen Data Core";

	// Made once a process, as assets on disk are.
	static InventoryItem s_dataCore;

	public static void AddJobMail(GameObject option)
	{
		if (s_dataCore == null)
		{
			s_dataCore = EngineHost.NewPrefab("DataCore").AddComponent<InventoryItem>();
			s_dataCore.Type = InventoryItem.ItemType.Junk;
			s_dataCore.BaseName = s_dataCore.DisplayName = DataCoreName;
			s_dataCore.ItemLevel = 1;
			s_dataCore.canBeAuctioned = true;
		}
		EventEffect_CreateMail mail = option.AddComponent<EventEffect_CreateMail>();
		mail.items.Add(HubContent.Stim);
		mail.items.Add(s_dataCore);
		mail.credits = JobMailCredits;
		mail.message = "Nice work, {nameHero}. A little extra for you.";
		mail.senderName = "Station";
		mail.subject = JobMailSubject;
		mail.preserveOnFail = true;
		// The data holds the first file of the faction's dossier in the codex.
		EventEffect_SetStoryKey file = option.AddComponent<EventEffect_SetStoryKey>();
		file.key = "LORE_Syndicate_0";
		file.setTo = 1;
	}

	// Beside the selector and its inventory and abilities menus: the overview, the info log, the stash and the
	// auction, each closed until its button opens it; the menu hotkeys press the character menus' buttons.
	public static void AddToHub(HubControl hub, GameObject canvas)
	{
		GameObject menus = canvas.transform.Find("CharacterMenus").gameObject;
		Menu_CharacterSelector selector = menus.transform.Find("CharacterSelector").GetComponent<Menu_CharacterSelector>();
		Menu_CharacterOverview overview = Overview(hub, menus, selector);
		Menu_InfoLog log = InfoLog(hub, canvas);
		AddStash(canvas);
		AddAuction(canvas, overview.Backpack.ItemIconPrefab);

		// C, I, B and J press the overview's, inventory's, abilities' and info log's buttons; pressed again, or
		// closeMenusButton, closes the menus. Ability points' notice opens the abilities.
		Hub_Hotkeys hotkeys = hub.menuHotkeys.AddComponent<Hub_Hotkeys>();
		hotkeys.charSelect = selector;
		hotkeys.HotkeyString = new[] { "CharacterMenu", "InventoryMenu", "AbilityMenu", "InfoMenu" };
		hotkeys.UI_Hotkey = new[] { Button(menus, "overviewButton", () => { selector.Show(); overview.Show(); }),
			menus.transform.Find("characterButton").GetComponent<Button>(), menus.transform.Find("abilitiesButton").GetComponent<Button>(),
			Button(canvas, "infoLogButton", log.Show) };
		for (int i = 0; i < hotkeys.UI_Hotkey.Length; i++)
		{
			string key = hotkeys.HotkeyString[i];
			hotkeys.UI_Hotkey[i].onClick.AddListener(() => hotkeys.activeHotkey(key));
		}
		hotkeys.escButton = Button(menus, "closeMenusButton", () =>
		{
			selector.Hide(); selector.loadoutPanel.Hide(); selector.abilityPanel.Hide(); overview.Hide(); log.Hide(); hotkeys.Reset();
		});
		TpNotifier points = Child(canvas, "TpNotifier", true).AddComponent<TpNotifier>();
		Placeholders.Fill(points, 1);
		Panels.Nest(points);
		// The new-game screen turns the hub's keys off until the crew is made.
		hub.NewGame.GameObjectsToDisable = new[] { hub.menuHotkeys, hub.escHotkeys };
	}

	// The selector's next and previous buttons, and the overview of the selected character: its card, gear, abilities,
	// standing and ailments (a click on their line shows their details), the backpack, the image panel (editCharacterBtn opens
	// it; a file name from the data folder's Images/ and imageButton set the portrait, resetImagesButton resets it;
	// renameButton renames), and the dismiss button with its confirmation.
	public static Menu_CharacterOverview Overview(HubControl hub, GameObject menus, Menu_CharacterSelector selector)
	{
		Menu_CharacterOverview overview = Child(menus, "Menu_CharacterOverview", false).AddComponent<Menu_CharacterOverview>();
		overview.CharacterSelector = selector;
		overview.hub = hub;
		overview.Backpack = HubContent.Backpack(overview.gameObject);
		Placeholders.Fill(overview, 2);
		Panels.Nest(overview);
		Wiring.Unequip(overview, overview.WeaponSlot, overview.ArmorSlot, overview.ShieldSlot, overview.AccessorySlot);
		selector.overviewPanel = overview;
		selector.nextBtn.AddComponent<Button>().onClick.AddListener(() => selector.NextCharacter(1));
		selector.prevBtn.AddComponent<Button>().onClick.AddListener(() => selector.NextCharacter(-1));
		overview.imagePanel.SetActive(false);
		overview.fireCharacterPanel.SetActive(false);
		overview.editCharacterBtn.AddComponent<Button>().onClick.AddListener(() => overview.BTN_ShowImagePanel(true));
		Button(overview.imagePanel, "renameButton", overview.BTN_CheckName);
		Button(overview.imagePanel, "imageButton", () => overview.IMG_Check("character"));
		Button(overview.imagePanel, "imageCloseButton", () => overview.BTN_ShowImagePanel(false));
		// Beside imageButton, resetImagesButton puts back the class's own pictures.
		Wiring.Click(overview.imagePanel, "resetImagesButton", overview.BTN_ResetCustomImages);
		Wiring.Syndromes(overview.syndromePanel, overview.syndrome_some, overview.Button_SyndromeCheck);
		overview.fireCharacterBtn.AddComponent<Button>().onClick.AddListener(overview.FireCharacterShow);
		Button(overview.fireCharacterPanel, "confirmFireButton", () => { overview.fireCharacterPanel.SetActive(false); overview.BTN_ConfirmFireCharacter(); });
		Button(overview.fireCharacterPanel, "cancelFireButton", () => overview.fireCharacterPanel.SetActive(false));
		return overview;
	}

	// The info log: a tab for each known faction with its standing (its item follows the faction), the Syndicate's,
	// the first job's Station's and the generated jobs' Cartel's, a tab no faction fills (it lists minor factions), the
	// icon a faction's standing is shown by, and the codex.
	public static Menu_InfoLog InfoLog(HubControl hub, GameObject canvas)
	{
		Menu_InfoLog log = Child(canvas, "Menu_InfoLog", false).AddComponent<Menu_InfoLog>();
		log.hub = hub;
		log.RepIconPrefab = EngineHost.NewPrefab("RepIcon").AddComponent<UIFactionReputation>();
		Placeholders.Fill(log.RepIconPrefab, 1, "InfoLog", "eventPopup", "ReputationSlider");
		Panels.Nest(log.RepIconPrefab);
		for (int i = 0; i < 4; i++)
		{
			FactionTab tab = Child(log.gameObject, "FactionTab" + i, true).AddComponent<FactionTab>();
			tab.InfoLog = log;
			tab.faction = i == 0 ? HubContent.Faction : i == 1 ? MissionScene.Faction : i == 2 ? JobContent.Rival : null;
			tab.factionItem = Child(tab.gameObject, "FactionItem", false).AddComponent<FactionItem>();
			tab.factionItem.InfoLog = log;
			tab.factionItem.bossFaction = tab.factionItem.isBossRep = tab.faction;
			Placeholders.Fill(tab.factionItem, 1, "eventPopup", "ReputationSlider");
			Panels.Nest(tab.factionItem);
			Placeholders.Fill(tab, 1);
			if (tab.faction) tab.factionName.text = tab.faction.Name;
			Button(tab.gameObject, "tabButton", tab.Button_ShowTab);
			log.tabs.Add(tab);
		}
		Placeholders.Fill(log, 2);
		Panels.Nest(log);
		Button(log.gameObject, "infoLogCloseButton", log.Hide);
		log.loreInteface.SetActive(false);

		// The codex: the faction's dossier of five entries, each open once its key is found, listed in the log
		// (an entry's button shows it, the sixth button claims the finished dossier).
		LoreControl lore = Child(canvas, "LoreControl", true).AddComponent<LoreControl>();
		var dossier = new LoreObject();
		dossier.id = "LORE_Syndicate";
		dossier.corp = HubContent.Faction;
		dossier.title = "Syndicate Dossier";
		dossier.loreItems = new LoreItem[5];
		for (int i = 0; i < 5; i++)
		{
			dossier.loreItems[i] = new LoreItem();
			dossier.loreItems[i].key = "LORE_Syndicate_" + i;
			dossier.loreItems[i].title = "Syndicate file " + (i + 1);
			dossier.loreItems[i].description = "What the crew has learned of the Syndicate.";
		}
		lore.loreObjects.Add(dossier);
		LoreItemObject row = EngineHost.NewPrefab("LoreItemObject").AddComponent<LoreItemObject>();
		row.itemButtons = new Button[6];
		for (int i = 0; i < 6; i++)
		{
			row.itemButtons[i] = Child(row.gameObject, "itemButton" + i, true).AddComponent<Button>();
			row.itemButtons[i].gameObject.AddComponent<Image>();
			if (i < 5) row.itemButtons[i].onClick.AddIntPersistentListener(row.BTN_ShowLore, i);
			else Wiring.Click(row.itemButtons[i], row.BTN_CollectLoreDossier);
		}
		Placeholders.Fill(row, 1, "auctionPrefab", "loreInterface", "completeParticle", "getClickParticle");
		lore.loreItemUIPrefab = row;
		return log;
	}

	// The stash (stashButton opens it): its three tabs beside a backpack of its own, each tab's button (StashButton0 to 2)
	// showing its own items; a right click moves an item across.
	static void AddStash(GameObject canvas)
	{
		GameObject menu = Child(canvas, "StashMenu", false);
		UIBackpack backpack = HubContent.Backpack(menu);
		UIBackpackStash stash = Child(menu, "UIBackpackStash", true).AddComponent<UIBackpackStash>();
		stash.uibackpack = backpack;
		stash.ItemIconPrefab = backpack.ItemIconPrefab;
		Placeholders.Fill(stash, 2, "vendorPanel", "loadoutPanel", "deckPanel", "stash", "sellPanel", "iSort", "confirmWindow",
			"eonCube_txt", "lunarCoin_txt", "skullCandy_txt", "inventoryStash", "backpack", "characters");
		RectTransform[] tabs = { stash.StashButton0, stash.StashButton1, stash.StashButton2 };
		for (int i = 0; i < tabs.Length; i++) tabs[i].gameObject.AddComponent<Button>().onClick.AddIntPersistentListener(stash.BTN_SetActiveStash, i);
		Button(canvas, "stashButton", () => menu.SetActive(true));
		Button(menu, "stashCloseButton", () => menu.SetActive(false));
	}

	// The auction (auctionButton opens it): the auctionable items of the backpack (a right click puts one up), the item
	// up for auction with the factions' offers (a click on one picks it, confirmOfferBtn takes it) and the fence's own
	// offer (auction_draalOfferBtn), and the cancel.
	static void AddAuction(GameObject canvas, UIItem iconPrefab)
	{
		Menu_Auction auction = Child(canvas, "Menu_Auction", false).AddComponent<Menu_Auction>();
		auction.inventoryAuctionItemPrefab = iconPrefab;
		auction.itemsContainer = Child(Child(auction.gameObject, "itemsList", false), "itemsContainer", true).transform;
		auction.auction_object = Child(auction.gameObject, "auction_object", false);
		auction.auction_icon = Icon(iconPrefab, auction.auction_object, "auction_icon");
		auction.offersContainers = Child(auction.auction_object, "offersContainers", true).transform;
		AuctionOfferItem offer = EngineHost.NewPrefab("AuctionOfferItem").AddComponent<AuctionOfferItem>();
		offer.gameObject.AddComponent<Animator>().enabled = false;
		offer.offerItemIcon = Icon(iconPrefab, offer.gameObject, "offerItemIcon");
		Placeholders.Fill(offer, 1, "auctionMenu");
		Wiring.Click(offer.gameObject.AddComponent<Button>(), offer.BTN_OfferSelected);
		auction.AuctionOfferItemPrefab = offer;
		// The fence's offer, its text on it, stands among the offers (the refresh after a sale hides them), its canvas
		// group dimming it while a faction's offer is looked at.
		auction.auction_draalOfferBtn = Child(auction.offersContainers.gameObject, "auction_draalOfferBtn", true);
		auction.auction_draalOffer = Child(auction.auction_draalOfferBtn, "auction_draalOffer", true).AddComponent<Text>();
		auction.draalCanvas = auction.auction_draalOfferBtn.AddComponent<CanvasGroup>();
		auction.auction_draalOfferBtn.AddComponent<Button>().onClick.AddListener(auction.BTN_AcceptDraalsOffer);
		Placeholders.Fill(auction, 1);
		Panels.Nest(auction);
		auction.auction_cancel.AddComponent<Button>().onClick.AddListener(auction.BTN_CancelAuction);
		auction.confirmOfferBtn.AddComponent<Button>().onClick.AddListener(auction.OfferConfirmed);
		Button(auction.gameObject, "declineOfferButton", auction.OfferDeclined);
		Button(canvas, "auctionButton", auction.Show);
		Button(auction.gameObject, "auctionCloseButton", auction.Hide);
	}

	static UIItem Icon(UIItem prefab, GameObject parent, string name)
	{
		UIItem icon = Object.Instantiate(prefab);
		icon.name = name;
		icon.transform.SetParent(parent.transform, false);
		return icon;
	}

	static Button Button(GameObject parent, string name, UnityAction onClick)
	{
		Button button = Child(parent, name, true).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}
}
