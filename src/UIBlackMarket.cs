/*
 * Runs a vendor panel that stocks up to nine item crates, one for each pairing of weapon, shield
 * or armor with a mystery, uncommon or rare tier. DisplayItems seeds Unity's global random
 * generator from the mission seed and builds the stock once through GetLootPackage. GetLootPackage
 * either restores saved items or makes crates with CreateCrateItem and GetItemQuality.
 * RefreshItemGrid then draws an icon for each item into the slot named by the item's
 * GenericString_C tag and prices crates. purchaseLoot charges the player and moves the item into
 * their inventory, while WipeInventory destroys the stock and clears itemsRolled so the next
 * display builds it again.
 */
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;
using UnityScript.Lang;
using System;
using Object = UnityEngine.Object;

public class UIBlackMarket : UIVendor
{
    public int mysteryCrate_count = 4;
    public int mysteryCrate_cost = 25;
    public int uncommonCrate_count = 4;
    public int uncommonCrate_cost = 50;
    public int rareCrate_count = 4;
    public int rareCrate_cost = 100;
    /// <summary>
    /// Overwritten by every CreateCrateItem call with the party's highest level shifted by -1, 0 or
    /// +1 and floored at 1, so its starting value matters only before the first crate is made.
    /// </summary>
    public int genLevel = 1;
    UnityEngine.Random Rando = new UnityEngine.Random();
    /// <summary>
    /// Generator singletons fetched lazily in DisplayItems; CreateCrateItem needs them set and uses
    /// them only to force a seed before generating.
    /// </summary>
    ItemGenerator_Weapon ig_w;
    ItemGenerator_Armor ig_a;
    ItemGenerator_Shield ig_s;

    /// <summary>
    /// Slot parents for crate icons; RefreshItemGrid picks one by the item's GenericString_C tag,
    /// and GetLootPackage sets those tags to match.
    /// </summary>
    public Transform weapon_mysteryLoc;
    public Transform shield_mysteryLoc;
    public Transform armor_mysteryLoc;

    public Transform weapon_uncLoc;
    public Transform shield_uncLoc;
    public Transform armor_uncLoc;

    public Transform weapon_rareLoc;
    public Transform shield_rareLoc;
    public Transform armor_rareLoc;


    public InventoryItem weapon_mystery;
    public InventoryItem shield_mystery;
    public InventoryItem armor_mystery;

    public InventoryItem weapon_unc;
    public InventoryItem shield_unc;
    public InventoryItem armor_unc;

    public InventoryItem weapon_rare;
    public InventoryItem shield_rare;
    public InventoryItem armor_rare;

    /// <summary>
    /// Set once GetLootPackage has built or restored the stock and cleared only by WipeInventory;
    /// while it is true, DisplayItems reuses the existing package rather than rolling again.
    /// </summary>
    bool itemsRolled = false;

    public override void OnEnable()
    {
        if (backpackMenu && tooltipTag != string.Empty)
            backpackMenu.tooltipTag = tooltipTag;
        // The crates are shown as the market's panel opens, as a hub vendor's stock is.
        DisplayItems();
    }

    /// <summary>
    /// Destroys every live item in the stock and drops the package; clearing itemsRolled makes the
    /// next DisplayItems call build a new package.
    /// </summary>
    public override void WipeInventory()
    {
        if (_lootPackage != null)
        {
            foreach (InventoryItem item in _lootPackage.Items)
            {
                if (item)
                {
                    Destroy(item.gameObject);
                }
            }
        }

        itemsRolled = false;
        _lootPackage = null;
    }

