// Revive at the medbay: a member who fell in a fight the party survived comes home dead and is revived for credits.
using UnityEngine;
using Xunit;

public class ReviveTests : FightTest
{
	// On the hardest difficulty a new hero hires a recruit at the medbay and takes the first job with it; the lair's
	// brute is fought (a shot each turn) until it fells a member, then the survivor flees, walks back to the exit door
	// and leaves; the debrief is closed. Returns the fallen member.
	PlayerCharacter FallInAFightAndComeHome()
	{
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send difficultySlider set_value 3"));
		CreateHero();
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send newCharacterButton OnPointerClick", "send Menu_Recruit/recruitButton OnPointerClick",
			"wait 3", "send hubButton OnPointerClick"));
		StartFirstMission();
		ToTheBrute();
		CombatManager combat = CombatManager.GetInstance();
		Assert.Equal("Brute", combat.GetMobArray()[0].DisplayName);
		for (int i = 0; i < 6000 && combat.InCombat; i++)
		{
			Character active = combat.GetActiveCharacter();
			if (active != null && !active.isMob && combat.GetCombatTargeting().GetState() == "targeting")
			{
				Character brute = combat.GetMobArray()[0];
				if (!System.Array.Exists(combat.combatants, c => !c.isMob && !c.GetIsAlive())) Shoot(brute);
				else
				{
					Assert.Equal("", Run("send " + brute.name + " OnMouseDown", "point optionsIcon", "key Mouse0", "frames 2",
						"send fleeButton OnPointerClick", "send confirmButton OnPointerClick", "wait 5"));
					if (combat.InCombat) Assert.Equal("", Run("send closeButton OnPointerClick"));
				}
			}
			GameHost.Frames(1);
		}
		Assert.False(combat.InCombat);
		PlayerCharacter fallen = Game.GetPlayerInfo().Party.AllCharacters.Find(c => !c.GetIsAlive());
		Assert.NotNull(fallen);
		Assert.NotNull(Game.GetPlayerInfo().Party.AllCharacters.Find(c => c.GetIsAlive()));
		NoProblems();

		string door = "";
		for (int i = 0; i < 12 && !door.Contains(DebriefContent.LeaveDoneText); i++)
			door = Run("key A", "wait 3", "send " + DebriefContent.ExitDoorName + " OnMouseDown", "send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton",
				"wait 1", "screen");
		Assert.Equal("", Run("send Choice1 OnPointerClick", "wait 5", "send Menu_Debrief OnPointerClick", "wait 1"));
		return fallen;
	}

	[Fact]
	public void AFallenMemberIsRevivedAtTheMedbayForCredits()
	{
		PlayerCharacter fallen = FallInAFightAndComeHome();
		PlayerInfo info = Game.GetPlayerInfo();
		// The fall left the game's own DEATH syndrome on the member, which the medbay lists as its row.
		Assert.Contains(fallen.GetComponents<Syndrome>(), s => s.internal_name == "DEATH");
		// The medbay's party tab lays out the portraits; the fallen member's shows its list.
		string portraitName = "Menu_Medbay/characterGrid/MedbayPortrait(Clone)#" + (info.Party.AllCharacters.IndexOf(fallen) + 1);
		string portrait = "send " + portraitName + " OnPointerClick Left";
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send Menu_Medbay/partyTab OnPointerClick", "frames 1", portrait));
		Assert.Contains("Status Effects on " + fallen.GetName(), Run("screen"));
		Assert.Contains("<color=red>Dead</color>", Run("screen"));

		// Its row revives the member at full health for a tenth of the credits, raised a fifth a difficulty step.
		int credits = info.Inventory.GetCredits();
		int cost = (int)(credits * 0.1f);
		cost = (int)(cost + cost * (info.Settings.GetDifficulty() * 0.2f));
		Assert.True(cost >= 50);
		// Pointed at, the member's portrait shows the revive tooltip (its name and the price), and the row's button what it
		// does and its cost; pointed away from, neither.
		Assert.Contains("  nameText: " + fallen.DisplayName + "\n  costText: " + cost + "\n", Run("point " + portraitName, "screen"));
		string tip = Run("point Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)/cleanseButton", "screen");
		Assert.Contains("  titleText: Revive " + fallen.GetName() + "\n  bodyText: Cost : " + cost + " credits\n", tip);
		Assert.DoesNotContain("costText", tip);
		Assert.DoesNotContain("titleText", Run("point off", "screen"));
		Assert.Equal("", Run("send Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)/cleanseButton OnPointerClick", "wait 1"));
		Assert.True(fallen.GetIsAlive());
		Assert.Equal(fallen.GetMaxHealth(), fallen.GetHealth());
		Assert.Equal(credits - cost, info.Inventory.GetCredits());
		Assert.Empty(fallen.GetComponents<Syndrome>());
		Assert.Contains("has been revived!", Run("screen"));
		// A click on the member's portrait shows its list again: nothing left.
		Assert.Equal("", Run(portrait));
		string screen = Run("screen");
		Assert.DoesNotContain("Dead", screen);
		Assert.Contains("description: <color=grey>NONE</color>", screen);
		NoProblems();
	}

	[Fact]
	public void UnderTheLeastPriceTheReviveIsFreeButLeavesMissingParts()
	{
		PlayerCharacter fallen = FallInAFightAndComeHome();
		PlayerInfo info = Game.GetPlayerInfo();
		// Crates bought at the black market bring the credits down until a tenth of them (raised
		// for the difficulty) is under the medbay's least price (50).
		Assert.Equal("", Run("send marketButton OnPointerClick"));
		var crates = GameObject.Find("Menu_BlackMarket/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items;
		for (int i = 0; i < 9 && (int)((int)(info.Inventory.GetCredits() * 0.1f) * (1 + info.Settings.GetDifficulty() * 0.2f)) >= 50; i++)
		{
			InventoryItem crate = crates.Find(c => c.GetIsCrated() && c.uiItem != null && c.uiItem.GetCrate().crateCost <= info.Inventory.GetCredits());
			Assert.NotNull(crate);
			Assert.Equal("", Run("send Menu_BlackMarket/vendorPanel/" + crate.GenericString_C + "Loc/PurchaseIcon(Clone) OnPointerClick Right", "wait 1"));
		}
		int credits = info.Inventory.GetCredits();
		Assert.InRange(credits, 1, 359);

		// The revive costs nothing but leaves the member with missing parts.
		string portrait = "send Menu_Medbay/characterGrid/MedbayPortrait(Clone)#" + (info.Party.AllCharacters.IndexOf(fallen) + 1) + " OnPointerClick Left";
		Assert.Equal("", Run("send hubButton OnPointerClick", "send medbayButton OnPointerClick", "send Menu_Medbay/partyTab OnPointerClick", "frames 1", portrait,
			"send Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)/cleanseButton OnPointerClick", "wait 1"));
		Assert.True(fallen.GetIsAlive());
		Assert.Equal(credits, info.Inventory.GetCredits());
		Assert.Equal("MISSING_PARTS", Assert.Single(fallen.GetComponents<Syndrome>()).internal_name);
		Assert.Contains("Missing Parts", Run(portrait, "screen"));
		NoProblems();
	}
}
