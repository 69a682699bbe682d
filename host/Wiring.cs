// What the scenes and prefabs wire in the inspector: buttons' onClick persistent calls and drop and pointer targets' EventTrigger
// entries, each calling the handler the scene gives it.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static GameObjects;
using UITrigger = UnityEngine.EventSystems.EventTrigger;

public static class Wiring
{
	// The object's EventTrigger (added if it has none) gets an entry for the event that calls the handler.
	public static void On(Component target, EventTriggerType id, UnityAction<BaseEventData> handler)
	{
		Entry(target, id).callback.AddListener(handler);
	}

	// An entry calling the target's parameterless method, kept as the inspector keeps it (a prefab's copies call their own).
	public static void On(Component target, EventTriggerType id, UnityAction handler)
	{
		Entry(target, id).callback.AddPersistentListener(handler);
	}

	static UITrigger.Entry Entry(Component target, EventTriggerType id)
	{
		UITrigger trigger = target.GetComponent<UITrigger>() ?? target.gameObject.AddComponent<UITrigger>();
		var entry = new UITrigger.Entry { eventID = id };
		trigger.triggers.Add(entry);
		return entry;
	}

	// The character menu's equipment slots take an item dropped on them; a click on one takes its gear off.
	public static void Loadout(Menu_CharacterInventory menu)
	{
		foreach (LoadoutSlotIcon slot in new[] { menu.Weapon, menu.Armor, menu.Shield, menu.Accessory })
			On(slot, EventTriggerType.Drop, slot.AcceptDroppedItem);
		Unequip(menu, menu.Weapon, menu.Armor, menu.Shield, menu.Accessory);
	}

	// A menu's equipment slots: each a button that has the menu take the slot's gear off (UnequipItem given the slot).
	public static void Unequip(SCMenu menu, params LoadoutSlotIcon[] slots)
	{
		foreach (LoadoutSlotIcon slot in slots)
			slot.gameObject.AddComponent<Button>().onClick.AddObjectPersistentListener<LoadoutSlotIcon>(menu.UnequipItem, slot);
	}

	// A character menu's line of ailments, clicked, shows their details in its panel (check, the menu's Button_SyndromeCheck);
	// a click on the panel puts it away.
	public static void Syndromes(GameObject panel, Text line, UnityAction check)
	{
		panel.SetActive(false);
		panel.AddComponent<Button>().onClick.AddBoolPersistentListener(panel.SetActive, false);
		Click(line.gameObject.AddComponent<Button>(), check);
	}

	// The button (a new child of the parent with that name, or the one given) calls the handlers, in order.
	public static Button Click(GameObject parent, string name, params UnityAction[] handlers)
	{
		return Click(Child(parent, name, true).AddComponent<Button>(), handlers);
	}

	public static Button Click(Button button, params UnityAction[] handlers)
	{
		foreach (UnityAction handler in handlers) button.onClick.AddPersistentListener(handler);
		return button;
	}

	// The title's Quit button, and the message of the day's link, which opens its page.
	public static void Title(MainScreen main)
	{
		Click(main.gameObject, "quitButton", main.Button_Quit);
		Click(main.url.gameObject.AddComponent<Button>(), main.url.GoTo);
	}

	// The party select's launch button, and the button of its party member prefab, which selects that member (the
	// prefab's copies each call their own).
	public static void PartySelect(UI_PartySelect select)
	{
		Click(select.StartMissionButton, select.StartMission);
		Click(select.characterPrefab.button, select.characterPrefab.buttonClick);
	}

	// The new-game screen: the recruit screen's controls (below), its create button beginning the backstory, each origin
	// card selecting itself, the proceed button going on to the next step and the back button back to the step before.
	public static void NewGame(Menu_NewGame menu)
	{
		Recruit(menu, menu.panel, menu.BTN_CreateCharacter);
		Click(menu.createButton, menu.BTN_Proceed);
		Click(menu.BackBtn.AddComponent<Button>(), menu.BTN_Previous);
		foreach (ClassOrigin card in new[] { menu.classOrigin_A, menu.classOrigin_B, menu.classOrigin_C })
			card.gameObject.AddComponent<Button>().onClick.AddObjectPersistentListener<ClassOrigin>(menu.BTN_ClassOriginSelected, card);
	}

