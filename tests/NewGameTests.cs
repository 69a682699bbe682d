// The start's new-game and continue paths, driven the way a user drives the host: start, then commands.
using System.IO;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keyboard;
using FMOD.Studio;
using Tobii.Gaming;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class NewGameTests : GameTest
{
	public override void Dispose()
	{
		TobiiAPI.ClearGazePoint();
		base.Dispose();
	}

	// Starts as the host does and waits out the title's delayed start (MainScreen.DoStart) and its music
	// (DelayTitleMusic): the title song plays and the keyboard is lit in the interface blue.
	protected override void StartTitle()
	{
		Chroma.Instance.Keyboard.Clear();
		Start();
		Run("wait 6");
		Assert.StartsWith("scene: SC_TitleScreen", Run("screen"));
		Assert.True(Directory.Exists(Path.Combine(data, "SaveGame")), "DoStart makes the SaveGame folder");
		EventInstance title = MusicPlayer.GetInstance().GetMusicEvent("title");
		Assert.Equal("event:/music/mus_other_title_alt", title.Path);
		Assert.True(title.IsPlaying);
		Assert.Equal(new Corale.Colore.Core.Color(0.447, 0.792, 0.933), Chroma.Instance.Keyboard[Key.Space]);
		Assert.False(EyeXCheck.UsingEyeTracking(), "no gaze, no eye tracking");
	}

	// The title comes up; New Game loads the hub with the new-game screen shown.
	void StartToNewGameScreen()
	{
		StartTitle();
		Assert.False(MainScreen.GetInstance().continueButton.gameObject.activeSelf, "no save, no Continue");

		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5"));
		Assert.StartsWith("scene: StarCrawlers_Hub", Run("screen"));
		Assert.True(Menu_NewGame.GetInstance().panel.activeInHierarchy, "the new-game screen is shown");
	}

	// A new game makes the hero and autosaves; on the next start Continue loads that save into the hub.
	[Fact]
	public void NewGameCreatesTheHeroAndContinueLoadsIt()
	{
		StartToNewGameScreen();
		Assert.Equal("", Run(
			"send nameInputPanel OnPointerClick",
			"send nameInputPanel set_text Ada",
			"key Return",
			"send femaleToggle OnPointerClick",
			"send classButton_Hacker OnPointerClick",
			"send difficultySlider set_value 2",
			"send ironmodeToggle set_isOn true",
			"send ironmodeToggle set_isOn false"));
		string screen = Run("screen");
		Assert.Contains("difficultyText: Difficulty 2", screen);
		Assert.Contains("recruitButtonText: CREATE BACKSTORY", screen);
		TobiiAPI.SetGazePoint(new Vector2(100, 100));
		CreateHero();

		Assert.NotNull(HubControl.GetInstance());
		PlayerInfo info = Game.GetPlayerInfo();
		PlayerCharacter hero = info.Party.GetHero();
		Assert.NotNull(hero);
		Assert.Equal("Ada", hero.DisplayName);
		Assert.Equal("Hacker", hero.Class.DisplayName);
		Assert.Equal("Female", hero.Gender);
		Assert.Contains(hero, info.Party.AllCharacters);
		Assert.Contains(hero, info.Party.SelectedCharacters);
		Assert.Equal(1, info.Settings.Difficulty);
		Assert.False(info.Settings.Ironmode);
		Assert.Equal(1, info.Progression.GetKey("HERO_HISTORY_CHECK"));
		Assert.False(Menu_NewGame.GetInstance().gameObject.activeSelf, "BeginNewGame closes the screen");
		Assert.True(Menu_NewGame.GetInstance().eyeXtriggers.activeSelf, "a gaze, so the eye-tracking controls");
		Assert.True(File.Exists(Path.Combine(data, "SaveGame", "Autosave.sc")), "the hub autosaves the new game");
		Assert.Empty(problems);
		TobiiAPI.ClearGazePoint();
		Assert.Equal("", Run("send MusicPlayer Save_EffectVolume 0.5"));

		// The next start finds the save: Continue, the party listed in SCP.txt, the saved effect volume on the
		// effects bus, and no Load entry for an autosave alone.
		StartTitle();
		MainScreen main = MainScreen.GetInstance();
		Assert.True(main.continueButton.gameObject.activeSelf, "a save, so Continue");
		Assert.False(main.loadButton.gameObject.activeSelf, "an autosave is no Load entry");
		Assert.Equal(new[] { "Hacker:Ada" }, File.ReadAllLines(Path.Combine(data, "SaveGame", "SCP.txt")));
		Assert.Equal(0.5f, FMODUnity.RuntimeManager.GetBus("bus:/SFX").Volume);
		EventInstance title = MusicPlayer.GetInstance().GetMusicEvent("title");

		// Pointed at, Continue names the save it loads; a click on it loads it.
		Assert.Equal("", Run("point continueButton"));
		Assert.Contains("  savePathText: <color=#feaf35>AUTOSAVE</color> : <color=#72caee>Ada, Level 1 Hacker</color>\n", Run("screen"));
		Assert.Equal("", Run("send continueButton OnPointerClick", "wait 5"));
		string hub = Run("screen");
		Assert.StartsWith("scene: StarCrawlers_Hub", hub);
		// The new-game screen's class buttons and controls and the board's listings stay in their closed panels until the
		// board opens.
		Assert.DoesNotContain("classButton_", hub);
		Assert.Equal("error: no active object 'recruitButton'\nerror: no active object 'createButton'\n",
			Run("send recruitButton OnPointerClick", "send createButton OnPointerClick").Replace("\r", ""));
		Assert.DoesNotContain("Tutorial", hub);
		Assert.Contains("Tutorial", Run("send jobBoardButton OnPointerClick", "screen"));
		hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal("Ada", hero.DisplayName);
		Assert.Equal("Hacker", hero.Class.DisplayName);
		Assert.False(title.IsPlaying, "the title song ends in the hub");
		Assert.True(MusicPlayer.GetInstance().GetMusicEvent("hub").IsPlaying);
		Assert.Empty(problems);
	}

	// The backstory's back button returns to the step before: the childhood taken back and chosen again is the hero's.
	[Fact]
	public void ABackstoryChoiceTakenBackAndMadeAgainIsTheOneTheHeroKeeps()
	{
		StartToNewGameScreen();
		Assert.Contains("phaseText: CHILDHOOD", Run("send recruitButton OnPointerClick", "send classOrigin_A OnPointerClick", "send createButton OnPointerClick",
			"send BackBtn OnPointerClick", "screen"));
		Assert.Contains("title: Childhood B", Run("send classOrigin_B OnPointerClick", "send createButton OnPointerClick", "send classOrigin_B OnPointerClick",
			"send createButton OnPointerClick", "send classOrigin_C OnPointerClick", "send createButton OnPointerClick", "screen"));
		Assert.Equal("", Run("send createButton OnPointerClick", "wait 1"));
		Assert.Equal(1, Game.GetPlayerInfo().Party.GetHero().origin_child);
		Assert.Empty(problems);
	}

	[Fact]
	public void AnEmptyHeroNameStopsCreation()
	{
		StartToNewGameScreen();
		Assert.Equal("", Run("send nameInputPanel OnPointerClick", "send nameInputPanel set_text \"\"", "key Return", "send recruitButton OnPointerClick"));

		Assert.Contains(": Invalid Name", Run("screen"));
		PlayerParty party = Game.GetPlayerInfo().Party;
		Assert.Empty(party.AllCharacters);
		Assert.Null(party.GetHero());
		Assert.True(Menu_NewGame.GetInstance().panel.activeInHierarchy, "the new-game screen stays");
		Assert.Empty(problems);
	}
}
