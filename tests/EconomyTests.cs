// The hub's economy: generated stock at the store and the black market, selling, upgrades, the medbay's heal, cure and revive, the classes' skills and passcodes.
using UnityEngine;
using Xunit;

public class EconomyTests : GameTest
{
	PlayerInfo NewGame()
	{
		StartTitle();
		NewGameToHub();
		return Game.GetPlayerInfo();
	}

	[Fact]
	public void AnItemIsSoldBeforeTheStockIsLookedAt()
	{
		PlayerInfo info = NewGame();
		Assert.Equal("", Run("send HubControl TravelTo med", "send Menu_Medbay/vendorPanel displayItems",
			"send Menu_Medbay/vendorPanel/itemGrid/PurchaseIcon(Clone) OnPointerClick Right", "send HubControl TravelTo hub"));
		InventoryItem stim = Assert.Single(info.Inventory.GetItems());
		int credits = info.Inventory.GetCredits();

		Assert.Equal("", Run("send HubControl TravelTo sto", "send Menu_Vendor/BackpackUI/ItemGrid/BackpackIcon(Clone) OnPointerClick Right"));
		Assert.Empty(info.Inventory.GetItems());
		Assert.Equal(credits + stim.SellValue, info.Inventory.GetCredits());
		Assert.Same(GameObject.Find("Menu_Vendor/vendorPanel").transform, stim.transform.parent);
		NoProblems();
	}
}
