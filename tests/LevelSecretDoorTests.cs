// The level's secret door and the lift behind it: the map puts the second room's secret door and its event on a wall;
// the event's option opens it and frees the node behind it; past it, the lift's panel takes the party to the upper level.
using UnityEngine;
using Xunit;

public class LevelSecretDoorTests : GameTest
{
	Secret_Door door;
	NavNode hidden;

	// The first job; W to the locked door, its console's override, A into the second room; a click on the seam.
	void ToTheSecretDoor()
	{
		NewGameToMission();
		door = Game.GetMap().GetComponentsInChildren<Secret_Door>(true)[0];
		hidden = Game.GetMap().FindNearestNodeTo(door.blocker.transform.position);
		Assert.Equal(DoorContent.SecondRoomGroup, hidden.GetRoom().PrefabGroupName);
		IntoTheSecondRoom();
		string name = SecretDoorContent.EventName + "(Clone)";
		string screen = ClickOn(name);
		Assert.Contains(SecretDoorContent.EventText, screen);
		Assert.Contains("choiceText_1: " + SecretDoorContent.OpenText, screen);
	}

	static NavNode PlayerNode()
	{
		return PlayerControl.GetInstance().Mover.GetCurrentNode();
	}

	[Fact]
	public void TheSecondRoomsSecretDoorOpens()
	{
		ToTheSecretDoor();
		Assert.True(door.blocker.isBlocking);
		Assert.True(hidden.IsOccupied());
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 2"));
		Assert.False(door.blocker.isBlocking);
		Assert.False(hidden.IsOccupied());
		NoProblems();
	}

	// Through the opened door (W, past whatever the level's events put there) onto the lift's node; the panel's
	// option lifts the node and the party to the upper level, whose node W reaches and S leaves.
	[Fact]
	public void TheLiftTakesThePartyUp()
	{
		ToTheSecretDoor();
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 2", "key W", "wait 3"));
		Assert.Same(hidden, PlayerNode());
		if (Run("screen").Contains("choiceText_1")) Run("send Choice1 OnPointerClick", "wait 2");
		Assert.Equal("", Run("key W", "wait 3"));
		NavNode lift = PlayerNode();
		Assert.Equal(0f, lift.transform.position.y);
		string screen = ClickOn(LiftContent.PanelName);
		Assert.Contains("choiceText_1: " + LiftContent.RideText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 3"));
		Assert.Same(lift, PlayerNode());
		Assert.Equal(LiftContent.Rise.y, lift.transform.position.y);
		Assert.Equal("", Run("key W", "wait 3"));
		Assert.Equal(LiftContent.Rise.y, PlayerNode().transform.position.y);
		Assert.NotSame(lift, PlayerNode());
		// The mini map shows the upper level's tiles only.
		Assert.Equal("Upper", MiniMap.GetInstance().level);
		Assert.Contains(MiniMap.GetInstance().tiles, t => t.levelName == "Lower");
		Assert.DoesNotContain(MiniMap.GetInstance().tiles, t => t.gameObject.activeSelf && t.levelName != "Upper");
		Assert.Equal("", Run("key S", "wait 3"));
		Assert.Same(lift, PlayerNode());
		NoProblems();
	}
}
