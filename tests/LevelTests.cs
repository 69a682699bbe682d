// The mission level's own content, met from the start: the trap panel (disarmed at the panel or by a hack), ...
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
	public void TheTrapIsDisarmedByAHackOfTheSecurityNode()
	{
		StartMission();
		HackingControl hc = HackingControl.GetInstance();
		TRAP_Gas gas = Object.FindObjectOfType<TRAP_Gas>();
		Click(HackContent.TerminalName);
		Assert.Equal("", Run("send EventPopup SM_Choice 1"));
		Assert.Equal("", Run("wait 8", "send EventPopup SM_Choice 1", "wait 1"));
		Assert.Equal("", Run("send " + HackContent.SecurityNode + " TravelTo", "wait 8", "send EventPopup SM_Choice 1", "wait 1"));
		Assert.Equal(Trap.TrapState.Destroyed, gas.State);
		Assert.Equal("", Run("send HackingControl JackOut_BTN", "wait 2"));
		Assert.False(hc.PlayerIsHacking);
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
}
