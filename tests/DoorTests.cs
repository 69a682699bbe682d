// Exploring through a door: the mission map's start room and a second room, linked by a door that opens for the player.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class DoorTests : IDisposable
{
	readonly string data = Path.Combine(Path.GetTempPath(), "host-tests-" + Guid.NewGuid().ToString("N"));
	readonly List<string> problems = new List<string>();

	public void Dispose()
	{
		if (Directory.Exists(data)) Directory.Delete(data, true);
	}

	static string Run(params string[] commands)
	{
		var output = new StringWriter();
		foreach (string c in commands) Assert.True(GameHost.Execute(c, output), c);
		return output.ToString();
	}

	// A new game, the first job launched, and the player one step forward onto the door's node.
	Door ToTheDoor()
	{
		GameHost.Start(data);
		Application.RegisterLogCallback((message, stack, type) =>
		{
			if (type == LogType.Error || type == LogType.Exception) problems.Add(message + "\n" + stack);
		});
		Assert.Equal("", Run("wait 6", "send MainScreen BTN_NewGame", "wait 5",
			"send Menu_NewGame BTN_CreateCharacter",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_A", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_B", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_ClassOriginSelected classOrigin_C", "send Menu_NewGame BTN_Proceed",
			"send Menu_NewGame BTN_Proceed", "wait 1",
			"send Menu_MissionSelect Init", "send UI_JobListing(Clone) OnClick", "send Menu_MissionSelect AcceptSelectedMission",
			"send uiParty StartMission", "wait 10"));
		Assert.Equal(2, Game.GetMap().GetRooms().Count);
		Door door = PlayerControl.GetCurrentNavNode().GetLinks()[2].GetDoor();
		Assert.NotNull(door);
		Assert.Equal("closed", door.GetState());

		Assert.Equal("", Run("key W", "wait 3"));
		Assert.Same(door, PlayerControl.GetCurrentNavNode().GetDoor());
		return door;
	}

	void NoProblems()
	{
		Assert.True(problems.Count == 0, string.Join("\n----\n", problems));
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
