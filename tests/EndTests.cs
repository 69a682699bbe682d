// The story's end: the last story job's event wins the game through the ending screen and writes the completion save; New Game+ on the title.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndTests : StoryGame
{
	// The game played to the last story job's end: its event's option wins the game and the ending screen comes up.
	protected string ToTheEnd()
	{
		ToJobsIndex();
		PlayStoryJob();
		Assert.Contains(StoryContent.EndText, Run("screen"));
		return Run("send EventPopup SM_Choice 1", "wait 7", "screen");
	}

	[Fact]
	public void TheLastStoryJobsEventEndsTheGameAndWritesTheCompletionSave()
	{
		PlayerInfo info = null;
		string screen = ToTheEnd();
		info = Game.GetPlayerInfo();
		Assert.Contains("TheEndTitle: " + EndContent.Title, screen);
		Assert.Contains("Text: " + EndContent.SynopsisText, screen);
		Assert.Null(Game.GetMission());
		Assert.Contains(StoryContent.LastJob, info.Progression._completedMissionNames);

		// The completion save: the next playthrough's index, flagged complete.
		string save = Assert.Single(Directory.GetFiles(Path.Combine(data, "SaveGame"), "NGSave*.sc"));
		var saveData = (SaveData)Serializer.Load("SaveGame/" + Path.GetFileName(save));
		Assert.Equal(1, saveData.FLAG_Complete);
		Assert.Equal(2, info.GetPlaythroughIndex());

		// The synopsis told, on to the crew's fates, then the finale and back to the title.
		Assert.Equal("", Run("wait 8", "send FateButton OnPointerClick", "wait 20"));
		Assert.Contains("Text: " + info.Party.GetHero().GetName() + " took his share", Run("screen"));
		Assert.Equal("", Run("send FinaleButton OnPointerClick", "wait 4"));
		Assert.Contains("TheEndFinale: " + EndContent.FinaleText, Run("screen"));
		Assert.Equal("", Run("wait 8"));
		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
		NoProblems();
	}
}
