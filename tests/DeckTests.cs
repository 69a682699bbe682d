// The deck in the hub: a program installer bought at the hackshop, installed from the deck menu's storage and dragged into
// one of the deck's program slots; the deck repaired at the hackshop for credits, or refused without them.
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
}
