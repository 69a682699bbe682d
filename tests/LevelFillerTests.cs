// The level's wall fillers: the map puts its theme's wall filler on the second room's wall locator.
using System.Linq;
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
		Transform filler = second.GetComponentsInChildren<Transform>(true).Single(t => t.name == FillerContent.FillerName + "(Clone)");
		Assert.Same(second.transform, filler.parent);
		// The used locator is gone.
		Assert.DoesNotContain(second.GetComponentsInChildren<FactionItemLocator>(true), l => l.isWall);
		NoProblems();
	}
}
