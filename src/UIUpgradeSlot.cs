using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

[System.Serializable]
public class UIUpgradeSlot : MonoBehaviour
{
	public RectTransform bg;
	public float shortHeight;
	public float tallHeight;
	public Text bankAccount;
	public UIItem_Tooltip itemTooltip;
	public Text upgradeLeadText;
	public Text upgradeCostText;
	public GameObject upgradeCredIcon;
	public GameObject upgradeSlotPanel;
	public UI_BankWidget bankWidget;
	public Button upgradeButton;
	private PlayerInventory _inventory;
	private InventoryItem _item;
	public UIBackpack backpackMenu;
	public string tooltipTag;
	public GameObject noCred;
	public Text noCredText;
	public GameObject upgradeHighlight;
	public GameObject upgrade_none;
	public Sprite upgrade_locked;
	public Sprite upgrade_unlocked;
	public GameObject upgrade_0;
	public LayoutElement upgrade_0_layout;
	public RectTransform upgrade_0_rect;
	public Image upgrade_0_status;
	public Text upgrade_0_title;
	public Text upgrade_0_decription;
	public GameObject upgrade_1;
	public LayoutElement upgrade_1_layout;
	public RectTransform upgrade_1_rect;
	public Image upgrade_1_status;
	public Text upgrade_1_title;
	public Text upgrade_1_decription;
	public GameObject upgrade_2;
	public LayoutElement upgrade_2_layout;
	public RectTransform upgrade_2_rect;
	public Image upgrade_2_status;
	public Text upgrade_2_title;
	public Text upgrade_2_decription;
	public GameObject upgrade_3;
	public LayoutElement upgrade_3_layout;
	public RectTransform upgrade_3_rect;
	public Image upgrade_3_status;
	public Text upgrade_3_title;
	public Text upgrade_3_decription;
	public GameObject upgrade_4;
	public LayoutElement upgrade_4_layout;
	public RectTransform upgrade_4_rect;
	public Image upgrade_4_status;
	public Text upgrade_4_title;
	public Text upgrade_4_decription;
	public GameObject autoSellBtn;
	public GameObject credObj;
	public GameObject clearItemBtn;
	private Transform nextUpgrade;
	private MusicPlayer MP;

	public UIUpgradeSlot()
	{
		shortHeight = 240;
		tallHeight = 300;
		tooltipTag = string.Empty;
	}

	public virtual void OnEnable()
	{
		if (!(bool) this.MP)
			this.MP = MusicPlayer.GetInstance();
		this._inventory = Game.GetPlayerInfo().Inventory;
		this.bankAccount.text = this._inventory.Credits.ToString();
		this.bg.sizeDelta = new Vector2(this.bg.rect.width, this.shortHeight);
		if ((bool) this.autoSellBtn)
			this.autoSellBtn.SetActive(false);
		if ((bool) this.noCred)
			this.noCred.SetActive(false);
		if ((bool) this.clearItemBtn)
			this.clearItemBtn.SetActive(false);
		this.Clear();
		if (!(bool) this.backpackMenu)
			return;
		this.backpackMenu.doCompare = false;
		if (!(this.tooltipTag != string.Empty))
			return;
		this.backpackMenu.tooltipTag = this.tooltipTag;
	}

	public virtual void OnDisable()
	{
		if (!(bool) this.autoSellBtn)
			return;
		this.autoSellBtn.SetActive(true);
	}

	public virtual void SetItem(InventoryItem item)
	{
		if (!(bool) this._inventory)
			this._inventory = Game.GetPlayerInfo().Inventory;
		this._item = item;
		if ((bool) this._item)
			this.MP.PlayUiPreset("equip");
		this.Refresh();
	}

