// The mission scene's menus: the objective panel, the mission hotkeys and the menus they open (escape menu with the quicksave, save
// and load, and abort; character, abilities, inventory, info log, mini map), made of the game's own classes; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GameObjects;

public static class MissionMenus
{
	// A line of the objective panel, made once a process as a prefab on disk is.
	static ObjectiveItema s_objectiveItem;

	static ObjectiveItema ObjectiveItem()
	{
		if (s_objectiveItem != null) return s_objectiveItem;
		s_objectiveItem = EngineHost.NewPrefab("ObjectiveItem").AddComponent<ObjectiveItema>();
		Placeholders.Fill(s_objectiveItem, 1);
		return s_objectiveItem;
	}

	// The explore canvas: the objective panel the mission finds at its start and updates as objectives change, the ability-point
	// notifier, the menus behind the mission hotkeys, and the mission's error popup (up through exploring, hacks and fights).
	public static void AddToScene(List<GameObject> roots, CombatManager combat)
	{
		GameObject canvas = Root(roots, "ExploreCanvas");
		canvas.AddComponent<Canvas>();
		Scenes.AddErrorPanel(canvas);
		MissionProgressPanel objectives = Child(canvas, "MissionProgressPanel").AddComponent<MissionProgressPanel>();
		objectives.ObjectiveItemPrefab = ObjectiveItem();
		Placeholders.Fill(objectives, 1);
		TpNotifier points = Child(canvas, "TpNotifier").AddComponent<TpNotifier>();
		Placeholders.Fill(points, 1);
		Panels.Nest(points);

		// The menus open in a view that locks the explore controls while it is up.
		GameObject menus = Child(canvas, "Menus", false);
		UIView view = menus.AddComponent<UIView>();
		var shown = new List<SCMenu>();

		// The hotkeys (on once the mission starts): Menu, CharacterMenu, AbilityMenu (the ability-point shortcut's), InventoryMenu,
		// InfoMenu and MiniMap, each clicking its button; a second press of the same key clicks the close button.
		Hub_Hotkeys hotkeys = Child(canvas, "MenuHotkeys").AddComponent<Hub_Hotkeys>();
		hotkeys.missionMode = true;
		hotkeys.enabled = false;
		hotkeys.HotkeyString = new[] { "Menu", "CharacterMenu", "AbilityMenu", "InventoryMenu", "InfoMenu", "MiniMap" };
		hotkeys.UI_Hotkey = new Button[hotkeys.HotkeyString.Length];
		UnityAction close = () =>
		{
			foreach (SCMenu m in shown) if (m.IsShown()) m.Hide();
			shown.Clear();
			if (menus.activeSelf) view.DeactivateUIView();
			combat.BTN_SetInEscapeMenu(false);
			hotkeys.Reset();
		};
		hotkeys.escButton = Button(hotkeys.gameObject, "closeMenuButton", close);
		int next = 0;
		// A hotkey's button: what is open closes, the view comes up with the menus and the hotkey is marked active.
		System.Action<string, UnityAction> hotkey = (name, open) =>
		{
			string key = hotkeys.HotkeyString[next];
			hotkeys.UI_Hotkey[next++] = Button(hotkeys.gameObject, name, () =>
			{
				close();
				view.ActivateUIView();
				open();
				hotkeys.activeHotkey(key);
			});
		};
		System.Action<SCMenu[]> show = list => { foreach (SCMenu m in list) { m.Show(); shown.Add(m); } };

		// The escape menu: save and quit to the title or the desktop (the quicksave), abort, resume.
		GameObject escape = Child(menus, "EscapeMenu", false);
		Quicksave quicksave = escape.AddComponent<Quicksave>();
		quicksave.combatManager = combat;
		quicksave.saveScreen = Child(escape, "SaveScreen", false);
		quicksave.saveButton = Button(escape, "saveQuitButton", quicksave.Quicksave_ToTitle);
		Button(escape, "saveExitButton", quicksave.Quicksave_ToExit);
		// Save and load (shown on the lowest difficulty outside ironmode): the save menu, whose new save is a mission save.
		Menu_SaveLoad saves = OptionsContent.AddSaveLoad(menus);
		Button confirmSave = saves.newSavePanel.transform.Find("confirmSaveButton").GetComponent<Button>();
		confirmSave.onClick.RemoveAllListeners();
		confirmSave.onClick.AddListener(saves.Confirm_NewSave_OnMission);
		quicksave.saveLoadButton = Button(escape, "saveLoadButton", () => { show(new SCMenu[] { saves }); saves.EnterSaveMode(); });
		quicksave.tipText = Child(escape, "saveTipText", false).AddComponent<Text>();
		EncyclopediaPanelController abort = escape.AddComponent<EncyclopediaPanelController>();
		abort.combatManager = combat;
		abort.abortButton = Button(escape, "abortButton", abort.AbortCheck);
		abort.tipText = Child(escape, "abortTipText", false).AddComponent<Text>();
		abort.abortScreen = Child(escape, "AbortScreen", false);
		Button(abort.abortScreen, "confirmAbortButton", abort.AbortMission);
		Button(abort.abortScreen, "cancelAbortButton", () => abort.abortScreen.SetActive(false));
		abort.noAbortScreen = Child(escape, "NoAbortScreen", false);
		Button(abort.noAbortScreen, "closeNoAbortButton", () => abort.noAbortScreen.SetActive(false));
		Button(escape, "resumeButton", close);
		hotkey("escapeMenuButton", () => { combat.BTN_SetInEscapeMenu(true); escape.SetActive(true); });

		// The mini map with the map's name and its explored share, the map's camera it switches on and its level buttons.
		MiniMap map = roots.Find(r => r.name == "MiniMap").GetComponent<MiniMap>();
		Child(map.gameObject, "MiniMapCamera").AddComponent<Camera>();
		map.levelUp.onClick.AddListener(map.LEVEL_up);
		map.levelDown.onClick.AddListener(map.LEVEL_down);
		Menu_MiniMap miniMap = Child(menus, "Menu_MiniMap", false).AddComponent<Menu_MiniMap>();
		Placeholders.Fill(miniMap, 1);

		// The character menus, as the hub's: the selector on the party, the overview, the abilities and the loadout with the backpack;
		// and the info log.
		Menu_CharacterInventory loadout = HubContent.CharacterMenus(null, menus);
		Menu_CharacterSelector selector = loadout.CharacterSelector;
		TooltipContent.AddToHub(null, menus);
		Menu_CharacterOverview overview = HubMenus.Overview(null, selector.transform.parent.gameObject, selector);
		Menu_InfoLog infoLog = HubMenus.InfoLog(null, menus);
		infoLog.transform.Find("infoLogCloseButton").GetComponent<Button>().onClick.AddListener(close);
		// The codex the log lists stays up with the canvas: the level places its lore items from it; so does the simple
		// tooltip, which the mission vendor's sell-junk button shows too.
		menus.transform.Find("LoreControl").SetParent(canvas.transform, false);
		menus.transform.Find("SimpleTooltip").SetParent(canvas.transform, false);

		// The ability-point notice, clicked, opens the abilities on the character it is for.
		hotkeys.charSelect = selector;
		points.notifier.AddComponent<Button>().onClick.AddListener(hotkeys.TPShortcut);

		hotkey("characterButton", () => show(new SCMenu[] { selector, overview }));
		hotkey("abilityMenuButton", () => show(new SCMenu[] { selector, selector.abilityPanel }));
		hotkey("inventoryButton", () => show(new SCMenu[] { selector, loadout }));
		hotkey("infoLogButton", () => show(new SCMenu[] { infoLog }));
		hotkey("miniMapButton", () => show(new SCMenu[] { miniMap }));
	}

	static Button Button(GameObject parent, string name, UnityAction onClick)
	{
		Button button = Child(parent, name).AddComponent<Button>();
		button.onClick.AddListener(onClick);
		return button;
	}
}
