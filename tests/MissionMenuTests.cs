// The mission scene's menus from the start: the objective panel, the escape menu's quicksave and its resume, abort, the mini map and the
// character menus.
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionMenuTests : GameTest
{
	void StartMission()
	{
		NewGameToMission();
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
	}

	// The mini map's explored share as the screen shows it.
	static int Explored(string screen)
	{
		return int.Parse(Regex.Match(screen, @"PercentExplored: (\d+)% Explored").Groups[1].Value);
	}

	[Fact]
	public void TheObjectivePanelShowsTheJobAndItsProgress()
	{
		StartMission();
		string screen = Run("screen");
		Assert.Contains("MissionTitle: First Job", screen);
		Assert.Contains("objectiveText: Download the data.", screen);

		// The job done (D past the credit cache, D to the terminal, its option), the panel says so.
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1"));
		screen = Run("screen");
		Assert.Contains("objectiveText: <color=#76EE38>Data downloaded. Leave by the airlock.</color>", screen);
		Assert.Contains("objectiveText: <color=#76EE38>Mission Complete</color>\\nFind an Exit Door", screen);
		Assert.DoesNotContain("Download the data.", screen);
		NoProblems();
	}

	[Fact]
	public void TheQuicksaveResumesTheMissionOnItsNodeWithTheMapsState()
	{
		StartMission();
		// The door unlocked and opened, the party in the second room.
		IntoTheSecondRoom();
		NavNode node = PlayerControl.GetCurrentNavNode();
		Door door = node.GetDoor();
		Assert.False(door.GetIsLocked());
		string state = door.GetState();

		// Escape opens the menu; save and quit writes the quicksave and returns to the title, whose Continue, pointed at, names it.
		Assert.Equal("", Run("key Escape", "send saveQuitButton OnPointerClick", "wait 3"));
		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
		Assert.True(File.Exists(Path.Combine(data, "SaveGame", "Autosave.sc")));
		Assert.Equal("", Run("wait 6", "point continueButton"));
		Assert.Contains("QUICKSAVE</color> : <color=#72caee>Engineer, Level 1 Engineer</color> on mission 'First Job'", Run("screen"));

		// Continue resumes the mission on the same node, the door as it was and the second room discovered.
		Assert.Equal("", Run("send continueButton OnPointerClick", "wait 12"));
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		Assert.Equal("First Job", Game.GetMission().Name);
		NavNode resumed = PlayerControl.GetCurrentNavNode();
		Assert.Equal(node.transform.position, resumed.transform.position);
		Door loaded = resumed.GetDoor();
		Assert.False(loaded.GetIsLocked());
		Assert.Equal(state, loaded.GetState());
		Assert.True(resumed.GetRoom().IsDiscovered());
		Assert.Contains("objectiveText: Download the data.", Run("screen"));
		NoProblems();
	}

	// Save and quit to the desktop: the quicksave is written and the game ends.
	[Fact]
	public void SaveAndExitWritesTheQuicksaveAndQuits()
	{
		StartMission();
		Assert.Equal("", Run("key Escape", "send saveExitButton OnPointerClick", "wait 1"));
		Assert.True(Application.QuitRequested);
		Assert.True(File.Exists(Path.Combine(data, "SaveGame", "Autosave.sc")));
		Assert.Equal(1, Game.AutoSave.isMissionSave);
		Assert.Equal("First Job", Game.AutoSave.MISSION_DisplayName);
		NoProblems();
	}

	// The tutorial (a new game's first job, on its tutorial map) refuses the quicksave: the button is off and its click does nothing.
	[Fact]
	public void TheTutorialRefusesTheQuicksave()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("", Run("send jobBoardButton OnPointerClick", "send UI_JobListing(Clone) OnPointerClick", "send acceptButton OnPointerClick",
			"send StartMissionButton OnPointerClick", "wait 10", "key Escape"));
		Assert.Equal(TutorialContent.MapName, Game.GetMap().GetInternalName());
		Quicksave quicksave = GameObject.Find("EscapeMenu").GetComponent<Quicksave>();
		Assert.False(quicksave.saveButton.interactable);
		Assert.True(quicksave.tipText.gameObject.activeSelf);
		Assert.Equal("", Run("send saveQuitButton OnPointerClick", "wait 3"));
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		Assert.False(quicksave.saveScreen.activeSelf);
		NoProblems();
	}

	[Fact]
	public void TheMiniMapShowsTheExploredShareRisingInTheSecondRoom()
	{
		StartMission();
		int rooms = Game.GetMap().GetRooms().Count;
		Assert.Equal(Mathf.Round(100f / rooms), Explored(Run("key M", "screen")));
		Assert.True(MiniMap.GetInstance().GetComponentInChildren<Camera>().enabled);

		// M again closes it; the second room, once the party is in it, counts.
		Assert.Equal("", Run("key M"));
		Assert.False(MiniMap.GetInstance().GetComponentInChildren<Camera>().enabled);
		IntoTheSecondRoom();
		Assert.Equal(Mathf.Round(200f / rooms), Explored(Run("key M", "screen")));
		NoProblems();
	}

	[Fact]
	public void TheStoryJobRefusesTheAbort()
	{
		StartMission();
		Assert.Equal("", Run("key Escape"));
		GameObject escape = GameObject.Find("EscapeMenu");
		Assert.NotNull(escape);
		EncyclopediaPanelController abort = escape.GetComponent<EncyclopediaPanelController>();
		Assert.False(abort.abortButton.interactable);
		Assert.True(abort.tipText.gameObject.activeSelf);

		// The click on the disabled button does nothing: no abort screen, the job goes on in the mission.
		Assert.Equal("", Run("send abortButton OnPointerClick", "wait 1"));
		Assert.False(abort.abortScreen.activeSelf);
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		Assert.Equal(Mission.MissionStatus.InProgress, Game.GetMission().Status);

		// Escape again closes the menu and the explore controls are free.
		Assert.Equal("", Run("key Escape"));
		Assert.Null(GameObject.Find("EscapeMenu"));
		Assert.False(PlayerControl.IsLocked());
		NoProblems();
	}

	[Fact]
	public void TheCharacterMenusOpenInTheMissionAndHoldThePartyStill()
	{
		StartMission();
		NavNode start = PlayerControl.GetCurrentNavNode();
		// The hero's unspent ability points put up the notice; clicked, it opens the abilities.
		Assert.Contains("PointsLeft: 03", Run("send TpNotifier/notifier OnPointerClick", "screen"));
		Assert.Equal("", Run("key B"));
		Assert.False(Object.FindObjectOfType<Menu_CharacterAbilities>());
		// C: the selected hero's overview; W doesn't walk while a menu is up.
		string screen = Run("key C", "screen");
		Assert.Contains("NameText: Engineer", screen);
		Assert.Contains("HealthText: 330 / 330", screen);
		Assert.True(Object.FindObjectOfType<Menu_CharacterOverview>().IsShown());
		Assert.Equal("", Run("key W", "wait 2"));
		Assert.Same(start, PlayerControl.GetCurrentNavNode());

		// I: the loadout with the backpack in its place; B: the abilities; J: the info log with the known faction; J again closes it and W walks.
		Assert.Contains("CapacityText: 00/40", Run("key I", "screen"));
		Assert.False(Object.FindObjectOfType<Menu_CharacterOverview>());
		Assert.True(Object.FindObjectOfType<Menu_CharacterInventory>().IsShown());
		Assert.Contains("PointsLeft: 03", Run("key B", "screen"));
		Assert.Contains("factionName: " + HubContent.Faction.Name, Run("key J", "screen"));
		Assert.True(Object.FindObjectOfType<Menu_InfoLog>().IsShown());
		Assert.False(Object.FindObjectOfType<Menu_CharacterAbilities>());
		Assert.Equal("", Run("key J", "key W", "wait 2"));
		Assert.False(Object.FindObjectOfType<Menu_InfoLog>());
		Assert.NotSame(start, PlayerControl.GetCurrentNavNode());
		NoProblems();
	}

	// Save and load in the mission's menu is kept to the lowest difficulty (the new game's default): there a named save of the mission
	// loads from the title into the mission on its node.
	[Fact]
	public void ANamedMissionSaveOnTheLowestDifficultyLoadsIntoTheMission()
	{
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send difficultySlider set_value 2"));
		CreateHero();
		StartFirstMission();
		Assert.Equal("", Run("key Escape"));
		Assert.Null(GameObject.Find("saveLoadButton"));

		StartMission();
		Assert.Equal("", Run("key W", "wait 3", "key Escape", "send saveLoadButton OnPointerClick", "send newSaveButton OnPointerClick",
			"send saveInputText set_text \"Slot M\"", "send Menu_SaveLoad Set_CustomSaveText", "send confirmSaveButton OnPointerClick",
			"send closeButton OnPointerClick", "key Escape"));
		Vector3 saved = PlayerControl.GetCurrentNavNode().transform.position;
		Assert.Equal("", Run("key S", "wait 3", "key Escape", "send saveQuitButton OnPointerClick", "wait 3"));
		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);

		Assert.Equal("", Run("wait 6", "send loadButton OnPointerClick"));
		UISaveData slot = MainScreen.GetInstance().loadMenu.GetComponentsInChildren<UISaveData>().Single(d => d.Location.text.Contains("Slot M"));
		slot.GetComponent<UISaveDataMenuLink>().OnPointerClick(null);
		Assert.Equal("", Run("frames 1", "send LoadButton OnPointerClick", "wait 12"));
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		Assert.Equal(saved, PlayerControl.GetCurrentNavNode().transform.position);
		NoProblems();
	}
}

