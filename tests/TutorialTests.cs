// The new-game screen opens on its intro, and a new game's first job is the tutorial: its map plays its music, its cutscene plays as the party walks into it, its prompt shows on the next
// node, and its end opens the first story job.
using System.Collections.Generic;
using Xunit;

public class TutorialTests : GameTest
{
	[Fact]
	public void TheTutorialIsANewGamesFirstJob()
	{
		StartTitle();
		Assert.Contains("introText: " + TutorialContent.IntroText, Run("send newgameButton OnPointerClick", "wait 5", "screen"));
		CreateHero();
		Assert.Contains("Tutorial", Run("send jobBoardButton OnPointerClick", "screen"));
		Assert.Equal("", Run("send UI_JobListing(Clone) OnPointerClick", "send acceptButton OnPointerClick", "send StartMissionButton OnPointerClick", "wait 10"));
		Assert.Equal(TutorialContent.MapName, Game.GetMap().GetInternalName());
		Assert.Matches("playing: .*event:/music/mus_exp_", Run("screen"));

		// D walks into the cutscene: the explore input is locked while its event shows.
		Assert.Contains("text: " + TutorialContent.CutsceneText, Run("key D", "wait 5", "screen"));
		Assert.True(PlayerControl.IsLocked());
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.False(PlayerControl.IsLocked());

		// D on: the prompt shows and holds the party until it is closed.
		Assert.Contains("tutorialText: " + TutorialContent.PromptText, Run("key D", "wait 3", "screen"));
		NavNode prompt = PlayerControl.GetCurrentNavNode();
		Assert.Equal("", Run("key D", "wait 3"));
		Assert.Same(prompt, PlayerControl.GetCurrentNavNode());
		Assert.DoesNotContain("tutorialText", Run("send tutorialOkButton OnPointerClick", "wait 1", "screen"));

		// D to the end: its option returns to the hub, where the board now holds the first story job.
		Assert.Contains("choiceText_1: " + TutorialContent.EndOption, Run("key D", "wait 3", "screen"));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 8", "send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Equal(new List<string> { "MISSION_First" }, Game.GetPlayerInfo().Progression.GetStaticMissions().ConvertAll(m => m.InternalName));
		NoProblems();
	}
}
