// The generated jobs' level, the job site, holds the level's content by the game's own rolls, as the first job's does.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class JobSiteTests : StoryGame
{
	// The board's first generated hack job that matches launched (a hack job spreads no threat to the job site's side room, as a
	// retrieve job may); the board rolled again, as skip turn does, until it lists one.
	internal static void Launch(System.Predicate<Mission> match)
	{
		System.Predicate<Mission> job = m => m.PrimaryObjective is Objective_Interact && match(m);
		Assert.Equal("", Run("send jobBoardButton OnPointerClick"));
		for (int roll = 0; roll < 20 && !Menu_MissionSelect.GetInstance().GeneratedMissions.Exists(job); roll++)
			Assert.Equal("", Run("send Menu_MissionSelect WipeBoard"));
		int n = Menu_MissionSelect.GetInstance().GeneratedMissions.FindIndex(job) + 2;
		Assert.Equal("", Run("send UI_JobListing(Clone)#" + n + " OnPointerClick", "send acceptButton OnPointerClick", "send StartMissionButton OnPointerClick", "wait 10"));
	}

	static int Credits()
	{
		return Game.GetPlayerInfo().Inventory.GetCredits();
	}

	// The locker the cartographer kept: opened with the loot the item generator rolled, taken.
	static void TakeLocker(LootContainer locker)
	{
		string screen = ClickOn(locker.name);
		List<InventoryItem> items = new List<InventoryItem>(locker.GetLootPackage().Items);
		Assert.InRange(items.Count, 1, 3);
		foreach (InventoryItem item in items) Assert.Contains(item.DisplayName, screen);
		Assert.Equal("", Run("send takeAllButton OnPointerClick", "wait 1"));
		foreach (InventoryItem item in items) Assert.True(Game.GetPlayerInfo().Inventory.Contains(item));
	}

	[Fact]
	public void AGeneratedJobsSiteHoldsTheLevelsContent()
	{
		// A hack job of the board's normal or challenging difficulty (one that arms traps) launched.
		ToJobsIndex();
		Launch(m => m.DifficultyMod == 0 || m.DifficultyMod == 1);
		Assert.Same(JobContent.Map.Theme, Game.GetMap().Theme);
		Assert.Single(FMODUnity.RuntimeManager.GetPlaying("event:/music/mus_exp_exploringmystery"));

		// The credit generator's sticks beside the spawn node, picked up; the bank widget counts them.
		int credits = Credits();
		foreach (CredstickControl stick in Object.FindObjectsOfType<CredstickControl>())
		{
			credits += stick.credAmount;
			Assert.Contains("creditText: " + TextFormatter.AddCommas(credits), ClickOn(stick.name));
		}
		Assert.Equal(credits, Credits());

		// Of the two loot props the cartographer kept one: a locker in the start room is opened here, one in the side room there.
		var props = new List<LootProp>();
		foreach (Room room in Game.GetMap().GetRooms()) props.AddRange(room.GetLootProps());
		LootContainer locker = Assert.Single(props).GetComponentsInChildren<LootContainer>(true)[0];
		if (locker.GetRoom() == PlayerControl.GetCurrentRoom()) TakeLocker(locker);

		// A, A: through the door into the side room, onto the floor event's location: the step meets the storyteller's event;
		// its paid option is refused.
		credits = Credits();
		string screen = Run("key A", "wait 3", "key A", "wait 3", "screen");
		Assert.Equal(JobSiteContent.SideGroup, PlayerControl.GetCurrentRoom().PrefabGroupName);
		Assert.Contains(FloorEventContent.EventText, screen);
		Assert.DoesNotContain(FloorEventContent.BuyText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits + FloorEventContent.TakeAmount, Credits());

		// The side room is the one the cartographer's roll trapped: its panel disarms the gas trap.
		Assert.Equal(Trap.TrapState.Active, Object.FindObjectOfType<TRAP_Gas>().State);
		string panel = TrapPanelContent.PanelName + "(Clone)";
		ClickOn(panel);
		Assert.Contains("choiceText_1: " + TrapPanelContent.DisarmText, ClickOn(panel));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(Trap.TrapState.Destroyed, Object.FindObjectOfType<TRAP_Gas>().State);
		if (locker.GetRoom() == PlayerControl.GetCurrentRoom()) TakeLocker(locker);

		// The map's faction item and the storyteller's mini event on the room's locators, the theme's filler crate on one left.
		ClickOn(Object.FindObjectOfType<FactionLootItem>().name);
		Assert.Equal("", Run("send btn_yes OnPointerClick", "wait 1"));
		Assert.Contains(Game.GetPlayerInfo().Inventory.GetItems(), i => i.BaseName.EndsWith(FactionItemContent.ItemName));
		Assert.NotNull(GameObject.Find(MiniEventContent.FillerName + "(Clone)"));
		credits = Credits();
		Assert.Contains(MiniEventContent.EventText, ClickOn(MiniEventContent.PropName + "(Clone)"));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits + MiniEventContent.TakeAmount, Credits());
		NoProblems();
	}
}
