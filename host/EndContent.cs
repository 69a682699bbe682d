// The story's end: the last story job's ending keys, the storyteller's ending screen (title, synopsis, the crew's
// fates, finale) in the mission scene, the game's end-game save menu that writes the completion save, and the title's
// New Game+ menu that starts a run from it; made of the game's own classes, art blank.
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class EndContent
{
	public const string Title = "THE END";
	public const string Faction = "UFP";
	public const string SynopsisText = "The station's data is out. Nobody hires a crawler crew to ask where it went.";
	public const string FateText = "{name} took {posPro} share and was never seen on the station again.";
	public const string FinaleText = "FIN";
	// The party's fate slots (a party has up to four).
	const int Fates = 4;

	// The last job's end option: the ending's faction and synopsis keys (read when the ending is told) and the win.
	public static void AddTo(GameObject endOption)
	{
		foreach (string key in new[] { "EndFaction_" + Faction, "Ending_" + Faction + "_Good" })
		{
			EventEffect_SetStoryKey set = endOption.AddComponent<EventEffect_SetStoryKey>();
			set.key = key;
			set.setTo = 1;
		}
		EventEffect_WinGame win = endOption.AddComponent<EventEffect_WinGame>();
		win.endingTitle = Title;
		win.endingFaction = Faction;
	}

	// The ending screen under the storyteller, hidden until the end: the title, the synopsis (its one text for the
	// ending's key), the fates (one slot a party member), the button on to the fates and the one on to the finale.
	public static void AddTo(Storyteller st)
	{
		GameObject view = Child(st.gameObject, "TheEndView", false);
		st.TheEndView = view;
		st.TheEndTitle = Child(view, "TheEndTitle").AddComponent<Text>();
		GameObject texts = Child(view, "TheEndTexts");
		st.TheEndTexts = texts.transform;
		st.TheEndSynopsisCG = texts.AddComponent<CanvasGroup>();
		TheEndSynopsisItem synopsis = Item(texts, "Ending_" + Faction + "_Good");
		synopsis.textBox.text = SynopsisText;
		st.Ending_UFP_Good.Add(synopsis);
		st.AllEndings = new[] { synopsis };

		st.TheEndFatesGO = Child(view, "TheEndFates", false);
		st.TheEndFates = new TheEndSynopsisItem[Fates];
		for (int i = 0; i < Fates; i++) st.TheEndFates[i] = Item(st.TheEndFatesGO, "Fate_" + i);
		string[] fates = { FateText, FateText, FateText, FateText, FateText };
		st.SoldierFates = st.HackerFates = st.EngineerFates = st.SmugglerFates = st.CyberninjaFates = fates;
		st.ForcePsykerFates = st.VoidPsykerFates = st.PrototypeFates = fates;

		st.FateButton = Button(view, "FateButton", st.BUTTON_SynopsisComplete);
		st.FinaleButton = Button(view, "FinaleButton", st.BUTTON_FateComplete);
		GameObject finale = Child(view, "TheEndFinale", false);
		st.theEndFinale = finale.AddComponent<AutoTyper>();
		st.theEndFinale.text = finale.AddComponent<Text>();
		st.theEndFinale.message = FinaleText;
	}

	static TheEndSynopsisItem Item(GameObject parent, string name)
	{
		GameObject go = Child(parent, name, false);
		TheEndSynopsisItem item = go.AddComponent<TheEndSynopsisItem>();
		item.CG = go.AddComponent<CanvasGroup>();
		item.textBox = Child(go, "Text").AddComponent<Text>();
		item.image = Child(go, "Image").AddComponent<Image>();
		return item;
	}

	static GameObject Button(GameObject parent, string name, UnityEngine.Events.UnityAction onClick)
	{
		GameObject go = Child(parent, name, false);
		go.AddComponent<Button>().onClick.AddListener(onClick);
		return go;
	}

	// The game's save menu for the completion save, kept on the game as long as it lives.
	public static void AddToGame(Game game)
	{
		game.endGame_menu_saveload = Child(game.gameObject, "EndGame_Menu_SaveLoad").AddComponent<Menu_SaveLoad>();
	}

	// The title's New Game+ menu (New Game opens it once a completion save exists): the completion saves' grid, the
	// button that starts the run from the one picked (the picked save's line on it, gone with it when none is picked),
	// the delete confirmation (its save's details in it), the difficulties' texts, and the difficulty panel that the
	// start button opens (its texts, slider, tiers' buttons and ironmode toggle in it; Wiring.NewGamePlus).
	public static void AddTitle(MainScreen main)
	{
		GameObject go = Child(main.loadMenu.transform.parent.gameObject, "Menu_NewGamePlus", false);
		Menu_NewGamePlus menu = go.AddComponent<Menu_NewGamePlus>();
		menu.main = main;
		menu.SaveDataGrid = Child(go, "SaveDataGrid").AddComponent<GridLayoutGroup>();
		menu.SaveDataPrefab = main.loadMenu.SaveDataPrefab;
		menu.LoadButton = Child(go, "NGLoadButton", false).AddComponent<Button>();
		menu.DeleteSavePanel = OptionsContent.DeletePanel(go, menu.Confirm_DeleteThisData);
		menu.difficultyNames = new[] { "STORY", "STANDARD", "CHALLENGE", "HARDCORE" };
		menu.difficultyDesc = new[] { "Story", "Standard", "Challenge", "Hardcore" };
		menu.ironmodeDesc = "Ironmode";
		menu.difficultyPanel = Child(go, "difficultyPanel", false);
		Placeholders.Fill(menu, 1, "EmptyDataPrefab", "_selectedData");
		Panels.Inside(menu.DeleteSavePanel, menu.DeleteInfo);
		Panels.Inside(menu.LoadButton.gameObject, menu.NGtext);
		Panels.Inside(menu.difficultyPanel, menu.difficultyText, menu.difficultyTitle, menu.difficultySlider, menu.DIFF_story, menu.DIFF_standard,
			menu.DIFF_challenge, menu.DIFF_hardcore, menu.ironmodeToggle, menu.ironmodeWarning);
		Wiring.NewGamePlus(menu);
		main.loadMenuNG = menu;
	}
}