	// A recruit screen (the medbay's hiring, the new-game screen): in the panel that shows with it, a class button for
	// each class on offer, labelled, in the order of the list (setClass given its index), the Prototype's under the
	// `proto` object the menu shows once it is unlocked; the gender toggles, one on at a time, a click on one stating the
	// preference; the name field's end of edit keeping a typed name; the main button.
	public static void Recruit(Menu_Recruit menu, GameObject panel, UnityAction recruit)
	{
		if (menu.proto == null) menu.proto = Child(panel, "proto");
		for (int i = 0; i < menu.playerClasses.Count; i++)
		{
			CharacterClass c = menu.playerClasses[i];
			Button button = Click(c.InternalName == CharacterClass.ClassName.Prototype ? menu.proto : panel, "classButton_" + c.name);
			button.gameObject.AddComponent<Text>().text = c.DisplayName;
			button.onClick.AddIntPersistentListener(menu.setClass, i);
			menu.characterButtons.Add(button.gameObject);
		}
		ToggleGroup genders = menu.gameObject.AddComponent<ToggleGroup>();
		menu.maleToggle.group = menu.femaleToggle.group = genders;
		On(menu.maleToggle, EventTriggerType.PointerClick, e => menu.BUTTON_GenderPref("Male"));
		On(menu.femaleToggle, EventTriggerType.PointerClick, e => menu.BUTTON_GenderPref("Female"));
		menu.nameInputPanel.onEndEdit.AddListener(text => menu.EnteredCustomName());
		Click(menu.recruitButton, recruit);
	}

	// New Game+: the picked save's start button opens the difficulty panel on the save's difficulty and ironmode; in it,
	// each tier's button (labelled) sets the run's difficulty (-1 to 2) and shows its tip while pointed at, the ironmode
	// toggle sets the run's ironmode and describes it while pointed at, and the start button begins the run.
	public static void NewGamePlus(Menu_NewGamePlus menu)
	{
		Click(menu.LoadButton, menu.BTN_ShowDifficultyPanel);
		GameObject[] tiers = { menu.DIFF_story, menu.DIFF_standard, menu.DIFF_challenge, menu.DIFF_hardcore };
		for (int i = 0; i < tiers.Length; i++)
		{
			int tip = i;
			Button tier = tiers[i].AddComponent<Button>();
			tier.gameObject.AddComponent<Text>().text = menu.difficultyNames[i];
			tier.onClick.AddIntPersistentListener(menu.BTN_SetNewDifficulty, i - 1);
			On(tier, EventTriggerType.PointerEnter, e => menu.ShowDifficultyTip(tip));
			On(tier, EventTriggerType.PointerExit, menu.ClearDifficultyTip);
		}
		menu.ironmodeToggle.onValueChanged.AddPersistentListener(menu.BTN_IronmodeToggle);
		On(menu.ironmodeToggle, EventTriggerType.PointerEnter, menu.describeIronmode);
		Click(menu.difficultyPanel, "NGStartButton", menu.main.Button_NewGamePlus);
	}

	// The graphics options' resolution arrows, the keep and revert buttons of the new resolution's confirmation, and
	// the back button that drops an unapplied field of view and closes the options.
	public static void Graphics(UI_Options_Graphics graphics)
	{
		Click(graphics.gameObject, "resolutionUpButton", graphics.Button_UpResolution);
		Click(graphics.gameObject, "resolutionDownButton", graphics.Button_DownResolution);
		Click(graphics.confirmPanel, "keepButton").onClick.AddBoolPersistentListener(graphics.endTimer, true);
		Click(graphics.confirmPanel, "revertButton").onClick.AddBoolPersistentListener(graphics.endTimer, false);
		Click(graphics.gameObject, "graphicsBackButton", graphics.CancelSettings)
			.onClick.AddBoolPersistentListener(graphics.transform.parent.gameObject.SetActive, false);
	}
}
