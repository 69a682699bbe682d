// The mission level's own content, met from the start: the trap panel that disarms the room's trap, the map's music, the credsticks and the bank widget,
// the cartographer's loot locker, the storyteller's floor event, the mission vendor, the map's faction item, mini event and filler.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
	List<float> health = new List<float>();

	// A new game and the first job launched; the party's health noted.
	void StartMission()
	{
		NewGameToMission();
		foreach (PlayerCharacter pc in Game.GetPlayerInfo().Party.GetSelectedCharacters()) health.Add(pc.GetHealth());
	}

	// W then D walks onto the gas trap's node, then A and D off it and on again nine times: with its traps and their triggers
	// shut down, nothing gasses the party and the alarm stays where it was.
	void WalkOverTheDisarmedTrap()
	{
		float alarm = AlarmControl.GetInstance().GetAlarmLevelInternal();
		Assert.Equal("", Run("key W", "wait 3", "key D", "wait 3", "wait 2"));
		for (int i = 0; i < 9; i++) Assert.Equal("", Run("key A", "wait 3", "key D", "wait 3"));
		Assert.Equal(alarm, AlarmControl.GetInstance().GetAlarmLevelInternal());
		Assert.Equal(Trap.TrapState.Destroyed, Object.FindObjectOfType<TRAP_Gas>().State);
		List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		for (int i = 0; i < party.Count; i++) Assert.Equal(health[i], party[i].GetHealth());
	}

	[Fact]
	public void TheTrapIsDisarmedAtItsPanel()
	{
		StartMission();
		Assert.Equal(Trap.TrapState.Active, Object.FindObjectOfType<TRAP_Gas>().State);
		// The armed room's panel stands behind the spawn node: the first click opens its cover, the second its event.
		string panel = TrapPanelContent.PanelName + "(Clone)";
		Assert.DoesNotContain(TrapPanelContent.PanelText, ClickOn(panel));
		string screen = ClickOn(panel);
		Assert.Contains(TrapPanelContent.PanelText, screen);
		Assert.Contains("choiceText_1: " + TrapPanelContent.DisarmText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(Trap.TrapState.Destroyed, Object.FindObjectOfType<TRAP_Gas>().State);
		Assert.Null(GameObject.Find(panel).GetComponent<TrapPanel>());
		WalkOverTheDisarmedTrap();
		NoProblems();
	}

	[Fact]
	public void TheMapsMusicPlays()
	{
		StartMission();
		// The music player took the map's track and its ambient hum from the map.
		Assert.Single(FMODUnity.RuntimeManager.GetPlaying("event:/music/mus_exp_exploringmystery"));
		Assert.NotEmpty(FMODUnity.RuntimeManager.GetPlaying("event:/env/amb_base/general_ship"));
		NoProblems();
	}

	[Fact]
	public void CredsticksArePickedUpAndTheBankWidgetCountsThem()
	{
		StartMission();
		// The credit generator put sticks on the start room's locators, in reach of the spawn node.
		CredstickControl[] sticks = Object.FindObjectsOfType<CredstickControl>();
		Assert.Equal(2, sticks.Length);
		Assert.Empty(Object.FindObjectsOfType<CredLocater>());
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		foreach (CredstickControl stick in sticks)
		{
			credits += stick.credAmount;
			Assert.True(stick.credAmount >= 5);
			string screen = ClickOn(stick.name);
			Assert.Equal(credits, Game.GetPlayerInfo().Inventory.GetCredits());
			Assert.Contains("creditText: " + credits, screen);
		}
		Assert.Empty(Object.FindObjectsOfType<CredstickControl>());
		NoProblems();
	}

	[Fact]
	public void ALockerTheCartographerPlacedOpensWithGeneratedLoot()
	{
		StartMission();
		// Of the two rooms' loot props the cartographer's roll kept one and gave it the locker; the other is gone.
		var props = new List<LootProp>();
		foreach (Room room in Game.GetMap().GetRooms()) props.AddRange(room.GetLootProps());
		LootProp used = Assert.Single(props);
		Assert.True(used.isUsed);
		LootContainer locker = used.GetComponentsInChildren<LootContainer>(true)[0];
		Assert.True(locker.IsUnopened());
		// In the second room it is reached through the locked door (its console unlocks it).
		if (locker.GetRoom() != PlayerControl.GetCurrentRoom()) IntoTheSecondRoom();

		// A click opens the menu on the loot the item generator rolled from the generic and the map theme's tables and its random gear.
		string screen = ClickOn(LockerContent.LockerName + "(Clone)");
		Assert.Contains("SUPPLY LOCKER", screen);
		var items = new List<InventoryItem>(locker.GetLootPackage().Items);
		Assert.InRange(items.Count, 1, 3);
		foreach (InventoryItem item in items) Assert.Contains(item.DisplayName, screen);
		Assert.Equal("", Run("send takeAllButton OnPointerClick", "wait 1"));
		foreach (InventoryItem item in items) Assert.True(Game.GetPlayerInfo().Inventory.Contains(item));
		Assert.True(locker.IsEmpty());
		NoProblems();
	}

	[Fact]
	public void AFloorEventTheStorytellerPlacedIsMetAndItsFreeOptionTaken()
	{
		StartMission();
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		Assert.True(credits < FloorEventContent.BuyAmount);
		// The storyteller put the theme's floor event on the second room's location; the step that enters it meets the event.
		string screen = IntoTheSecondRoom(true);
		credits = Game.GetPlayerInfo().Inventory.GetCredits();
		// The paid option is beyond the party's credits: it isn't offered, and the empty slot's key does nothing.
		Assert.DoesNotContain(FloorEventContent.BuyText, screen);
		Assert.Contains("choiceText_1: " + FloorEventContent.TakeText, screen);
		Assert.Equal("", Run("key Alpha2", "wait 1"));
		Assert.True(PlayerControl.GetInstance().GetInEvent());
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits + FloorEventContent.TakeAmount, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.False(PlayerControl.GetInstance().GetInEvent());
		NoProblems();
	}

	[Fact]
	public void AFloorEventsPaidOptionTakesItsPriceAndClosesTheEvent()
	{
		StartMission();
		Game.GetPlayerInfo().Inventory.AdjustCredits(FloorEventContent.BuyAmount);
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		// With the price in hand the paid option is offered; it has no next step, so choosing it ends the event.
		Assert.Contains("choiceText_1: " + FloorEventContent.BuyText, IntoTheSecondRoom(true));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits - FloorEventContent.BuyAmount, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.False(PlayerControl.GetInstance().GetInEvent());
		NoProblems();
	}

	[Fact]
	public void TheMissionVendorSellsAnItemAndBuysJunk()
	{
		StartMission();
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		// The kiosk beside the spawn node: its event's option opens the mission vendor on its stock, at its markup.
		string screen = ClickOn(MissionVendorContent.KioskName);
		Assert.Contains(MissionVendorContent.KioskText, screen);
		Assert.Contains("choiceText_1: " + MissionVendorContent.BrowseText, screen);
		screen = Run("send Choice1 OnPointerClick", "wait 1", "screen");
		Assert.True(MissionVendorMenu.GetInstance().VendorIsShowing());
		Assert.Contains("vendorName: Kiosk", screen);
		Assert.Contains(MissionVendorContent.ItemName, screen);
		int price = (int)(MissionVendorContent.ItemValue * 1.5f);
		Assert.Contains("SellValueAmount:  " + price, screen);

		// A right click on its icon buys it: the credits go down by the price and the item is in the backpack.
		Assert.Equal("", Run("send Menu_Vendor/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right", "wait 1"));
		Assert.Equal(credits - price, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.Contains(Game.GetPlayerInfo().Inventory.GetItems(), i => i.DisplayName == MissionVendorContent.ItemName);
		Assert.Contains("creditText: " + (credits - price), Run("screen"));
		// The sell-junk button, pointed at, shows what the junk fetches; it sells the backpack's junk, the ration, back at its
		// own worth; the exit button closes the vendor.
		Assert.Contains("  bodyText: Total value : " + MissionVendorContent.ItemValue + " Credits\n", Run("point autoVendorButton", "screen"));
		Assert.DoesNotContain("Total value", Run("point off", "screen"));
		Assert.Equal("", Run("send autoVendorButton OnPointerClick", "wait 1"));
		Assert.Equal(credits - price + MissionVendorContent.ItemValue, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.DoesNotContain(Game.GetPlayerInfo().Inventory.GetItems(), i => i.DisplayName == MissionVendorContent.ItemName);
		Assert.DoesNotContain("vendorName", Run("send exitVendorButton OnPointerClick", "screen"));
		Assert.False(MissionVendorMenu.GetInstance().VendorIsShowing());
		NoProblems();
	}

	// Back through the door (D) to the spawn node (S), out with the job undone and the debrief dismissed; J opens the info log,
	// whose Station tab shows the standing.
	static string LeaveAndShowStationsStanding()
	{
		Assert.Equal("", Run("key D", "wait 3", "key S", "wait 3"));
		Assert.Contains(DebriefContent.LeaveUndoneText, ClickOn(DebriefContent.ExitDoorName));
		Assert.Contains("MISSION FAILED", Run("send Choice1 OnPointerClick", "wait 5", "screen"));
		return Run("send Menu_Debrief OnPointerClick", "wait 1") + Standing(1);
	}

	[Fact]
	public void AFactionItemTakenCostsStationsStandingThroughASave()
	{
		StartMission();
		// The map placed the faction item on a locator of the second room; a click there shows its popup, whose yes takes it.
		IntoTheSecondRoom();
		FactionLootItem item = Object.FindObjectOfType<FactionLootItem>();
		Assert.NotNull(item);
		int cost = item.repChange;
		Assert.True(cost < 0);
		string screen = ClickOn(item.name);
		Assert.Contains("confirmTitle: Station " + FactionItemContent.ItemName, screen);
		Assert.True(PlayerControl.IsLocked());
		Assert.Equal("", Run("send btn_yes OnPointerClick", "wait 1"));
		Assert.Contains(Game.GetPlayerInfo().Inventory.GetItems(), i => i.BaseName == "Station " + FactionItemContent.ItemName);
		Assert.Null(Object.FindObjectOfType<FactionLootItem>());
		Assert.False(PlayerControl.IsLocked());
		// The debrief takes the cost from Station's standing; its autosave keeps it for a new start's Continue (the asset fresh).
		Assert.Contains("ReputationValueText: " + cost + "\n", LeaveAndShowStationsStanding());
		MissionScene.Faction.Reputation = 0;
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5"));
		Assert.Contains("ReputationValueText: " + cost + "\n", Standing(1));
		NoProblems();
	}

	[Fact]
	public void AFactionItemIsDeclined()
	{
		StartMission();
		// The faction item's popup in the second room: its no closes it, with no item taken and the party free.
		IntoTheSecondRoom();
		FactionLootItem item = Object.FindObjectOfType<FactionLootItem>();
		Assert.Contains("confirmTitle: Station " + FactionItemContent.ItemName, ClickOn(item.name));
		Assert.DoesNotContain("confirmTitle", Run("send btn_no OnPointerClick", "wait 1", "screen"));
		Assert.False(PlayerControl.IsLocked());
		Assert.DoesNotContain(Game.GetPlayerInfo().Inventory.GetItems(), i => i.BaseName.EndsWith(FactionItemContent.ItemName));
		// The party moves on and leaves: Station's standing in the info log is unchanged.
		Assert.Contains("ReputationValueText: 0\n", LeaveAndShowStationsStanding());
		NoProblems();
	}

	[Fact]
	public void AMiniEventTheMapPlacedRunsBesideAFiller()
	{
		StartMission();
		// The map put the theme's mini event on the second room's free locator; a click shows the event it drew, whose option pays out.
		IntoTheSecondRoom();
		Assert.NotNull(Object.FindObjectOfType<MiniEvent>());
		// The theme's filler crate stands on a locator left over.
		Assert.NotNull(GameObject.Find(MiniEventContent.FillerName + "(Clone)"));
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		string screen = ClickOn(MiniEventContent.PropName + "(Clone)");
		Assert.Contains(MiniEventContent.EventText, screen);
		Assert.Contains("choiceText_1: " + MiniEventContent.TakeText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits + MiniEventContent.TakeAmount, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.False(PlayerControl.GetInstance().GetInEvent());
		NoProblems();
	}
}
