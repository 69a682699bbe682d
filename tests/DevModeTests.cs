// The developer and demo modes: the demo mode's party and job, and the god mode's key chords in a fight.
using System.Collections.Generic;
using Xunit;

public class DevModeTests : FightTest
{
	[Fact]
	public void TheDemoModesJobLaunches()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("", Run("send PlayerInfo_Instance DEBUG_DoPAX", "wait 1"));
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.True(info.DEBUG_PaxMode);
		Assert.All(info.Party.GetSelectedCharacters(), pc => Assert.Equal(5, pc.GetLevel()));
		Assert.Equal(new List<string> { DemoContent.DemoJob }, info.Progression.GetStaticMissions().ConvertAll(m => m.InternalName));
		StartFirstMission();
		Assert.Contains("MissionTitle: Privateer", Run("screen"));
		NoProblems();
	}

	[Fact]
	public void TheGodModesChordsWorkInAFight()
	{
		StartFight();
		CombatManager combat = CombatManager.GetInstance();
		WaitForPlayerTurn(combat);
		Character drone = combat.GetMobArray()[0];
		// Without god mode the chord does nothing; with it (the inspector's switch) Shift+I+M makes the mobs immortal.
		Assert.Equal("", Run("key LeftShift+I+M", "frames 1"));
		Assert.Null(drone.GetComponent<EFFECT_DEBUG_IMMORTAL>());
		Assert.Equal("", Run("send Main DEBUG_GodMode true", "key LeftShift+I+M", "frames 1"));
		Assert.NotNull(drone.GetComponent<EFFECT_DEBUG_IMMORTAL>());
		NoProblems();
	}
}