    /// <summary>
    /// Resolves the generator, player and inventory references lazily, so this can run before any
    /// other method has set them.
    /// </summary>
    public virtual void DisplayItems()
    {
        if (!ig_w)
            ig_w = ItemGenerator_Weapon.GetInstance();
        
        if (!ig_a)
            ig_a = ItemGenerator_Armor.GetInstance();
       
        if (!ig_s)
            ig_s = ItemGenerator_Shield.GetInstance();

        if (!_playerInventory)
            _playerInventory = Game.GetPlayerInfo().Inventory;

        if (!pi)
            pi = Game.GetPlayerInfo();

        pi.SetShopRef(vendorType, this);

        // Reseeding from the mission seed on every display makes crate rolls repeatable: the same
        // mission seed yields the same crates, because CreateCrateItem and GetItemQuality draw
        // from this generator and bump its seed in a fixed order.
        storeSeed = Game.GetPlayerInfo().GetMissionGenSeed();
        UnityEngine.Random.seed = (int)storeSeed;

        if (!itemsRolled)
        {
            GetLootPackage();
        }
      

        // The grid points at the stock list itself, so purchaseLoot's removals change the stock
        // and its empty check can compare the two lists.
        _itemList = _lootPackage.Items;


        RefreshItemGrid();
    }

    /// <summary>
    /// Maps a crate tier to the rarity passed to the generator. The roll runs from 1 to 100 because
    /// the integer Range excludes its upper bound. Tier 1 gives Rare on 1 to 10 (10%) and Uncommon
    /// otherwise. Tier 2 gives Epic on 1 to 5 (5%) and Rare otherwise. Tier 0 and any other value
    /// give Null. Example: a roll of 7 makes a tier 1 crate Rare and a tier 2 crate Rare as well.
    /// </summary>
    InventoryItem.RarityCategory GetItemQuality(int rarity)
    {
        InventoryItem.RarityCategory tempRarity = new InventoryItem.RarityCategory();
        tempRarity = InventoryItem.RarityCategory.Null;
        // The roll and seed bump happen even for tier 0, so every crate consumes the same number
        // of random steps and later crates keep their seeds whatever the tier.
        int tempRando = UnityEngine.Random.Range(1, 101);
        UnityEngine.Random.seed += 1;


        switch (rarity)
        {
            case 0: //Mystery item! want to randomize!
                tempRarity = InventoryItem.RarityCategory.Null;
                break;

            case 1: //Uncommon item!
                if (tempRando <= 10)
                    tempRarity = InventoryItem.RarityCategory.Rare;
                else
                    tempRarity = InventoryItem.RarityCategory.Uncommon;
                break;

            case 2:
                tempRarity = InventoryItem.RarityCategory.Rare;
                if (tempRando <= 5)
                {
                    tempRarity = InventoryItem.RarityCategory.Epic;
                } else
                {
                    tempRarity = InventoryItem.RarityCategory.Rare;
                }
                break;
        }

        return tempRarity;
    }

