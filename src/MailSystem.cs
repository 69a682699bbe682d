/*
 * Runs an in-game mailbox. CreateMail builds a MailItem from a prefab, parents its inventory items
 * under it, adds it to MailItems and calls CheckMail to update the mail button and the empty
 * notice. OpenMailItem makes a mail the shared viewingItem and builds its credit button, item
 * icons and message text. The take, delete and close handlers all act on that viewingItem, and
 * CloseActiveMail returns to the list view. SaveMail and MissionLoadTriggered hand the MailItems
 * list to outside code, and GetInstance finds the first MailSystem in the scene and caches it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityScript.Lang;

[Serializable]
public class MailSystem : MonoBehaviour {
	public Animator anim;
	public GameObject mailButton;
	public MailItem MailItemPrefab;
	/// <summary>
	/// Every mail currently in the mailbox. Loops over it test each entry, so destroyed or null
	/// entries are skipped.
	/// </summary>
	public List<MailItem> MailItems = new List<MailItem>();
	public GameObject MailContent;
	private LootContainer lootContainer;
	private Menu_LootContainer lootScreenMenu;
	private LootPackage lootPackage;
	/// <summary>
	/// The mail shown in the detail view. It is null while the list view is showing; OpenMailItem
	/// sets it, and Clear_ActiveMailItem and CloseActiveMail clear it.
	/// </summary>
	public MailItem viewingItem;
	public List<InventoryItem> viewingItem_items = new List<InventoryItem>();
	/// <summary>
	/// Icons for the open mail's items, in the same order as viewingItem_items.
	/// </summary>
	public List<UIItemPurchase> itemIcons = new List<UIItemPurchase>();
	public UIItemPurchase ItemIconPrefab;
	public GameObject sendImage_frame;
	public Image senderImage;
	public GameObject MailItemObjects;
	public GameObject MailItemObject;
	public Text message;
	public GameObject itemContainer;
	public Button button_takeCredits;
	public Text button_takeCreditsText;
	public Button button_takeAll;
	public Button button_delete;
	public Animator gotCreds;
	public Text gotCredsAmount;
	public GameObject MailBoxObjects;
	public GameObject mailboxContent;
	public GameObject mailIsEmpty;
	public UIItem_Tooltip ItemToolTip;
	/// <summary>
	/// Cache filled on first use by GetInstance.
	/// </summary>
	[NonSerialized] static MailSystem _instance;
	public List<InventoryItem> DEBUG_Items = new List<InventoryItem>();
	public int DEBUG_Creds;
	public string DEBUG_Message = string.Empty;
	public Sprite DEBUG_Sender;
	public string DEBUG_SenderName = string.Empty;
	public string DEBUG_Subject = string.Empty;

	public virtual void HideMail() {
		MailContent.SetActive(false);
		mailButton.SetActive(false);
	}

	public virtual void ShowMail() {
		MailContent.SetActive(true);
		mailButton.SetActive(true);
	}

	/// <summary>
	/// Each non-null debug item is cloned, because CreateMail reparents the items it receives and
	/// may replace them.
	/// </summary>
	public virtual void CreateTestMail() {
		List<InventoryItem> itemsInMail = new List<InventoryItem>();
		foreach(InventoryItem item in DEBUG_Items){
			if (item){
				InventoryItem newItem = UnityEngine.Object.Instantiate(item);
				itemsInMail.Add(newItem);
			}
		}
		CreateMail(itemsInMail, DEBUG_Creds, DEBUG_Message, DEBUG_SenderName, DEBUG_Subject);
	}

	public virtual void Button_OpenMailbox() {
		mailButton.SetActive(false);
		MailBoxObjects.SetActive(true);
	}

	/// <summary>
	/// Credits are zeroed after they are paid, so a second press, or the call from
	/// Button_TakeItems, cannot pay twice. The button hides after a 0.5 second delay.
	/// </summary>
	public virtual void Button_TakeCredits() {
		if (viewingItem && viewingItem.credits>0) {
			gotCredsAmount.text = (viewingItem.credits)+string.Empty;
			gotCreds.gameObject.SetActive(true);
			Game.GetPlayerInfo().Inventory.AdjustCredits(viewingItem.credits);
			viewingItem.credits = 0;
			StartCoroutine(this.HideCreditsButton());
		}
	}

	IEnumerator HideCreditsButton() {
		yield return new WaitForSeconds(0.5f);
		button_takeCredits.gameObject.SetActive(false);
	}

	public virtual void Button_DeleteMail() {
		if (viewingItem) {
			viewingItem.DeleteMail();
		}
	}

	/// <summary>
	/// Credits are taken first, then each icon's item in order. Taking stops at the first item
	/// TakeItem refuses, and the mail stays. If no items remain afterwards, the mail is deleted.
	/// For example, a mail with 50 credits and no items is paid out and then deleted.
	/// </summary>
	public virtual void Button_TakeItems() {
		Button_TakeCredits();
		if (viewingItem) {
			foreach (UIItemPurchase uiItemPurchase in itemIcons) {
				if (uiItemPurchase && !viewingItem.TakeItem(uiItemPurchase.GetItem(), uiItemPurchase)) {
					return;
				}
			}
		}
		if (!CheckItemContainer()) {
			Button_DeleteMail();
		}
	}

	/// <summary>
	/// Runs the same item loop without taking credits or deleting. It returns false at the first
	/// refusal, and true otherwise, including when no mail is open.
	/// </summary>
	public virtual bool Auto_TakeItems() {
		if (viewingItem) {
			foreach (UIItemPurchase uiItemPurchase in itemIcons) {
				if (uiItemPurchase && !viewingItem.TakeItem(uiItemPurchase.GetItem(), uiItemPurchase)) {
					return false;
				}
			}
		}
		return true;
	}

	/// <summary>
	/// The icon objects are destroyed but the list is kept. Later loops test each entry, so they
	/// skip these icons.
	/// </summary>
	public virtual void Clear_ActiveMailItem() {
		foreach (UIItemPurchase item in itemIcons) {
			if (item) {
				UnityEngine.Object.Destroy(item.gameObject);
			}
		}
		viewingItem = null;
	}

	/// <summary>
	/// Returns true only when the open mail still holds items. It returns false when no mail is
	/// open, and in that case leaves the UI as it is.
	/// </summary>
	public virtual bool CheckItemContainer() {
		if (viewingItem) {
			if (viewingItem.items.Count > 0) {
				itemContainer.SetActive(true);
				button_takeAll.gameObject.SetActive(true);
				return true;
			} else {
				itemContainer.SetActive(false);
				button_takeAll.gameObject.SetActive(false);
				return false;
			}
		}
		return false;
	}

	/// <summary>
	/// Clearing runs before viewingItem changes, so the previous mail's icons are destroyed first.
	/// Passing null only clears the current mail and hides the credit popup.
	/// </summary>
	public virtual void OpenMailItem(MailItem mail) {
		gotCreds.gameObject.SetActive(false);
		Clear_ActiveMailItem();
		viewingItem = mail;
		if (viewingItem) {
			MailBoxObjects.SetActive(false);
			MailItemObjects.SetActive(true);
			viewingItem.opened = true;
			if (viewingItem.credits>0) {
				button_takeCredits.gameObject.SetActive(true);
				button_takeCreditsText.text = "Collect " + viewingItem.credits + " Credits";
			} else {
				button_takeCredits.gameObject.SetActive(false);
			}
			if (viewingItem.items.Count>0) {
				// Both lists are rebuilt only when the new mail has items.
				itemIcons = new List<UIItemPurchase>();
				viewingItem_items = new List<InventoryItem>();
				itemContainer.gameObject.SetActive(true);
				button_takeAll.gameObject.SetActive(true);
				foreach (InventoryItem item in viewingItem.items) {
					if (item) {
						viewingItem_items.Add(item);
						UIItemPurchase uiItemPurchase_New = UnityEngine.Object.Instantiate(ItemIconPrefab);
						// After SetParent, the icon gets unit scale and z set to 0 so it sits flat
						// in the UI container.
						uiItemPurchase_New.extraOffsetX = 52;
						uiItemPurchase_New.extraOffsetY = -30;
						uiItemPurchase_New.SetItem(item);
						uiItemPurchase_New.itemTooltip=ItemToolTip;
						uiItemPurchase_New.transform.SetParent(itemContainer.transform);
						uiItemPurchase_New.transform.localScale = Vector3.one;
						int zPos = 0;
						Vector3 pos = uiItemPurchase_New.transform.localPosition;
						pos.z = zPos;
						uiItemPurchase_New.transform.localPosition = pos;
						uiItemPurchase_New.DoStatCompare = false; 
						uiItemPurchase_New.tooltipTag = "Right-click to loot";
						uiItemPurchase_New.mailItem = viewingItem;
						// Links the item back to its icon, just as the icon is linked to the mail
						// on the line before.
						item.uiItem = uiItemPurchase_New;
						itemIcons.Add(uiItemPurchase_New);
					}
				}
			} else {
				itemContainer.gameObject.SetActive(false);
				button_takeAll.gameObject.SetActive(false);
			}
			message.text = string.Empty;
			// Default sender and subject are written into the mail itself, so they persist after
			// it closes.
			if (viewingItem.senderName==string.Empty) { viewingItem.senderName = "UNKNOWN SENDER"; }
			message.text = message.text + "From : " + viewingItem.senderName+"\n";
			if (viewingItem.subject==string.Empty) { viewingItem.subject = "(no subject)"; }
			message.text = message.text + "Subject : " + viewingItem.subject+"\n"+"\n";
			// Both {BRK} and <BRK> become newlines. Only the {BRK} replacement is stored back into
			// the mail. For example, "Hi{BRK}there" is saved as two lines.
			viewingItem.message = viewingItem.message.Replace("{BRK}", "\n");
			message.text = message.text + viewingItem.message.Replace("<BRK>", "\n");
			// The frame stays hidden unless the mail has a sender sprite.
			sendImage_frame.SetActive(false);
			if (viewingItem.sender!=null) {
				senderImage.sprite = viewingItem.sender;
				sendImage_frame.SetActive(true);
			}
		}
	}

	/// <summary>
	/// Does nothing when there is no player info. Otherwise it hands over the list, then reparents
	/// each mail under the player object with local scale 1 and z 0.
	/// </summary>
	public virtual void MissionLoadTriggered() {
		if (Game.GetPlayerInfo()) {
			Game.GetPlayerInfo().CopyMailFromMailSystem(MailItems);
			foreach (MailItem mailItem in MailItems) {
				if (mailItem) {
					mailItem.gameObject.transform.SetParent(Game.GetPlayerInfo().gameObject.transform, false);
					mailItem.gameObject.transform.localScale = Vector3.one;
					int zPos = 0;
					Vector3 pos2 = mailItem.gameObject.transform.localPosition;
					pos2.z = zPos;
					mailItem.gameObject.transform.localPosition = pos2;
				}
			}
		}
	}

	/// <summary>
	/// The empty notice stays on and the mail button hidden unless some entry is live.
	/// </summary>
	public virtual void CheckMail() {
		mailIsEmpty.SetActive(true);
		foreach (MailItem mailItem in MailItems) {
			if (mailItem) {
				mailIsEmpty.SetActive(false);
				mailButton.SetActive(true);
				return;
			}
		}
		mailButton.SetActive(false);
	}

	/// <summary>
	/// Deletes straight away with no confirmation step.
	/// </summary>
	public virtual void DeleteActiveMail() {
		DeleteMail_Confirmed();
	}

	/// <summary>
	/// The mail is removed from the list before Destroy. Unity defers Destroy to the end of the
	/// frame, so the Refresh call in CloseActiveMail still reaches the mail.
	/// </summary>
	public virtual void DeleteMail_Confirmed() {
		if (viewingItem) {
			MailItems.Remove(viewingItem);
			UnityEngine.Object.Destroy(viewingItem.gameObject);
			CloseActiveMail();
		}
	}

	/// <summary>
	/// Switches back to the list view. The empty notice ends up visible only if no live mail
	/// remains.
	/// </summary>
	public virtual void CloseActiveMail() {
		if (viewingItem) {
			viewingItem.Refresh();
			viewingItem = null;
		}
		MailBoxObjects.SetActive(true);
		MailItemObjects.SetActive(false);
		mailIsEmpty.SetActive(true);
		foreach (MailItem mailItem in MailItems) {
			if (mailItem) {
				mailIsEmpty.SetActive(false);
				return;
			}
		}
	}

	/// <summary>
	/// Hides every mailbox view, then CheckMail shows the button again if any mail remains.
	/// </summary>
	public virtual void Button_CloseMailbox() {
		MailBoxObjects.SetActive(false);
		MailItemObjects.SetActive(false);
		mailButton.SetActive(false);
		CheckMail();
	}

	/// <summary>
	/// Returns the live list itself, so changes made by the caller affect the mailbox.
	/// </summary>
	public virtual List<MailItem> SaveMail() {
		return MailItems;
	}

	/// <summary>
	/// The mail keeps the caller's list object. Null entries stay in it, and any item carrying
	/// RandomGearLoot is replaced by the result of DoMod.
	/// </summary>
	public virtual void CreateMail(List<InventoryItem> items, int credits, string message, string senderName, string subject) {
		MailItem mailItem_New = UnityEngine.Object.Instantiate(MailItemPrefab);
		mailItem_New.onMission = false;
		mailItem_New.items = items;
		for (int i = 0; i < items.Count; i++) {
			InventoryItem item = items[i];
			if (item) {
				var randomGearLoot = item.gameObject.GetComponent<RandomGearLoot>();
				if (randomGearLoot) {
					// Writing back to items[i] updates the mail's own list, because it is the same
					// object.
					item = randomGearLoot.DoMod();
					items[i] = item;
				}
				item.transform.SetParent(mailItem_New.gameObject.transform, false);
				item.transform.localScale = Vector3.one;
				int zPos = 0;
				Vector3 pos3 = item.transform.localPosition;
				pos3.z = zPos;
				item.transform.localPosition = pos3;
			}
		}
		mailItem_New.credits = credits;
		mailItem_New.message = message;
		mailItem_New.senderName = senderName;
		mailItem_New.subject = subject;
		mailItem_New.gameObject.transform.SetParent(mailboxContent.transform, false);
		mailItem_New.gameObject.transform.localScale = Vector3.one;
		int zPos2 = 0;
		Vector3 pos4 = mailItem_New.gameObject.transform.localPosition;
		pos4.z = zPos2;
		mailItem_New.gameObject.transform.localPosition = pos4;
		mailItem_New.mailSystem = this;
		mailItem_New.Refresh();
		MailItems.Add(mailItem_New);
		CheckMail();
	}

	/// <summary>
	/// Builds a new mail from an existing one and destroys the source at the end. Each item is
	/// cloned, but when the source item has RandomGearLoot, the result of DoMod on the source takes
	/// the clone's place.
	/// </summary>
	public virtual void CreateMail(MailItem mail) {
		MailItem mailItem_New = UnityEngine.Object.Instantiate(MailItemPrefab);
		mailItem_New.onMission = mail.onMission;
		foreach (InventoryItem item in mail.items) {
			if (item) {
				var itemClone = UnityEngine.Object.Instantiate(item);
				RandomGearLoot randomGearLoot = item.gameObject.GetComponent<RandomGearLoot>();
				if (randomGearLoot) {
					itemClone = randomGearLoot.DoMod();
				}
				mailItem_New.items.Add(itemClone);
				itemClone.transform.SetParent(mailItem_New.gameObject.transform, false);
				itemClone.transform.localScale = Vector3.one;
				int zPos = 0;
				Vector3 pos = itemClone.transform.localPosition;
				pos.z = zPos;
				itemClone.transform.localPosition = pos;
			}
		}
		mailItem_New.credits = mail.credits;
		mailItem_New.message = mail.message;
		mailItem_New.senderName = mail.senderName;
		mailItem_New.subject = mail.subject;
		// The object is named after the sender.
		mailItem_New.gameObject.name = "MailItem_" + mail.senderName;
		mailItem_New.gameObject.transform.SetParent(mailboxContent.transform, false);
		mailItem_New.gameObject.transform.localScale = Vector3.one;
		int zPos2 = 0;
		Vector3 pos2 = mailItem_New.gameObject.transform.localPosition;
		pos2.z = zPos2;
		mailItem_New.gameObject.transform.localPosition = pos2;
		mailItem_New.mailSystem = this;
		mailItem_New.Refresh();
		MailItems.Add(mailItem_New);
		CheckMail();
		// The source is destroyed only after all its fields have been copied.
		UnityEngine.Object.Destroy(mail.gameObject);
	}

	/// <summary>
	/// Unity's == null is also true for destroyed objects, so a destroyed cached instance triggers
	/// a fresh lookup.
	/// </summary>
	public static MailSystem GetInstance() {
		if (_instance == null) {
			_instance = GameObject.FindObjectOfType<MailSystem>();
		}
		return _instance;
	}
}
