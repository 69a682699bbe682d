// The scenes src loads by name, as builders of the root objects the code looks up, made of the game's own components.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
	public const string Title = "SC_TitleScreen";
	public const string Hub = "StarCrawlers_Hub";
	public const string Loading = "SC_Loading";
	public const string Mission = "StarCrawlers_Mission";
	public const string First = Title;

	// In build order: the code names the title 0 and the hub 1 (MusicPlayer.OnLevelWasLoaded).
	public static void Register()
	{
		SceneManager.RegisterScene(Title, BuildTitle);
		SceneManager.RegisterScene(Hub, BuildHub);
		SceneManager.RegisterScene(Loading, BuildLoading);
		MissionScene.Register();
	}

	// The title: its own core, the key bindings, the title-screen controller with its options and load menus,
	// the music player that lives on from here, and the core setup (which finds a Game and only removes itself).
	static void BuildTitle()
	{
		var scene = new Builder();
		// The scene's own core, awake before the title controller that holds it: on a return to the title the
		// Game living on differs from it, and MainScreen removes this copy.
		Game game = Object.Instantiate(Content.GamePrefab).GetComponent<Game>();
		scene.Root("cObject");
		Bindings.Set();
		MainScreen main = scene.Root<MainScreen>("MainScreen");
		main.GamePrefab = Content.GamePrefab.GetComponent<Game>();
		main.gameInstance = game;
		OptionsContent.AddTitle(main, scene.Root("TitleCanvas"));
		EndContent.AddTitle(main);
		main.titleRooms = new[] { scene.Child(main, "TitleRoom", false) };
		SeasonContent.AddTitle(main);
		main.savePathText = scene.Child(scene.Child(main, "SavePath", true), "savePathText", true).AddComponent<Text>();
		// The room the title shows is its own pick.
		Placeholders.Fill(main, 2, "activeRoom");
		Panels.Nest(main);
		// The buttons' onClick, as the scene assigns it.
		main.newgameButton.onClick.AddListener(main.BTN_NewGame);
		main.continueButton.onClick.AddListener(main.Button_Continue);
		// Pointed at, Continue shows the save it loads; pointed away from, no longer.
		Wiring.On(main.continueButton, EventTriggerType.PointerEnter, main.ShowDataPath);
		Wiring.On(main.continueButton, EventTriggerType.PointerExit, main.ClearDataPath);
		Wiring.Title(main);

		// The music player lives on from the first visit (DontDestroyOnLoad); a return to the title finds it. The
		// screen fader, a singleton that must be made once, lives on with it.
		if (!MusicPlayer.GetInstance())
		{
			MusicPlayer music = scene.Root<MusicPlayer>("MusicPlayer");
			music.gameObject.AddComponent<CameraFader>();
			music.Songs = DeviceContent.Songs();
			Placeholders.Fill(music);
		}

		CoreSetup core = scene.Root<CoreSetup>("CoreSetup");
		core.CorePrefab = Content.GamePrefab;
		scene.Wake();
	}

	// The hub: the error popup on its canvas, the new-game screen, the hub controller, and a core setup for a
	// start in the hub.
	static void BuildHub()
	{
		var scene = new Builder();
		GameObject canvasObject = scene.Root("Canvas");
		canvasObject.AddComponent<RectTransform>();
		canvasObject.AddComponent<Canvas>();
		AddErrorPanel(canvasObject);

		Menu_NewGame newGame = scene.Root<Menu_NewGame>("Menu_NewGame");
		newGame.playerClasses = Content.HeroClasses;
		newGame.isNewGame = true;
		newGame.newCharacter = true;
		// The main button's text, which a class click or gender toggle puts back (the backstory-off Show sets its own).
		newGame.buttonString = "CREATE BACKSTORY";
		newGame.difficultyNames = new[] { "Difficulty 0", "Difficulty 1", "Difficulty 2", "Difficulty 3" };
		newGame.difficultyDesc = new[] { "", "", "", "" };
		newGame.difficultySlider = scene.Child(newGame, "difficultySlider", true).AddComponent<Slider>();
		newGame.difficultySlider.maxValue = newGame.difficultyNames.Length - 1;
		newGame.difficultySlider.wholeNumbers = true;
		newGame.difficultySlider.value = 1;
		// The screen's panel (its class buttons and controls in it), closed until a new game shows it; the backstory's
		// panel, closed until the hero is created.
		newGame.panel = scene.Child(newGame, "panel", false);
		newGame.createPanel = scene.Child(newGame, "createPanel", false);
		TutorialContent.AddIntro(newGame);
		Placeholders.Fill(newGame, 2, "proto");
		Panels.Nest(newGame);
		// The controls' change handlers, as the scene assigns them.
		newGame.difficultySlider.onValueChanged.AddListener(value => newGame.updateDifficulty());
		newGame.ironmodeToggle.onValueChanged.AddListener(on => newGame.UpdateIronmode());
		Wiring.NewGame(newGame);

		HubControl hub = scene.Root<HubControl>("HubControl");
		hub.NewGame = newGame;
		scene.Root("cObject");
		Bindings.Set();
		OptionsContent.AddHub(hub, canvasObject);
		Placeholders.Fill(hub);
		SeasonContent.AddToHub(hub);
		HubContent.AddToHub(hub, canvasObject);
		RecruitContent.AddToHub(hub);
		EconomyContent.AddToHub(hub, canvasObject);
		DebriefContent.AddToHub(hub);
		DeckContent.AddToHub(hub, canvasObject);
		TooltipContent.AddToHub(hub, canvasObject);
		HubMenus.AddToHub(hub, canvasObject);
		HubPlaces.AddToHub(hub, canvasObject);

		CoreSetup core = scene.Root<CoreSetup>("CoreSetup");
		core.CorePrefab = Content.GamePrefab;
		scene.Wake();
		MissionScene.AddMissionSelect(canvasObject);
	}

	// A scene's error popup (ErrorPanel), on its canvas: active as the scene loads (its Start hides it), put away by a click.
	public static void AddErrorPanel(GameObject canvas)
	{
		ErrorPanel error = GameObjects.Child(canvas, "ErrorPanel", true).AddComponent<ErrorPanel>();
		Placeholders.Fill(error);
		error.gameObject.AddComponent<Button>().onClick.AddBoolPersistentListener(error.gameObject.SetActive, false);
	}

	// The loading screen shown between scenes.
	static void BuildLoading()
	{
		var scene = new Builder();
		UI_LoadingScreen loading = scene.Root<UI_LoadingScreen>("LoadingScreen");
		Placeholders.Fill(loading, 2, "loadingBabble");
		scene.Wake();
	}

	// A scene's roots are made inactive, given their fields, then woken together in order, as a loaded scene
	// is deserialized before any Awake.
	sealed class Builder
	{
		readonly List<GameObject> roots = new List<GameObject>();

		public GameObject Root(string name)
		{
			return GameObjects.Root(roots, name);
		}

		public T Root<T>(string name) where T : Component
		{
			return Root(name).AddComponent<T>();
		}

		public GameObject Child(Component parent, string name, bool active)
		{
			return Child(parent.gameObject, name, active);
		}

		public GameObject Child(GameObject parent, string name, bool active)
		{
			return GameObjects.Child(parent, name, active);
		}

		public void Wake()
		{
			foreach (GameObject go in roots) go.SetActive(true);
		}
	}
}
