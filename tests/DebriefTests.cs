// The first job's whole loop: the job's event completes the objective, the exit door leads back to the hub, the debrief pays out, marks the job done and autosaves; leaving with the job undone is a failure that pays nothing.
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class DebriefTests : GameTest
{
	// A new game, the first job launched from the board, the player on the spawn node.
	void StartMission()
	{
		NewGameToMission();
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		NoProblems();
	}

	static int Credits()
	{
		return Game.GetPlayerInfo().Inventory.GetCredits();
	}

	static List<int> Xp(List<PlayerCharacter> party)
	{
		var xp = new List<int>();
		foreach (PlayerCharacter pc in party) xp.Add(pc.GetCurrentXp());
		return xp;
	}

	[Fact]
	public void TheFirstJobDoneLeaveAndTheDebriefPays()
	{
		StartMission();
		Mission mission = Game.GetMission();
		Assert.Equal(Mission.MissionStatus.InProgress, mission.Status);

		// D takes the credit cache on the way, D again reaches the job's terminal: its option completes the objective.
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3"));
		Assert.Contains(DebriefContent.TargetText, Run("screen"));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.True(mission.PrimaryObjective.IsComplete());
		Assert.Equal(Mission.MissionStatus.Passed, mission.Status);

		// Back at the spawn node, the exit door brings up the objective's leave event; leaving loads the hub.
		Assert.Equal("", Run("key A", "wait 3", "key A", "wait 3"));
		string screen = ClickOn(DebriefContent.ExitDoorName);
		Assert.Contains(DebriefContent.LeaveDoneText, screen);
		int credits = Credits();
		List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		List<int> xp = Xp(party);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 5"));

		// The hub shows the debrief: the job complete and its pay; the mission is recorded as done.
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		screen = Run("screen");
		Assert.Contains("MISSION COMPLETE", screen);
		Assert.Contains("paymentText: " + DebriefContent.ObjectiveCredits, screen);
		Assert.Contains("xpGainedText: +" + (DebriefContent.RewardXp + DebriefContent.ObjectiveXp) + " XP", screen);
		Assert.Contains(mission.InternalName, Game.GetPlayerInfo().Progression._completedMissionNames);
		// The party came home unhurt: no card offers a heal or a revive.
		Assert.True(GameObject.Find("quickHealBtn") == null && GameObject.Find("quickReviveBtn") == null);

		// Dismissing it pays the credits and XP, ends the mission and autosaves.
		string autosave = Path.Combine(data, "SaveGame", "Autosave.sc");
		File.Delete(autosave);
		Assert.Equal("", Run("send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Equal(credits + DebriefContent.ObjectiveCredits, Credits());
		List<int> after = Xp(party);
		for (int i = 0; i < party.Count; i++)
			Assert.Equal(xp[i] + DebriefContent.RewardXp + DebriefContent.ObjectiveXp, after[i]);
		Assert.Null(Game.GetMission());
		Assert.Null(GameObject.Find("Menu_Debrief"));
		Assert.True(File.Exists(autosave), "the debrief autosaves");
		// Back in the hub the player has control: Escape opens the escape menu.
		Assert.Equal("", Run("key Escape", "wait 1"));
		Assert.NotNull(GameObject.Find("quitToTitleButton"));
		NoProblems();
	}

	[Fact]
	public void LeavingWithTheJobUndoneIsAFailureThatPaysNothing()
	{
		StartMission();
		Mission mission = Game.GetMission();
		int credits = Credits();
		List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		List<int> xp = Xp(party);

		// From the spawn node the exit door asks whether to leave with the job undone; staying keeps the party on the job.
		Assert.Contains(DebriefContent.LeaveUndoneText, ClickOn(DebriefContent.ExitDoorName));
		Assert.Equal("", Run("send Choice2 OnPointerClick", "wait 1"));
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		Assert.Equal(Mission.MissionStatus.InProgress, mission.Status);

		// Leaving fails the job: the debrief says so and pays nothing.
		Assert.Contains(DebriefContent.LeaveUndoneText, ClickOn(DebriefContent.ExitDoorName));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 5"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		Assert.Equal(Mission.MissionStatus.Failed, mission.Status);
		string screen = Run("screen");
		Assert.Contains("MISSION FAILED", screen);
		Assert.Contains("xpGainedText: +0 XP", screen);
		Assert.Equal("", Run("send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Equal(credits, Credits());
		Assert.Equal(xp, Xp(party));
		Assert.Null(Game.GetMission());
		NoProblems();
	}
}
