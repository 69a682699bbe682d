// The story's end: the last story job's event wins the game through the ending screen and writes the completion save; New Game+ on the title.
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class EndTests : StoryGame
{
	// The game (on the difficulty's slider position) played to the last story job's end: its event's option wins the game
	// and the ending screen comes up.
	protected string ToTheEnd(int difficulty = 1)
	{
		ToJobsIndex(difficulty);
		PlayStoryJob();
		Assert.Contains(StoryContent.EndText, Run("screen"));
		return Run("send Choice1 OnPointerClick", "wait 7", "screen");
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

		// New Game+ lists the completion save; picked, its line is on the load button; deleted, both are gone.
		Assert.Contains("NGtext: ", Run("send newgameButton OnPointerClick", "wait 1", "send SaveSlot(Clone) OnPointerClick", "wait 1", "screen"));
		screen = Run("send SaveSlot(Clone)/deleteButton OnPointerClick", "send confirmDeleteButton OnPointerClick", "wait 1", "screen");
		Assert.DoesNotContain("NEW GAME + 1", screen);
		Assert.DoesNotContain("NGtext: ", screen);
		Assert.Empty(Directory.GetFiles(Path.Combine(data, "SaveGame"), "NGSave*.sc"));
		NoProblems();
	}

	[Fact]
	public void NewGamePlusListsTheCompletionSaveAndStartsARunThatCarriesTheCrewOver()
	{
		ToTheEnd(2);
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		string name = hero.GetName();
		Assert.Equal(2, hero.GetLevel());
		Assert.Equal("", Run("wait 8", "send FateButton OnPointerClick", "wait 20", "send FinaleButton OnPointerClick", "wait 12", "wait 6"));
		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);

		// New Game opens New Game+ on the completion save (of a Challenge game); picked and started, it carries the crew over.
		string screen = Run("send newgameButton OnPointerClick", "wait 1", "screen");
		Assert.Contains("Name: NEW GAME + 1", screen);
		Assert.Contains("Location: <color=#feaf35>" + name + ", Level 2", screen);
		// Only the completion save is listed, not the autosave beside it.
		Assert.True(File.Exists(Path.Combine(data, "SaveGame", "Autosave.sc")));
		Assert.Single(MainScreen.GetInstance().loadMenuNG.GetComponentsInChildren<UISaveData>());
		// Its start button opens the difficulty panel on the save's Challenge, the easier tiers not offered; Hardcore raised
		// by its button (its tip shown while pointed at) and ironmode on, the panel's start button begins the run.
		screen = Run("send SaveSlot(Clone) OnPointerClick", "wait 1", "send NGLoadButton OnPointerClick", "point DIFF_hardcore", "screen");
		Assert.Contains("difficultyTitle: CHALLENGE", screen);
		Assert.Contains("DIFF_challenge: CHALLENGE", screen);
		Assert.DoesNotContain("DIFF_story", screen);
		Assert.DoesNotContain("DIFF_standard", screen);
		Assert.Contains("difficultyText: Hardcore", screen);
		Assert.Equal("", Run("send DIFF_hardcore OnPointerClick", "send ironmodeToggle set_isOn true", "send NGStartButton OnPointerClick", "wait 8"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Equal(2, info.Settings.Difficulty);
		Assert.True(info.Settings.Ironmode);
		Assert.Equal(2, info.GetPlaythroughIndex());
		Assert.Equal(0, info.GetProgressionIndex());
		Assert.Equal(name, info.Party.GetHero().GetName());
		Assert.Equal(2, info.Party.GetHero().GetLevel());
		// The story starts again with a new game's first job; the completion save is used up.
		Assert.Equal("", Run("send jobBoardButton OnPointerClick"));
		Assert.Equal(new System.Collections.Generic.List<string> { Content.PlayerInfoPrefab.tutorialMission.InternalName }, Board());
		// As on a new game's board, the tutorial is listed alone: no generated jobs beside it.
		Assert.DoesNotContain(Menu_MissionSelect.GetInstance().GeneratedMissions, m => m != null);
		Assert.Empty(Directory.GetFiles(Path.Combine(data, "SaveGame"), "NGSave*.sc"));
		NoProblems();

		// The second run's jobs are 30 levels harder: the map rolls for a nemesis, and the job starts.
		Assert.Equal("", Run("send UI_JobListing(Clone) OnPointerClick", "send acceptButton OnPointerClick", "send StartMissionButton OnPointerClick", "wait 10"));
		Assert.True(Game.GetMission().GetEffectiveDifficulty() >= 25);
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		NoProblems();
	}

	[Fact]
	public void WithoutACompletionSaveNewGameIsAPlainNewGame()
	{
		StartTitle();
		Menu_NewGamePlus menu = MainScreen.GetInstance().loadMenuNG;
		Assert.Equal("", Run("send newgameButton OnPointerClick"));
		Assert.False(menu.gameObject.activeSelf);
		Assert.Equal("", Run("wait 5"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
		Assert.True(Menu_NewGame.GetInstance().gameObject.activeInHierarchy);
		Assert.Equal(1, Game.GetPlayerInfo().GetPlaythroughIndex());
		NoProblems();
	}

	[Fact]
	public void NewGamePlusDoesNotStartWithItsSaveDeleted()
	{
		// Back on the title after the end, the completion save picked and its difficulty panel open, the save is deleted:
		// the panel's start button then starts nothing, and the continue save (the autosave) stays as it was.
		ToTheEnd();
		Assert.Equal("", Run("wait 8", "send FateButton OnPointerClick", "wait 20", "send FinaleButton OnPointerClick", "wait 12", "wait 6"));
		byte[] autosave = File.ReadAllBytes(Path.Combine(data, "SaveGame", "Autosave.sc"));
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 1", "send SaveSlot(Clone) OnPointerClick", "wait 1", "send NGLoadButton OnPointerClick",
			"send SaveSlot(Clone)/deleteButton OnPointerClick", "send confirmDeleteButton OnPointerClick", "wait 1", "send NGStartButton OnPointerClick", "wait 8"));
		Assert.Equal(Scenes.Title, SceneManager.GetActiveScene().name);
		Assert.Equal(autosave, File.ReadAllBytes(Path.Combine(data, "SaveGame", "Autosave.sc")));
		NoProblems();
	}
}
