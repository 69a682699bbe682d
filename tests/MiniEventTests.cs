// The storyteller's mini events that the map places by its own counts, met from the start: in the start room a maintenance
// robot (on its locator) and a ship's terminal (on an objective prop's spot, opening the ship system's event); in the second
// room a floor hatch (its event drawn from the prop's list; met once) and a wall screen (the prop's own event).
using System.Linq;
using UnityEngine;
using Xunit;

public class MiniEventTests : GameTest
{
	static string Click(string name)
	{
		return Run("send " + name + " OnMouseDown", "send " + name + " OnMouseUpAsButton", "wait 1", "screen");
	}

	static void Choose(string screen, string text, string option)
	{
		Assert.Contains(text, screen);
		Assert.Contains("choiceText_1: " + option, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.False(PlayerControl.GetInstance().GetInEvent());
	}

	[Fact]
	public void TheRobotShowsTheDeckPlanAndTheShipsTerminalShutsTheTrapsDown()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		Assert.Empty(Object.FindObjectsOfType<NeutralRobotLocator>());
		Assert.Empty(Game.GetMap().GetUnusedObjectivePropsOfType(ObjectiveProp.ObjectivePropCategories.Terminal));

		// The robot's deck plan shows the rooms not yet seen on the mini map.
		int tiles = MiniMap.GetInstance().tiles.Count;
		Choose(Click(MiniEventContent.RobotName + "(Clone)"), MiniEventContent.RobotText, MiniEventContent.RobotPlanText);
		Assert.True(MiniMap.GetInstance().tiles.Count > tiles);

		// The terminal is the ship system's: its event shuts the armed room's trap down.
		Assert.Equal(Trap.TrapState.Active, Object.FindObjectOfType<TRAP_Gas>().State);
		Choose(Click(MiniEventContent.TerminalName + "(Clone)"), MiniEventContent.ShipText, MiniEventContent.ShipDisarmText);
		Assert.Equal(Trap.TrapState.Destroyed, Object.FindObjectOfType<TRAP_Gas>().State);
		NoProblems();
	}

	[Fact]
	public void TheSecondRoomsHatchPaysAndItsWallScreenTeaches()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		IntoTheSecondRoom();

		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		Choose(Click(MiniEventContent.HatchName + "(Clone)"), MiniEventContent.HatchText, MiniEventContent.HatchTakeText);
		Assert.Equal(credits + MiniEventContent.HatchAmount, Game.GetPlayerInfo().Inventory.GetCredits());
		// Met once: a second click brings no event and no more credits.
		Assert.DoesNotContain(MiniEventContent.HatchText, Click(MiniEventContent.HatchName + "(Clone)"));
		Assert.Equal(credits + MiniEventContent.HatchAmount, Game.GetPlayerInfo().Inventory.GetCredits());

		var party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		int[] xp = party.Select(pc => pc.GetCurrentXp()).ToArray();
		Choose(Click(MiniEventContent.WallName + "(Clone)"), MiniEventContent.WallText, MiniEventContent.WallWatchText);
		for (int i = 0; i < party.Count; i++) Assert.True(party[i].GetCurrentXp() > xp[i]);
		NoProblems();
	}
}
