// The hub's menus after a new game: the store, the character inventory, the medbay, the mailbox and the standing with a faction.
using UnityEngine;
using Xunit;

public class HubMenuTests : GameTest
{
	// A new game to the hub (three backstory choices, each worth 100 credits).
	PlayerInfo NewGame()
	{
		StartTitle();
		NewGameToHub();
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Equal(300, info.Inventory.GetCredits());
		return info;
	}

	// At the store the wares are shown and the one on sale is bought with a right click.
	void BuyRifle()
	{
		Assert.Equal("", Run("send HubControl TravelTo sto", "send Menu_Vendor/vendorPanel displayItems",
			"send Menu_Vendor/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right"));
	}

	[Fact]
	public void TheStoreSellsARifleAndBuysItBack()
	{
		PlayerInfo info = NewGame();
		BuyRifle();
		// 100 credits' worth with the store's half again on top.
		Assert.Equal(150, info.Inventory.GetCredits());
		InventoryItem rifle = Assert.Single(info.Inventory.GetItems());
		Assert.Equal("Rifle", rifle.BaseName);

		// A right click on it in the backpack sells it back at its own worth.
		Assert.Equal("", Run("send Menu_Vendor/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Equal(250, info.Inventory.GetCredits());
		Assert.Empty(info.Inventory.GetItems());
		Assert.Contains(rifle, Menu_Vendor_SellPanel().buybackItems);
		NoProblems();
	}

	static SellItemIcon Menu_Vendor_SellPanel()
	{
		return GameObject.Find("Menu_Vendor/vendorPanel/sellPanel").GetComponent<SellItemIcon>();
	}

	[Fact]
	public void TheStoreRefusesASaleThePlayerCannotPay()
	{
		PlayerInfo info = NewGame();
		info.Inventory.SetCredits(149);
		BuyRifle();

		Assert.Equal(149, info.Inventory.GetCredits());
		Assert.Empty(info.Inventory.GetItems());
		Assert.Contains(": Not Enough Credits", Run("screen"));
		NoProblems();
	}

	[Fact]
	public void TheCharacterMenuEquipsTheHeroWithABoughtRifle()
	{
		PlayerInfo info = NewGame();
		BuyRifle();
		PlayerCharacter hero = info.Party.GetHero();
		InventoryItem old = hero.Inventory.GetWeapon();
		InventoryItem rifle = Assert.Single(info.Inventory.GetItems());

		// Back in the hub, the character menu opens on the hero; a right click on the rifle equips it.
		Assert.Equal("", Run("send HubControl TravelTo hub", "send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Same(rifle, hero.Inventory.GetWeapon());
		Assert.Same(hero, rifle.GetOwner());
		Assert.Equal(new[] { old }, info.Inventory.GetItems());
		NoProblems();
	}

	[Fact]
	public void TheMedbaySellsItsStockForTheDifficulty()
	{
		PlayerInfo info = NewGame();
		Assert.Equal("", Run("send HubControl TravelTo med", "send Menu_Medbay/vendorPanel displayItems",
			"send Menu_Medbay/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right"));

		// 20 credits' worth with the least markup on top.
		Assert.Equal(270, info.Inventory.GetCredits());
		Assert.Equal("Stim", Assert.Single(info.Inventory.GetItems()).BaseName);
		NoProblems();
	}

	[Fact]
	public void AFactionsNoticeArrivesAndIsRead()
	{
		NewGame();
		MailSystem mail = MailSystem.GetInstance();
		MailItem notice = Assert.Single(mail.MailItems);
		Assert.Equal("Syndicate Notice", notice.subject);
		Assert.False(notice.opened);

		Assert.Equal("", Run("send MailSystem Button_OpenMailbox", "send MailItem_Syndicate Button_Pressed"));
		Assert.True(notice.opened);
		Assert.Contains("message: From : Syndicate\\nSubject : Syndicate Notice\\n\\nWe are watching your crew.", Run("screen"));
		NoProblems();
	}

	[Fact]
	public void AStimWinsFavourWithTheFactionAndTheSaveKeepsIt()
	{
		PlayerInfo info = NewGame();
		Faction faction = HubContent.Faction;
		Assert.Equal(0, FactionManager.GetInstance().GetReputation(faction));
		Assert.Equal("", Run("send HubControl TravelTo med", "send Menu_Medbay/vendorPanel displayItems",
			"send Menu_Medbay/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right",
			"send HubControl TravelTo hub", "send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Empty(info.Inventory.GetItems());
		Assert.Equal(10, FactionManager.GetInstance().GetReputation(faction));

		// Travel autosaves; a new start (its faction asset fresh, at its default) continues the save.
		Assert.Equal("", Run("send HubControl TravelTo hub"));
		faction.Reputation = faction.DefaultReputation;
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5"));
		Assert.Equal(10, FactionManager.GetInstance().GetReputation(faction));
		NoProblems();
	}
}
