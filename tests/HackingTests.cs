// Hacking in the first mission: the room's terminal jacks the deck into the station's network, the hack map comes up on
// the data jack's port, a node click travels to the data node whose event pays out, and jacking out returns to exploring;
// a defended node starts a hack fight the deck's program wins; a lost one destroys the deck, which the jack then refuses.
using System;
using UnityEngine;
using Xunit;

public class HackingTests : GameTest
{
	public override void Dispose()
	{
		PlayerControl.SetIsLocked(false);
		base.Dispose();
	}

	// A new game and the first job launched from the board.
	void StartMission()
	{
		NewGameToMission();
		NoProblems();
	}

	// A new game, the first job launched, then a click on the terminal beside the spawn node and its jack-in option;
	// the jack-in enters the port node through the combat manager's node approach (a fight there if the map's roll
	// defended it, which the deck's program wins) and the hack map comes up on it with its readout.
	HackingControl JackIn()
	{
		StartMission();

		// The map linked the terminal's data jack to the hack map's port.
		HackingControl hc = HackingControl.GetInstance();
		HackMap map = hc.GetHackmap();
		Assert.NotNull(map);
		Assert.Equal(HackingControl.HackMapTheme.Security, map.hackTheme);
		DataJack jack = GameObject.Find(HackContent.TerminalName).GetComponent<DataJack>();
		Assert.Equal(HackContent.PortNode, jack.myNode.name);

		// A click on the terminal shows its event; its first choice jacks in.
		string screen = ClickOn(HackContent.TerminalName);
		Assert.Contains(HackContent.TerminalText, screen);
		Assert.Contains("choiceText_1: " + HackContent.JackInText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.True(hc.PlayerIsHacking);
		Assert.True(PlayerControl.IsLocked());
		Assert.Same(jack.myNode, hc.GetCurrentNode());
		HackSteps.Enter(hc, null);
		Assert.True(hc.hackInterface.activeInHierarchy);
		NoProblems();
		return hc;
	}

	// Runs frames until the condition holds (at most the given seconds).
	static void WaitFor(Func<bool> condition, float seconds)
	{
		for (int i = 0; i < seconds / GameHost.Step && !condition(); i++) GameHost.Frames(1);
	}

	[Fact]
	public void JackInTravelToTheDataNodeAndJackOut()
	{
		HackingControl hc = JackIn();
		HackNode port = hc.GetCurrentNode();

		// The hack view shows the map on the port, whose readout pops up.
		Assert.Equal("", Run("wait 1"));
		Assert.True(port.revealed);
		Assert.True(port.cleared);
		string screen = Run("screen");
		Assert.Contains("INFO_nodeTitle: PORT NODE", screen);
		Assert.Contains("hackHP_text: " + HackContent.DeckHardening, screen);
		Assert.Contains("choiceText_1: " + HackContent.CloseText, screen);
		Assert.True(PlayerControl.IsLocked());
		NoProblems();

		// The readout closes; the port's neighbours are discovered, the core behind the security node is not.
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		HackNode dataNode = GameObject.Find(HackContent.DataNode).GetComponent<HackNode>();
		Assert.True(dataNode.discovered);
		Assert.Null(GameObject.Find(HackContent.CoreNode));
		// Pointed at, the data node shows its readout (name and security); pointed away from, the port's again.
		Assert.Contains("  INFO_nodeTitle: DATA NODE\n  INFO_nodeText: " + dataNode.GetSecurityText() + "\n", Run("point " + HackContent.DataNode, "screen"));
		Assert.Contains("  INFO_nodeTitle: PORT NODE\n", Run("point off", "screen"));

		// A click on the data node travels there: it is entered the same way and its event offers the paydata.
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		HackSteps.Enter(hc, HackContent.DataNode);
		Assert.Same(dataNode, hc.GetCurrentNode());
		screen = Run("wait 1", "screen");
		Assert.Contains("INFO_nodeTitle: DATA NODE", screen);
		Assert.Contains("choiceText_1: " + HackContent.DataText, screen);
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 1"));
		Assert.Equal(credits + HackContent.DataAmount, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.True(dataNode.cleared);
		Assert.True(hc.PlayerIsHacking);
		NoProblems();

		// Jacking out (the hack view's jack-out button) ends the hack: back to exploring, the player unlocked.
		Assert.Equal("", Run("send BTN_JackOut OnPointerClick", "wait 2"));
		Assert.False(hc.PlayerIsHacking);
		Assert.False(hc.hackInterface.activeInHierarchy);
		Assert.Null(hc.GetCurrentNode());
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
		Assert.False(PlayerControl.IsLocked());
		Assert.DoesNotContain("INFO_nodeTitle", Run("screen"));
		NoProblems();

		// The player walks on.
		NavNode start = PlayerControl.GetCurrentNavNode();
		Assert.Equal("", Run("key W", "wait 2"));
		Assert.NotSame(start, PlayerControl.GetCurrentNavNode());
		NoProblems();
	}

	[Fact]
	public void TheHackViewOpensTheDeck()
	{
		// In the hack view, the deck button opens the deck menu over it: the deck's stats and, on the program tab, the
		// deck's programs; its close button puts it away.
		HackingControl hc = JackIn();
		Assert.Equal("", Run("wait 1", "send Choice1 OnPointerClick", "wait 1"));
		string screen = Run("send BTN_Deck OnPointerClick", "screen");
		Assert.Contains("coreTitle: Solo-core Deck", screen);
		Assert.Contains("Stat_HP: " + HackContent.DeckHardening + " / " + HackContent.DeckHardening, screen);
		Assert.Contains("title: Jolt 1.0", Run("send ProgBtn OnPointerClick", "screen"));
		Assert.True(hc.hackInterface.activeInHierarchy);
		NoProblems();
		Assert.Equal("", Run("send InHackDeckBtn OnPointerClick"));
		Assert.DoesNotContain("coreTitle", Run("screen"));
		Assert.True(hc.PlayerIsHacking);
		NoProblems();
	}

	// Runs frames until the hack program has the turn and the targeting waits for the player's choice.
	static Character WaitForPlayerTurn(CombatManager combat)
	{
		WaitFor(() => combat.GetActiveCharacter() != null && !combat.GetActiveCharacter().isMob && combat.GetCombatTargeting().GetState() == "targeting", 20f);
		Assert.Equal("targeting", combat.GetCombatTargeting().GetState());
		return combat.GetActiveCharacter();
	}

	[Fact]
	public void ADefendedNodeStartsAHackFightThatTheProgramWins()
	{
		HackingControl hc = JackIn();
		CombatManager combat = CombatManager.GetInstance();
		Assert.Equal("", Run("wait 1", "send Choice1 OnPointerClick", "wait 1"));

		// The map's populate rolled each node's defender from the hacking control's mob chart: the security node
		// (level 2 and up, which never comes up empty) is defended by the chart's sentry.
		HackNode security = GameObject.Find(HackContent.SecurityNode).GetComponent<HackNode>();
		Assert.True(security.discovered);
		Assert.False(security.revealed);
		Assert.True(security.securityLevel >= 2);
		Assert.Same(HackContent.MobChart.encounters[0], security.GetDefender());

		// Travelling there starts a hack fight; the sentry is staged in the hacking battle room.
		Assert.Equal("", Run("send " + HackContent.SecurityNode + " OnPointerClick"));
		Assert.True(combat.InCombat);
		Assert.True(combat.GetIsHacking());
		Character program = WaitForPlayerTurn(combat);
		NoProblems();
		Assert.True(program.isHackProgram);
		// The deck's tile bears the deck's default name, the deck menu never opened.
		Assert.Contains("name_text: <color=#72caee>Deck Core</color>", Run("screen"));
		Character sentry = combat.GetMobArray()[0];
		Assert.Equal("Sentry", sentry.DisplayName);

		// The program's equipped Jolt (the wheel's first slot) hits the sentry, turn by turn, until it is dead.
		for (int turn = 0; turn < 6 && sentry.GetIsAlive(); turn++)
		{
			Assert.Same(program, WaitForPlayerTurn(combat));
			Assert.Equal("", Run("send " + sentry.name + " OnMouseDown", "point AbilityIcon0", "key Mouse0", "frames 2"));
			Assert.Equal("resolving", combat.GetCombatTargeting().GetState());
		}
		Assert.False(sentry.GetIsAlive());
		NoProblems();

		// The fight is won and the hack goes on at the cleared node: the hack view shows its readout.
		WaitFor(() => !combat.GetIsHacking() && hc.hackInterface.activeInHierarchy, 20f);
		Assert.False(combat.InCombat);
		Assert.False(combat.GetIsHacking());
		Assert.True(hc.PlayerIsHacking);
		Assert.Same(security, hc.GetCurrentNode());
		Assert.True(security.revealed);
		Assert.True(security.cleared);
		Assert.Null(security.GetDefender());
		string screen = Run("wait 1", "screen");
		Assert.Contains("INFO_nodeTitle: SECURITY NODE", screen);
		Assert.True(PlayerControl.IsLocked());
		NoProblems();
	}

	[Fact]
	public void ALostHackFightDestroysTheDeckAndTheJackRefusesIt()
	{
		// Past the security node, the core's sentry (its hardening grows with the core's security level) outlasts
		// the deck: the sentries' shots take the deck's hardening down to nothing and a fight is lost.
		HackingControl hc = JackIn();
		int fights = 0;
		foreach (string node in new[] { HackContent.SecurityNode, HackContent.CoreNode })
			if (HackingControl.IsDeckAlive())
			{
				Assert.Equal("", Run("wait 1", "send Choice1 OnPointerClick", "wait 1"));
				if (HackSteps.Enter(hc, node) > 0) fights++;
			}
		Assert.True(fights > 0);
		NoProblems();

		// The deck is dead; the hack ends on the loss notice, whose button hands control back to exploring.
		Assert.Equal(0, Game.GetPlayerInfo().GetKey("HACK_HP"));
		Assert.False(HackingControl.IsDeckAlive());
		Assert.False(hc.PlayerIsHacking);
		Assert.Null(hc.GetCurrentNode());
		string screen = Run("wait 1", "screen");
		Assert.Contains(HackContent.DeathText, screen);
		Assert.DoesNotContain("INFO_nodeTitle", screen);
		Assert.Equal("", Run("send HackFail_Death/Button OnPointerClick", "wait 1"));
		Assert.DoesNotContain(HackContent.DeathText, Run("screen"));
		Assert.Equal("explore", PlayerControl.GetInstance().GetGameState());
		Assert.False(PlayerControl.IsLocked());
		NoProblems();

		// At the terminal again, the jack-in option diverts to the refusal.
		Assert.Equal("", Run("send " + HackContent.TerminalName + " OnMouseDown", "send " + HackContent.TerminalName + " OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 1"));
		screen = Run("screen");
		Assert.Contains(HackContent.DeadText, screen);
		Assert.DoesNotContain("INFO_nodeTitle", screen);
		Assert.False(hc.PlayerIsHacking);
		Assert.Null(hc.GetCurrentNode());
		Assert.False(CombatManager.GetInstance().InCombat);
		NoProblems();
	}

	[Fact]
	public void TheSecurityNodeShutsTheMapsTrapsDown()
	{
		HackingControl hc = JackIn();
		var health = new System.Collections.Generic.List<float>();
		foreach (PlayerCharacter pc in Game.GetPlayerInfo().Party.GetSelectedCharacters()) health.Add(pc.GetHealth());

		// The port's readout closed, the security node entered and its readout's option taken, then jacked out: the room's gas trap is shut down.
		Assert.Equal("", Run("wait 1", "send Choice1 OnPointerClick", "wait 1"));
		HackSteps.Enter(hc, HackContent.SecurityNode);
		Assert.Equal("", Run("wait 1", "send Choice1 OnPointerClick", "wait 1", "send BTN_JackOut OnPointerClick", "wait 2"));
		Assert.False(hc.PlayerIsHacking);
		Assert.Equal(Trap.TrapState.Destroyed, UnityEngine.Object.FindObjectOfType<TRAP_Gas>().State);

		// W then D onto the trap's node: nothing gasses the party.
		Assert.Equal("", Run("key W", "wait 3", "key D", "wait 3", "wait 2"));
		Assert.Equal(Trap.TrapState.Destroyed, UnityEngine.Object.FindObjectOfType<TRAP_Gas>().State);
		var party = Game.GetPlayerInfo().Party.GetSelectedCharacters();
		for (int i = 0; i < party.Count; i++) Assert.Equal(health[i], party[i].GetHealth());
		NoProblems();
	}
}
