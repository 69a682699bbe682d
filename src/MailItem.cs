/*
 * Shows one mail entry in the mailbox UI with its sender, subject and read state, and passes
 * presses and deletes on to the shared MailSystem. TakeItem moves one attached item into the
 * player's backpack and then asks MailSystem to recheck the item container. Serialize copies the
 * mail into a MailData record.
 */
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[System.Serializable]
public class MailItem : MonoBehaviour {
    public List<InventoryItem> items = new List<InventoryItem>();
    public int credits;
    public bool opened;
    public string message = "";
    public Sprite sender;
    public string senderName = "";
    public string subject = "";
    public Text sender_text;
    public Text subject_text;
    public Text info_text;
    public MailSystem mailSystem;
    public GameObject newObject;

    public Image buttonImage;
    public Sprite oldMailSprite;
    public bool onMission;

    /// <summary>
    /// Shows the new-mail marker while the mail is unread and switches to the old-mail sprite once
    /// it is opened. An empty sender or subject is overwritten in the field itself, so a later
    /// Serialize stores the placeholder text.
    /// </summary>
    public virtual void Refresh () {
        if (!opened)
			newObject.SetActive(true);
        else
		{
            newObject.SetActive(false);
            buttonImage.sprite = oldMailSprite;
        }
        if (sender_text)
		{
            if (senderName == "")
                senderName = "UNKNOWN SENDER";
            sender_text.text =
				RuntimeServices.op_Addition(
					RuntimeServices.op_Addition("From : ", senderName
				), "");
        }
        if (subject_text)
		{
            if (subject == "")
                subject = "(no subject)";
            subject_text.text = RuntimeServices.op_Addition(
					RuntimeServices.op_Addition("Subject : ", subject),"");
        }
        // Shows the current local date plus 1000 years in yyyyMMdd form.
        if(info_text)
            info_text.text = System.DateTime.Now.AddYears(1000).ToString(
				"yyyyMMdd");
    }

    public virtual void Button_Pressed () {
        mailSystem.OpenMailItem(this);
    }

    /// <summary>
    /// Credits are taken first, and the mail is deleted only when Auto_TakeItems returns true;
    /// otherwise it stays.
    /// </summary>
    public virtual void DeleteMail () {
        mailSystem.Button_TakeCredits();
        if (mailSystem.Auto_TakeItems()){
            mailSystem.DeleteActiveMail();
        }
    }

    public virtual bool TakeItem (InventoryItem item, UIItemPurchase icon) {
        PlayerInventory inventory = Game.GetPlayerInfo().Inventory;

        // A full backpack leaves the mail, its item and its icon unchanged and returns false.
        if (inventory.IsFull()){
            // error - no room.
            ErrorPanel.ShowError("Not Enough Backpack Space");
            return false;
        }else{
            inventory.AddItem(item);
			items.Remove(item);
            Destroy(icon.gameObject);
            UIItem_Tooltip.GetInstance().hideTooltip();
            MusicPlayer.GetInstance().PlayUiSound("event:/ui/take_all");
            mailSystem.CheckItemContainer();
            return true;
        }
    }

    public virtual object Serialize () {
        MailData md = new MailData();
        // Null or destroyed item references are skipped, and neither the sender sprite nor
        // onMission is stored.
        foreach (InventoryItem item in items) {
            if (item) {
                md.ItemDatas.Add(item.Serialize());
            }
        }
        md.credits = credits;
        md.opened = opened;
        md.message = message;
        md.senderName = senderName;
        md.subject = subject;
        return md;
    }
}