    InventoryItem CreateCrateItem(int itemType, int rarity)
    {
        InventoryItem tempItem = null;

        // Range(-1, 2) yields -1, 0 or 1, so crates sit within one level of the party's best; with
        // a highest level of 1 and a roll of -1, the result 0 is raised to 1.
        genLevel = Game.GetPlayerInfo().Party.HighestLevel() + UnityEngine.Random.Range(-1, 2);
        if (genLevel < 1)
        {
            genLevel = 1;
        }
        UnityEngine.Random.seed += 1;

        // Each generator is seeded with the current seed before GetItemQuality runs as the
        // argument, so the item's seed is fixed before the quality roll bumps the seed again. An
        // itemType outside 0 to 2 leaves tempItem null, so nothing is added and null is returned.
        switch (itemType)
        {
            case 0: //Weapon
                ig_w.ForceSeed(UnityEngine.Random.seed);
                tempItem = ItemGenerator_Weapon.GenerateWeapon_Random(genLevel, GetItemQuality(rarity));
                break;

            case 1: //Shield
                ig_s.ForceSeed(UnityEngine.Random.seed);
                tempItem = ItemGenerator_Shield.GenerateShield_Random(genLevel, GetItemQuality(rarity));
                break;

            case 2: //Armor
                ig_a.ForceSeed(UnityEngine.Random.seed);
                tempItem = ItemGenerator_Armor.GenerateArmor_Random(genLevel, GetItemQuality(rarity));
                break;
        }

        // Only a generated item is marked as a crate and added to _lootPackage, which
        // GetLootPackage must have created first; crateColor holds the tier number.
        if(tempItem)
        {
            tempItem.SetIsCrated(true);
            tempItem.crateColor = rarity;

            // The crate's name and unlock text depend on type and tier together; a pair matched by
            // none of the cases gets no text here.
            switch (itemType)
            {
                case 0: //Weapon
                    switch (rarity)
                    {
                        case 0:
                            tempItem.crateText = "Mystery Weapon Crate";
                            tempItem.unlockText = "This crate contains a mystery weapon of unknown rarity.";
                            break;
                        case 1:
                            tempItem.crateText = "<color=#00ff00ff>Uncommon Weapon Crate</color>";
                            tempItem.unlockText = "This crate contains an Uncommon or Rare weapon.";
                            break;
                        case 2:
                            tempItem.crateText = "<color=#1170ff>Rare Weapon Crate</color>";
                            tempItem.unlockText = "This crate contains a Rare or Epic weapon.";
                            break;
                    }
                    break;

                case 1: //Shield
                    switch (rarity)
                    {
                        case 0:
                            tempItem.crateText = "Mystery Shield Crate";
                            tempItem.unlockText = "This crate contains a mystery shield of unknown rarity.";
                            break;
                        case 1:
                            tempItem.crateText = "<color=#00ff00ff>Uncommon Shield Crate</color>";
                            tempItem.unlockText = "This crate contains an Uncommon or Rare shield.";
                            break;
                        case 2:
                            tempItem.crateText = "<color=#1170ff>Rare Shield Crate</color>";
                            tempItem.unlockText = "This crate contains a Rare or Epic shield.";
                            break;
                    }
                    break;

                case 2: //Armor
                    switch (rarity)
                    {
                        case 0:
                            tempItem.crateText = "Mystery Armor Crate";
                            tempItem.unlockText = "This crate contains a mystery armor of unknown rarity.";
                            break;
                        case 1:
                            tempItem.crateText = "<color=#00ff00ff>Uncommon Armor Crate</color>";
                            tempItem.unlockText = "This crate contains an Uncommon or Rare armor.";
                            break;
                        case 2:
                            tempItem.crateText = "<color=#1170ff>Rare Armor Crate</color>";
                            tempItem.unlockText = "This crate contains a Rare or Epic armor.";
                            break;
                    }
                    break;
            }
            _lootPackage.Add(tempItem);
        }
       

        return tempItem;
    }

