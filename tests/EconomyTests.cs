// The hub's economy: generated stock at the store and the black market, selling, upgrades, the medbay's heal, cure, revive and refund, the classes' skills and passcodes.
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class EconomyTests : GameTest
{
	[Fact]
	public void AnItemIsSoldBeforeTheStockIsLookedAt()
	{
		PlayerInfo info = NewGame();
		BuyStim();
		InventoryItem stim = Assert.Single(info.Inventory.GetItems());
		int credits = info.Inventory.GetCredits();

		Assert.Equal("", Run("send storeButton OnPointerClick", "send Menu_Vendor/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Empty(info.Inventory.GetItems());
		Assert.Equal(credits + stim.SellValue, info.Inventory.GetCredits());
		Assert.Same(GameObject.Find("Menu_Vendor/vendorPanel").transform, stim.transform.parent);
		NoProblems();
	}

	[Fact]
	public void ArmorTakenOffIsPutBackOn()
	{
		PlayerInfo info = NewGame();
		PlayerCharacter hero = info.Party.GetHero();
		InventoryItem armor = hero.Inventory.GetArmor();

		// The character menu's armor slot is clicked: the armor goes to the backpack and the class's default stands in.
		Assert.Equal("", Run("send characterButton OnPointerClick", "send Menu_CharacterInventory/Armor OnPointerClick"));
		Assert.Same(armor, Assert.Single(info.Inventory.GetItems()));
		Assert.True(hero.Inventory.GetArmor().HasTag("FALLBACK_GEAR"));

		// A right click on it in the backpack puts it back on.
		Assert.Equal("", Run("send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Same(armor, hero.Inventory.GetArmor());
		Assert.Empty(info.Inventory.GetItems());
		NoProblems();
	}

	[Fact]
	public void ACrateFromTheBlackMarketIsOpenedUpgradedAndWorn()
	{
		PlayerInfo info = NewGame();
		PlayerCharacter hero = info.Party.GetHero();
		// Nine crates of gear for the party's level: a mystery, an uncommon and a rare one of each kind.
		Assert.Equal("", Run("send marketButton OnPointerClick"));
		var crates = GameObject.Find("Menu_BlackMarket/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items;
		Assert.Equal(9, crates.Count);
		Assert.All(crates, c => Assert.True(c.GetIsCrated()));
		Assert.All(crates, c => Assert.InRange(c.GenLevel, 1, 2));
		// The first crate holding gear the hero can wear now and upgrade, within the credits.
		InventoryItem gear = crates.Find(c => hero.Class.CanEquip(c) && c.RequiredLevel <= hero.GetLevel() && c.MaxUpgradeLevel() > 0
			&& c.uiItem.GetCrate().crateCost < 250);
		Assert.NotNull(gear);
		int cost = gear.uiItem.GetCrate().crateCost;

		// Bought and opened in the backpack.
		Assert.Equal("", Run("send Menu_BlackMarket/vendorPanel/" + gear.GenericString_C + "Loc/PurchaseIcon(Clone) OnPointerClick Right",
			"send Menu_BlackMarket/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right", "wait 1"));
		Assert.Equal(300 - cost, info.Inventory.GetCredits());
		Assert.Same(gear, Assert.Single(info.Inventory.GetItems()));
		Assert.False(gear.GetIsCrated());

		// At the store's upgrade tab its first upgrade is unlocked for credits.
		int price = gear.NextUpgradeCost();
		Assert.Equal("", Run("send hubButton OnPointerClick", "send storeButton OnPointerClick", "send Menu_Vendor/upgradeTab OnPointerClick",
			"send Menu_Vendor/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right", "send Menu_Vendor/upgradePanel/upgradeButton OnPointerClick"));
		Assert.Equal(1, gear.GetUpgradeLevel());
		Assert.Equal(300 - cost - price, info.Inventory.GetCredits());
		// The panel, the bank's counter and the backpack show the new balance and the upgrade at once.
		string screen = Run("screen");
		Assert.Contains("bankAccount: " + (300 - cost - price), screen);
		Assert.Contains("creditText: " + (300 - cost - price), screen);
		Assert.Contains("CreditsText: " + (300 - cost - price), screen);
		Assert.DoesNotContain("Upgrades 0 / ", screen);

		// The hero puts it on.
		Assert.Equal("", Run("send hubButton OnPointerClick", "send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Same(hero, gear.GetOwner());
		Assert.Empty(info.Inventory.GetItems().FindAll(i => i == gear));
		NoProblems();
	}

	[Fact]
	public void AnItemOutsideTheClassSkillsIsRefused()
	{
		// A hacker: light and tactical armor and shields, pistols and SMGs only.
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Hacker OnPointerClick"));
		CreateHero();
		PlayerInfo info = Game.GetPlayerInfo();
		PlayerCharacter hero = info.Party.GetHero();
		Assert.Equal(CharacterClass.ClassName.Hacker, hero.Class.InternalName);

		// The cheapest black-market crate holding gear the hacker lacks the skill for is bought and opened.
		Assert.Equal("", Run("send marketButton OnPointerClick"));
		var crates = GameObject.Find("Menu_BlackMarket/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items;
		InventoryItem gear = crates.FindAll(c => !hero.Class.CanEquip(c)).Find(c => c.uiItem.GetCrate().crateCost <= 300);
		Assert.NotNull(gear);
		Assert.Equal("", Run("send Menu_BlackMarket/vendorPanel/" + gear.GenericString_C + "Loc/PurchaseIcon(Clone) OnPointerClick Right",
			"send Menu_BlackMarket/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right", "wait 1"));
		Assert.False(gear.GetIsCrated());

		// In the character menu a right click on it is refused and it stays in the backpack.
		InventoryItem worn = gear.Type == InventoryItem.ItemType.Weapon ? hero.Inventory.GetWeapon()
			: gear.Type == InventoryItem.ItemType.Armor ? hero.Inventory.GetArmor() : hero.Inventory.GetShield();
		Assert.Equal("", Run("send hubButton OnPointerClick", "send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Same(gear, Assert.Single(info.Inventory.GetItems()));
		Assert.Contains(worn, new InventoryItem[] { hero.Inventory.GetWeapon(), hero.Inventory.GetArmor(), hero.Inventory.GetShield() });
		Assert.Contains(": " + hero.GetName() + "\\ncannot equip this item", Run("screen"));
		NoProblems();
	}

	[Fact]
	public void ASyndromeIsCuredAtTheMedbay()
	{
		PlayerInfo info = NewGame();
		PlayerCharacter hero = info.Party.GetHero();
		// A stim from the medbay, taken in the character menu, leaves the hero with the jitters.
		Assert.Equal("", Run("send medbayButton OnPointerClick", "send Menu_Medbay/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right",
			"send hubButton OnPointerClick", "send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Syndrome jitters = Assert.Single(hero.GetComponents<Syndrome>());
		Assert.Equal("STIM_JITTERS", jitters.internal_name);

		// The medbay lists it; its row's button cures it for its price and the list updates.
		Assert.Equal("", Run("send medbayButton OnPointerClick", "wait 1"));
		Assert.Contains("Jitters", Run("screen"));
		MedBaySyndromeItem row = GameObject.Find("Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)").GetComponent<MedBaySyndromeItem>();
		int credits = info.Inventory.GetCredits();
		Assert.Equal("", Run("send Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)/cleanseButton OnPointerClick", "wait 1"));
		Assert.Empty(hero.GetComponents<Syndrome>());
		Assert.Equal(credits - row.cost, info.Inventory.GetCredits());
		string screen = Run("screen");
		Assert.Contains("CreditsText: " + TextFormatter.AddCommas(credits - row.cost), screen);
		Assert.DoesNotContain("Jitters", screen);
		Assert.Contains("NONE", screen);
		NoProblems();
	}

	// Above the easiest difficulties the party comes home with the wounds it took: the first job's gas trap hurts the
	// party; back at the spawn node the exit door takes the party home, the job undone, to the debrief. Returns the hero.
	PlayerCharacter HomeWounded()
	{
		StartTitle();
		Assert.Equal("", Run("send newgameButton OnPointerClick", "wait 5", "send classButton_Engineer OnPointerClick", "send difficultySlider set_value 2"));
		CreateHero();
		StartFirstMission();
		PlayerCharacter hero = Game.GetPlayerInfo().Party.GetHero();
		Assert.Equal("", Run("key W", "wait 3", "key D", "wait 3", "key A", "wait 3", "key S", "wait 3",
			"send " + DebriefContent.ExitDoorName + " OnMouseDown", "send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 5"));
		Assert.True(hero.GetHealth() < hero.GetMaxHealth());
		return hero;
	}

	[Fact]
	public void AWoundedMemberIsHealedFromTheDebriefCard()
	{
		PlayerCharacter hero = HomeWounded();
		int credits = Game.GetPlayerInfo().Inventory.GetCredits();
		// The card's quick heal button pays the price its tip shows and heals the member; the button goes.
		string tip = Run("point quickHealBtn", "screen");
		Assert.Equal("", Run("send quickHealBtn OnPointerClick", "wait 1"));
		Assert.Equal(hero.GetMaxHealth(), hero.GetHealth());
		int paid = credits - Game.GetPlayerInfo().Inventory.GetCredits();
		Assert.True(paid > 0);
		Assert.Contains("  titleText: Heal : " + paid + " Credits\n", tip);
		Assert.Null(GameObject.Find("quickHealBtn"));
		NoProblems();
	}

	[Fact]
	public void AWoundedMemberIsHealedAtTheMedbayAndTheListUpdates()
	{
		PlayerCharacter hero = HomeWounded();
		PlayerInfo info = Game.GetPlayerInfo();
		// The debrief's card of the wounded hero: its quick heal button, pointed at, shows the heal's cost (the medbay's, below)
		// and the credits there are.
		string tip = Run("point quickHealBtn", "screen");
		Assert.Contains("  bodyText: " + info.Inventory.GetCredits() + " credits available\n", tip);
		Assert.Equal("", Run("point off", "send Menu_Debrief OnPointerClick", "wait 1"));

		// The medbay lists the wound; its row's button pays for a full heal and the list shows nothing left.
		Assert.Equal("", Run("send medbayButton OnPointerClick", "wait 1"));
		Assert.Contains("WOUNDED", Run("screen"));
		MedBaySyndromeItem row = GameObject.Find("Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)").GetComponent<MedBaySyndromeItem>();
		Assert.Contains("  titleText: Heal : " + row.cost + " Credits\n", tip);
		int credits = info.Inventory.GetCredits();
		Assert.Equal("", Run("send Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)/cleanseButton OnPointerClick", "wait 1"));
		Assert.Equal(hero.GetMaxHealth(), hero.GetHealth());
		Assert.Equal(credits - row.cost, info.Inventory.GetCredits());
		string screen = Run("screen");
		Assert.DoesNotContain("WOUNDED", screen);
		Assert.Contains("description: <color=grey>NONE</color>", screen);
		NoProblems();
	}

	[Fact]
	public void APartialHealAtTheMedbayChargesOnlyForTheMissingHealth()
	{
		// At the medbay the hero has 100 hit points missing and is one credit short of the full heal that the difficulty raises
		// (20 at woundCost 0.2, +20%: 24); the row's button heals what the 23 credits cover, the whole wound, and takes its 20.
		PlayerCharacter hero = HomeWounded();
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Equal("", Run("send Menu_Debrief OnPointerClick", "wait 1", "send medbayButton OnPointerClick", "wait 1"));
		hero.SetHealth(hero.GetMaxHealth() - 100);
		info.Inventory.SetCredits(23);
		Assert.Equal("", Run("send Menu_Medbay/syndromeList/MedBaySyndromeItem(Clone)/cleanseButton OnPointerClick", "wait 1"));
		Assert.Equal(hero.GetMaxHealth(), hero.GetHealth());
		Assert.Equal(3, info.Inventory.GetCredits());
		NoProblems();
	}

	[Fact]
	public void AnAbilityRefundIsRefusedWithoutTheCredits()
	{
		PlayerInfo info = NewGame();
		PlayerCharacter hero = info.Party.GetHero();
		// A point spent in the abilities menu; at the medbay the hero's portrait shows the refund's price.
		Assert.Contains("resetPointText: 500", Run("send abilitiesButton OnPointerClick", "send AbilityTree0/AbilityIcon0 OnPointerClick Left",
			"send medbayButton OnPointerClick", "send Menu_Medbay/partyTab OnPointerClick", "frames 1",
			"send Menu_Medbay/characterGrid/MedbayPortrait(Clone) OnPointerClick Left", "screen"));
		// The 300 credits don't cover it: its button is refused and the point stays spent.
		Assert.Contains(": Not Enough Credits", Run("send resetPointsButton OnPointerClick", "screen"));
		Assert.Equal(300, info.Inventory.GetCredits());
		Assert.Equal(1, hero.Abilities.SpentPoints());
		NoProblems();
	}

	// A code typed into the black-market dealer's box and its button pressed; returns what the dealer says.
	static string EnterCode(string code, string menu = "Menu_BlackMarket")
	{
		Assert.Equal("", Run("send " + menu + "/input set_text " + code, "send " + menu + "/inputButton OnPointerClick"));
		Assert.NotNull(GameObject.Find(menu + "/inputButton"));
		return GameObject.Find(menu + "/chatText").GetComponent<UnityEngine.UI.Text>().text;
	}

	[Fact]
	public void TheStoreAndTheMedbayTakeCodesInTheirBoxesToo()
	{
		NewGame();
		Assert.Equal("", Run("send storeButton OnPointerClick"));
		Assert.Contains("doesn't seem to be a passcode I recognize", EnterCode("NOT-A-CODE", "Menu_Vendor"));
		Assert.Equal("", Run("send hubButton OnPointerClick", "send medbayButton OnPointerClick"));
		Assert.Contains("doesn't seem to be a passcode I recognize", EnterCode("NOT-A-CODE", "Menu_Medbay"));
		NoProblems();
	}

	[Fact]
	public void APasscodeFoundInPlayIsTakenOnceAndAWrongOneRefused()
	{
		NewGameToMission();
		PlayerInfo info = Game.GetPlayerInfo();
		// The credit cache's take option issues a code: a slip with it goes into the backpack.
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1"));
		Assert.Single(info.Inventory.GetItems());
		// Home through the exit door, the job undone.
		Assert.Equal("", Run("key A", "wait 3", "send " + DebriefContent.ExitDoorName + " OnMouseDown",
			"send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton", "wait 1", "send Choice1 OnPointerClick", "wait 5",
			"send Menu_Debrief OnPointerClick", "wait 1", "send marketButton OnPointerClick"));
		// The slip in the backpack beside the dealer, pointed at, shows the code in its tooltip; pointed away from, no longer.
		string screen = Run("point Menu_BlackMarket/BackpackUI/ItemGrid/BackpackIcon(Clone)", "screen");
		string code = Regex.Match(screen, "PrimaryStatText: .*passcode for the black market: ([A-Z]+-[A-Z]+-[A-Z]+)").Groups[1].Value;
		Assert.NotEqual("", code);
		Assert.DoesNotContain(code, Run("point off", "screen"));

		// The dealer takes the code once: the package (a targeting chip) for the slip, his backpack listing the chip alone.
		Assert.Contains("Here you go", EnterCode(code));
		InventoryItem chip = Assert.Single(info.Inventory.GetItems());
		Assert.Equal("Targeting Chip", chip.BaseName);
		Assert.Equal("", Run("frames 1"));
		Assert.Same(chip, Assert.Single(GameObject.Find("Menu_BlackMarket/BackpackUI/ItemGrid").GetComponentsInChildren<UIItem>()).GetItem());
		Assert.False(chip.canBeSold);
		Assert.Contains("already used <color=#feaf35>" + code, EnterCode(code));
		Assert.Single(info.Inventory.GetItems());

		// A code nobody issued (nor a backer's, whose list is empty) is refused.
		Assert.Contains("doesn't seem to be a passcode I recognize", EnterCode("NOT-A-CODE"));
		Assert.Single(info.Inventory.GetItems());
		NoProblems();
	}

	// Each of the black market's crates is priced by its own level, 10 a level on its tier's base (mystery 25, uncommon 90,
	// rare 190): the party's level 1 rolls crates of levels 1 and 2, and the icon's shown cost is that price.
	[Fact]
	public void EachCrateIsPricedByItsOwnLevel()
	{
		NewGame();
		Assert.Equal("", Run("send marketButton OnPointerClick"));
		var crates = GameObject.Find("Menu_BlackMarket/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items;
		Assert.Equal(new[] { 1, 2 }, crates.Select(c => c.GenLevel).Distinct().OrderBy(l => l));
		Assert.All(crates, c => Assert.Equal(10 * c.GenLevel + new[] { 25, 90, 190 }[c.crateColor], c.uiItem.GetCrate().crateCost));
		NoProblems();
	}
}
