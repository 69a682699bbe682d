// The options menu, the way back to the title, and saving to and loading from a named save, driven the way a user drives the host.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

public class OptionsTests : GameTest
{
	// Starts as the host does and waits out the title's delayed start.
	protected override void StartTitle()
	{
		base.StartTitle();
		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
	}

	// A new game with the default hero (through the title's New Game button), in the hub.
	void NewGameInHub()
	{
		NewGameToHub("send newgameButton OnPointerClick");
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
	}

	// From the hub's escape menu (opened by the Menu key): a new save named as given.
	void SaveAs(string name)
	{
		Assert.Equal("", Run("key Escape", "send saveGameButton OnPointerClick", "send newSaveButton OnPointerClick",
			"send saveInputText set_text \"" + name + "\"", "key Return",
			"send confirmSaveButton OnPointerClick", "send closeButton OnPointerClick"));
	}

	// The title's load menu, opened, with the save of that name clicked.
	static void SelectInLoadMenu(string name)
	{
		Assert.Equal("", Run("send loadButton OnPointerClick"));
		UISaveData[] slots = MainScreen.GetInstance().loadMenu.GetComponentsInChildren<UISaveData>();
		UISaveData slot = slots.Single(d => d.Location.text.Contains(name));
		Assert.Equal("", Run("send SaveSlot(Clone)#" + (System.Array.IndexOf(slots, slot) + 1) + " OnPointerClick"));
		Assert.Same(slot.GetSaveData(), MainScreen.GetInstance().loadMenu.GetSelectedSaveData());
	}

	static string Pref(string dataDir) { return File.ReadAllText(Path.Combine(dataDir, "PlayerPrefs.txt")); }

	// Sound, gameplay and graphics options changed through their handlers take effect and come back on the next start.
	[Fact]
	public void OptionsAreAppliedAndKeptAcrossARestart()
	{
		StartTitle();
		Assert.Equal("", Run("send optionsButton OnPointerClick",
			"send effectSlider set_value 0.3", "send soundSaveButton OnPointerClick",
			"send fastCombatToggle set_isOn true",
			"send tog_shadows set_isOn false"));
		Assert.Equal(0.3f, FMODUnity.RuntimeManager.GetBus("bus:/SFX").Volume);
		Assert.Equal(Game.GetFastCombatSpeed(), Game.GetCombatTimeSpeed());
		Assert.Equal(0f, QualitySettings.shadowDistance);
		Assert.Contains("effectHeader: 3", Run("screen"));

		// A new process starts from the engine's and the game's defaults; the start applies the saved options.
		FMODUnity.RuntimeManager.GetBus("bus:/SFX").setVolume(1f);
		Game.SetCombatTimeSpeed(Game.GetDefaultTimeSpeed());
		QualitySettings.shadowDistance = 1000f;
		StartTitle();
		Assert.Equal(0.3f, FMODUnity.RuntimeManager.GetBus("bus:/SFX").Volume);
		Assert.Equal(Game.GetFastCombatSpeed(), Game.GetCombatTimeSpeed());
		Assert.Equal(0f, QualitySettings.shadowDistance);
		Assert.Equal("", Run("send optionsButton OnPointerClick"));
		Assert.True(UI_Options_Controls.GetInstance().fastCombatToggle.isOn);
		Assert.False(MainScreen.GetInstance().graphics.tog_shadows.isOn);
		Assert.Equal(0.3f, Object.FindObjectOfType<UI_Audio_Control>().effectSlider.value);
		Assert.Empty(problems);
	}

	// A key rebound in the controls menu shows in the list, moves the player and is kept; reset brings the defaults back.
	[Fact]
	public void AReboundKeyIsShownAndKeptAndResetRestoresIt()
	{
		StartTitle();
		Assert.Equal("", Run("send optionsButton OnPointerClick", "send KeyButton(Clone) OnPointerClick"));
		Assert.True(cInput.scanning);
		Assert.Equal("", Run("key G", "frames 1"));
		Assert.Equal("G", cInput.GetText("MoveForward"));
		Assert.Contains("keyDisplayName: Move Forward\n  keyDisplay: G\n", Run("screen").Replace("\r", ""));
		Assert.Contains("MoveForward|G|UpArrow", Pref(data));

		StartTitle();
		Assert.Equal("G", cInput.GetText("MoveForward"));
		Assert.Equal("", Run("send optionsButton OnPointerClick"));
		Assert.Contains("keyDisplay: G\n", Run("screen").Replace("\r", ""));

		Assert.Equal("", Run("send controlsResetButton OnPointerClick", "frames 1"));
		Assert.Equal("W", cInput.GetText("MoveForward"));
		Assert.Contains("MoveForward|W|UpArrow", Pref(data));
		Assert.Empty(problems);
	}