    /// <summary>
    /// Rebuilds every icon from _itemList, which holds either the crate stock or, after
    /// itemBuyBack, the buyback items; null entries are skipped.
    /// </summary>
    public override void RefreshItemGrid()
    {
        ClearItemGrid();

        List<InventoryItem> itemsList = this._itemList;

        foreach (InventoryItem item in itemsList)
        {
            
            if (item)
            {
            
                var icon = (UIItemPurchase)Instantiate(ItemIconPrefab);
            
                icon.SetItem(item);

                icon.itemTooltip = ItemToolTip;
                icon.itemVendor = VendorPanel;
                icon.dragContainer = dragContainer;
                icon.transform.localScale = Vector3.one;
                Vector3 tempPos = icon.transform.localPosition;
                tempPos.z = 0;
                icon.transform.localPosition = tempPos;
            
                // purchaseLoot reads a crate's price through item.uiItem, so an item must be drawn
                // here before it can be bought as a crate.
                item.uiItem = icon;
            
                _itemIcons.Add(icon);

                //Set Sell Cost For UI
                if (icon.GetCrate() != null)
                {
                    int tempRand = icon.GetCrate().crateRarity;

                    // Price is 10 per level of the crate's own generation level plus a tier base:
                    // 25, 90 or 190, and 55 for anything else. Example: level 6 gives 85, 150 or 250.
                    switch (tempRand)
                    {
                        case 0:
                            icon.GetCrate().crateCost = 10 * item.GenLevel + 25;
                            break;
                        case 1:
                            icon.GetCrate().crateCost = 10 * item.GenLevel + 90;
                            break;
                        case 2:
                            icon.GetCrate().crateCost = 10 * item.GenLevel + 190;
                            break;
                        default:
                            icon.GetCrate().crateCost = 10 * item.GenLevel + 55;
                            break;
                    }
                }

                // An item whose tag matches none of the nine slots is not moved and keeps the
                // parent it was instantiated with.
                string tempStr = item.GenericString_C;
            
                if (tempStr == "weapon_mystery")
                {
                    icon.transform.SetParent(weapon_mysteryLoc);
                } 
                else if (tempStr == "shield_mystery")
                {
                    icon.transform.SetParent(shield_mysteryLoc);
                } 
                else if (tempStr == "armor_mystery")
                {
                    icon.transform.SetParent(armor_mysteryLoc);
                } 
                else if (tempStr == "weapon_unc")
                {
                    icon.transform.SetParent(weapon_uncLoc);
                }
                else if (tempStr == "shield_unc")
                {
                    icon.transform.SetParent(shield_uncLoc);
                }
                else if (tempStr == "armor_unc")
                {
                    icon.transform.SetParent(armor_uncLoc);
                }
                else if (tempStr == "weapon_rare")
                {
                    icon.transform.SetParent(weapon_rareLoc);
                }
                else if (tempStr == "shield_rare")
                {
                    icon.transform.SetParent(shield_rareLoc);
                }
                else if (tempStr == "armor_rare")
                {
                    icon.transform.SetParent(armor_rareLoc);
                }

                // Scale and position are reset after reparenting because SetParent keeps the world
                // transform, which would otherwise leave the icon offset and rescaled inside its
                // slot.
                icon.transform.localScale = new Vector3(1,1,1);
                icon.transform.localPosition = Vector3.zero;

            }
        }
    }

