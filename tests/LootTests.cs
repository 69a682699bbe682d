// Looting in a mission: a supply locker in the start room opens its loot menu on a click in reach, its item is taken into the party's inventory, and the emptied locker is retired.
using UnityEngine;
using Xunit;

public class LootTests : GameTest
{
	[Fact]
	public void OpenALockerAndTakeItsItem()
	{
		NewGameToMission();
		PlayerInventory inventory = Game.GetPlayerInfo().Inventory;
		LootContainer locker = GameObject.Find(LootContent.LockerName).GetComponent<LootContainer>();
		Assert.True(locker.IsUnopened());

		// From the spawn node the locker is out of reach: a click does nothing.
		Assert.DoesNotContain(LootContent.LockerText, ClickOn(LootContent.LockerName));
		Assert.True(locker.IsUnopened());

		// W, D, D walks to its node (over the trap's node); a click opens the menu on the item its table gave.
		Assert.Equal("", Run("key W", "wait 3", "key D", "wait 3", "key D", "wait 3"));
		Assert.Same(locker.GetComponent<InteractiveProp>().GetPrimaryNode(), PlayerControl.GetCurrentNavNode());
		Assert.Contains(LootContent.LockerText, ClickOn(LootContent.LockerName));
		Assert.True(PlayerControl.IsLocked());
		InventoryItem item = Assert.Single(locker.GetDefinedLootPackage().Items);
		Assert.Equal(LootContent.ItemName, item.DisplayName);
		Assert.False(inventory.Contains(item));

		// The menu's take-all: the item moves to the inventory, the menu closes and the emptied locker can't be used again.
		Assert.Equal("", Run("send takeAllButton OnPointerClick", "wait 1"));
		Assert.True(inventory.Contains(item));
		Assert.True(locker.IsEmpty());
		Assert.Null(GameObject.Find("Menu_LootContainer"));
		Assert.False(PlayerControl.IsLocked());
		Assert.False(locker.GetComponent<InteractiveProp>().enabled);
		Assert.DoesNotContain(LootContent.LockerText, ClickOn(LootContent.LockerName));
		NoProblems();
	}
}
