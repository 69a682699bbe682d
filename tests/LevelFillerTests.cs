// The level's wall fillers: the map puts its theme's wall filler on the second room's wall locator.
using UnityEngine;
using Xunit;

public class LevelFillerTests : GameTest
{
	[Fact]
	public void TheMapFillsTheSecondRoomsWall()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		Room second = Game.GetMap().GetRooms().Find(r => r.PrefabGroupName == DoorContent.SecondRoomGroup);
		Assert.Contains(second.GetComponentsInChildren<Transform>(true), t => t.name == FillerContent.FillerName + "(Clone)" && t.parent == second.transform);
		// Every wall locator is used (the secret door's event takes one, fillers the rest) and gone.
		Assert.DoesNotContain(second.GetComponentsInChildren<FactionItemLocator>(true), l => l.isWall);
		NoProblems();
	}
}
