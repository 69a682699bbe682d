// The start's new-game path, driven the way a user drives the host: start, then commands.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class NewGameTests : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
	// Errors and exceptions the game logged (an exception in a frame is logged, not thrown).
	readonly List<string> problems = new List<string>();

	public void Dispose()
	{
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	// Runs the commands; returns what they wrote (errors included).
	static string Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string c in commands) Assert.True(GameHost.Execute(c, output), c);
		return output.ToString();
	}

	// Starts as the host does and waits out the title's delayed start (MainScreen.DoStart).
	void StartTitle()
	{
		GameHost.Start(data);
		Application.RegisterLogCallback((message, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) problems.Add(message);
		});
		Run("wait 6");
		Assert.StartsWith("scene: SC_TitleScreen", Run("screen"));
		Assert.True(Directory.Exists(Path.Combine(data, "SaveGame")), "DoStart makes the SaveGame folder");
	}

	// The title comes up; New Game loads the hub with the new-game screen shown.
	void StartToNewGameScreen()
	{
		StartTitle();
		Assert.False(MainScreen.GetInstance().continueButton.gameObject.activeSelf, "no save, no Continue");

		Assert.Equal("", Run("send MainScreen BTN_NewGame", "wait 5"));
		Assert.StartsWith("scene: StarCrawlers_Hub", Run("screen"));
		Assert.True(Menu_NewGame.GetInstance().panel.activeInHierarchy, "the new-game screen is shown");
	}

	[Fact]
	public void NewGameCreatesTheHeroAndAutosaves()
	{
		StartToNewGameScreen();
		Assert.Equal("", Run(
			"send Menu_NewGame setClass 1",
			"send Menu_NewGame BUTTON_GenderPref Female",
			"send nameInputPanel set_text Ada",
			"send Menu_NewGame EnteredCustomName",
			"send difficultySlider set_value 2",
			"send Menu_NewGame updateDifficulty",
			"send ironmodeToggle set_isOn true",
			"send Menu_NewGame UpdateIronmode",
			"send ironmodeToggle set_isOn false",
			"send Menu_NewGame UpdateIronmode",
			"send Menu_NewGame BTN_CreateCharacter",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_A",
			"send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_B",
			"send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_C",
			"send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_Proceed",
			"wait 1"));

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
		Assert.True(File.Exists(Path.Combine(data, "SaveGame", "Autosave.sc")), "the hub autosaves the new game");
		Assert.Empty(problems);

		StartTitle();
		Assert.True(MainScreen.GetInstance().continueButton.gameObject.activeSelf, "a save, so Continue");
		Assert.Empty(problems);
	}

	[Fact]
	public void AnEmptyHeroNameStopsCreation()
	{
		StartToNewGameScreen();
		Assert.Equal("", Run("send nameInputPanel set_text \"\"", "send Menu_NewGame BTN_CreateCharacter"));

		Assert.Contains(": Invalid Name", Run("screen"));
		PlayerParty party = Game.GetPlayerInfo().Party;
		Assert.Empty(party.AllCharacters);
		Assert.Null(party.GetHero());
		Assert.True(Menu_NewGame.GetInstance().panel.activeInHierarchy, "the new-game screen stays");
		Assert.Empty(problems);
	}
}
