// The level's fillers: the map puts its theme's wall filler on the second room's wall locator, and its filler crates on
// a share of the item locators left, one searched from the start.
using System.Collections.Generic;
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

	[Fact]
	public void AFillerCrateTheMapPlacedIsSearched()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		// W to the locked door, its console's override, A into the second room (its floor event met); a click opens a crate's loot.
		IntoTheSecondRoom();
		string name = MiniEventContent.FillerName + "(Clone)";
		LootContainer crate = GameObject.Find(name).GetComponent<LootContainer>();
		Assert.True(crate.IsUnopened());
		string screen = Run("send " + name + " OnMouseDown", "send " + name + " OnMouseUpAsButton", "wait 1", "screen");
		Assert.Contains(MiniEventContent.FillerLabel, screen);
		var items = new List<InventoryItem>(crate.GetLootPackage().Items);
		Assert.NotEmpty(items);
		Assert.Equal("", Run("send takeAllButton OnPointerClick", "wait 1"));
		foreach (InventoryItem item in items) Assert.True(Game.GetPlayerInfo().Inventory.Contains(item));
		Assert.True(crate.IsEmpty());
		NoProblems();
	}
}
