/*
 * Fills an item inspection panel with an item's icon, tooltip, name, type and up to five upgrade
 * slots, each with a locked or unlocked marker, a title and a description. Show first clears every
 * slot through ClearUpgradeText, then fills the slots the item supports. Hide clears them and
 * hides the panel. GetInstance finds the panel in the scene and caches it.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class ItemInspect : MonoBehaviour 
{
	public GameObject content;
	public InventoryItem item;
	public UIItem itemIcon;
	public UIItem_Tooltip tooltip;
	public Text itemTitle;
	public Text itemType;

	public GameObject upgrade_none;
	public Sprite upgrade_locked;
	public Sprite upgrade_unlocked;
	//0
	public GameObject upgrade_0;
	public Image upgrade_0_status;
	public Text upgrade_0_title;
	public Text upgrade_0_decription;
	//1
	public GameObject upgrade_1;
	public Image upgrade_1_status;
	public Text upgrade_1_title;
	public Text upgrade_1_decription;
	//2
	public GameObject upgrade_2;
	public Image upgrade_2_status;
	public Text upgrade_2_title;
	public Text upgrade_2_decription;
	//3
	public GameObject upgrade_3;
	public Image upgrade_3_status;
	public Text upgrade_3_title;
	public Text upgrade_3_decription;
	//4
	public GameObject upgrade_4;
	public Image upgrade_4_status;
	public Text upgrade_4_title;
	public Text upgrade_4_decription;

	[System.NonSerialized]
	private static ItemInspect _instance;


	public virtual void Show(InventoryItem it){
		// A null item leaves the panel as it was.
		if(!it){return;}
		content.SetActive(true);
		item = it;
		itemIcon.SetItem(item);
		// Clearing first resets all five slots to hidden and locked, so slots left from a previous
		// item with more upgrades do not linger.
		ClearUpgradeText();

		if(tooltip){
			tooltip.SetItem(item);
			tooltip.tooltipContent.SetActive(true);
		}
		if(itemTitle){
			itemTitle.text = item.GetDisplayName();
		}
		if(itemType){
			itemType.text = item.GetItemTypeText();
		}

		// Items with no upgrades show only the upgrade_none placeholder.
		if(item.MaxUpgradeLevel() <= 0){
			upgrade_none.SetActive(true);
		}else{
			upgrade_none.SetActive(false);
			// Only indices 0 to 4 have slots; higher indices match no case, so at most five
			// upgrades are shown.
			for(int i = 0; i < item.MaxUpgradeLevel(); i++){
				if(i < item.MaxUpgradeLevel()){
					//unlocked check
					if(i < item.GetUpgradeLevel()){
						switch(i){
							case 0:
								upgrade_0_status.sprite = upgrade_unlocked;
							break;

							case 1:
								upgrade_1_status.sprite = upgrade_unlocked;
							break;

							case 2:
								upgrade_2_status.sprite = upgrade_unlocked;
							break;

							case 3:
								upgrade_3_status.sprite = upgrade_unlocked;
							break;

							case 4:
								upgrade_4_status.sprite = upgrade_unlocked;
							break;
						}
					}

					//display text and enable
					switch(i){
						case 0:
							upgrade_0_title.text = item.GetUpgradeDescription(i);
							upgrade_0_decription.text = item.GetUpgradeExtendedDescription(i);
							upgrade_0.SetActive(true);
						break;

						case 1:
							upgrade_1_title.text = item.GetUpgradeDescription(i);
							upgrade_1_decription.text = item.GetUpgradeExtendedDescription(i);
							upgrade_1.SetActive(true);
						break;

						case 2:
							upgrade_2_title.text = item.GetUpgradeDescription(i);
							upgrade_2_decription.text = item.GetUpgradeExtendedDescription(i);
							upgrade_2.SetActive(true);
						break;

						case 3:
							upgrade_3_title.text = item.GetUpgradeDescription(i);
							upgrade_3_decription.text = item.GetUpgradeExtendedDescription(i);
							upgrade_3.SetActive(true);
						break;

						case 4:
							upgrade_4_title.text = item.GetUpgradeDescription(i);
							upgrade_4_decription.text = item.GetUpgradeExtendedDescription(i);
							upgrade_4.SetActive(true);
						break;
					}
				}
			}
		}
	}

	void ClearUpgradeText(){
		// Also blanks the title and type, which Show refills afterwards.
		itemTitle.text = string.Empty;
		itemType.text = string.Empty;

		upgrade_0_status.sprite = upgrade_locked;
		upgrade_0_title.text = string.Empty;
		upgrade_0_decription.text = string.Empty;
		upgrade_0.SetActive(false);

		upgrade_1_status.sprite = upgrade_locked;
		upgrade_1_title.text = string.Empty;
		upgrade_1_decription.text = string.Empty;
		upgrade_1.SetActive(false);
		
		upgrade_2_status.sprite = upgrade_locked;
		upgrade_2_title.text = string.Empty;
		upgrade_2_decription.text = string.Empty;
		upgrade_2.SetActive(false);
		
		upgrade_3_status.sprite = upgrade_locked;
		upgrade_3_title.text = string.Empty;
		upgrade_3_decription.text = string.Empty;
		upgrade_3.SetActive(false);
		
		upgrade_4_status.sprite = upgrade_locked;
		upgrade_4_title.text = string.Empty;
		upgrade_4_decription.text = string.Empty;
		upgrade_4.SetActive(false);
	}

	public virtual void Hide(){
		// Clears the slots and tooltip as well as hiding the content, so reopening starts from an
		// empty panel.
		item = null;
		ClearUpgradeText();
		if(tooltip){
			tooltip.Clear();
		}
		content.SetActive(false);
	}


	public static ItemInspect GetInstance(){
		// Searches the scene only while nothing is cached; once found, the same instance is
		// returned.
		if(_instance == null){
			_instance = (ItemInspect) GameObject.FindObjectOfType(typeof(ItemInspect));
		}
		return _instance;
	}
}
