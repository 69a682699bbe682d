/*
 * Holds one auction offer shown in the auction menu. Its button hands this entry to the menu.
 * AlphaDown and AlphaUp dim the entry and block its input through the canvas group, or restore
 * both. OfferConfirmed pays out the offer: credits, reputation and favor with the offering
 * faction, each only when positive, then the offered item, then a negative reputation change to a
 * target faction.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class AuctionOfferItem : MonoBehaviour {
	public Faction faction;
	public Faction targetFaction;
	public Image logo;
	public Text companyName;
	public Text offerText;

	public UIItem offerItemIcon;

	public Menu_Auction auctionMenu;

	public int credits;
	public int rep;
	public int repLoss;
	public int favor;
	public InventoryItem offerItem;

	public CanvasGroup canvas;

	public virtual void  BTN_OfferSelected (){
		auctionMenu.OfferSelected(this);
	}

	public virtual void  AlphaDown (){
		canvas.alpha = 0.5f;
		canvas.blocksRaycasts = false;
	}

	public virtual void  AlphaUp (){
		canvas.alpha = 1;
		canvas.blocksRaycasts = true;
	}

	public virtual void  OfferConfirmed (){
		FactionManager factionMan = FactionManager.GetInstance();
		PlayerInfo player = Game.GetPlayerInfo();
		PopupMessage popupMsg = PopupMessage.GetInstance();
		
		if(credits > 0)
		{
			player.Inventory.AdjustCredits(credits);
			popupMsg.ShowMessage("Payment received " + credits + " credits");
		}
		if(rep > 0)
		{
			factionMan.AdjustReputation(faction,rep);
			popupMsg.ShowMessage_Rep(faction,rep);
		}
		if(favor > 0)
		{
			faction.AdjustFavor(favor);
			popupMsg.ShowMessage_Favor(faction,favor);
		}
		if(offerItem)
		{
			popupMsg.ShowMessage_Loot(offerItem);
			// If the inventory refuses the item, it is mailed to the player so the reward is kept;
			// the loot popup shows in both cases.
			if(!player.Inventory.AddItem(offerItem))
				player.CreateMail_SingleItem(offerItem,0,"Greetings,<BRK><BRK>Please find enclosed the offer item from your auction.<BRK><BRK>","Draal","Offer Item",true);
		}
		// Only a negative repLoss with a target faction set takes effect; zero or positive values
		// are ignored.
		if(repLoss < 0 && targetFaction)
		{
			if(targetFaction.Reputation <= -100)//put a ceiling to this by the time you max out favor with one faction it should decay to 0
				targetFaction.AdjustFavor(UnityEngine.Random.Range(-1,-3));

			factionMan.AdjustReputation(targetFaction,repLoss);
			popupMsg.ShowMessage_Rep(targetFaction,repLoss);
		}
	}

}
