// Exploring through a door: the mission map's start room and a second room, linked by a door that the level locks at its start; the door's console unlocks it and it opens for the player.
using UnityEngine;
using Xunit;

public class DoorTests : GameTest
{
	// A new game, the first job launched, and the player one step forward onto the door's node: the level locked
	// the door, so it stays shut.
	Door ToTheDoor()
	{
		NewGameToMission();
		Assert.Contains(Game.GetMap().GetRooms(), r => r.PrefabGroupName == DoorContent.SecondRoomGroup);
		Door door = PlayerControl.GetCurrentNavNode().GetLinks()[2].GetDoor();
		Assert.NotNull(door);
		Assert.True(door.GetIsLocked());

		Assert.Equal("", Run("key W", "wait 3"));
		Assert.Same(door, PlayerControl.GetCurrentNavNode().GetDoor());
		Assert.Equal("closed", door.GetState());
		return door;
	}

	[Fact]
	public void TheConsoleUnlocksTheDoorAndThePlayerStepsIntoTheSecondRoom()
	{
		Door door = ToTheDoor();
		Room start = PlayerControl.GetCurrentNavNode().GetRoom();
		// The console beside the door: its override unlocks the door, which opens for the player on its node.
		string screen = ClickOn(DoorConsoleContent.ConsoleName);
		Assert.Contains(DoorConsoleContent.ConsoleText, screen);
		Assert.Contains("choiceText_1: " + DoorConsoleContent.OverrideText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 2"));
		Assert.False(door.GetIsLocked());
		Assert.Equal("open", door.GetState());

		// A (strafe left) goes through it into the second room, which is discovered.
		Assert.Equal("", Run("key A", "wait 3"));
		NavNode node = PlayerControl.GetCurrentNavNode();
		Room second = node.GetRoom();
		Assert.NotSame(start, second);
		Assert.Equal(DoorContent.SecondRoomGroup, second.PrefabGroupName);
		Assert.Same(door, node.GetDoor());
		Assert.Contains(second, start.GetLinkedRooms());
		Assert.True(second.IsDiscovered());
		NoProblems();
	}

	[Fact]
	public void ALockedDoorBarsThePassage()
	{
		Door door = ToTheDoor();
		NavNode node = PlayerControl.GetCurrentNavNode();
		// The step through the locked door is refused.
		Assert.Equal("", Run("key A", "wait 3"));
		Assert.True(door.GetIsLocked());
		Assert.Equal("closed", door.GetState());
		Assert.Same(node, PlayerControl.GetCurrentNavNode());
		NoProblems();
	}
}