    /// <summary>
    /// Always replaces _lootPackage. Saved stock for this vendor type takes priority over
    /// generation, so it comes back as it was rather than being rerolled from the seed.
    /// </summary>
    public override void GetLootPackage()
    {
        _lootPackage = new LootPackage();
        
        if (pi.HasSavedInventoryFor(vendorType))
        {
            loadingInventory = true;
            stockModified = true;
            storeSeed = Game.GetPlayerInfo().GetMissionGenSeed();
            // Null entries from the save are dropped, and the remaining items are reparented under
            // the market so they are destroyed along with it.
            foreach (InventoryItem item in pi.GetSavedInventoryFor(vendorType))
            {
                if (item)
                {
                _lootPackage.Add(item);
                }
            }

            foreach (InventoryItem item in _lootPackage.Items)
            {
                if (item)
                {
                    item.transform.SetParent(transform);
                }
            }
            
            pi.EmptyShopList(vendorType);
            pi.ClearShopItems(vendorType);

            // If the save held no live items, the market is flagged as sold out.
            if (_lootPackage.Items.Count == 0)
            {
                stockEmpty = true;
                pi.EmptyStock(vendorType);
            }

            // Restored stock sets itemsRolled, so later displays reuse this package until
            // WipeInventory clears the flag.
            itemsRolled = true;
            return;
        } else {
            itemsRolled = true;
            if (storeSeed != Game.GetPlayerInfo().GetMissionGenSeed())
            {
                stockModified = false;
                storeSeed = Game.GetPlayerInfo().GetMissionGenSeed();
                Debug.Log("Black Market seed set to " + storeSeed);
                
            }
        // The order of these nine calls fixes which seed each crate gets; reordering them changes
        // every crate's contents for the same mission seed. A call that returns no item is
        // skipped.
        InventoryItem tempArt = null;

        tempArt = CreateCrateItem(0, 0);
        if (tempArt) tempArt.GenericString_C = "weapon_mystery";

        tempArt = CreateCrateItem(0, 1);
        if (tempArt) tempArt.GenericString_C = "weapon_unc";

        tempArt = CreateCrateItem(0, 2);
        if (tempArt) tempArt.GenericString_C = "weapon_rare";

        tempArt = CreateCrateItem(1, 0);
        if (tempArt) tempArt.GenericString_C = "shield_mystery";

        tempArt = CreateCrateItem(1, 1);
        if (tempArt) tempArt.GenericString_C = "shield_unc";

        tempArt = CreateCrateItem(1, 2);
        if (tempArt) tempArt.GenericString_C = "shield_rare";

        tempArt = CreateCrateItem(2, 0);
        if (tempArt) tempArt.GenericString_C = "armor_mystery";

        tempArt = CreateCrateItem(2, 1);
        if (tempArt) tempArt.GenericString_C = "armor_unc";

        tempArt = CreateCrateItem(2, 2);
        if (tempArt) tempArt.GenericString_C = "armor_rare";

        // Generated crates are parented under the market, just as restored items are.
        foreach (InventoryItem item in _lootPackage.Items)
        {
            if (item)
            {
                item.transform.SetParent(transform);
            }
        }
       
        }
    }
    /// <summary>
    /// Swaps the grid to the sell panel's buyback list; because _itemList then differs from
    /// _lootPackage.Items, buying the last buyback item does not mark the market's stock empty.
    /// </summary>
    public override void itemBuyBack()
    {
        _itemList = sellPanel.buybackItems;
        RefreshItemGrid();
    }
    /// <summary>
    /// Ignores null items, items already in the backpack and items with an owner, and refuses with
    /// a message when the backpack is full or the player lacks credits.
    /// </summary>
    public override void purchaseLoot(InventoryItem item)
    {
        bool boo = true;
        if (item)
        {

            if (!pi)
                pi = Game.GetPlayerInfo();

            if (_playerInventory.Contains(item))
                return;

            if (item._owner != null)
                return;

            if (_playerInventory.IsFull() == boo)
            {
                sellError("Not Enough Backpack Space");
                return;
            }

            int itemPrice = 0;

            // Crates use the cost that RefreshItemGrid put on their icon; other items use their
            // SellValue.
            if (item.GetIsCrated())
                itemPrice = item.uiItem.GetCrate().crateCost;
            else
                itemPrice = item.SellValue;


            // Credits equal to the price are enough. Example: a tier 2 crate at level 6 costs 250,
            // so a player with 300 credits keeps 50 and the bank widget is updated by -250.
            if (itemPrice <= _playerInventory.Credits)
            {
               
                MusicPlayer.GetInstance().PlayUiSound("event:/ui/hub_buy");
                _itemList.Remove(item);
                // For a non-crate item, the vendor markup is taken out of SellValue once the item
                // is bought, so its value in the backpack no longer includes it.
                if (!item.GetIsCrated())
                {
                    item.SellValue -= item.VendorMarkup;
                    item.VendorMarkup = 0;
                }
                _playerInventory.Credits -= itemPrice;
                _playerInventory.AddItem(item);
                stockModified = true;
                // The stock counts as empty only when the list being shown is the market's own
                // package, not the buyback list.
                if (_itemList.Count == 0 && _lootPackage != null && _itemList == _lootPackage.Items)
                {
                    stockEmpty = true;
                    pi.EmptyStock(vendorType);
                }

                RefreshItemGrid();
                backpackPanel.Refresh();
                backpackPanel.BankWidget.updateWidget(-itemPrice);

                ItemToolTip.hideTooltip();
            }
            else
                sellError("Not Enough Credits");
        }
    }

    /// <summary>
    /// Only the first child of dragContainer is destroyed, removing an icon left mid-drag when the
    /// panel closes.
    /// </summary>
    public override void OnDisable()
    {
        isAutoVendoring = false;
        if (dragContainer != null && dragContainer.transform.childCount > 0)
        {
            Transform tempTrans = dragContainer.transform.GetChild(0);
            Destroy(tempTrans.gameObject);
        }
    }
}