	// Quit to title from the hub's escape menu: the game autosaves, the title comes back with one core, Continue is
	// on, and New Game starts a new game.
	[Fact]
	public void QuitToTitleBringsBackAWorkingTitle()
	{
		StartTitle();
		NewGameInHub();
		Game core = Game.GetInstance();
		File.Delete(Path.Combine(data, "SaveGame", "Autosave.sc"));
		Assert.Equal("", Run("key Escape", "wait 6", "send quitToTitleButton OnPointerClick", "wait 8"));

		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
		Assert.True(File.Exists(Path.Combine(data, "SaveGame", "Autosave.sc")), "quitting to the title autosaves");
		Assert.Same(core, Game.GetInstance());
		Assert.Single(Object.FindObjectsOfType<Game>());
		Assert.Single(Object.FindObjectsOfType<MusicPlayer>());
		Assert.Single(Object.FindObjectsOfType<CameraFader>());
		MainScreen main = MainScreen.GetInstance();
		Assert.Same(core, main.gameInstance);
		Assert.True(main.continueButton.gameObject.activeSelf, "a save, so Continue");

		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		Assert.True(Menu_NewGame.GetInstance().panel.activeInHierarchy, "the new-game screen is shown");
		Assert.Empty(Game.GetPlayerInfo().Party.AllCharacters);
		Assert.Empty(problems);
	}

	// A named save made in the hub is loaded from the title's load menu, not the later autosave.
	[Fact]
	public void ANamedSaveLoadsFromTheTitle()
	{
		StartTitle();
		NewGameInHub();
		Game.GetPlayerInfo().Progression.SetKey("TEST_MARK", 1);
		SaveAs("Slot A");
		Assert.True(File.Exists(Path.Combine(data, "SaveGame", "Save01.sc")));
		Game.GetPlayerInfo().Progression.SetKey("TEST_MARK", 2);
		Assert.Equal("", Run("key Escape", "wait 6", "send quitToTitleButton OnPointerClick", "wait 8"));
		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);

		SelectInLoadMenu("Slot A");
		Assert.Equal("", Run("send LoadButton OnPointerClick", "wait 5"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Equal(1, info.Progression.GetKey("TEST_MARK"));
		Assert.Equal("Engineer", info.Party.GetHero().DisplayName);
		Assert.Empty(problems);
	}

	// The last save deleted in the load menu (its slot's delete button, the confirmation's button): the next start's
	// Continue falls back to the autosave.
	[Fact]
	public void ADeletedLastSaveFallsBackToTheAutosave()
	{
		StartTitle();
		NewGameInHub();
		SaveAs("Slot A");
		Assert.Contains("lastSave\tSaveGame/Save01.sc", Pref(data));

		StartTitle();
		Assert.Contains("Slot A", Run("send loadButton OnPointerClick", "screen"));
		// The autosave's slot has no delete button: Slot A's is the one shown.
		Assert.Matches("DeleteInfo: .*Slot A", Run("send SaveSlot(Clone)/deleteButton OnPointerClick", "screen"));
		string screen = Run("send confirmDeleteButton OnPointerClick", "screen");
		Assert.DoesNotContain("Slot A", screen);
		Assert.DoesNotContain("DeleteInfo: ", screen);
		Assert.False(File.Exists(Path.Combine(data, "SaveGame", "Save01.sc")));

		StartTitle();
		Assert.True(MainScreen.GetInstance().continueButton.gameObject.activeSelf, "the autosave, so Continue");
		Assert.Contains("lastSave\tSaveGame/Autosave.sc", Pref(data));
		Assert.Equal("", Run("send continueButton OnPointerClick", "wait 5"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		Assert.Equal("Engineer", Game.GetPlayerInfo().Party.GetHero().DisplayName);
		Assert.Empty(problems);
	}

	// An armor's generated cryo resistance, a status effect's cryo resistance, and the targeting of a combat attack item
	// that hits several targets and only one of a given name are kept through the autosave that quitting to the title
	// makes and Continue.
	[Fact]
	public void AnItemsAndAStatusEffectsStatsAreKeptThroughASave()
	{
		StartTitle();
		NewGameInHub();
		Game.GetPlayerInfo().Party.GetHero().Inventory.GetArmor().Resist_Cryo = 0.12f;
		SyndromeManager.GetInstance().ApplySyndrome("STIM_JITTERS", Game.GetPlayerInfo().Party.GetHero(), false, 0).ModResist_Cryo = 0.12f;
		Item_Consumable_Combat_Attack bomb = new GameObject("Bomb").AddComponent<Item_Consumable_Combat_Attack>();
		bomb.Type = InventoryItem.ItemType.Consumable;
		bomb.ItemScript = "Item_Consumable_Combat_Attack";
		bomb.FLAG_SingleTarget = false;
		bomb.FLAG_TargetMustHaveName = "DRONE";
		Game.GetPlayerInfo().Inventory.AddItem(bomb);
		Assert.Equal("", Run("key Escape", "wait 6", "send quitToTitleButton OnPointerClick", "wait 8", "send continueButton OnPointerClick", "wait 5"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		Assert.Equal(0.12f, Game.GetPlayerInfo().Party.GetHero().Inventory.GetArmor().Resist_Cryo);
		Assert.Equal(0.12f, Assert.Single(Game.GetPlayerInfo().Party.GetHero().GetComponents<Syndrome>()).ModResist_Cryo);
		Item_Consumable_Combat_Attack loaded = Assert.IsType<Item_Consumable_Combat_Attack>(Assert.Single(Game.GetPlayerInfo().Inventory.GetItems()));
		Assert.False(loaded.FLAG_SingleTarget);
		Assert.Equal("DRONE", loaded.FLAG_TargetMustHaveName);
		Assert.Empty(problems);
	}
}
