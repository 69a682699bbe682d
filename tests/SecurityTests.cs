// The level's security from the start: the security hall off the start room (S from NavNode 2,0), whose trap the
// room's trap roll arms (a summoning trap, tripped on its node or by its camera), its security door, and the mission's
// security responders that the door's alarm summons.
using System.Linq;
using UnityEngine;
using Xunit;

public class SecurityTests : FightTest
{
	// New game (a hero of the named class, its class button clicked), first job; D, D past the credit cache and the job's data, S
	// onto the hall's door node, S into the hall.
	void ToTheHall(string heroClass = "Engineer")
	{
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_" + heroClass + " OnPointerClick"));
		CreateHero();
		StartFirstMission();
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1",
			"key S", "wait 3", "key S", "wait 3"));
		Assert.Equal(SecurityContent.HallGroup, PlayerControl.GetCurrentNavNode().GetRoom().PrefabGroupName);
	}

	static Enemy_AI_Explore Summoned(string tag)
	{
		return MobManager.GetInstance().GetMobList().SingleOrDefault(m => m != null && m.name.Contains(tag));
	}

	// Steps the given keys in turn (the mob moves as the player does) until the fight starts.
	static void StepIntoFight(params string[] keys)
	{
		for (int i = 0; i < 6 && !CombatManager.GetInstance().InCombat; i++) Assert.Equal("", Run("key " + keys[i % keys.Length], "wait 3"));
		Assert.True(CombatManager.GetInstance().InCombat);
	}

	// The fight shot out; the outro closed, the party explores on.
	static void WinFight()
	{
		CombatManager combat = CombatManager.GetInstance();
		ShootUntilTheFightEnds(combat);
		Assert.False(combat.InCombat);
		Assert.Equal("", Run("wait 5", "send outroButton OnPointerClick", "wait 2"));
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
	}

	// The camera's scan marker rests on the node D of the hall's door: the player walking onto it is spotted, the
	// camera locks on, sounds its alarm and trips its trap, which summons a drone from the map's mob chart; it comes for the party.
	[Fact]
	public void TheCameraSpotsThePartyAndItsTrapSummonsADrone()
	{
		ToTheHall();
		TrapTrigger_Camera cam = Object.FindObjectOfType<TrapTrigger_Camera>();
		Assert.Equal(TrapTrigger_Camera.ScanMode.Idle, cam.Mode);
		Assert.Null(Summoned("_SpawnMob_Trap"));
		Assert.Contains("event:/env/props/sec_camera/idle", Run("screen"));
		Assert.Equal("", Run("key D", "wait 2"));
		Assert.Equal(TrapTrigger_Camera.ScanMode.Locked, cam.Mode);
		Assert.Contains("event:/env/props/sec_camera/red", Run("screen"));
		Assert.True(cam.trapControl.isTripped);
		Enemy_AI_Explore drone = Summoned("_SpawnMob_Trap");
		Assert.True(drone.GetPrimed());
		StepIntoFight("D", "A");
		NoProblems();
	}

	// The trap's own node (S, D in the hall) trips it: its drone is summoned and fought; the trap summons once only,
	// so walking onto the node again brings nothing.
	[Fact]
	public void TheSummoningTrapTripsOnItsNodeOnce()
	{
		ToTheHall();
		Assert.Equal("", Run("key S", "wait 3", "key D", "wait 3"));
		Enemy_AI_Explore drone = Summoned("_SpawnMob_Trap");
		Assert.NotNull(drone);
		StepIntoFight("A", "D");
		WinFight();
		Assert.True(drone == null);
		Assert.True(Object.FindObjectOfType<TRAP_SpawnMob>() == null);
		Assert.Equal("", Run("key A", "wait 3", "key D", "wait 3"));
		Assert.Null(Summoned("_SpawnMob_Trap"));
		Assert.False(CombatManager.GetInstance().InCombat);
		NoProblems();
	}

	// S, S in the hall: the security door the level placed on the vault's door is locked and bars the way; a hacker's
	// bypass at its panel (sure at low security) unlocks and opens it, and S goes through.
	[Fact]
	public void AHackerBypassesTheSecurityDoor()
	{
		ToTheHall("Hacker");
		Assert.Equal("", Run("key S", "wait 3", "key S", "wait 3"));
		NavNode node = PlayerControl.GetCurrentNavNode();
		Door door = node.GetDoor();
		Assert.True(door.GetIsLocked());
		Assert.Equal("", Run("key S", "wait 3"));
		Assert.Same(node, PlayerControl.GetCurrentNavNode());

		string screen = Run("send " + SecurityContent.PanelName + " OnMouseDown", "send " + SecurityContent.PanelName + " OnMouseUpAsButton", "wait 1", "screen");
		Assert.Contains(SecurityContent.LowText, screen);
		Assert.Contains("choiceText_1: " + SecurityContent.HackText, screen);
		Assert.Contains(SecurityContent.UnlockedText, Run("send Choice1 OnPointerClick", "wait 1", "screen"));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 2"));
		Assert.False(door.GetIsLocked());
		Assert.Equal("", Run("key S", "wait 3"));
		Assert.Equal(SecurityContent.VaultGroup, PlayerControl.GetCurrentNavNode().GetRoom().PrefabGroupName);
		NoProblems();
	}

	// The map's key roll leaves the door with no key or puts its key card on an item locator out of its rooms (the second
	// room's; the drones a card could be handed to are placed after the roll). Taken there, the card is offered at the
	// panel, spent, and the door opens; with no key the panel offers none and the door stays locked.
	[Fact]
	public void TheSecurityDoorsKeyCardOpensItWhereTheRollPlacedOne()
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		IntoTheSecondRoom();
		GameObject key = GameObject.Find(SecurityContent.KeyName);
		if (key != null)
		{
			string name = "send " + SecurityContent.KeyName;
			Assert.Contains(SecurityContent.KeyText, Run(name + " OnMouseDown", name + " OnMouseUpAsButton", "wait 1", "screen"));
			Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		}
		InventoryItem card = Game.GetPlayerInfo().Inventory.GetItems().SingleOrDefault(i => i.name.StartsWith("SecurityKeyCard"));
		Assert.Equal(key != null, card != null);
		// Back to the start room, past its events (the credit cache, the job's data, any the story steps in), into the hall
		// and to its security door.
		foreach (string k in new[] { "D", "S", "D", "D", "S", "S", "S", "S" })
		{
			Assert.Equal("", Run("key " + k, "wait 3"));
			for (int i = 0; i < 5 && PlayerControl.GetInstance().GetInEvent(); i++) Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		}
		Assert.Equal(SecurityContent.HallGroup, PlayerControl.GetCurrentNavNode().GetRoom().PrefabGroupName);
		Door door = PlayerControl.GetCurrentNavNode().GetDoor();
		Assert.True(door.GetIsLocked());
		string screen = Run("send " + SecurityContent.PanelName + " OnMouseDown", "send " + SecurityContent.PanelName + " OnMouseUpAsButton", "wait 1", "screen");
		if (card == null)
		{
			Assert.DoesNotContain(SecurityContent.UseKeyText, screen);
			Assert.Contains("choiceText_2: " + SecurityContent.LeaveText, screen);
			Assert.Equal("", Run("send Choice2 OnPointerClick", "wait 1"));
			Assert.True(door.GetIsLocked());
		}
		else
		{
			Assert.Contains("choiceText_1: " + SecurityContent.UseKeyText, screen);
			Assert.Contains(SecurityContent.UnlockedText, Run("send Choice1 OnPointerClick", "wait 1", "screen"));
			Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 2"));
			Assert.DoesNotContain(card, Game.GetPlayerInfo().Inventory.GetItems());
			Assert.False(door.GetIsLocked());
			Assert.Equal("", Run("key S", "wait 3"));
			Assert.Equal(SecurityContent.VaultGroup, PlayerControl.GetCurrentNavNode().GetRoom().PrefabGroupName);
		}
		NoProblems();
	}

	// Forcing the panel sounds the alarm: the mission's security responders come through the hall's free door and
	// the fight with them starts at once; it is won, and the door stays locked.
	[Fact]
	public void ForcingTheSecurityPanelSummonsTheResponders()
	{
		ToTheHall();
		Assert.Equal("", Run("key S", "wait 3", "key S", "wait 3"));
		Door door = PlayerControl.GetCurrentNavNode().GetDoor();
		string screen = Run("send " + SecurityContent.PanelName + " OnMouseDown", "send " + SecurityContent.PanelName + " OnMouseUpAsButton", "wait 1", "screen");
		Assert.DoesNotContain(SecurityContent.HackText, screen);
		Assert.Contains("choiceText_1: " + SecurityContent.ForceText, screen);
		Assert.Contains(SecurityContent.AlarmText, Run("send Choice1 OnPointerClick", "wait 1", "screen"));
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Enemy_AI_Explore responder = Summoned("_SEC_RESPONDER");
		Assert.NotNull(responder);
		Assert.True(CombatManager.GetInstance().InCombat);
		WinFight();
		Assert.True(responder == null);
		Assert.True(door.GetIsLocked());
		NoProblems();
	}
}
