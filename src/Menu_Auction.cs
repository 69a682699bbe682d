/*
 * Runs an auction screen for inventory items. Refresh lists the items that can be auctioned.
 * ItemSelectedForAuction takes the chosen item, prices a buyout from Draal and either asks the
 * faction manager for bids or reports that none came; bids arrive as rows through CreateOffer. The
 * player ends the round by accepting a bid, accepting Draal's price or cancelling. selectedItem,
 * offers and inspectingOffer carry the round between calls, so OfferSelected must come before
 * OfferConfirmed. Each path that finishes a round sets state to 0 and calls Refresh to rebuild the
 * list.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class Menu_Auction : SCMenu
{
	/// <summary>
	/// Screen step: 0 after Show, Hide or a finished round, 1 once DisplayAuctionItems lists at
	/// least one item, 2 while an item is being auctioned.
	/// </summary>
	public int state;

	public UnityEngine.UI.Text chat;

	public GameObject noItemsButton;

	public UIItem inventoryAuctionItemPrefab;

	public Transform itemsContainer;

	public GameObject auction_object;

	public UnityEngine.UI.Text auction_title;

	public UnityEngine.UI.Text auction_rating;

	public UIItem auction_icon;

	public GameObject auction_cancel;

	public GameObject auction_draalOfferBtn;

	public UnityEngine.UI.Text auction_draalOffer;

	/// <summary>
	/// Draal's buyout price in credits for selectedItem. GenerateDraalOffer sets it and keeps it at
	/// 1 or more; BTN_AcceptDraalsOffer pays it out.
	/// </summary>
	private int draalsOffer;

	/// <summary>
	/// Item under auction. It is cleared when the list is rebuilt and removed from the inventory
	/// when a bid or Draal's price is accepted.
	/// </summary>
	private InventoryItem selectedItem;

	public AuctionOfferItem AuctionOfferItemPrefab;

	/// <summary>
	/// Bid rows created by CreateOffer for the current item; they are destroyed and replaced when
	/// another item is selected.
	/// </summary>
	private List<AuctionOfferItem> offers;

	public GameObject noOffers;

	public Transform offersContainers;

	public CanvasGroup draalCanvas;

	public CanvasGroup cancelCanvas;

	public GameObject confirmOfferBtn;

	private FactionManager fm;

	private PlayerInfo pi;

	private ItemGenerator ig;

	private PlayerInventory inventory;

	private Random randi;

	/// <summary>
	/// Bid chosen in OfferSelected, waiting for OfferConfirmed or OfferDeclined.
	/// </summary>
	private AuctionOfferItem inspectingOffer;

	/// <summary>
	/// Bounds of the random fraction of retail cost that Draal pays before the level bonus; see
	/// GenerateDraalOffer.
	/// </summary>
	public float draalMarkdownMin;

	public float draalMarkdownMax;

	public Menu_Auction()
	{
		offers = new List<AuctionOfferItem>();
		randi = new Random();
		draalMarkdownMin = 0.1f;
		draalMarkdownMax = 0.2f;
	}

	public override void Show()
	{
		state = 0;
		base.Show();
	}

	public override void Hide()
	{
		state = 0;
		base.Hide();
	}

	/// <summary>
	/// Caches the singletons on first use, hides every panel and rebuilds the item list. inventory
	/// is read from pi, so pi has to be fetched first.
	/// </summary>
	public override void Refresh()
	{
		if (!pi)
		{
			pi = Game.GetPlayerInfo();
		}
		if (!fm)
		{
			fm = FactionManager.GetInstance();
		}
		if (!inventory)
		{
			inventory = pi.Inventory;
		}
		if (!ig)
		{
			ig = ItemGenerator.GetInstance();
		}
		// Hide all panels; DisplayAuctionItems shows the item list again only when there is
		// something to list.
		noItemsButton.SetActive(false);
		auction_object.SetActive(false);
		itemsContainer.parent.gameObject.SetActive(false);
		confirmOfferBtn.SetActive(false);
		DisplayAuctionItems();
	}

	/// <summary>
	/// Rebuilds the item list from the inventory and greets the player when at least one item can
	/// be auctioned; otherwise it falls back to ShowNoItems.
	/// </summary>
	private void DisplayAuctionItems()
	{
		selectedItem = null;
		bool foundItem = false;
		// Object.Destroy takes effect at the end of the frame, so removing children while
		// enumerating them does not disturb the loop.
		foreach (Transform child in itemsContainer)
		{
			if (child != itemsContainer)
			{
				Object.Destroy(child.gameObject);
			}
		}
		foreach (InventoryItem inventoryItem in inventory.GetItems())
		{
			if (inventoryItem != null && inventoryItem.canBeAuctioned)
			{
				foundItem = true;
				state = 1;
				itemsContainer.parent.gameObject.SetActive(true);
				UIItem uiItem = Object.Instantiate<UIItem>(inventoryAuctionItemPrefab);
				uiItem.SetItem(inventoryItem);
				uiItem.transform.SetParent(itemsContainer);
				uiItem.transform.localScale = Vector3.one;
				uiItem.transform.localPosition = Vector3.zero;
				uiItem.auctionMenu = this;
				uiItem.tooltipTag = "Right-click to auction this item";
			}
		}
		if (!foundItem)
		{
			ShowNoItems();
			return;
		}
		// The int overload excludes the maximum, so roll is 1 to 5 and exactly one of the five
		// lines is picked.
		int roll = Random.Range(1, 6);
		if (roll == 1)
		{
			chat.text = "<color=#72caee>Draal</color> : Let's take a look at what you've brought me...";
		}
		else if (roll == 2)
		{
			chat.text = "<color=#72caee>Draal</color> : Ah! What were you interested in shifting?";
		}
		else if (roll == 3)
		{
			chat.text = "<color=#72caee>Draal</color> : Need something fenced, eh? You've come to the right place.";
		}
		else if (roll == 4)
		{
			chat.text = "<color=#72caee>Draal</color> : Let's make a microtransaction then...";
		}
		else if (roll == 5)
		{
			chat.text = "<color=#72caee>Draal</color> : Excellent. What do you need moved?";
		}
	}

	/// <summary>
	/// Switches from the item list to the auction panel for item i, computes Draal's price and then
	/// either requests bids or reports that none came. A null item leaves the screen unchanged.
	/// </summary>
	public virtual void ItemSelectedForAuction(InventoryItem i)
	{
		if (i == null)
		{
			return;
		}
		selectedItem = i;
		itemsContainer.parent.gameObject.SetActive(false);
		foreach (Transform child in itemsContainer)
		{
			if (child != itemsContainer)
			{
				Object.Destroy(child.gameObject);
			}
		}
		auction_object.SetActive(true);
		noOffers.SetActive(false);
		// Seeding with the item's own seed makes Draal's price, and any line NoBidsPlaced draws,
		// come out the same each time that item is chosen.
		Random.seed = selectedItem.Seed;
		// Cancel stays hidden until NoBidsPlaced or BidsPlaced turns it on.
		auction_cancel.SetActive(false);
		state = 2;
		auction_title.text = selectedItem.GetDisplayName();
		StartCoroutine(StarDisplay(selectedItem.GenLevel));
		auction_icon.SetItem(selectedItem);
		draalCanvas.alpha = 1f;
		draalCanvas.blocksRaycasts = true;
		cancelCanvas.alpha = 1f;
		cancelCanvas.blocksRaycasts = true;
		GenerateDraalOffer(selectedItem);
		// Remove the rows from the previous item before new bids are added through CreateOffer.
		foreach (AuctionOfferItem auctionOfferItem in offers)
		{
			if (auctionOfferItem)
			{
				Object.Destroy(auctionOfferItem.gameObject);
			}
		}
		offers = new List<AuctionOfferItem>();
		// Only items with no positive sell value go to the faction bidders; items that have one
		// get only Draal's price.
		if (selectedItem.SellValue <= 0)
		{
			fm.GetAuctionOffersOn(selectedItem, this);
		}
		else
		{
			NoBidsPlaced();
		}
	}

	/// <summary>
	/// Tells the player that no bids arrived, moves the no-offers marker to the top and enables
	/// cancel so the round can be left.
	/// </summary>
	public virtual void NoBidsPlaced()
	{
		int roll = Random.Range(1, 6);
		if (roll == 1)
		{
			chat.text = "<color=#72caee>Draal</color> : Oh... It doesn't seem anyone is interested. May I take it off your hands?";
		}
		else if (roll == 2)
		{
			chat.text = "<color=#72caee>Draal</color> : Hmm... I'm not receiving any offers. Perhaps you'd like me to fence it for you?";
		}
		else if (roll == 3)
		{
			chat.text = "<color=#72caee>Draal</color> : Ah... No takers. However, I would buy it off of you...";
		}
		else if (roll == 4)
		{
			chat.text = "<color=#72caee>Draal</color> : Oh dear... No bids were placed. Would you like me to buy the item?";
		}
		else if (roll == 5)
		{
			chat.text = "<color=#72caee>Draal</color> : Hmm... No offers for your item. Shall I purchase it from you?";
		}
		noOffers.SetActive(true);
		noOffers.transform.SetAsFirstSibling();
		auction_cancel.SetActive(true);
	}

	/// <summary>
	/// Picks a chat line for one, two or three bids, keeping the previous text for other counts. It
	/// then orders the panel and plays each offer's Animator in turn.
	/// </summary>
	public virtual IEnumerator BidsPlaced(int bidCount)
	{
		if (bidCount == 1)
		{
			int roll = Random.Range(1, 4);
			if (roll == 1)
			{
				chat.text = "<color=#72caee>Draal</color> : A single offer has come in. I'd be happy to purchase the item if the offer doesn't appeal to you...";
			}
			else if (roll == 2)
			{
				chat.text = "<color=#72caee>Draal</color> : Just one offer... Still, I will purchase the item if you wish.";
			}
			else if (roll == 3)
			{
				chat.text = "<color=#72caee>Draal</color> : Only one offer. I'd be willing to purchase the item as well...";
			}
		}
		else if (bidCount == 2)
		{
			int roll = Random.Range(1, 4);
			if (roll == 1)
			{
				chat.text = "<color=#72caee>Draal</color> : We have received a couple of offers. I can also buy the item, if you wish...";
			}
			else if (roll == 2)
			{
				chat.text = "<color=#72caee>Draal</color> : Two offers have arrived. If neither appeals to you, I'd be happy to purchase the item...";
			}
			else if (roll == 3)
			{
				chat.text = "<color=#72caee>Draal</color> : Ah, a fine pair of offers. Although, I'd be happy to purchase the item if you'd like to avoid any... entanglements...";
			}
		}
		else if (bidCount == 3)
		{
			int roll = Random.Range(1, 4);
			if (roll == 1)
			{
				chat.text = "<color=#72caee>Draal</color> : Three offers! Outstanding... If none of them appeal to you, I'd be happy to pay for the item...";
			}
			else if (roll == 2)
			{
				chat.text = "<color=#72caee>Draal</color> : Several offers have arrived. If none of them appeal to you, I'll purchase the item...";
			}
			else if (roll == 3)
			{
				chat.text = "<color=#72caee>Draal</color> : A trio of offers. How lucrative! I'd be interested in purchasing the item as well...";
			}
		}
		// Later SetAsFirstSibling calls win. Where these objects share a parent, the confirm
		// button ends up before Draal's button, which comes before the no-offers marker; cancel is
		// moved to the end.
		noOffers.transform.SetAsFirstSibling();
		auction_draalOfferBtn.transform.SetAsFirstSibling();
		confirmOfferBtn.transform.SetAsFirstSibling();
		auction_cancel.SetActive(true);
		auction_cancel.transform.SetAsLastSibling();
		// With ints, Random.Range excludes the maximum, so Range(1, 2) is always 1 and each pause
		// lasts one second.
		yield return new WaitForSeconds(Random.Range(1, 2));
		// Offers appear one at a time: enabling a row's Animator starts its animation, then the
		// loop waits before the next row.
		foreach (AuctionOfferItem offer in offers)
		{
			if (offer)
			{
				offer.gameObject.GetComponent<Animator>().enabled = true;
				yield return new WaitForSeconds(Random.Range(1, 2));
			}
		}
	}

	/// <summary>
	/// Builds one bid row from faction from. Rewards are shown in green with commas only between
	/// positive parts, plus a red line for the reputation lost with faction vs. Example: credits
	/// 500, rep 0, favor 2 gives "500 credits, +2 favor (Accrued: n)".
	/// </summary>
	public virtual void CreateOffer(Faction from, Faction vs, int repLoss, int credits, int rep, int favor, InventoryItem offerItem)
	{
		AuctionOfferItem auctionOfferItem = Object.Instantiate<AuctionOfferItem>(AuctionOfferItemPrefab);
		auctionOfferItem.offerItemIcon.gameObject.SetActive(false);
		auctionOfferItem.faction = from;
		auctionOfferItem.targetFaction = vs;
		auctionOfferItem.logo.sprite = from.Icon;
		auctionOfferItem.companyName.text = from.GetDisplayName();
		auctionOfferItem.auctionMenu = this;
		auctionOfferItem.offerText.text = "<color=#76ed39>";
		auctionOfferItem.credits = credits;
		auctionOfferItem.rep = rep;
		auctionOfferItem.repLoss = repLoss;
		auctionOfferItem.favor = favor;
		auctionOfferItem.offerItem = offerItem;
		// The item icon stays hidden unless the bid includes an item.
		if (offerItem)
		{
			auctionOfferItem.offerItemIcon.gameObject.SetActive(true);
			auctionOfferItem.offerItemIcon.SetItem(offerItem);
		}
		if (credits > 0)
		{
			auctionOfferItem.offerText.text += credits + " credits";
			if (rep > 0 || favor > 0)
			{
				auctionOfferItem.offerText.text += ", ";
			}
		}
		if (rep > 0)
		{
			auctionOfferItem.offerText.text += "+" + rep + " rep (" + fm.GetRepString(from) + ": " + from.Reputation + ")";
			if (favor > 0)
			{
				auctionOfferItem.offerText.text += ", ";
			}
		}
		if (favor > 0)
		{
			auctionOfferItem.offerText.text += "+" + favor + " favor (Accrued: " + from.GetFavor() + ")";
		}
		auctionOfferItem.offerText.text += "</color>";
		// The penalty line appears only when there is a rival faction and repLoss is negative; the
		// minus sign comes from the number itself.
		if (vs && repLoss < 0)
		{
			auctionOfferItem.offerText.text += "\n<color=#d03536>" + repLoss + " rep " + vs.GetDisplayName() + " (" + fm.GetRepString(vs) + ": " + vs.Reputation + ")</color>";
		}
		offers.Add(auctionOfferItem);
		auctionOfferItem.transform.SetParent(offersContainers);
		auctionOfferItem.transform.localPosition = Vector3.zero;
		auctionOfferItem.transform.localScale = Vector3.one;
	}

	/// <summary>
	/// Returns the current item to the list unsold. The chat line is set after Refresh so that it
	/// replaces the greeting Refresh writes.
	/// </summary>
	public virtual void BTN_CancelAuction()
	{
		state = 0;
		Refresh();
		chat.text = "<color=#72caee>Draal</color> : Hmm... Changed your mind? That's no way to conduct an auction...";
	}

	/// <summary>
	/// Focuses one bid: dims and hides the Draal and cancel panels, hides every other bid row and
	/// shows the confirm button. OfferDeclined undoes each of these steps.
	/// </summary>
	public virtual void OfferSelected(AuctionOfferItem o)
	{
		draalCanvas.alpha = 0.5f;
		draalCanvas.blocksRaycasts = false;
		draalCanvas.gameObject.SetActive(false);
		cancelCanvas.alpha = 0.5f;
		cancelCanvas.blocksRaycasts = false;
		cancelCanvas.gameObject.SetActive(false);
		inspectingOffer = o;
		foreach (AuctionOfferItem auctionOfferItem in offers)
		{
			if (auctionOfferItem != null && auctionOfferItem != inspectingOffer)
			{
				auctionOfferItem.AlphaDown();
				auctionOfferItem.gameObject.SetActive(false);
			}
		}
		confirmOfferBtn.SetActive(true);
	}

	/// <summary>
	/// Applies the inspected bid and removes the item; inspectingOffer must already have been set
	/// by OfferSelected.
	/// </summary>
	public virtual void OfferConfirmed()
	{
		inspectingOffer.OfferConfirmed();
		inventory.DestroyItem(selectedItem);
		// Reset and rebuild before writing the chat line, because Refresh overwrites the chat
		// text.
		state = 0;
		Refresh();
		chat.text = "<color=#72caee>Draal</color> : The offer is accepted and the auction is complete. Congratulations! Is there any other business we might conduct?";
	}

	public virtual void OfferDeclined()
	{
		confirmOfferBtn.SetActive(false);
		inspectingOffer = null;
		draalCanvas.alpha = 1f;
		draalCanvas.blocksRaycasts = true;
		draalCanvas.gameObject.SetActive(true);
		cancelCanvas.alpha = 1f;
		cancelCanvas.blocksRaycasts = true;
		cancelCanvas.gameObject.SetActive(true);
		foreach (AuctionOfferItem auctionOfferItem in offers)
		{
			if (auctionOfferItem)
			{
				auctionOfferItem.AlphaUp();
				auctionOfferItem.gameObject.SetActive(true);
			}
		}
	}

	/// <summary>
	/// A nonzero SellValue is used as the price. Otherwise the price is retail cost times a random
	/// markdown plus a level bonus of 0.05 per GenLevel. Example: GenLevel 4 gives a bonus of 0.2
	/// to 0.24, so the factor is 0.3 to 0.44 and a 1000-credit retail item fetches 300 to 440
	/// credits, truncated.
	/// </summary>
	private void GenerateDraalOffer(InventoryItem i)
	{
		auction_draalOfferBtn.SetActive(true);
		if (i.SellValue != 0)
		{
			draalsOffer = i.SellValue;
		}
		else
		{
			float levelBonus = i.GenLevel * 0.05f;
			draalsOffer = (int)(ig.GetRetailCostForItem(i.ItemLevel) * (Random.Range(draalMarkdownMin, draalMarkdownMax) + Random.Range(levelBonus, levelBonus * 1.2f)));
		}
		// Clamp so that Draal pays at least one credit, also when a negative SellValue or a small
		// retail cost truncates to zero or below.
		if (draalsOffer < 1)
		{
			draalsOffer = 1;
		}
		auction_draalOffer.text = "Have Draal sell the item anonymously for " + draalsOffer + " credits.";
	}

	/// <summary>
	/// Pays draalsOffer into the inventory and removes the item, then rebuilds the screen and
	/// replaces Refresh's chat line with one of five replies.
	/// </summary>
	public virtual void BTN_AcceptDraalsOffer()
	{
		inventory.AdjustCredits(draalsOffer);
		inventory.DestroyItem(selectedItem);
		state = 0;
		Refresh();
		int roll = Random.Range(1, 6);
		if (roll == 1)
		{
			chat.text = "<color=#72caee>Draal</color> : A discerning decision! I'll make that disappear...";
		}
		else if (roll == 2)
		{
			chat.text = "<color=#72caee>Draal</color> : A wise choice. No sense stirring up trouble, eh?";
		}
		else if (roll == 3)
		{
			chat.text = "<color=#72caee>Draal</color> : Excellent... I'll take that. And here are your credits.";
		}
		else if (roll == 4)
		{
			chat.text = "<color=#72caee>Draal</color> : Very well. I know a fellow coreward that will pay handsomely...";
		}
		else if (roll == 5)
		{
			chat.text = "<color=#72caee>Draal</color> : Wonderful. I'll stick it in a crate and hawk it to some poor dupe. Not you, of course.";
		}
	}

	/// <summary>
	/// Writes one star per level, a tenth of a second apart; a level of zero or less leaves the
	/// rating empty.
	/// </summary>
	private IEnumerator StarDisplay(int s)
	{
		auction_rating.text = string.Empty;
		while (s > 0)
		{
			s--;
			auction_rating.text += "★";
			yield return new WaitForSeconds(0.1f);
		}
	}

	/// <summary>
	/// Joins a fixed opening with one of five random endings and shows the no-items button; state
	/// is left as the caller set it.
	/// </summary>
	private void ShowNoItems()
	{
		chat.text = "<color=#72caee>Draal</color> : Hmm... I don't see anything worth auctioning. ";
		int roll = Random.Range(1, 6);
		if (roll == 1)
		{
			chat.text += "You had best run along and steal something!";
		}
		else if (roll == 2)
		{
			chat.text += "May I suggest you plan a heist?";
		}
		else if (roll == 3)
		{
			chat.text += "Perhaps you'd like to purchase one of my fine item crates instead?";
		}
		else if (roll == 4)
		{
			chat.text += "How embarrassing for you.";
		}
		else if (roll == 5)
		{
			chat.text += "So...";
		}
		noItemsButton.SetActive(true);
	}
}
