// Mail across a mission: the faction's notice is kept through the job, and the job's mail brings credits and items that are taken;
// stolen goods from it are auctioned, sold to the fence or to a faction's bid.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MailTests : GameTest
{
	[Fact]
	public void TheFactionsMailSurvivesAMissionAndTheJobsAttachmentIsTaken()
	{
		StartTitle();
		NewGameToHub();
		Assert.Equal("Syndicate Notice", Assert.Single(MailSystem.GetInstance().MailItems).subject);
		DoTheFirstJob();
		MailSystem mail = MailSystem.GetInstance();
		Assert.Equal(new[] { "Syndicate Notice", HubMenus.JobMailSubject }, mail.MailItems.ConvertAll(m => m.subject));

		// The job's mail opened, its credits and its items taken: the mail is gone, the notice stays.
		PlayerInfo info = Game.GetPlayerInfo();
		int credits = info.Inventory.GetCredits();
		List<string> items = info.Inventory.GetItems().ConvertAll(i => i.DisplayName);
		items.AddRange(new[] { "Stim", HubMenus.DataCoreName });
		Assert.Equal("", Run("send mailButton OnPointerClick", "send MailItem_Station OnPointerClick"));
		Assert.Contains("Collect " + HubMenus.JobMailCredits + " Credits", Run("screen"));
		Assert.Equal("", Run("send button_takeAll OnPointerClick", "wait 1"));
		Assert.Equal(credits + HubMenus.JobMailCredits, info.Inventory.GetCredits());
		Assert.Equal(items, info.Inventory.GetItems().ConvertAll(i => i.DisplayName));
		Assert.Equal("Syndicate Notice", Assert.Single(mail.MailItems, m => m).subject);
		// Its read view went with it: the mailbox lists the notice; closed, it lists nothing.
		string screen = Run("screen");
		Assert.DoesNotContain("Collect", screen);
		Assert.DoesNotContain(HubMenus.JobMailSubject, screen);
		Assert.Contains("subject_text: Subject : Syndicate Notice", screen);
		Assert.DoesNotContain("Syndicate Notice", Run("send closeMailboxButton OnPointerClick", "screen"));

		// The job's data was a file of the Syndicate's dossier: the info log's codex shows it.
		Assert.Contains("titleText: Syndicate Dossier", Run("key J", "wait 1", "screen"));
		screen = Run("send LoreItemObject(Clone)/itemButton0 OnPointerClick", "screen");
		Assert.Contains("loreTitle: Syndicate file 1", screen);
		Assert.Contains("progressText: 1 / 5", screen);
		NoProblems();
	}

	// From the hub: the first job done (past the credit cache, the terminal's download) and back by the exit door.
	static void DoTheFirstJob()
	{
		StartFirstMission();
		Assert.Equal("", Run("key D", "wait 3", "send Choice1 OnPointerClick", "wait 1", "key D", "wait 3", "send Choice1 OnPointerClick", "wait 1",
			"key A", "wait 3", "key A", "wait 3",
			"send " + DebriefContent.ExitDoorName + " OnMouseDown", "send " + DebriefContent.ExitDoorName + " OnMouseUpAsButton", "wait 1",
			"send Choice1 OnPointerClick", "wait 5", "send Menu_Debrief OnPointerClick", "wait 1"));
		Assert.Equal(Scenes.Hub, SceneManager.GetActiveScene().name);
	}

	// From the hub: the first job done, the fence seeing nothing to auction while the goods are still in the mail; the
	// mail's items taken and the data core put up for auction (a right click on it). Returns what the screen shows.
	static string PutUpTheStolenGoods()
	{
		DoTheFirstJob();
		Assert.Contains("I don't see anything worth auctioning.", Run("send auctionButton OnPointerClick", "screen"));
		Assert.Equal("", Run("send auctionCloseButton OnPointerClick",
			"send mailButton OnPointerClick", "send MailItem_Station OnPointerClick", "send button_takeAll OnPointerClick", "wait 1"));
		string screen = Run("send auctionButton OnPointerClick", "send Menu_Auction/itemsList/itemsContainer/BackpackIcon(Clone) OnPointerClick Right", "wait 3", "screen");
		Assert.Contains("auction_title: " + HubMenus.DataCoreName, screen);
		Assert.Contains("auction_draalOffer: Have Draal sell the item anonymously for 7 credits.", screen);
		return screen;
	}

	[Fact]
	public void StolenGoodsAreSoldToTheFenceOnce()
	{
		StartTitle();
		NewGameToHub();
		PlayerInfo info = Game.GetPlayerInfo();
		PutUpTheStolenGoods();
		int credits = info.Inventory.GetCredits();

		// The fence's own offer sells it; its button goes with the item, so nothing more is paid.
		Assert.Equal("", Run("send auction_draalOfferBtn OnPointerClick"));
		Assert.Equal(credits + 7, info.Inventory.GetCredits());
		Assert.DoesNotContain(info.Inventory.GetItems(), i => i.DisplayName == HubMenus.DataCoreName);
		Assert.DoesNotContain("auction_draalOffer", Run("screen"));
		Assert.Null(GameObject.Find("auction_draalOfferBtn"));
		NoProblems();
	}

	[Fact]
	public void AFactionsBidOnStolenGoodsIsTaken()
	{
		StartTitle();
		NewGameToHub();
		PlayerInfo info = Game.GetPlayerInfo();
		Assert.Contains("companyName: " + JobContent.Rival.Name, PutUpTheStolenGoods());
		int credits = info.Inventory.GetCredits();
		float standing = FactionManager.GetInstance().GetReputation(HubContent.Faction);

		// A click on the rival's bid picks it (the fence's offer goes aside) and shows the confirm button; confirmed, the bid
		// pays credits and favour, at a cost in standing with the Syndicate.
		Assert.DoesNotContain("auction_draalOffer", Run("send AuctionOfferItem(Clone) OnPointerClick", "screen"));
		Assert.Equal("", Run("send confirmOfferBtn OnPointerClick"));
		Assert.Equal(credits + 10, info.Inventory.GetCredits());
		Assert.Equal(1, JobContent.Rival.GetFavor());
		Assert.Equal(standing - 3, FactionManager.GetInstance().GetReputation(HubContent.Faction));
		Assert.DoesNotContain(info.Inventory.GetItems(), i => i.DisplayName == HubMenus.DataCoreName);
		NoProblems();
	}
}