	public virtual void Refresh()
	{
		bool m = true;
		if (!(bool) this._item)
		{
			this.Clear();
			return;
		}
		if (this._item.GetIsCrated() == m)
			ErrorPanel.ShowError("Item cannot be upgraded");
		else
		{
			if ((bool) this.credObj)
				this.credObj.SetActive(false);
			this.ClearUpgradeText();
			if (this.upgradeSlotPanel != null)
				this.upgradeSlotPanel.SetActive(false);
			if ((bool) this.clearItemBtn)
				this.clearItemBtn.SetActive(false);
			this.bg.sizeDelta = new Vector2(this.bg.rect.width, this.shortHeight);
			if ((bool) this._item)
			{
				upgradeButton.gameObject.SetActive(true);
				this.bg.sizeDelta = new Vector2(this.bg.rect.width, this.tallHeight);
				if ((bool) this.credObj)
					this.credObj.SetActive(true);
				if ((bool) this.clearItemBtn)
					this.clearItemBtn.SetActive(true);
			}
			this.upgradeCostText.text = this._item.NextUpgradeCost().ToString();
			upgradeCostText.gameObject.SetActive(true);
			upgradeButton.interactable = true;
			upgradeCostText.color = Color.white;
			this.upgradeCredIcon.SetActive(true);
			if (this._item.GetUpgradeLevel() == this._item.MaxUpgradeLevel())
			{
				upgradeCostText.gameObject.SetActive(false);
				upgradeButton.interactable = false;
				this.upgradeLeadText.text = "All Upgrades Active";
				this.upgradeCredIcon.SetActive(false);
			}
			else
				this.upgradeLeadText.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Activate ", this._item.GetUpgradeTitle(this._item.GetUpgradeLevel())), " : ");
			if (this._item.MaxUpgradeLevel() == 0)
			{
				this.upgradeLeadText.text = "No Upgrades Available";
				this.upgradeCredIcon.SetActive(false);
			}
			this.bankAccount.text = this._inventory.Credits.ToString();
			this.noCred.SetActive(false);
			if (this._inventory.Credits < this._item.NextUpgradeCost())
			{
				upgradeButton.gameObject.SetActive(false);
				this.noCred.SetActive(true);
				this.noCredText.text = this._item.NextUpgradeCost().ToString();
			}
			if (this.itemTooltip != null)
			{
				itemTooltip.Refresh();
				this.itemTooltip.tooltipContent.SetActive(true);
				this.itemTooltip.SetItem(this._item);
			}
			if (this._item.MaxUpgradeLevel() <= 0)
				this.upgrade_none.SetActive(true);
			else
			{
				this.upgrade_none.SetActive(false);
				this.nextUpgrade = null;
				for (int index = 0; index < this._item.MaxUpgradeLevel(); ++index)
				{
					if (index < this._item.MaxUpgradeLevel())
					{
						if (index < this._item.GetUpgradeLevel())
						{
							switch (index)
							{
								case 0:
									this.upgrade_0_status.sprite = this.upgrade_unlocked;
									break;
								case 1:
									this.upgrade_1_status.sprite = this.upgrade_unlocked;
									break;
								case 2:
									this.upgrade_2_status.sprite = this.upgrade_unlocked;
									break;
								case 3:
									this.upgrade_3_status.sprite = this.upgrade_unlocked;
									break;
								case 4:
									this.upgrade_4_status.sprite = this.upgrade_unlocked;
									break;
							}
						}

						switch (index)
						{
							case 0:
								this.upgrade_0_title.text = this._item.GetUpgradeDescription(index);
								this.upgrade_0_decription.text = this._item.GetUpgradeExtendedDescription(index);
								this.upgrade_0.SetActive(true);
								if (this.nextUpgrade == null && this.upgrade_0_status.sprite == this.upgrade_locked)
									this.nextUpgrade = this.upgrade_0.transform;
								break;
							case 1:
								this.upgrade_1_title.text = this._item.GetUpgradeDescription(index);
								this.upgrade_1_decription.text = this._item.GetUpgradeExtendedDescription(index);
								this.upgrade_1.SetActive(true);
								if (this.nextUpgrade == null && this.upgrade_1_status.sprite == this.upgrade_locked)
									this.nextUpgrade = this.upgrade_1.transform;
								break;
							case 2:
								this.upgrade_2_title.text = this._item.GetUpgradeDescription(index);
								this.upgrade_2_decription.text = this._item.GetUpgradeExtendedDescription(index);
								this.upgrade_2.SetActive(true);
								if (this.nextUpgrade == null && this.upgrade_2_status.sprite == this.upgrade_locked)
									this.nextUpgrade = this.upgrade_2.transform;
								break;
							case 3:
								this.upgrade_3_title.text = this._item.GetUpgradeDescription(index);
								this.upgrade_3_decription.text = this._item.GetUpgradeExtendedDescription(index);
								this.upgrade_3.SetActive(true);
								if (this.nextUpgrade == null && this.upgrade_3_status.sprite == this.upgrade_locked)
									this.nextUpgrade = this.upgrade_3.transform;
								break;
							case 4:
								this.upgrade_4_title.text = this._item.GetUpgradeDescription(index);
								this.upgrade_4_decription.text = this._item.GetUpgradeExtendedDescription(index);
								this.upgrade_4.SetActive(true);
								if (this.nextUpgrade == null && this.upgrade_4_status.sprite == this.upgrade_locked)
									this.nextUpgrade = this.upgrade_4.transform;
								break;
						}
					}
				}

				this.StartCoroutine(this.HeightCheck());
			}
		}
	}

	private IEnumerator HeightCheck()
	{
		yield return null;
		this.upgrade_0_layout.minHeight = 20 + this.upgrade_0_rect.rect.height;
		this.upgrade_1_layout.minHeight = 20 + this.upgrade_1_rect.rect.height;
		this.upgrade_2_layout.minHeight = 20 + this.upgrade_2_rect.rect.height;
		this.upgrade_3_layout.minHeight = 20 + this.upgrade_3_rect.rect.height;
		this.upgrade_4_layout.minHeight = 20 + this.upgrade_4_rect.rect.height;
	}

