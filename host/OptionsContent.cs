// The title's and the hub's menus for options (graphics, sound, controls), saves and leaving to the title, and the key bindings a scene's cObject defines, made of the game's own components; art stays blank.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static GameObjects;

// The inputs the scenes' cObject defines with their default keys (a binding saved earlier wins), in the order the
// controls menu lists them: fifteen, then the eye-tracking hotkey at index 15.
public static class Bindings
{
	public static void Set()
	{
		cInput.SetKey("MoveForward", "W", "UpArrow");
		cInput.SetKey("MoveBack", "S", "DownArrow");
		cInput.SetKey("StrafeLeft", "A");
		cInput.SetKey("StrafeRight", "D");
		cInput.SetKey("TurnLeft", "Q", "LeftArrow");
		cInput.SetKey("TurnRight", "E", "RightArrow");
		cInput.SetKey("Wait", "Space");
		cInput.SetKey("CharacterMenu", "C");
		cInput.SetKey("InventoryMenu", "I");
		cInput.SetKey("AbilityMenu", "B");
		cInput.SetKey("InfoMenu", "J");
		cInput.SetKey("MiniMap", "M");
		cInput.SetKey("Mouse1", "Mouse1");
		cInput.SetKey("Interact", "F");
		cInput.SetKey("Menu", "Escape");
		cInput.SetKey("EyeX", "LeftControl");
	}
}

public static class OptionsContent
{
	sealed class Set
	{
		public UI_OptionsControlButton keyButton;
		public UISaveData saveSlot;
	}

	// Made once a process, as assets on disk are.
	static Set s_set;

	static Set Assets()
	{
		if (s_set != null) return s_set;
		s_set = new Set();
		// A key in the controls menu: the input's name and its key; a click on it waits for the new key.
		s_set.keyButton = EngineHost.NewPrefab("KeyButton").AddComponent<UI_OptionsControlButton>();
		Placeholders.Fill(s_set.keyButton, 1, "controlMenu", "waitPanel");
		Wiring.Click(s_set.keyButton.gameObject.AddComponent<Button>(), s_set.keyButton.changePrimaryKey);
		// A save in the save/load menu: its texts, the field that names it and its delete button (each copy asks its menu
		// to delete its own save).
		s_set.saveSlot = EngineHost.NewPrefab("SaveSlot").AddComponent<UISaveData>();
		Placeholders.Fill(s_set.saveSlot, 1, "saveMenu", "saveMenuNG");
		Wiring.Click(s_set.saveSlot.deleteButton.AddComponent<Button>(), s_set.saveSlot.DeleteThisData);
		return s_set;
	}

	// The title: an options menu (optionsButton opens it) and the load menu (loadButton opens it, its load button
	// goes on through the title's load path).
	public static void AddTitle(MainScreen main, GameObject canvas)
	{
		main.graphics = AddOptions(canvas);
		main.loadMenu = AddSaveLoad(canvas);
		main.loadMenu.isTitle = true;
		main.loadButton = Button(canvas, "loadButton", main.BTN_Load);
		main.loadMenu.LoadButton.onClick.AddListener(main.Button_Load);
	}

	// The hub: the escape menu (the Menu input's hotkey under escHotkeys or escapeMenuButton opens it) with options, save, load and
	// quit to title, and the popup that tells of a save.
	public static void AddHub(HubControl hub, GameObject canvas)
	{
		PopupMessage popup = Child(canvas, "PopupMessage", true).AddComponent<PopupMessage>();
		Placeholders.Fill(popup, 1);
		Panels.Nest(popup);
		GameObject escape = Child(canvas, "EscapeMenu", false);
		Button open = Button(canvas, "escapeMenuButton", () => escape.SetActive(true));
		hub.escHotkeys = Child(canvas, "escHotkeys", true);
		MenuHotkey hotkey = hub.escHotkeys.AddComponent<MenuHotkey>();
		hotkey.HotkeyString = "Menu";
		hotkey.TargetButton = open;
		Button(escape, "escapeCloseButton", () => escape.SetActive(false));

		hub.graphics = AddOptions(escape);
		Menu_SaveLoad menu = AddSaveLoad(canvas);
		menu.isHub = true;
		Button(escape, "saveGameButton", () => { menu.Show(); menu.EnterSaveMode(); });
		Button(escape, "loadGameButton", () => { menu.Show(); menu.EnterLoadMode(); });
		menu.LoadButton.onClick.AddListener(menu.LoadSelected);
		Button quit = Button(escape, "quitToTitleButton", null);
		quit.onClick.AddListener(quit.gameObject.AddComponent<UI_Button_QuitToTitle>().OnClick);
	}

