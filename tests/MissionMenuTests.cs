// The mission scene's menus from the start: the objective panel, the escape menu's quicksave and its resume, abort, the mini map and the
// character menus.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MissionMenuTests : GameTest
{
	void StartMission()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void TheObjectivePanelShowsTheJobAndItsProgress()
	{
		StartMission();
		string screen = Run("screen");
		Assert.Contains("MissionTitle: First Job", screen);
		Assert.Contains("objectiveText: Download the data.", screen);

		// The job done (D past the credit cache, D to the terminal, its option), the panel says so.
		Assert.Equal("", Run("key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1", "key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1"));
		screen = Run("screen");
		Assert.Contains("objectiveText: <color=#76EE38>Data downloaded. Leave by the airlock.</color>", screen);
		Assert.Contains("objectiveText: <color=#76EE38>Mission Complete</color>\\nFind an Exit Door", screen);
		Assert.DoesNotContain("Download the data.", screen);
		NoProblems();
	}
}
