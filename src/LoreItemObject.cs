/*
 * Drives a lore entry in two roles: a dossier row in the info log and a collectable datapad in the
 * world. As a row, SetLoreObject marks each of the dossier's entries as found or not by the
 * player's keys, and enables the completion button once five are found; BTN_CollectLoreDossier
 * then grants a one-time reward. As a datapad, SetLoreItem fills the reading panel,
 * OnInteractWithProp opens it and locks player control, and BTN_LoreClosed records the entry's key
 * and destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class LoreItemObject : MonoBehaviour 
{
	LoreItem loreItem;
	LoreObject loreObject;

	PlayerInfo PI;
	MusicPlayer MP;

	Menu_InfoLog infoLog;

	public Text titleText;
	public Image pic;
	public Button[] itemButtons;
	public Button item_complete;
	public Sprite notFoundSprite;
	public Sprite foundSprite;

	public GameObject complete;
	public GameObject completeParticle;
	public GameObject getClickParticle;
	public RandomAuctionLoot auctionPrefab;

	public Text loreTitle;
	public Text loreText;
	public GameObject loreInterface;

	public virtual void UI_SOUND(string s){
		// No sound is played from an inactive object.
		if(!this.gameObject.activeInHierarchy){return;}
		if(!MP){MP = MusicPlayer.GetInstance();}
		if(MP){
			MP.PlayUiPreset(s);
		}
	}

	public virtual void SetLoreItem(LoreItem i){
		loreItem = i;
		if(loreItem != null){
			if(loreText)
				loreText.text = loreItem.description.Replace("{BRK}", "\n");
			if(loreTitle)
				loreTitle.text = loreItem.title;
			if(pic){
				pic.gameObject.SetActive(false);
				if(loreItem.pic){
					pic.sprite = loreItem.pic;
					pic.gameObject.SetActive(true);
				}
			}
			// When the entry has an owner, the object must carry a ContextualCursor, whose text
			// becomes the owner's short name plus Datapad.
			if(loreItem.owner)
				this.gameObject.GetComponent<ContextualCursor>().ContextText = loreItem.owner.GetDisplayNameShort() + " Datapad";
		}
	}

	public virtual void SetLoreObject(LoreObject o, Menu_InfoLog log){
		infoLog = log;
		if(!PI){
			PI = Game.GetPlayerInfo();
		}
		loreObject = o;
		if(loreObject != null)
		{
			bool any = false;
			int found = 0;
			// itemButtons is indexed in step with loreItems; index 5 is reserved for the
			// completion button below.
			for(int i = 0; i < loreObject.loreItems.Length; i++){
				if(PI.HasKey(loreObject.loreItems[i].key)){
					itemButtons[i].image.sprite = foundSprite;
					itemButtons[i].interactable = true;
					found++;
					any = true;
				}else{
					itemButtons[i].image.sprite = notFoundSprite;
					itemButtons[i].interactable = false;
				}
			}
			if(!any){
				if(titleText)
					titleText.text = "<color=grey>Undiscovered : ? ? ? ?</color>";
			}else{
				if(titleText)
					titleText.text = loreObject.title;
			}

			// Example: five entries found turns on complete and the slot 5 button; the particle
			// also shows until collection sets the dossier id key.
			if(found >= 5 && complete){
				complete.SetActive(true);
				itemButtons[5].image.sprite = foundSprite;
				itemButtons[5].interactable = true;
				if(!PI.HasKey(loreObject.id) && completeParticle)
					completeParticle.SetActive(true);
			}else{
				itemButtons[5].image.sprite = notFoundSprite;
				itemButtons[5].interactable = false;
			}
		}
	}

	//CHECK COMPLETION / ADD ITEM ITEM
	public virtual void BTN_CollectLoreDossier(){
		if(loreObject != null){
			if(completeParticle)
				completeParticle.SetActive(false);
			if(!PI){
				PI = Game.GetPlayerInfo();
			}
			// The id key marks the reward as claimed, so a later click opens the first entry
			// instead of granting another.
			if(PI.HasKey(loreObject.id)){
				BTN_ShowLore(0);
			}else{
				PI.SetKey(loreObject.id, 1);

				if(auctionPrefab){
					if(getClickParticle){
						getClickParticle.SetActive(true);
						UI_SOUND("levelup");
					}
					RandomAuctionLoot g = Instantiate(auctionPrefab);
					g.owner = loreObject.corp;
					g.ratingMax = 5;
					g.ratingMin = 5;
					if(!g.owner)
						g.sellValue = ItemGenerator.GetInstance().GetRetailCostForItem(PI.Party.HighestLevel()) * 5;

					g.ApplyMod();
					InventoryItem pI = g.gameObject.GetComponent<InventoryItem>();

					// If the inventory refuses the item, it is delivered by mail instead.
					if(!PI.Inventory.AddItem(pI)){
						Game.GetPlayerInfo().CreateMail_SingleItem(pI, 0, "Hoi friend,<BRK><BRK>Found this floating in space and figured you'd lost it.<BRK><BRK>Cheers!", "The Wiremaster", "Lost In Space", true);
					}
					PopupMessage spawnMessage = PopupMessage.GetInstance();
					if(spawnMessage){
						spawnMessage.ShowMessage_Loot(pI);
						if(g.owner)
							spawnMessage.ShowMessage("<color=#feaf35>" + g.owner.GetDisplayNameShort() + " dossier completed!</color>");
						else
							spawnMessage.ShowMessage("<color=#feaf35>Dossier completed!</color>");
					}
					AchievementControl.AddDossier();
				}
			}
		}
	}

	//SHOW LORE ACTION
	public virtual void BTN_ShowLore (int i)
	{
		if(infoLog && loreObject != null){
			infoLog.ShowLoreItem(loreObject.loreItems[i].title, loreObject.loreItems[i].description.Replace("{BRK}", "\n"), loreObject.loreItems[i].pic, loreObject, i);
		}
	}

	//Interaction
	public virtual void OnInteractWithProp()
	{
		if(loreInterface){
			PlayerControl.SetIsLocked(true);
			loreInterface.SetActive(true);
			AchievementControl.AddLore();
		}
	}

	//ON CLOSE [get string and add that key]
	public virtual void BTN_LoreClosed(){
		if(loreInterface){
			PlayerControl.SetIsLocked(false);
			if(loreItem != null)
				Game.GetPlayerInfo().SetKey(loreItem.key, 1);
			PopupMessage spawnMessage = PopupMessage.GetInstance();
			if(spawnMessage && loreItem != null)
				if(loreItem.owner)
					spawnMessage.ShowMessage("<color=#feaf35>Added " + loreItem.owner.GetDisplayNameShort() + " dossier entry!</color>");
				else
					spawnMessage.ShowMessage("<color=#feaf35>Added dossier entry!</color>");
			GameObject.Destroy(this.gameObject);
		}
	}
}
