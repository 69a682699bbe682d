/*
 * Opens the mission vendor menu with this effect as the vendor and builds its stock on first use.
 * Stock comes from a loot table at a level set by mission difficulty or, outside a mission, by the
 * party's highest level, and each item's sell price is marked up. The discount and free helpers
 * rewrite those prices after making sure the stock exists, and Empty applies one-time changes to
 * other options and text.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_OpenVendorMenu : EventEffect
{

	public Sprite vendorSprite;
	public string vendorName;
	public LootTable vendorItems;
	public int MinItems;
	public int MaxItems;
	public LootPackage lootPackage;
	public bool vendorBuys;
	public bool vendorSells;
	public bool vendorAllowsBuyBack;
	/// <summary>
	/// Multiplier on an item's base sell value: 1.5 makes an item worth 100 sell for 150.
	/// </summary>
	public float priceMarkup;
	public float discount;

	public bool isEmpty;
	bool init;
	int lootLevel;

    public EventOption[] onEmpty_disable;
    public EventOption[] onEmpty_enable;
    public EventClass onEmpty_setTextOn;
    public string to;

    bool emptied;

	public EventEffect_OpenVendorMenu() {
		this.vendorName = string.Empty;
		this.MinItems = 12;
		this.MaxItems = 12;
		this.lootPackage = new LootPackage();
		this.vendorBuys = true;
		this.vendorSells = true;

		// Fraction of each price removed by DiscountItems; 0.3 takes off 30%.
		this.discount = 0.3f;
		this.lootLevel = 1;

        this.to = string.Empty;
	}

	public override void TriggerEffect(EventClass caller) {
		EventEffect_OpenVendorMenu vendorEffect;
		vendorEffect = this;
		vendorEffect.Init();

		if (MissionVendorMenu.GetInstance())
			MissionVendorMenu.GetInstance().ShowVendor(this);
	}

	/// <summary>
	/// Its body runs once per component; when vendorSells is off, lootPackage stays the one set in
	/// the constructor.
	/// </summary>
	void Init() {
		if (!init) {
			init = true;

            if (vendorSells) {
                if (Game.GetMission()) lootLevel = Game.GetMission().GetEffectiveDifficulty();
                else lootLevel = Game.GetPlayerInfo().Party.HighestLevel();
                if (lootLevel < 1) lootLevel = 1;

                lootPackage = vendorItems.GenerateLootPackage(this.MinItems, this.MaxItems, lootLevel);

                //iterate and calculate vendor markups
                foreach (InventoryItem item in lootPackage.Items) {
                    if (item) {
                        int originalPrice = item.SellValue;

                        if (originalPrice < 1) originalPrice = 1;

                        // A value of 100 with markup 1.5 gives VendorMarkup 150 - 100 = 50 and
                        // SellValue 150; a value of 0 is priced from 1, giving markup 1 and
                        // SellValue 1.
                        item.VendorMarkup = (int)(originalPrice * priceMarkup);

                        item.VendorMarkup -= item.SellValue;
                        item.SellValue += item.VendorMarkup;
                    }
                }
            }
		}
	}

	public virtual void DiscountItems() {
		Init();

		foreach (InventoryItem item in lootPackage.Items) {
			if (item) {
                int sellValue = item.SellValue;

                // SellValue 150 with discount 0.3 removes 45 and leaves 105, while a markup of 50
                // falls to 5; the markup is floored at 0.
                float reductionInValue = Mathf.Round(sellValue * discount);
                sellValue -= (int)reductionInValue;

                if (sellValue < 0) sellValue = 0;

				Debug.Log($"Discount {Mathf.Round(discount * 100)}% : {item} from {item.SellValue} to {sellValue}");

                item.SellValue = sellValue;

                Debug.Log($"Vendor Markup changes from {item.VendorMarkup} to {item.VendorMarkup - reductionInValue}");

                item.VendorMarkup = (int)(item.VendorMarkup - reductionInValue);

                if (item.VendorMarkup < 0) {
                    item.VendorMarkup = 0;
                }
			}
		}
	}

    public virtual void FreeItems() {
        Init();

        foreach (InventoryItem item in lootPackage.Items) {
            if (item) {
                item.SellValue = 0;
            }
        }
    }

    public virtual void Empty() {
        // The emptied flag makes repeat calls do nothing.
        if (!emptied) {
            isEmpty = true;
            emptied = true;

            foreach (EventOption opt in onEmpty_disable) if (opt) { opt.SetIsActive(false); }
            foreach (EventOption opt in onEmpty_enable) if (opt) { opt.SetIsActive(true); }

            if (onEmpty_setTextOn) { if (to != string.Empty) { onEmpty_setTextOn.mainText = to; } }
        }
    }
}