	public virtual void Clear()
	{
		this.ClearUpgradeText();
		this._inventory = null;
		this._item = null;
		this.upgradeCostText.text = string.Empty;
		itemTooltip.Clear();
		this.itemTooltip.tooltipContent.SetActive(false);
		upgradeButton.interactable = true;
		upgradeButton.gameObject.SetActive(false);
		upgradeCostText.color = Color.white;
		this.bankWidget.Clear();
		this.upgradeCredIcon.SetActive(false);
		if ((bool) this.credObj)
			this.credObj.SetActive(false);
		if (this.upgradeSlotPanel != null)
			this.upgradeSlotPanel.SetActive(true);
		this.upgradeHighlight.SetActive(false);
	}

	private void ClearUpgradeText()
	{
		this.upgrade_0_status.sprite = this.upgrade_locked;
		this.upgrade_0_title.text = string.Empty;
		this.upgrade_0_decription.text = string.Empty;
		this.upgrade_0.SetActive(false);
		this.upgrade_1_status.sprite = this.upgrade_locked;
		this.upgrade_1_title.text = string.Empty;
		this.upgrade_1_decription.text = string.Empty;
		this.upgrade_1.SetActive(false);
		this.upgrade_2_status.sprite = this.upgrade_locked;
		this.upgrade_2_title.text = string.Empty;
		this.upgrade_2_decription.text = string.Empty;
		this.upgrade_2.SetActive(false);
		this.upgrade_3_status.sprite = this.upgrade_locked;
		this.upgrade_3_title.text = string.Empty;
		this.upgrade_3_decription.text = string.Empty;
		this.upgrade_3.SetActive(false);
		this.upgrade_4_status.sprite = this.upgrade_locked;
		this.upgrade_4_title.text = string.Empty;
		this.upgrade_4_decription.text = string.Empty;
		this.upgrade_4.SetActive(false);
	}

	public virtual void buyUpgrade()
	{
		if (this._item.NextUpgradeCost() > this._inventory.Credits)
			return;
		if ((bool) this.nextUpgrade)
			this.StartCoroutine(this.DoUpgradeHighlight(this.nextUpgrade.localPosition));
		this._inventory.Credits = this._inventory.Credits - this._item.NextUpgradeCost();
		this.bankWidget.updateWidget(this._item.NextUpgradeCost() * -1);
		this._item.SellValue = this._item.SellValue + this._item.NextUpgradeCost() / 2;
		PlayerCharacter character = this._item.GetOwner() as PlayerCharacter;
		if ((bool) character)
			character.GetNaked();
		this._item.UnlockNextUpgrade();
		if ((bool) this.backpackMenu)
			this.backpackMenu.Refresh();
		this.Refresh();
		if (!(bool) character)
			return;
		character.RefreshGear();
	}

	private IEnumerator DoUpgradeHighlight(Vector3 p)
	{
		this.upgradeHighlight.SetActive(false);
		this.upgradeHighlight.transform.localPosition = p;
		yield return null;
		this.upgradeHighlight.SetActive(true);
		this.MP.PlayUiPreset("upgrade");
	}

	private string BuildUpgradeDescription(InventoryItem item)
	{
		string str = null;
		for (int index = 0; index < item.MaxUpgradeLevel(); ++index)
		{
			if (index < item.MaxUpgradeLevel())
			{
				if (index >= item.GetUpgradeLevel())
					str = RuntimeServices.op_Addition(str, "<color=#A6A6A6>");
				if (index >= item.GetUpgradeLevel())
					str = RuntimeServices.op_Addition(str,
						RuntimeServices.op_Addition(RuntimeServices.op_Addition(" \x25a1  ", item.GetUpgradeDescription(index)), "\n"));
				else
					str = RuntimeServices.op_Addition(str,
						RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>\x25a3 ", item.GetUpgradeDescription(index)), "</color>\n"));
				str = RuntimeServices.op_Addition(str, RuntimeServices.op_Addition("       ", item.GetUpgradeExtendedDescription(index)));
				if (index >= item.GetUpgradeLevel())
					str = RuntimeServices.op_Addition(str, "</color>");
				if (index < item.MaxUpgradeLevel() - 1)
					str = RuntimeServices.op_Addition(str, "\n");
			}
		}

		return str;
	}

	public virtual void AcceptDroppedItem(BaseEventData data)
	{
		bool d = true;
		if (data is PointerEventData)
		{
			InventoryItem hoverItem = this.GetHoverItem(data as PointerEventData);
			if ((bool) hoverItem)
			{
				if (hoverItem.GetIsCrated() == d)
					ErrorPanel.ShowError("Item cannot be upgraded");
				else
				{
					this.SetItem(hoverItem);
					this.Refresh();
				}
			}
		}
	}

	private InventoryItem GetHoverItem(PointerEventData data)
	{
		GameObject pointerDrag = data.pointerDrag;
		if (pointerDrag == null)
			return null;
		UIItem uiItem = pointerDrag.GetComponent<UIItem>();
		return uiItem != null ? uiItem.GetItem() : null;
	}
}
