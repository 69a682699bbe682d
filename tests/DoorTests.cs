// Exploring through a door: the mission map's start room and a second room, linked by a door that opens for the player.
using UnityEngine;
using Xunit;

public class DoorTests : GameTest
{
	// A new game, the first job launched, and the player one step forward onto the door's node.
	Door ToTheDoor()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		Assert.Contains(Game.GetMap().GetRooms(), r => r.PrefabGroupName == DoorContent.SecondRoomGroup);
		Door door = PlayerControl.GetCurrentNavNode().GetLinks()[2].GetDoor();
		Assert.NotNull(door);
		Assert.Equal("closed", door.GetState());

		Assert.Equal("", Run("key W", "wait 3"));
		Assert.Same(door, PlayerControl.GetCurrentNavNode().GetDoor());
		return door;
	}

	[Fact]
	public void TheDoorOpensForThePlayerWhoStepsIntoTheSecondRoom()
	{
		Door door = ToTheDoor();
		Room start = PlayerControl.GetCurrentNavNode().GetRoom();
		// Standing on its node opened it.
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
		// The level's lock on the door's node locks it: the door snaps shut and the step through is refused.
		Assert.Equal("", Run("send NavNode_DoorLock SM_Lock", "key A", "wait 3"));
		Assert.True(door.GetIsLocked());
		Assert.Equal("closed", door.GetState());
		Assert.Same(node, PlayerControl.GetCurrentNavNode());
		NoProblems();
	}
}
