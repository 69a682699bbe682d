// Exploring the first mission: a walk-over event shows its popup and its option pays out; an option the party can't afford is refused; a gas trap on a node trips and hurts the party.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class EventTests : GameTest
{
	// A new game, the first job launched from the board, the player on the spawn node.
	void StartMission()
	{
		NewGameToMission();
		start = PlayerControl.GetCurrentNavNode().transform.position;
		NoProblems();
	}

	Vector3 start;

	// Where the player stands, from the spawn node.
	Vector3 Offset()
	{
		return PlayerControl.GetCurrentNavNode().transform.position - start;
	}

	static int Credits()
	{
		return Game.GetPlayerInfo().Inventory.GetCredits();
	}

	[Fact]
	public void StepOntoAnEventTakeItsOptionAndWalkOn()
	{
		StartMission();
		int credits = Credits();

		// D steps onto the event node: the popup shows the event's text and the option the party can take.
		string screen = Run("key D", "wait 3", "screen");
		Assert.Equal(new Vector3(100f, 0f, 0f), Offset());
		Assert.Contains(EventContent.EventText, screen);
		Assert.Contains(EventContent.TakeText, screen);
		Assert.True(PlayerControl.GetInstance().GetInEvent());

		// The popup's first choice button: the option's effect pays out and the event closes.
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits + EventContent.TakeAmount, Credits());
		Assert.Null(GameObject.Find("EventPopup"));
		Assert.False(PlayerControl.GetInstance().GetInEvent());
		Assert.False(PlayerControl.IsLocked());
		Assert.DoesNotContain(EventContent.EventText, Run("screen"));

		// The player walks on; the one-off event doesn't come back.
		Assert.Equal("", Run("key A", "wait 3"));
		Assert.Equal(Vector3.zero, Offset());
		Assert.Equal("", Run("key D", "wait 3"));
		Assert.False(PlayerControl.GetInstance().GetInEvent());
		NoProblems();
	}

	[Fact]
	public void AnOptionThePartyCantAffordIsRefused()
	{
		StartMission();
		int credits = Credits();
		Assert.True(credits < EventContent.PayAmount);

		// The paid option isn't offered: only the free one fills a choice slot, and the key of the empty second slot does nothing.
		string screen = Run("key D", "wait 3", "screen");
		Assert.DoesNotContain(EventContent.PayText, screen);
		Assert.Contains("choiceText_1: " + EventContent.TakeText, screen);
		Assert.Equal("", Run("key Alpha2", "wait 1"));
		Assert.True(PlayerControl.GetInstance().GetInEvent());
		Assert.Equal(credits, Credits());
		NoProblems();
	}

	[Fact]
	public void AGasTrapTripsOnItsNodeAndHurtsTheParty()
	{
		StartMission();
		List<PlayerCharacter> party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		var health = new List<float>();
		foreach (PlayerCharacter pc in party) health.Add(pc.GetHealth());

		// The cartographer armed the room's gas trap; W then D walks onto its trigger node.
		TRAP_Gas gas = UnityEngine.Object.FindObjectOfType<TRAP_Gas>();
		Assert.NotNull(gas);
		Assert.Equal(Trap.TrapState.Active, gas.State);
		Assert.Equal("", Run("key W", "wait 3", "key D", "wait 3"));
		Assert.Equal(new Vector3(100f, 0f, 100f), Offset());
		Assert.Equal(Trap.TrapState.Triggered, gas.State);
		Assert.True(gas.trapOn);
		for (int i = 0; i < party.Count; i++)
			Assert.True(party[i].GetHealth() < health[i], party[i].GetName() + " " + party[i].GetHealth() + " of " + health[i]);
		NoProblems();
	}

	// The cache's event also takes favor with the Syndicate, a faction already below neutral, without letting it cross
	// zero: the step onto it lowers the favor further, as that crosses nothing.
	[Fact]
	public void AFavorLossThatMayNotCrossNeutralLowersFavorAlreadyBelowIt()
	{
		StartMission();
		Faction faction = HubContent.Faction;
		faction.SetFavor(-3);
		EventEffect_ModFavor loss = GameObject.Find("Event_CreditCache").AddComponent<EventEffect_ModFavor>();
		loss.faction = faction;
		loss.amountMin = loss.amountMax = -2;
		loss.canBreakNeutral = false;
		Assert.Equal("", Run("key D", "wait 3"));
		Assert.Equal(-5, faction.GetFavor());
		NoProblems();
	}

	// The cache's event also gives one item from a pick list, with no item set and no loot screen: the step onto it puts
	// the pick in the backpack.
	[Fact]
	public void AnEventsPickListWithNoItemSetGivesItsPick()
	{
		StartMission();
		InventoryItem chip = new GameObject("DataChip").AddComponent<InventoryItem>();
		chip.DisplayName = "Data Chip";
		chip.Type = InventoryItem.ItemType.Quest;
		EventEffect_GiveInventoryItem give = GameObject.Find("Event_CreditCache").AddComponent<EventEffect_GiveInventoryItem>();
		give.openLootScreen = false;
		give.chooseFrom.Add(chip);
		Assert.Equal("", Run("key D", "wait 3"));
		Assert.Contains(Game.GetPlayerInfo().Inventory.GetItems(), i => i != chip && i.DisplayName == "Data Chip");
		NoProblems();
	}
}
