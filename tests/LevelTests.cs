// The mission level's own content, met from the start: the trap panel that disarms the room's trap, the map's music, the credsticks and the bank widget.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	List<float> health = new List<float>();

	// A new game and the first job launched; the party's health noted.
	void StartMission()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		foreach (PlayerCharacter pc in Game.GetPlayerInfo().Party.GetSelectedCharacters()) health.Add(pc.GetHealth());
	}

	static string Click(string name)
	{
		return Run("send " + name + " OnMouseDown", "send " + name + " OnMouseUpAsButton", "wait 1", "screen");
	}

	// W then D walks onto the gas trap's node: with its traps shut down, nothing gasses the party.
	void WalkOverTheDisarmedTrap()
	{
		Assert.Equal("", Run("key W", "wait 3", "key D", "wait 3", "wait 2"));
		Assert.Equal(Trap.TrapState.Destroyed, Object.FindObjectOfType<TRAP_Gas>().State);
		List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		for (int i = 0; i < party.Count; i++) Assert.Equal(health[i], party[i].GetHealth());
	}

	[Fact]
	public void TheTrapIsDisarmedAtItsPanel()
	{
		StartMission();
		Assert.Equal(Trap.TrapState.Active, Object.FindObjectOfType<TRAP_Gas>().State);
		// The armed room's panel stands behind the spawn node: the first click opens its cover, the second its event.
		string panel = TrapPanelContent.PanelName + "(Clone)";
		Assert.DoesNotContain(TrapPanelContent.PanelText, Click(panel));
		string screen = Click(panel);
		Assert.Contains(TrapPanelContent.PanelText, screen);
		Assert.Contains("choiceText_1: " + TrapPanelContent.DisarmText, screen);
		Assert.Equal("", Run("send EventPopup SM_Choice 1", "wait 1"));
		Assert.Equal(Trap.TrapState.Destroyed, Object.FindObjectOfType<TRAP_Gas>().State);
		Assert.Null(GameObject.Find(panel).GetComponent<TrapPanel>());
		WalkOverTheDisarmedTrap();
		NoProblems();
	}

	[Fact]
	public void TheMapsMusicPlays()
	{
		StartMission();
		// The music player took the map's track and its ambient hum from the map.
		Assert.Single(FMODUnity.RuntimeManager.GetPlaying("event:/music/mus_exp_exploringmystery"));
		Assert.NotEmpty(FMODUnity.RuntimeManager.GetPlaying("event:/env/amb_base/general_ship"));
		NoProblems();
	}

	[Fact]
	public void CredsticksArePickedUpAndTheBankWidgetCountsThem()
	{
		StartMission();
		// The credit generator put sticks on the start room's locators, in reach of the spawn node.
		CredstickControl[] sticks = Object.FindObjectsOfType<CredstickControl>();
		Assert.Equal(2, sticks.Length);
		Assert.Empty(Object.FindObjectsOfType<CredLocater>());
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		foreach (CredstickControl stick in sticks)
		{
			credits += stick.credAmount;
			Assert.True(stick.credAmount >= 5);
			string screen = Click(stick.name);
			Assert.Equal(credits, Game.GetPlayerInfo().Inventory.GetCredits());
			Assert.Contains("creditText: " + credits, screen);
		}
		Assert.Empty(Object.FindObjectsOfType<CredstickControl>());
		NoProblems();
	}
}