	// The options menu under the parent, closed until optionsButton opens it: graphics, sound and controls, each
	// control calling its handler on a change as the scene assigns it. Returns the graphics part.
	static UI_Options_Graphics AddOptions(GameObject parent)
	{
		GameObject options = Child(parent, "OptionsMenu", false);
		Button(parent, "optionsButton", () => options.SetActive(true));
		Button(options, "optionsCloseButton", () => options.SetActive(false));

		UI_Options_Graphics graphics = Child(options, "Options_Graphics", true).AddComponent<UI_Options_Graphics>();
		graphics.fovSlider = Slider(graphics, "fovSlider", 30, 90, graphics.UpdateFov);
		graphics.gammaSlider = Slider(graphics, "gammaSlider", 0, 2, graphics.UpdateGamma);
		graphics.canvasScaleSlider = Slider(graphics, "canvasScaleSlider", 0, 1, graphics.SLIDER_SetUiScaling);
		Placeholders.Fill(graphics, 1, "qualitySlider");
		Panels.Nest(graphics);
		foreach (Toggle t in new[] { graphics.fullscreenToggle, graphics.vSynchToggle, graphics.tog_antialias, graphics.tog_fog, graphics.tog_bloom,
			graphics.tog_shadows, graphics.tog_capfps, graphics.tog_ansio, graphics.tog_uiscaling, graphics.tog_beautify })
			t.onValueChanged.AddListener(on => graphics.CheckToggles());
		Button(graphics.gameObject, "applyButton", graphics.Button_ApplySetting);
		Wiring.Graphics(graphics);

		UI_Audio_Control sound = Child(options, "Options_Sound", true).AddComponent<UI_Audio_Control>();
		sound.musicSlider = Slider(sound, "musicSlider", 0, 1, sound.Set_MusicVolume);
		sound.effectSlider = Slider(sound, "effectSlider", 0, 1, sound.Set_EffectVolume);
		sound.uiSlider = Slider(sound, "uiSlider", 0, 1, sound.Set_UiVolume);
		sound.ambientSlider = Slider(sound, "ambientSlider", 0, 1, sound.Set_AmbientVolume);
		Placeholders.Fill(sound, 1);
		Button(sound.gameObject, "soundSaveButton", sound.SaveAndExit);
		Button(sound.gameObject, "soundResetButton", sound.Reset_Volumes);

		UI_Options_Controls controls = Child(options, "Options_Controls", true).AddComponent<UI_Options_Controls>();
		controls.keyButtonPrefab = Assets().keyButton;
		controls.sensitvitySlider = Slider(controls, "sensitvitySlider", 1, 5, controls.setSensitivity);
		controls.eyeXsensitvity_slider = Slider(controls, "eyeXsensitvity_slider", 1, 5, controls.TOGGLE_EYEX_sensitivity);
		controls.eyeXsensitvity_slider.wholeNumbers = true;
		Placeholders.Fill(controls, 2, "playerControl", "tempplayerControl", "playerInfo");
		OnToggle(controls.permLook, controls.TOGGLE_permLook);
		OnToggle(controls.stickyAbilityWheel, controls.TOGGLE_stickyAbilityWheel);
		OnToggle(controls.useSmooth, controls.TOGGLE_useSmooth);
		OnToggle(controls.clickToMove, controls.TOGGLE_clickToMove);
		OnToggle(controls.confineMouse, controls.TOGGLE_confineMouse);
		OnToggle(controls.mouseYToggle, controls.invertY);
		OnToggle(controls.lockMouse, controls.TOGGLE_lockMouse);
		OnToggle(controls.fastCombatToggle, controls.TOGGLE_fastCombat);
		OnToggle(controls.eyeXfreelook_toggle, controls.TOGGLE_EYEX_freelook);
		OnToggle(controls.eyeXinteract_toggle, controls.TOGGLE_EYEX_interact);
		OnToggle(controls.eyeXevent_toggle, controls.TOGGLE_EYEX_event);
		OnToggle(controls.eyeXcombat_toggle, controls.TOGGLE_EYEX_combat);
		OnToggle(controls.eyeXtips_toggle, controls.TOGGLE_EYEX_tips);
		Button(controls.gameObject, "controlsResetButton", controls.resetDefaults);
		return graphics;
	}

