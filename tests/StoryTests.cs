// The job board after the first job: the story's chain of static jobs, their pay and reputation, a hero levelling by play.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Playing the story's jobs from the board, shared by the story's and the generated jobs' tests.
public abstract class StoryGame : GameTest
{
	// The story job on the board picked and launched, its terminal's option taken (D takes the credit cache on the
	// way, D again reaches the terminal), back to the exit door and out: the debrief in the hub.
	protected static void PlayStoryJob()
	{
		StartFirstMission();
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		// The cache's paid option is listed first once the party can afford it.
		Assert.Equal("", Run("key D", "wait 3"));
		Assert.Equal("", Run("send Choice" + (Run("screen").Contains(EventContent.PayText) ? 2 : 1) + " OnPointerClick", "wait 1", "key D", "wait 3",
			"send Choice1 OnPointerClick", "wait 1", "key A", "wait 3", "key A", "wait 3",
			"send " + DebriefContent.ExitDoorName + " OnMouseDown", "send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton", "wait 1"));
	}

	// A new game (on the difficulty's slider position) played through the first two story jobs, to the index where jobs are made.
	protected void ToJobsIndex(int difficulty = 1)
	{
		StartTitle();
		NewGameToHub(difficulty: difficulty);
		for (int i = 0; i < 2; i++)
		{
			PlayStoryJob();
			Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 5", "send Menu_Debrief OnPointerClick", "wait 1"));
		}
		Assert.Equal(StoryContent.JobsIndex, Game.GetPlayerInfo().GetProgressionIndex());
	}

	protected static List<string> Board()
	{
		var names = new List<string>();
		foreach (Mission m in Menu_MissionSelect.GetInstance().StaticMissions) names.Add(m.InternalName);
		return names;
	}

}

public class StoryTests : StoryGame
{
	[Fact]
	public void AfterTheFirstJobTheNextStoryJobAppearsAndItsPayLevelsAHero()
	{
		StartTitle();
		NewGameToHub();
		PlayerInfo info = Game.GetPlayerInfo();
		Faction faction = HubContent.Faction;
		PlayStoryJob();
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 5"));
		Assert.Contains("reputationText: <color=#76ed39>+" + StoryContent.StoryRep + " " + faction.Name, Run("screen"));
		Assert.Equal("", Run("send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Equal(StoryContent.SecondIndex, info.GetProgressionIndex());
		Assert.Equal(StoryContent.StoryRep, FactionManager.GetInstance().GetReputation(faction));

		// The board now holds the second story job; done, it pays enough XP for level 2.
		Assert.Equal("", Run("send jobBoardButton OnPointerClick"));
		Assert.Equal(new List<string> { StoryContent.SecondJob }, Board());
		PlayerCharacter hero = info.Party.GetSelectedCharacters()[0];
		Assert.Equal(1, hero.GetLevel());
		int points = hero.Abilities.UnspentPoints();
		PlayStoryJob();
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 5"));
		Assert.Equal("", Run("send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Contains(hero.GetName() + " leveled up!", Run("screen"));
		Assert.Equal(2, hero.GetLevel());
		Assert.Equal(points + 2, hero.Abilities.UnspentPoints());
		// The points reach the ability tree: the abilities menu shows them and a point goes into the tree's ability.
		Assert.Contains("PointsLeft: " + (points + 2).ToString("00"), Run("send abilitiesButton OnPointerClick", "screen"));
		Assert.Equal("", Run("send AbilityTree0/AbilityIcon0 OnPointerClick Left"));
		Assert.Equal(points + 1, hero.Abilities.UnspentPoints());
		// At the medbay the hero's portrait shows the refund's price; its button pays it and gives the point back.
		int credits = info.Inventory.GetCredits();
		Assert.Contains("resetPointText: 500", Run("send medbayButton OnPointerClick", "send Menu_Medbay/partyTab OnPointerClick", "frames 1",
			"send Menu_Medbay/characterGrid/MedbayPortrait(Clone) OnPointerClick Left", "screen"));
		Assert.Equal("", Run("send resetPointsButton OnPointerClick"));
		Assert.Equal(credits - 500, info.Inventory.GetCredits());
		Assert.Equal(points + 2, hero.Abilities.UnspentPoints());
		Assert.Equal(2 * StoryContent.StoryRep, FactionManager.GetInstance().GetReputation(faction));
		Assert.Equal(StoryContent.JobsIndex, info.GetProgressionIndex());
		Assert.Contains(StoryContent.LastJob, info.Progression.GetStaticMissions().ConvertAll(m => m.InternalName));
		NoProblems();
	}
}