// Abort from the mission's escape menu, on a generated job.
public class MissionAbortTests : StoryGame
{
	[Fact]
	public void AGeneratedJobAbortsToTheHubFailed()
	{
		ToJobsIndex();
		// A retrieval job on the board (its listings follow the story job's).
		Assert.Equal("", Run("send jobBoardButton OnPointerClick"));
		int n = Menu_MissionSelect.GetInstance().GeneratedMissions.FindIndex(m => m.PrimaryObjective.GetObjectiveType() == MissionObjective.PrimaryObjectiveType.Retrieve);
		Assert.Equal("", Run("send UI_JobListing(Clone)#" + (n + 2) + " OnPointerClick", "send acceptButton OnPointerClick", "send StartMissionButton OnPointerClick", "wait 10"));
		Mission job = Game.GetMission();
		Assert.False(job.StaticMission);
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);

		// Escape, abort: the confirmation, then the hub with the job failed.
		Assert.Equal("", Run("key Escape", "send abortButton OnPointerClick"));
		Assert.True(GameObject.Find("AbortScreen").activeSelf);
		Assert.Equal("", Run("send confirmAbortButton OnPointerClick", "wait 8"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		Assert.Equal(Mission.MissionStatus.Failed, job.Status);
		NoProblems();
	}
}
