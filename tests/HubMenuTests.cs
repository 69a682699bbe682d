// The hub's menus after a new game: the store, the character inventory, the medbay, the mailbox and the standing with a faction.
using UnityEngine;
using Xunit;

public class HubMenuTests : GameTest
{
	// A new game to the hub (three backstory choices, each worth 100 credits).
	new PlayerInfo NewGame()
	{
		PlayerInfo info = base.NewGame();
		Assert.Equal(300, info.Inventory.GetCredits());
		return info;
	}

	// At the store the first of its wares is bought with a right click; returns it with its price.
	static InventoryItem BuyFirst(out int price)
	{
		InventoryItem item = GameObject.Find("Menu_Vendor/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items[0];
		price = item.SellValue;
		Assert.Equal("", Run("send Menu_Vendor/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right"));
		return item;
	}

	[Fact]
	public void TheStoreSellsItsGeneratedStockAndBuysItBack()
	{
		PlayerInfo info = NewGame();
		Assert.Equal("", Run("send storeButton OnPointerClick"));
		// Four accessories and eight utilities, made by the item generators when the store opens.
		var stock = GameObject.Find("Menu_Vendor/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items;
		Assert.Equal(12, stock.Count);
		Assert.All(stock.GetRange(0, 4), i => Assert.IsType<Item_Accessory>(i));
		Assert.All(stock.GetRange(4, 8), i => Assert.IsType<Item_Medkit>(i));

		int price;
		InventoryItem item = BuyFirst(out price);
		// Its worth with the store's half again on top (at least 5).
		Assert.Equal(300 - price, info.Inventory.GetCredits());
		Assert.Same(item, Assert.Single(info.Inventory.GetItems()));
		Assert.Equal(price - Mathf.Max(5, item.SellValue / 2), item.SellValue);

		// A right click on it in the backpack sells it back at its own worth.
		Assert.Equal("", Run("send Menu_Vendor/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Equal(300 - price + item.SellValue, info.Inventory.GetCredits());
		Assert.Empty(info.Inventory.GetItems());
		Assert.Contains(item, Menu_Vendor_SellPanel().buybackItems);
		// The buy-back button lists what was sold here; a right click buys it back.
		Assert.Equal("", Run("send buyBackButton OnPointerClick"));
		Assert.Same(item, Assert.Single(GameObject.Find("Menu_Vendor/vendorPanel/itemGrid").GetComponentsInChildren<UIItemPurchase>()).GetItem());
		Assert.Equal("", Run("send Menu_Vendor/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right"));
		Assert.Same(item, Assert.Single(info.Inventory.GetItems()));

		// The emptied buy-back list is not the store's stock: the eleven wares left come back after a save.
		Assert.Equal("", Run("send hubButton OnPointerClick"));
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5", "send storeButton OnPointerClick"));
		Assert.Equal(11, GameObject.Find("Menu_Vendor/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items.Count);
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
		Assert.Equal("", Run("send storeButton OnPointerClick"));
		int price = GameObject.Find("Menu_Vendor/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items[0].SellValue;
		info.Inventory.SetCredits(price - 1);
		BuyFirst(out price);

		Assert.Equal(price - 1, info.Inventory.GetCredits());
		Assert.Empty(info.Inventory.GetItems());
		Assert.Contains(": Not Enough Credits", Run("screen"));
		// A click on the popup puts it away.
		Assert.DoesNotContain("Not Enough Credits", Run("send ErrorPanel OnPointerClick", "screen"));
		NoProblems();
	}

	// Bought from, the store's stock is saved; a later start's Continue restores it at the prices it had.
	[Fact]
	public void TheStoresStockKeepsItsPricesThroughASave()
	{
		NewGame();
		int price;
		Assert.Equal("", Run("send storeButton OnPointerClick"));
		BuyFirst(out price);
		var prices = GameObject.Find("Menu_Vendor/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items.ConvertAll(i => i.SellValue);
		Assert.Equal("", Run("send hubButton OnPointerClick"));
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5"));
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Equal("", Run("send storeButton OnPointerClick"));
		Assert.Equal(prices, GameObject.Find("Menu_Vendor/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items.ConvertAll(i => i.SellValue));

		// Its first ware (an accessory, loaded back by its seed) is refused one credit short, then bought for its price.
		info.Inventory.SetCredits(prices[0] - 1);
		Assert.Equal("", Run("send Menu_Vendor/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right"));
		Assert.Single(info.Inventory.GetItems());
		info.Inventory.SetCredits(prices[0]);
		InventoryItem item = BuyFirst(out price);
		Assert.Equal(0, info.Inventory.GetCredits());
		Assert.Equal(prices[0] - Mathf.Max(5, item.SellValue / 2), item.SellValue);
		NoProblems();
	}

	[Fact]
	public void TheCharacterMenuEquipsTheHeroWithABoughtAccessory()
	{
		PlayerInfo info = NewGame();
		int price;
		Assert.Equal("", Run("send storeButton OnPointerClick"));
		InventoryItem bought = BuyFirst(out price);
		PlayerCharacter hero = info.Party.GetHero();
		InventoryItem old = hero.Inventory.GetAccessory();

		// Back in the hub, the character menu opens on the hero; a right click on the accessory equips it.
		Assert.Equal("", Run("send hubButton OnPointerClick", "send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Same(bought, hero.Inventory.GetAccessory());
		Assert.Same(hero, bought.GetOwner());
		Assert.Equal(new[] { old }, info.Inventory.GetItems());
		NoProblems();
	}

	// The character menus' line of ailments, clicked, shows their details: the jitters a stim leaves; a click on the
	// details puts them away.
	[Fact]
	public void AStatusEffectsDetailsAreShownByAClickAndPutAwayByAnother()
	{
		NewGame();
		BuyStim();
		const string details = "syndromeText: <size=18><color=#feaf35>Jitters</color></size>\\nShaky hands after a stim.";
		string screen = Run("send characterButton OnPointerClick",
			"send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right", "screen");
		Assert.Contains("syndrome_some: <size=16>1 status effect", screen);
		Assert.DoesNotContain("Jitters", screen);
		Assert.Contains(details, Run("send Menu_CharacterInventory/syndrome_some OnPointerClick", "screen"));
		Assert.DoesNotContain("Jitters", Run("send Menu_CharacterInventory/syndromePanel OnPointerClick", "screen"));
		// So does the overview's.
		Assert.DoesNotContain("Jitters", Run("send closeMenusButton OnPointerClick", "key C", "wait 1", "screen"));
		Assert.Contains(details, Run("send Menu_CharacterOverview/syndrome_some OnPointerClick", "screen"));
		Assert.DoesNotContain("Jitters", Run("send Menu_CharacterOverview/syndromePanel OnPointerClick", "screen"));
		NoProblems();
	}

	// Dropped on the backpack's trash, an item the hero wears is refused (the overview's backpack, open beside the character
	// menu, still shows the black market's rare piece the menu put on), the common one it replaced goes at once, and the rare
	// one, taken off, is asked about first and goes once confirmed.
	[Fact]
	public void TheTrashTakesACommonItemAtOnceARareOneAfterAskingAndRefusesAWornOne()
	{
		PlayerInfo info = NewGame();
		PlayerCharacter hero = info.Party.GetHero();
		Assert.Equal("", Run("send marketButton OnPointerClick"));
		InventoryItem rare = GameObject.Find("Menu_BlackMarket/vendorPanel").GetComponent<UIVendor>().GetVendorLootPackage().Items
			.Find(c => c.GenericString_C.EndsWith("_rare") && hero.Class.CanEquip(c));
		const string loadout = "Menu_CharacterInventory/BackpackUI/", overview = "Menu_CharacterOverview/BackpackUI/";
		Assert.Equal("", Run("send Menu_BlackMarket/vendorPanel/" + rare.GenericString_C + "Loc/PurchaseIcon(Clone) OnPointerClick Right",
			"send Menu_BlackMarket/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right", "wait 1", "send hubButton OnPointerClick",
			"send overviewButton OnPointerClick", "send characterButton OnPointerClick", "send " + loadout + "ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Same(hero, rare.GetOwner());
		InventoryItem old = Assert.Single(info.Inventory.GetItems());
		Assert.Equal(InventoryItem.RarityCategory.Common, old.Rarity);

		Assert.Contains(": Unequip item first", Run("drag " + overview + "ItemGrid/BackpackIcon(Clone) " + overview + "DiscardIcon", "screen"));
		Assert.Same(hero, rare.GetOwner());
		Assert.Equal("", Run("drag " + loadout + "ItemGrid/BackpackIcon(Clone) " + loadout + "DiscardIcon"));
		Assert.Empty(info.Inventory.GetItems());
		Assert.True(old == null);

		Assert.Contains("confirmText: Permanently destroy\\n" + rare.GetDisplayName() + "?\\nThis cannot be undone.",
			Run("send Menu_CharacterInventory/" + rare.Type + " OnPointerClick", "drag " + loadout + "ItemGrid/BackpackIcon(Clone) " + loadout + "DiscardIcon", "screen"));
		Assert.Same(rare, Assert.Single(info.Inventory.GetItems()));
		Assert.Equal("", Run("send confirmDestroyButton OnPointerClick"));
		Assert.Empty(info.Inventory.GetItems());
		Assert.True(rare == null);
		NoProblems();
	}

	[Fact]
	public void TheMedbaySellsItsStockForTheDifficulty()
	{
		PlayerInfo info = NewGame();
		Assert.Equal("", Run("send medbayButton OnPointerClick",
			"send Menu_Medbay/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right"));

		// 20 credits' worth with the least markup on top; the popup tells the amount, and goes away with it.
		Assert.Equal(270, info.Inventory.GetCredits());
		Assert.Equal("Stim", Assert.Single(info.Inventory.GetItems()).BaseName);
		Assert.Contains("MessageText: <color=#d03535>-30 credits</color>", Run("screen"));
		Assert.DoesNotContain("-30 credits", Run("wait 4", "screen"));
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

		// The mail button opens the mailbox, a click on the notice reads it; the close button closes the mailbox, its mail
		// and list gone with it, and the mail button is back.
		Assert.Equal("", Run("send mailButton OnPointerClick", "send MailItem_Syndicate OnPointerClick"));
		Assert.True(notice.opened);
		Assert.Contains("message: From : Syndicate\\nSubject : Syndicate Notice\\n\\nWe are watching your crew.", Run("screen"));
		Assert.DoesNotContain("Syndicate", Run("send closeMailButton OnPointerClick", "screen"));
		Assert.NotNull(GameObject.Find("mailButton"));
		NoProblems();
	}

	[Fact]
	public void AStimWinsFavourWithTheFactionAndTheSaveKeepsIt()
	{
		PlayerInfo info = NewGame();
		Faction faction = HubContent.Faction;
		Assert.Equal(0, FactionManager.GetInstance().GetReputation(faction));
		BuyStim();
		Assert.Equal("", Run("send characterButton OnPointerClick", "send Menu_CharacterInventory/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Empty(info.Inventory.GetItems());
		Assert.Equal(10, FactionManager.GetInstance().GetReputation(faction));

		// Travel autosaves; a new start (its faction asset fresh, at its default) continues the save.
		Assert.Equal("", Run("send medbayButton OnPointerClick"));
		faction.Reputation = faction.DefaultReputation;
		Start();
		Assert.Equal("", Run("wait 6", "send continueButton OnPointerClick", "wait 5"));
		Assert.Equal(10, FactionManager.GetInstance().GetReputation(faction));
		NoProblems();
	}
}
