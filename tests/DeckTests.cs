// The deck in the hub: a program installer bought at the hackshop, installed from the deck menu's storage and dragged into
// one of the deck's program slots; a deck destroyed in a mission repaired at the hackshop for credits, or refused without them.
using System;
using UnityEngine;
using Xunit;

public class DeckTests : GameTest
{
	[Fact]
	public void AProgramBoughtAtTheHackshopIsInstalledAndSlottedInTheDeck()
	{
		StartTitle();
		NewGameToHub();
		HackingControl hc = HackingControl.GetInstance();
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();

		// The hackshop's stock: the code's generated installers and utilities; the first is an installer, bought with
		// a right click into the deck's storage.
		string screen = Run("send HubControl TravelTo hackshop", "send Menu_Hackshop/vendorPanel displayItems", "screen");
		NoProblems();
		var installer = (Item_Installable)GameObject.Find("Menu_Hackshop/vendorPanel/itemGrid/PurchaseIcon(Clone)").GetComponent<UIItem>().GetItem();
		int price = installer.SellValue;
		Assert.Equal("", Run("send Menu_Hackshop/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right"));
		Assert.Equal(credits - price, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.Contains(installer, Game.GetPlayerInfo().Inventory.DeckGetItems());
		NoProblems();

		// Back in the hub, the deck button opens the deck menu on its utility tab, the deck's storage beside it; a right
		// click on the installer installs its program.
		string program = installer.GenericString_A.Split('_')[0];
		screen = Run("send HubControl TravelTo hub", "send deckMenuBtn OnPointerClick", "screen");
		Assert.Contains("Stat_HP: 20 / 20", screen);
		Assert.Equal("", Run("send Menu_Deck/UtilityMenu/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.True(hc.ProgInstalled(program, 1));
		NoProblems();

		// The program tab, on the program's family, lists it; dragged onto the second slot it is equipped there.
		string family = installer.HasTag("PROG_SECURITY") ? "Security" : installer.HasTag("PROG_CORRUPTION") ? "Corruption" : "Deception";
		screen = Run("send ProgBtn OnPointerClick", "send " + family + "Btn OnPointerClick", "screen");
		Ability installed = hc.FindProgram(program);
		Assert.Contains("title: " + installed.GetName(), screen);
		UIItem_Prog[] grid = GameObject.Find("Menu_Deck/ProgramMenu/progGrid").GetComponentsInChildren<UIItem_Prog>();
		int n = Array.FindIndex(grid, p => p.GetAbility() == installed) + 1;
		Assert.Equal("", Run("drag Menu_Deck/ProgramMenu/progGrid/UIItem_Prog(Clone)#" + n + " Menu_Deck/ProgramMenu/ProgramSlot1"));
		Assert.Same(installed, hc.GetEquippedPrograms()[1]);
		Assert.Same(installed, Game.GetPlayerInfo().GetHackProgram().Abilities.EquippedAbilities[1]);
		Assert.Same(installed, GameObject.Find("Menu_Deck/ProgramMenu/ProgramSlot1").GetComponent<ActiveAbilitySlotIcon>().GetAbility());
		NoProblems();
	}

	// The first mission: the terminal's jack-in, the data node's paydata copied, then on through the security node to
	// the core until a sentry destroys the deck; the loss notice dismissed. Back at the exit door (the player stays on
	// the spawn node), leaving (with the job done or not) brings the hub's debrief, which is dismissed.
	void DestroyTheDeckAndLeave(bool doTheJob)
	{
		StartTitle();
		NewGameToHub();
		StartFirstMission();
		HackingControl hc = HackingControl.GetInstance();
		Assert.Equal("", Run("send " + HackContent.TerminalName + " OnMouseDown", "send " + HackContent.TerminalName + " OnMouseUpAsButton", "wait 1",
			"send EventPopup SM_Choice 1", "wait 1"));
		HackSteps.Enter(hc, null);
		foreach (string node in new[] { HackContent.DataNode, HackContent.SecurityNode, HackContent.CoreNode })
			if (HackingControl.IsDeckAlive())
			{
				Assert.Equal("", Run("wait 1", "send EventPopup SM_Choice 1", "wait 1"));
				HackSteps.Enter(hc, node);
			}
		Assert.Equal(0, Game.GetPlayerInfo().GetKey("HACK_HP"));
		Assert.Equal("", Run("send HackFail_Death/Button OnPointerClick", "wait 1"));
		if (doTheJob) Assert.Equal("", Run("key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1", "key D", "wait 3", "send EventPopup SM_Choice 1", "wait 1",
			"key A", "wait 3", "key A", "wait 3"));
		Assert.Equal("", Run("send " + DebriefContent.ExitDoorName + " OnMouseDown", "send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton", "wait 1",
			"send EventPopup SM_Choice 1", "wait 5", "send Menu_Debrief clickUpdate", "wait 1"));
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
		string screen = Run("send HubControl TravelTo hackshop", "screen");
		int cost = (int)(ItemGenerator.GetInstance().GetRetailCostForItem(HackingControl.GetLevel()) * DeckContent.RepairMarkup);
		Assert.Contains("[ Pay : " + cost + " credits (" + credits + " available) ]", screen);
		Assert.True(credits >= cost);
		screen = Run("send hack_repairOptionText OnPointerClick", "screen");
		Assert.Contains(DeckContent.RepairText, screen);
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
		string screen = Run("send HubControl TravelTo hackshop", "send hack_repairOptionText OnPointerClick", "screen");
		Assert.Contains(DeckContent.RepairPoorText, screen);
		Assert.Contains("Not enough credits", screen);
		Assert.Equal(credits, Game.GetPlayerInfo().Inventory.GetCredits());
		Assert.Equal(0, Game.GetPlayerInfo().GetKey("HACK_HP"));
		NoProblems();
	}
}
