// Buttons as the scenes and prefabs wire them, clicked from the start: the title's Quit, the party select's member and
// launch buttons, the graphics options' resolution arrows with keep and revert, and their back button.
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ButtonTests : GameTest
{
	[Fact]
	public void QuitOnTheTitleEndsTheProgram()
	{
		StartTitle();
		Assert.Equal("", Run("send quitButton OnPointerClick", "wait 1"));
		Assert.True(Application.QuitRequested);
		NoProblems();
	}

	// A recruit hired, the first job accepted: each member's button takes it out of the party and back, the last one
	// can't be taken out, and the launch button starts the job with the party chosen.
	[Fact]
	public void ThePartySelectsButtonsChooseThePartyAndLaunch()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick", "send Menu_Recruit/recruitButton OnPointerClick",
			"wait 3", "send hubButton OnPointerClick", "send jobBoardButton OnPointerClick", "send UI_JobListing(Clone) OnPointerClick",
			"send acceptButton OnPointerClick"));
		PlayerParty party = Game.GetPlayerInfo().Party;
		PlayerCharacter hero = party.AllCharacters[0], recruit = party.AllCharacters[1];
		Assert.Equal(new[] { hero, recruit }, party.SelectedCharacters);

		Assert.Equal("", Run("send characterPrefab(Clone)/button#2 OnPointerClick"));
		Assert.Equal(new[] { hero }, party.SelectedCharacters);
		Assert.Equal("", Run("send characterPrefab(Clone)/button#1 OnPointerClick"));
		Assert.Equal(new[] { hero }, party.SelectedCharacters);
		Assert.Equal("", Run("send characterPrefab(Clone)/button#2 OnPointerClick", "send characterPrefab(Clone)/button#1 OnPointerClick"));
		Assert.Equal(new[] { recruit }, party.SelectedCharacters);

		Assert.Equal("", Run("send StartMissionButton OnPointerClick", "wait 10"));
		Assert.Equal(Scenes.Mission, SceneManager.GetActiveScene().name);
		Assert.Equal(new[] { recruit }, Game.GetPlayerInfo().Party.SelectedCharacters);
		NoProblems();
	}

	// A lower resolution applied and kept is saved; the next one applied and reverted goes back to it.
	[Fact]
	public void AResolutionIsKeptOrReverted()
	{
		StartTitle();
		Assert.Contains("resolutionText: 1920 x 1080", Run("send optionsButton OnPointerClick", "screen"));
		Assert.Contains("resolutionText: 1600 x 900", Run("send resolutionDownButton OnPointerClick", "screen"));
		Assert.Equal("", Run("send applyButton OnPointerClick", "send keepButton OnPointerClick", "wait 2"));
		Assert.Equal(1600, Screen.currentResolution.width);
		Assert.Equal(1600, PlayerPrefs.GetInt("PREF_rezWidth"));

		Assert.Equal("", Run("send resolutionDownButton OnPointerClick", "send applyButton OnPointerClick", "wait 1"));
		Assert.NotEqual(1600, Screen.currentResolution.width);
		Assert.Equal("", Run("send revertButton OnPointerClick", "wait 2"));
		Assert.Equal(1600, Screen.currentResolution.width);
		Assert.Equal(1600, PlayerPrefs.GetInt("PREF_rezWidth"));

		Assert.Equal("", Run("send graphicsBackButton OnPointerClick"));
		Assert.Null(GameObject.Find("Options_Graphics"));
		NoProblems();
	}
}
