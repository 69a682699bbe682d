// The level's secret door: the map puts the second room's secret door and its event on a wall; the event's option
// opens it and frees the node behind it.
using UnityEngine;
using Xunit;

public class LevelSecretDoorTests : GameTest
{
	[Fact]
	public void TheSecondRoomsSecretDoorOpens()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		Secret_Door door = Game.GetMap().GetComponentsInChildren<Secret_Door>(true)[0];
		Assert.True(door.blocker.isBlocking);
		NavNode hidden = Game.GetMap().FindNearestNodeTo(door.blocker.transform.position);
		Assert.Equal(DoorContent.SecondRoomGroup, hidden.GetRoom().PrefabGroupName);
		Assert.True(hidden.IsOccupied());
		// W to the locked door, its console's override, A into the second room; a click on the seam.
		Assert.Equal("", Run("key W", "wait 3", "send " + DoorConsoleContent.ConsoleName + " OnMouseDown", "send " + DoorConsoleContent.ConsoleName + " OnMouseUpAsButton",
			"wait 1", "send EventPopup SM_Choice 1", "wait 2", "key A", "wait 3"));
		string name = SecretDoorContent.EventName + "(Clone)";
		string screen = Run("send " + name + " OnMouseDown", "send " + name + " OnMouseUpAsButton", "wait 1", "screen");
		Assert.Contains(SecretDoorContent.EventText, screen);
		Assert.Contains("choiceText_1: " + SecretDoorContent.OpenText, screen);
		Assert.Equal("", Run("send EventPopup SM_Choice 1", "wait 2"));
		Assert.False(door.blocker.isBlocking);
		Assert.False(hidden.IsOccupied());
		NoProblems();
	}
}
