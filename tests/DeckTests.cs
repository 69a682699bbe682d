// The deck in the hub: a program installer bought at the hackshop, installed from the deck menu's storage and dragged into
// one of the deck's program slots; a core bought at the deck menu (refused without the credits) and the deck renamed; a deck
// destroyed in a mission repaired at the hackshop for credits, or refused without them.
using System;
using UnityEngine;
using Xunit;

public class DeckTests : GameTest
{
	// A new game; at the hackshop, the first of the stock (the code's generated installers, then utilities) bought with
	// a right click into the deck's storage; back in the hub, the deck button opens the deck menu on its utility tab,
	// the deck's storage beside it, where a right click on the installer installs its program. Returns the program and
	// its family.
	Ability BuyAndInstallAProgram(out string family)
	{
		StartTitle();
		NewGameToHub();
		HackingControl hc = HackingControl.GetInstance();
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		Assert.Equal("", Run("send hackshopButton OnPointerClick"));
		Assert.Contains("vendorText: Hackshop", Run("screen"));
		// The first installer on the shelf of a program the deck doesn't have yet: the shop may stock Jolt, the deck's own
		// equipped fallback, which ProgInstalled doesn't count (it isn't in the program library), so no points invested.
		UIItem[] shelf = GameObject.Find("Menu_Hackshop/vendorPanel/itemGrid").GetComponentsInChildren<UIItem>();
		int n = Array.FindIndex(shelf, icon => hc.FindProgram(((Item_Installable)icon.GetItem()).GenericString_A.Split('_')[0]).PointsInvested() == 0);
		Assert.True(n >= 0);
		var installer = (Item_Installable)shelf[n].GetItem();
		int price = installer.SellValue;
		string program = installer.GenericString_A.Split('_')[0];
		// The shelf's icons show names and prices; the figures are the tooltip's, shown while an icon is pointed at: the
		// installer's program and its damage, a deck part's bonuses (deck gear shown as such, not as ordinary gear).
		string screen = Run("point Menu_Hackshop/vendorPanel/itemGrid/PurchaseIcon(Clone)#" + (n + 1), "screen");
		Assert.Matches(@"TypeText: \w+ (Deception|Security|Corruption) Program\n", screen);
		Assert.Matches(@"PrimaryStatText: .*Install " + hc.FindProgram(program).GetName() + @" .* Deals \w+ damage", screen);
		int part = Array.FindIndex(shelf, icon => !(icon.GetItem() is Item_Installable) && icon.GetItem().HasTag("HACK_UTILITY"));
		screen = Run("point Menu_Hackshop/vendorPanel/itemGrid/PurchaseIcon(Clone)#" + (part + 1), "screen");
		Assert.Matches(@"TypeText: .* Utility\n", screen);
		Assert.Matches(@"PrimaryStatText: \\n\+\d+ \w+", screen);
		Assert.DoesNotContain("Infinity", screen);
		Assert.DoesNotMatch(@"\d{4,}%", screen);
		Assert.DoesNotContain("TypeText", Run("point off", "screen"));
		NoProblems();
		Assert.Equal("", Run("send Menu_Hackshop/vendorPanel/itemGrid/PurchaseIcon(Clone)#" + (n + 1) + " OnPointerClick Right"));
		Assert.Equal(credits - price, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.Contains(installer, Game.GetPlayerInfo().Inventory.DeckGetItems());
		NoProblems();

		screen = Run("send hubButton OnPointerClick", "send deckMenuBtn OnPointerClick", "screen");
		Assert.Contains("Stat_HP: 20 / 20", screen);
		Assert.Equal("", Run("send Menu_Deck/UtilityMenu/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.True(hc.ProgInstalled(program, 1));
		NoProblems();
		family = installer.HasTag("PROG_SECURITY") ? "Security" : installer.HasTag("PROG_CORRUPTION") ? "Corruption" : "Deception";
		return hc.FindProgram(program);
	}

	// The Nth (from 1) program of the menu's grid that shows the program, as NAME#N counts them.
	static string GridItem(string menu, Ability program)
	{
		UIItem_Prog[] grid = GameObject.Find(menu + "/ProgramMenu/progGrid").GetComponentsInChildren<UIItem_Prog>();
		return menu + "/ProgramMenu/progGrid/UIItem_Prog(Clone)#" + (Array.FindIndex(grid, p => p.GetAbility() == program) + 1);
	}

	[Fact]
	public void AProgramBoughtAtTheHackshopIsInstalledAndSlottedInTheDeck()
	{
		string family;
		Ability installed = BuyAndInstallAProgram(out family);
		HackingControl hc = HackingControl.GetInstance();

		// The program tab, on the program's family, lists it; dragged onto the second slot it is equipped there.
		string screen = Run("send ProgBtn OnPointerClick", "send " + family + "Btn OnPointerClick", "screen");
		Assert.Contains("title: " + installed.GetName(), screen);
		Assert.Equal("", Run("drag " + GridItem("Menu_Deck", installed) + " Menu_Deck/ProgramMenu/ProgramSlot1"));
		Assert.Same(installed, hc.GetEquippedPrograms()[1]);
		Assert.Same(installed, Game.GetPlayerInfo().GetHackProgram().Abilities.EquippedAbilities[1]);
		Assert.Same(installed, GameObject.Find("Menu_Deck/ProgramMenu/ProgramSlot1").GetComponent<ActiveAbilitySlotIcon>().GetAbility());
		// The menu's close button puts it away.
		Assert.DoesNotContain("Stat_HP", Run("send deckCloseButton OnPointerClick", "screen"));
		NoProblems();
	}

	// In the mission, the terminal's data jack used and the hack entered, the security node's sentry fought until the
	// party's program has the turn. Returns the program and the fight's CombatManager.
	static Character ToTheSentrysFight(out CombatManager combat)
	{
		Assert.Equal("", Run("send " + HackContent.TerminalName + " OnMouseDown", "send " + HackContent.TerminalName + " OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 1"));
		HackSteps.Enter(HackingControl.GetInstance(), null);
		combat = CombatManager.GetInstance();
		Assert.Equal("", Run("wait 1", "send Choice1 OnPointerClick", "wait 1", "send " + HackContent.SecurityNode + " OnPointerClick"));
		for (int i = 0; i < 20 / GameHost.Step && !(combat.GetActiveCharacter() != null && !combat.GetActiveCharacter().isMob
			&& combat.GetCombatTargeting().GetState() == "targeting"); i++) GameHost.Frames(1);
		return combat.GetActiveCharacter();
	}

	[Fact]
	public void AHackFightHotswapsAnInstalledProgramIn()
	{
		// A program installed in the hub; in the mission, jacked in, the security node's sentry fought.
		string family;
		Ability installed = BuyAndInstallAProgram(out family);
		Assert.Equal("", Run("send deckCloseButton OnPointerClick"));
		StartFirstMission();
		CombatManager combat;
		Character program = ToTheSentrysFight(out combat);
		Assert.True(program.isHackProgram);
		Character sentry = combat.GetMobArray()[0];
		NoProblems();

		// The wheel's hotswap icon opens the hotswap menu; the installed program, dragged onto the second slot, is
		// equipped there at the hotswap's TU cost, which the confirmation charges to the program's turn.
		Assert.Equal("", Run("send " + sentry.name + " OnMouseDown", "point hotswapButton", "key Mouse0", "frames 2"));
		// Its add-core button, short of credits, is refused on the mission's error popup, which a click puts away.
		Assert.Contains("Insufficient credits", Run("send AddCoreButton OnPointerClick", "screen"));
		Assert.DoesNotContain("Insufficient credits", Run("send ErrorPanel OnPointerClick", "screen"));
		string screen = Run("send " + family + "Btn OnPointerClick", "screen");
		Assert.Contains("title: " + installed.GetName(), screen);
		Assert.Equal("", Run("drag " + GridItem("Menu_Hotswap", installed) + " Menu_Hotswap/ProgramMenu/ProgramSlot1"));
		Assert.Same(installed, program.Abilities.EquippedAbilities[1]);
		Assert.Contains("hotswapCostText: 150", Run("screen"));
		Assert.Equal("", Run("send ConfirmBtn OnPointerClick", "wait 2"));
		Assert.Equal(150, program.usedTu);
		Assert.DoesNotContain("hotswapCostText", Run("screen"));
		NoProblems();

		// On the program's next turn the wheel's second slot is the swapped-in program, which hits the sentry.
		for (int i = 0; i < 20 / GameHost.Step && !(combat.GetActiveCharacter() == program && combat.GetCombatTargeting().GetState() == "targeting"); i++)
			GameHost.Frames(1);
		int hp = sentry.hP_current;
		Assert.Equal("", Run("send " + sentry.name + " OnMouseDown", "point AbilityIcon1", "key Mouse0", "wait 3"));
		Assert.True(sentry.hP_current < hp);
		NoProblems();
	}

	[Fact]
	public void ACoreIsBoughtAtTheDeckMenuAndRefusedWithoutTheCredits()
	{
		// The deck menu's add-core button, pointed at, shows the next core's price and the credits held; a new game's
		// credits fall short, and the click is refused.
		PlayerInfo info = NewGame();
		string screen = Run("send deckMenuBtn OnPointerClick", "point AddCoreButton", "screen");
		Assert.Contains("coreTip: <color=#72caee>CORE COST</color> :     100,000\\nYou have     300\n", screen);
		Assert.Contains("Insufficient credits", Run("send AddCoreButton OnPointerClick", "screen"));
		Assert.Equal(1, info.GetKey("HACK_CORES"));
		// With the price in hand the click buys the core: the credits taken, a second core shown and the next price.
		info.Inventory.SetCredits(150000);
		Assert.Equal("", Run("send ErrorPanel OnPointerClick", "point off", "point AddCoreButton"));
		Assert.Contains("CORE COST</color> :     100,000\\nYou have     150,000\n", Run("screen"));
		screen = Run("send AddCoreButton OnPointerClick", "screen");
		Assert.Equal(2, info.GetKey("HACK_CORES"));
		Assert.Equal(50000, info.Inventory.GetCredits());
		Assert.Contains("coreTitle: Dual-core Deck", screen);
		Assert.Contains("CORE COST</color> :     300,000\\nYou have     50,000\n", screen);
		Assert.NotNull(GameObject.Find("Menu_Deck/CoreImage1"));
		Assert.Null(GameObject.Find("Menu_Deck/CoreImageX1"));
		NoProblems();
	}

	[Fact]
	public void TheDeckRenamedIsShownOnTheNextHack()
	{
		// The deck menu's name field, typed into, names the deck; jacked in on the next mission, the hack view and its node's
		// readout show it.
		NewGame();
		Assert.Contains("deckTitle: Deck Core", Run("send deckMenuBtn OnPointerClick", "screen"));
		string screen = Run("send deckEdit OnPointerClick", "send deckEdit set_text Nightjar", "key Return", "screen");
		Assert.Contains("deckTitle: Nightjar", screen);
		Assert.Equal("", Run("send deckCloseButton OnPointerClick"));
		StartFirstMission();
		Assert.Equal("", Run("send " + HackContent.TerminalName + " OnMouseDown", "send " + HackContent.TerminalName + " OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 1"));
		HackSteps.Enter(HackingControl.GetInstance(), null);
		screen = Run("screen");
		Assert.Contains("DECK_title: Nightjar", screen);
		Assert.Contains("hackName: Nightjar", screen);
		NoProblems();
	}

	// The first mission: the terminal's jack-in, the data node's paydata copied, then on through the security node to
	// the core until a sentry destroys the deck; the loss notice dismissed. Back at the exit door (the player stays on
	// the spawn node), leaving (with the job done or not) brings the hub's debrief, which is dismissed.
	void DestroyTheDeckAndLeave(bool doTheJob)
	{
		NewGameToMission();
		HackingControl hc = HackingControl.GetInstance();
		Assert.Equal("", Run("send " + HackContent.TerminalName + " OnMouseDown", "send " + HackContent.TerminalName + " OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 1"));
		HackSteps.Enter(hc, null);
		foreach (string node in new[] { HackContent.DataNode, HackContent.SecurityNode, HackContent.CoreNode })
			if (HackingControl.IsDeckAlive())
			{
				Assert.Equal("", Run("wait 1", "send Choice1 OnPointerClick", "wait 1"));
				HackSteps.Enter(hc, node);
			}
		Assert.Equal(0, Game.GetPlayerInfo().GetKey("HACK_HP"));
		Assert.Equal("", Run("send HackFail_Death/Button OnPointerClick", "wait 1"));
		if (doTheJob) Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1",
			"key A", "wait 3", "key A", "wait 3"));
		Assert.Equal("", Run("send " + DebriefContent.ExitDoorName + " OnMouseDown", "send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 5", "send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Equal(Scenes.Hub, UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
		Assert.Equal(0, Game.GetPlayerInfo().GetKey("HACK_HP"));
		NoProblems();
	}

	[Fact]
	public void TheDeckIsRepairedAtTheHackshopForCredits()
	{
		// With the job's pay, the credits cover the repair the hackshop offers; paid, the deck is whole again.
		DestroyTheDeckAndLeave(true);
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		string screen = Run("send hackshopButton OnPointerClick", "screen");
		int cost = (int)(ItemGenerator.GetInstance().GetRetailCostForItem(HackingControl.GetLevel()) * DeckContent.RepairMarkup);
		Assert.Contains("[ Pay : " + cost + " credits (" + credits + " available) ]", screen);
		Assert.True(credits >= cost);
		screen = Run("send hack_repairOptionText OnPointerClick", "screen");
		Assert.Contains(DeckContent.RepairText, screen);
		Assert.Contains("CreditsText: " + TextFormatter.AddCommas(credits - cost), screen);
		Assert.Equal(credits - cost, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.Equal(HackContent.DeckHardening, Game.GetPlayerInfo().GetKey("HACK_HP"));
		Assert.True(HackingControl.IsDeckAlive());
		NoProblems();
	}

	[Fact]
	public void TheRepairIsRefusedWithoutTheCredits()
	{
		// Without the job's pay the credits fall short: the repair is refused and the deck stays dead.
		DestroyTheDeckAndLeave(false);
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		string screen = Run("send hackshopButton OnPointerClick", "send hack_repairOptionText OnPointerClick", "screen");
		Assert.Contains(DeckContent.RepairPoorText, screen);
		Assert.Contains("Not enough credits", screen);
		Assert.Equal(credits, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.Equal(0, Game.GetPlayerInfo().GetKey("HACK_HP"));
		NoProblems();
	}

	[Fact]
	public void AHotswapCancelledPutsTheProgramsBack()
	{
		// In the first job's hack the sentry is fought; in the hotswap menu the deck's Jolt is dragged from the first slot
		// to the empty second one, and the cancel button puts it back: the second slot empty again, in the deck too.
		NewGameToMission();
		HackingControl hc = HackingControl.GetInstance();
		CombatManager combat;
		Character program = ToTheSentrysFight(out combat);
		Ability jolt = program.Abilities.EquippedAbilities[0];
		Assert.Null(program.Abilities.EquippedAbilities[1]);
		Assert.Equal("", Run("send " + combat.GetMobArray()[0].name + " OnMouseDown", "point hotswapButton", "key Mouse0", "frames 2"));
		Assert.Equal("", Run("drag " + GridItem("Menu_Hotswap", jolt) + " Menu_Hotswap/ProgramMenu/ProgramSlot1"));
		Assert.Same(jolt, program.Abilities.EquippedAbilities[1]);
		Assert.Equal("", Run("send CancelBtn OnPointerClick"));
		Assert.Same(jolt, program.Abilities.EquippedAbilities[0]);
		Assert.Null(program.Abilities.EquippedAbilities[1]);
		Assert.Null(hc.GetEquippedPrograms()[1]);
		NoProblems();
	}
}