	// A save/load menu, closed until shown: a grid of save slots, its save and load buttons, the new-save panel
	// (newSaveButton opens it, saveInputText names the save at its end of edit, confirmSaveButton writes it) and the delete and
	// overwrite confirmations.
	public static Menu_SaveLoad AddSaveLoad(GameObject parent)
	{
		Menu_SaveLoad menu = Child(parent, "Menu_SaveLoad", false).AddComponent<Menu_SaveLoad>();
		menu.SaveDataGrid = Child(menu.gameObject, "SaveDataGrid", true).AddComponent<GridLayoutGroup>();
		menu.SaveDataPrefab = Assets().saveSlot;
		menu.SaveButton = Button(menu.gameObject, "SaveButton", menu.OverwriteSelectedData);
		menu.LoadButton = Button(menu.gameObject, "LoadButton", null);
		menu.newSaveBtn = Button(menu.gameObject, "newSaveButton", menu.Show_NewSave).gameObject;
		menu.newSavePanel = Child(menu.gameObject, "newSavePanel", false);
		menu.saveInputText = Child(menu.newSavePanel, "saveInputText", true).AddComponent<InputField>();
		menu.saveInputText.onEndEdit.AddListener(text => menu.Set_CustomSaveText());
		Button(menu.newSavePanel, "confirmSaveButton", menu.Confirm_NewSave);
		menu.DeleteSavePanel = DeletePanel(menu.gameObject, menu.Confirm_DeleteThisData);
		menu.OverwriteSavePanel = Child(menu.gameObject, "OverwriteSavePanel", false);
		Button(menu.OverwriteSavePanel, "confirmOverwriteButton", menu.Confirm_OverwriteThisData);
		Button(menu.gameObject, "closeButton", menu.Hide);
		Placeholders.Fill(menu, 1, "_selectedData", "EmptyDataPrefab", "NullWidgetPrefab", "hotkeys", "escapeHotKey", "fadeCanvas", "MainPanel", "BG");
		Panels.Nest(menu);
		return menu;
	}

	// A save menu's delete confirmation, closed until a slot's delete button shows it: its confirm button deletes the
	// save; it and the cancel button put the panel away.
	public static GameObject DeletePanel(GameObject menu, UnityAction confirm)
	{
		GameObject panel = Child(menu, "DeleteSavePanel", false);
		Wiring.Click(panel, "confirmDeleteButton", confirm).onClick.AddBoolPersistentListener(panel.SetActive, false);
		Wiring.Click(panel, "cancelDeleteButton").onClick.AddBoolPersistentListener(panel.SetActive, false);
		return panel;
	}

	static void OnToggle(Toggle toggle, UnityAction handler)
	{
		toggle.onValueChanged.AddListener(on => handler());
	}

	static Slider Slider(Component owner, string name, float min, float max, UnityAction handler)
	{
		Slider slider = Child(owner.gameObject, name, true).AddComponent<Slider>();
		slider.minValue = min;
		slider.maxValue = max;
		slider.onValueChanged.AddListener(value => handler());
		return slider;
	}

	static Button Button(GameObject parent, string name, UnityAction onClick)
	{
		Button button = Child(parent, name, true).AddComponent<Button>();
		if (onClick != null) button.onClick.AddListener(onClick);
		return button;
	}
}
