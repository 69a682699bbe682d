// What the host-driven tests share: a data folder of the test's own, the errors the game logs, the command runner and the common ways into the game.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public abstract class GameTest : IDisposable
{
	protected readonly string data = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
	// Errors and exceptions the game logged (an exception in a frame is logged, not thrown).
	protected readonly List<string> problems = new List<string>();

	public virtual void Dispose()
	{
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	// Runs the commands; returns what they wrote (errors included).
	protected static string Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string c in commands) Assert.True(GameHost.Execute(c, output), c);
		return output.ToString();
	}

	protected void NoProblems()
	{
		Assert.True(problems.Count == 0, string.Join("\n----\n", problems));
	}

	// Starts as the host does, keeping what the game logs as an error or exception.
	protected void Start()
	{
		GameHost.Start(data);
		Application.RegisterLogCallback((message, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) problems.Add(message + "\n" + stack);
		});
	}

	// Starts and waits out the title's delayed start.
	protected virtual void StartTitle()
	{
		Start();
		Assert.Equal("", Run("wait 6"));
	}

	// On the new-game screen: the chosen hero created and its three backstory choices (each worth 100 credits) taken,
	// each card clicked and the proceed button after it, then the history accepted.
	protected static void CreateHero()
	{
		Assert.Equal("", Run(
			"send recruitButton OnPointerClick",
			"send classOrigin_A OnPointerClick", "send createButton OnPointerClick",
			"send classOrigin_B OnPointerClick", "send createButton OnPointerClick",
			"send classOrigin_C OnPointerClick", "send createButton OnPointerClick",
			"send createButton OnPointerClick", "wait 1"));
	}

	// From the title: New Game (through the given command) and an Engineer (its class button clicked) on the difficulty's
	// slider position (Standard unless given), into the hub.
	protected static void NewGameToHub(string newGame = "send newgameButton OnPointerClick", int difficulty = 1)
	{
		Assert.Equal("", Run(newGame, "wait 5", "send classButton_Engineer OnPointerClick", "send difficultySlider set_value " + difficulty));
		CreateHero();
	}

	// From the hub: the first job on the board picked and launched with the party, into the mission. A new game's
	// board holds the tutorial first: it is played through (D into its cutscene, D to its prompt, D to its end) and
	// its debrief closed.
	protected static void StartFirstMission()
	{
		if (Game.GetPlayerInfo().Progression.GetStaticMissions().Exists(m => m.InternalName == TutorialContent.JobName))
		{
			LaunchFirstListing();
			Assert.Equal("", Run("key D", "wait 5", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send tutorialOkButton OnPointerClick", "wait 1",
				"key D", "wait 3", "send Choice1 OnPointerClick", "wait 8", "send Menu_Debrief OnPointerClick", "wait 1"));
		}
		LaunchFirstListing();
	}

	// The board opened, its first job clicked and accepted, the party's launch button.
	static void LaunchFirstListing()
	{
		Assert.Equal("", Run("send jobBoardButton OnPointerClick", "send UI_JobListing(Clone) OnPointerClick", "send acceptButton OnPointerClick",
			"send StartMissionButton OnPointerClick", "wait 10"));
	}

	// J opens the info log; a click on a faction's tab (FactionTab and its number) shows its standing on the screen.
	protected static string Standing(int tab)
	{
		return Run("key J", "wait 1", "send FactionTab" + tab + "/tabButton OnPointerClick", "screen");
	}

	// A click on the object in the world (pressed and released on it), a second, and what the screen shows.
	protected static string ClickOn(string name)
	{
		return Run("send " + name + " OnMouseDown", "send " + name + " OnMouseUpAsButton", "wait 1", "screen");
	}

	// From the start: the title, a new game and the default hero, into the hub; returns the player info.
	protected PlayerInfo NewGame()
	{
		StartTitle();
		NewGameToHub();
		return Game.GetPlayerInfo();
	}

	// From the start: the title, a new game and the default hero, on into the first job's mission.
	protected void NewGameToMission()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
	}

	// In the first job: W to the locked door, its console's override, and A through it into the second room, onto the
	// floor event's location: the step meets the storyteller's floor event (the screen is returned), whose free option is
	// taken unless the event is kept open.
	protected static string IntoTheSecondRoom(bool keepTheFloorEvent = false)
	{
		string console = "send " + DoorConsoleContent.ConsoleName;
		Assert.Equal("", Run("key W", "wait 3", console + " OnMouseDown", console + " OnMouseUpAsButton", "wait 1", "send Choice1 OnPointerClick", "wait 2",
			"key A", "wait 3"));
		Assert.Equal(DoorContent.SecondRoomGroup, PlayerControl.GetCurrentNavNode().GetRoom().PrefabGroupName);
		string screen = Run("screen");
		Assert.Contains(FloorEventContent.EventText, screen);
		if (!keepTheFloorEvent) Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		return screen;
	}

	// In the hub: the medbay's stim bought (its stock shown, the first ware right-clicked); back in the hub, it sits in the backpack.
	protected static void BuyStim()
	{
		Assert.Equal("", Run("send medbayButton OnPointerClick",
			"send Menu_Medbay/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right", "send hubButton OnPointerClick"));
	}
}
