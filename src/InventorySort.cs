/*
 * Dims item icons that do not match a chosen filter and reorders the backpack or stash item list
 * by sell value, rarity or type. CheckFilter takes the current items and icons from the owning
 * view and rebuilds filterList from the active filter. The three sort buttons then reorder either
 * the matches or the whole list, assign the result to the backpack inventory or the stash, and
 * call Refresh. filterList, inventoryItems and itemIcons carry state from CheckFilter to the sort
 * buttons, while typeList and scratchList are working buffers shared by SortByType and
 * AddToScratchToType.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class InventorySort : MonoBehaviour {
    [System.Serializable]
    public enum SortFilter {
        All = 0,
        Loot = 1,
        Consumable = 2,
        Weapon = 3,
        Armor = 4,
        Shield = 5,
        Accessory = 6,
        Character = 7,
    }
    
    public Button sortButton;
    public SortFilter sortingFilter = SortFilter.All;
    /// <summary>
    /// Set by CheckFilter to the caller's list objects rather than copies, so the sort methods
    /// below reorder the caller's inventory list in place.
    /// </summary>
    public List<UIItem> itemIcons = new List<UIItem>();
    public List<InventoryItem> inventoryItems = new List<InventoryItem>();
    public UIBackpack ref_backpack = null;
    public PlayerStash ref_stash = null;
    public bool isLoadoutMenu = false;
    public bool isStashMenu = false;
    public GameObject characterFilterBtn;
    private PlayerCharacter activeCharacter;
    /// <summary>
    /// Items matching the current filter, in icon order. When empty, every sort button works on the
    /// whole inventoryItems list instead.
    /// </summary>
    public List<InventoryItem> filterList = new List<InventoryItem>();
    /// <summary>
    /// Result list built by the filtered branch of each sort button: the sorted matches first, then
    /// the remaining non-null items in their existing order.
    /// </summary>
    private List<InventoryItem> tempItemList = new List<InventoryItem>();
    /// <summary>
    /// Output of SortByType; each category's items are appended here in a fixed order.
    /// </summary>
    private List<InventoryItem> typeList = new List<InventoryItem>();
    /// <summary>
    /// Holds one category's items at a time during SortByType and is replaced with a new empty list
    /// after each category is moved into typeList.
    /// </summary>
    private List<InventoryItem> scratchList = new List<InventoryItem>();
    public Toggle[] filterToggles;

    /// <summary>
    /// Enabling resets the filter to All and clears every toggle, so a reopened menu starts
    /// unfiltered. The character filter button is shown only in the loadout menu.
    /// </summary>
    public virtual void OnEnable() {
        this.sortButton.gameObject.SetActive(true);
        this.sortingFilter = SortFilter.All;
        foreach (Toggle ui in this.filterToggles) {
            ui.isOn = false;
        }
        if (!this.isLoadoutMenu) {
            this.characterFilterBtn.SetActive(false);
        }
        if (this.isStashMenu == true) {
            // The stash view takes its stash from the player info here, which is why ref_stash
            // does not need to be set in the inspector for that menu.
            this.ref_stash = Game.GetPlayerInfo().Stash;
        }
        this.activeCharacter = Game.GetPlayerInfo().Party.GetActiveCharacter();
    }

    /// <summary>
    /// Disabling mirrors OnEnable, so no filter or toggle state carries over to the next time the
    /// menu opens.
    /// </summary>
    public virtual void OnDisable() {
        this.sortButton.gameObject.SetActive(false);
        this.sortingFilter = SortFilter.All;
        foreach (Toggle ui in this.filterToggles) {
            ui.isOn = false;
        }
    }

    /// <summary>
    /// Must run with the current lists before a sort button is pressed, because the sort buttons
    /// read inventoryItems and filterList stored here. Example: with the Weapon filter, three
    /// weapon icons go to full fade and into filterList while the other icons go to 0.2.
    /// </summary>
    public virtual void CheckFilter(List<InventoryItem> i, List<UIItem> ii) {
        this.inventoryItems = i;
        this.itemIcons = ii;
        if (this.sortingFilter != SortFilter.All) {
            switch (this.sortingFilter) {
                case SortFilter.Loot:
                    this.Filter(InventoryItem.ItemType.Junk);
                    break;
                case SortFilter.Consumable:
                    this.Filter(InventoryItem.ItemType.Consumable);
                    break;
                case SortFilter.Weapon:
                    this.Filter(InventoryItem.ItemType.Weapon);
                    break;
                case SortFilter.Armor:
                    this.Filter(InventoryItem.ItemType.Armor);
                    break;
                case SortFilter.Shield:
                    this.Filter(InventoryItem.ItemType.Shield);
                    break;
                case SortFilter.Accessory:
                    this.Filter(InventoryItem.ItemType.Accessory);
                    break;
                case SortFilter.Character:
                    this.FilterCharacter();
                    break;
            }
        } else {
            // Emptying filterList sends the sort buttons down their whole-list branch; every icon
            // is restored to full, undoing earlier dimming.
            this.filterList = new List<InventoryItem>();
            foreach (UIItem ii2 in itemIcons) {
                if (ii2 != null) {
                    ii2.FadeIcon(1F);
                }
            }
        }
    }

    public virtual void BTN_Sort_Value() {
        // Filtered branch: only the matching items are reordered and placed at the front. Example:
        // inventory [A,B,C,D] with filterList [B,D] and D worth more gives [D,B,A,C].
        if (filterList.Count > 0) {
            this.tempItemList = new List<InventoryItem>();
            this.filterList = this.SortByValue(this.filterList);
            foreach (InventoryItem f in filterList) {
                if (f != null) {
                    this.tempItemList.Add(f);
                }
            }
            foreach (InventoryItem ii2 in inventoryItems) {
                // Items already placed from filterList are skipped so no item appears twice; nulls
                // are dropped from the new list.
                if (ii2 != null && !filterList.Contains(ii2)) {
                    this.tempItemList.Add(ii2);
                }
            }
            if (this.ref_backpack != null) {
                this.ref_backpack._inventory._inventoryItems = this.tempItemList;
            }
            if (this.ref_stash != null) {
                // The stash gets the reordered list and WriteToStash is called before Refresh
                // below, so the view redraws from the new order.
                this.ref_stash.activeInventory = this.tempItemList;
                this.ref_stash.WriteToStash();
            }
        } else {
            if (this.ref_backpack != null) {
                // SortByValue reorders inventoryItems in place and returns that same list object,
                // so the backpack receives the caller's own list.
                this.ref_backpack._inventory._inventoryItems = this.SortByValue(this.inventoryItems);
            }
            if (this.ref_stash != null) {
                this.ref_stash.activeInventory = this.SortByValue(this.inventoryItems);
                this.ref_stash.WriteToStash();
            }
        }
        if (this.ref_backpack != null) {
            this.ref_backpack.Refresh();
        }
        if (this.ref_stash != null) {
            this.ref_stash.Refresh();
        }
    }

    /// <summary>
    /// Same flow as BTN_Sort_Value, but the ordering puts higher Rarity values first, with unrated
    /// and null entries moved behind rated items.
    /// </summary>
    public virtual void BTN_Sort_Rarity() {
        if (filterList.Count > 0) {
            this.tempItemList = new List<InventoryItem>();
            this.filterList = this.SortByRarity(this.filterList);
            foreach (InventoryItem f in filterList) {
                if (f != null) {
                    this.tempItemList.Add(f);
                }
            }
            foreach (InventoryItem ii2 in inventoryItems) {
                if (ii2 != null && !filterList.Contains(ii2)) {
                    this.tempItemList.Add(ii2);
                }
            }
            if (this.ref_backpack != null) {
                this.ref_backpack._inventory._inventoryItems = this.tempItemList;
            }
            if (this.ref_stash != null) {
                this.ref_stash.activeInventory = this.tempItemList;
                this.ref_stash.WriteToStash();
            }
        } else {
            if (this.ref_backpack != null) {
                this.ref_backpack._inventory._inventoryItems = this.SortByRarity(this.inventoryItems);
            }
            if (this.ref_stash != null) {
                this.ref_stash.activeInventory = this.SortByRarity(this.inventoryItems);
                this.ref_stash.WriteToStash();
            }
        }
        if (this.ref_backpack != null) {
            this.ref_backpack.Refresh();
        }
        if (this.ref_stash != null) {
            this.ref_stash.Refresh();
        }
    }

    /// <summary>
    /// Same flow as BTN_Sort_Value, but SortByType builds a new list and removes the matched items
    /// from the list it is given.
    /// </summary>
    public virtual void BTN_Sort_Type() {
        if (filterList.Count > 0) {
            this.tempItemList = new List<InventoryItem>();
            // SortByType empties the old filterList of its categorised items, so the field must
            // take the returned typeList here for the loops below to see the matches.
            this.filterList = this.SortByType(this.filterList);
            foreach (InventoryItem f in filterList) {
                if (f != null) {
                    this.tempItemList.Add(f);
                }
            }
            foreach (InventoryItem ii2 in inventoryItems) {
                if (ii2 != null && !filterList.Contains(ii2)) {
                    this.tempItemList.Add(ii2);
                }
            }
            if (this.ref_backpack != null) {
                this.ref_backpack._inventory._inventoryItems = this.tempItemList;
            }
            if (this.ref_stash != null) {
                this.ref_stash.activeInventory = this.tempItemList;
                this.ref_stash.WriteToStash();
            }
        } else {
            if (this.ref_backpack != null) {
                this.ref_backpack._inventory._inventoryItems = this.SortByType(this.inventoryItems);
            }
            if (this.ref_stash != null) {
                this.ref_stash.activeInventory = this.SortByType(this.inventoryItems);
                this.ref_stash.WriteToStash();
            }
        }
        if (this.ref_backpack != null) {
            this.ref_backpack.Refresh();
        }
        if (this.ref_stash != null) {
            this.ref_stash.Refresh();
        }
    }

    /// <summary>
    /// Groups items into a fixed category order and sorts each group by rarity: weapons (melee,
    /// pistol, SMG, shotgun, rifle, heavy, other), then armor and shields (lite, medium, heavy),
    /// then accessories, medkits, consumables, auctionable junk, non-auctionable junk, and finally
    /// any uncategorised items in their original order. Matched items are removed from the argument
    /// list itself. Nulls are never added, so they are absent from the result.
    /// </summary>
    private List<InventoryItem> SortByType(List<InventoryItem> list) {
        int i = 0;
        int j = 0;
        InventoryItem temp = null;
        Item_Weapon iw = null;
        Item_Armor ia = null;
        Item_Shield ish = null;
        Item_Medkit im = null;
        List<InventoryItem> w_pistols = new List<InventoryItem>();
        List<InventoryItem> w_smgs = new List<InventoryItem>();
        List<InventoryItem> w_shotguns = new List<InventoryItem>();
        List<InventoryItem> w_rifles = new List<InventoryItem>();
        List<InventoryItem> w_heavy = new List<InventoryItem>();
        List<InventoryItem> w_melee = new List<InventoryItem>();
        List<InventoryItem> w_other = new List<InventoryItem>();
        List<InventoryItem> a_lites = new List<InventoryItem>();
        List<InventoryItem> a_mediums = new List<InventoryItem>();
        List<InventoryItem> a_heavies = new List<InventoryItem>();
        List<InventoryItem> s_lites = new List<InventoryItem>();
        List<InventoryItem> s_mediums = new List<InventoryItem>();
        List<InventoryItem> s_heavies = new List<InventoryItem>();
        this.typeList = new List<InventoryItem>();
        this.scratchList = new List<InventoryItem>();
        //sorts weapons
        foreach (InventoryItem item in list) {
            if (item != null) {
                // Weapons are chosen by GetFilterType, but only items that cast to Item_Weapon are
                // grouped; a Weapon-filtered item that is not Item_Weapon stays in list and ends
                // up among the leftovers at the end.
                if (item.GetFilterType() == InventoryItem.ItemType.Weapon) {
                    iw = item as Item_Weapon;
                    if (iw != null) {
                        if (iw.Category == Item_Weapon.WeaponCategory.Pistol) {
                            w_pistols.Add(iw);
                        } else if (iw.Category == Item_Weapon.WeaponCategory.SMG) {
                            w_smgs.Add(iw);
                        } else if (iw.Category == Item_Weapon.WeaponCategory.Shotgun) {
                            w_shotguns.Add(iw);
                        } else if (iw.Category == Item_Weapon.WeaponCategory.Rifle) {
                            w_rifles.Add(iw);
                        } else if (iw.Category == Item_Weapon.WeaponCategory.Heavy) {
                            w_heavy.Add(iw);
                        } else if (iw.Category == Item_Weapon.WeaponCategory.Melee) {
                            w_melee.Add(iw);
                        } else {
                            w_other.Add(iw);
                        }
                        scratchList.Add(iw);
                    }
                }
            }
        }
        //clears weapons out of starting list
        if (this.scratchList.Count > 0) {
            foreach (InventoryItem f in scratchList) {
                if (list.Contains(f)) {
                    list.Remove(f);
                }
            }
            this.scratchList = new List<InventoryItem>();
        }
        //rarity sorted lists
        w_pistols = this.SortByRarity(w_pistols);
        w_smgs = this.SortByRarity(w_smgs);
        w_shotguns = this.SortByRarity(w_shotguns);
        w_rifles = this.SortByRarity(w_rifles);
        w_heavy = this.SortByRarity(w_heavy);
        w_melee = this.SortByRarity(w_melee);
        w_other = this.SortByRarity(w_other);
        //adds to typeList
        this.typeList.AddRange(w_melee);
        this.typeList.AddRange(w_pistols);
        this.typeList.AddRange(w_smgs);
        this.typeList.AddRange(w_shotguns);
        this.typeList.AddRange(w_rifles);
        this.typeList.AddRange(w_heavy);
        this.typeList.AddRange(w_other);
        //sorts Armor
        foreach (InventoryItem item in list) {
            if (item != null) {
                if (item.GetFilterType() == InventoryItem.ItemType.Armor) {
                    ia = item as Item_Armor;
                    if (ia != null) {
                        if (ia.Category == Item_Armor.ArmorCategory.Lite) {
                            a_lites.Add(ia);
                        } else if (ia.Category == Item_Armor.ArmorCategory.Medium) {
                            a_mediums.Add(ia);
                        } else if (ia.Category == Item_Armor.ArmorCategory.Heavy) {
                            a_heavies.Add(ia);
                        }
                        // Every cast armor item goes to scratchList and is removed from list,
                        // including any whose category matches none of the three branches above.
                        scratchList.Add(ia);
                    }
                }
            }
        }
        //clears armor out of starting list
        if (this.scratchList.Count > 0) {
            foreach (InventoryItem f in scratchList) {
                if (list.Contains(f)) {
                    list.Remove(f);
                }
            }
            this.scratchList = new List<InventoryItem>();
        }
        a_lites = this.SortByRarity(a_lites);
        a_mediums = this.SortByRarity(a_mediums);
        a_heavies = this.SortByRarity(a_heavies);
        this.typeList.AddRange(a_lites);
        this.typeList.AddRange(a_mediums);
        this.typeList.AddRange(a_heavies);
        //sorts Shields
        foreach (InventoryItem item in list) {
            if (item != null) {
                if (item.GetFilterType() == InventoryItem.ItemType.Shield) {
                    ish = item as Item_Shield;
                    if (ish != null) {
                        if (ish.Category == Item_Shield.ShieldCategory.Lite) {
                            s_lites.Add(ish);
                        } else if (ish.Category == Item_Shield.ShieldCategory.Medium) {
                            s_mediums.Add(ish);
                        } else if (ish.Category == Item_Shield.ShieldCategory.Heavy) {
                            s_heavies.Add(ish);
                        }
                        scratchList.Add(ish);
                    }
                }
            }
        }
        //clears shields from starting list
        if (this.scratchList.Count > 0) {
            foreach (InventoryItem f in scratchList) {
                if (list.Contains(f)) {
                    list.Remove(f);
                }
            }
            this.scratchList = new List<InventoryItem>();
        }
        s_lites = this.SortByRarity(s_lites);
        s_mediums = this.SortByRarity(s_mediums);
        s_heavies = this.SortByRarity(s_heavies);
        this.typeList.AddRange(s_lites);
        this.typeList.AddRange(s_mediums);
        this.typeList.AddRange(s_heavies);
        //sorts Accessories
        foreach (InventoryItem item in list) {
            if (item != null) {
                // Accessories are matched by GetFilterType, while the later groups test the Type
                // field directly.
                if (item.GetFilterType() == InventoryItem.ItemType.Accessory) {
                    this.scratchList.Add(item);
                }
            }
        }
        // Each later category uses AddToScratchToType to rarity-sort, append and remove in one
        // step, and the returned list feeds the next loop.
        list = this.AddToScratchToType(list);
        //sorts Medkits
        foreach (InventoryItem item in list) {
            if (item != null) {
                if (item.Type == InventoryItem.ItemType.Medkit) {
                    this.scratchList.Add(item);
                }
            }
        }
        list = this.AddToScratchToType(list);
        //sorts Consumables
        foreach (InventoryItem item in list) {
            if (item != null) {
                if (item.Type == InventoryItem.ItemType.Consumable) {
                    this.scratchList.Add(item);
                }
            }
        }
        list = this.AddToScratchToType(list);
        //sorts Auctionable Junk
        foreach (InventoryItem item in list) {
            if (item != null) {
                // Junk is split in two passes so auctionable junk is placed before junk that
                // cannot be auctioned.
                if (item.Type == InventoryItem.ItemType.Junk && item.canBeAuctioned == true) {
                    this.scratchList.Add(item);
                }
            }
        }
        list = this.AddToScratchToType(list);
        //sorts Non-Auctionable Junk
        foreach (InventoryItem item in list) {
            if (item != null) {
                if (item.Type == InventoryItem.ItemType.Junk && !item.canBeAuctioned) {
                    this.scratchList.Add(item);
                }
            }
        }
        list = this.AddToScratchToType(list);
        //adds items not in above categories
        foreach (InventoryItem f in list) {
            if (f != null) {
                this.typeList.Add(f);
            }
        }
        return (this.typeList);
    }

    /// <summary>
    /// Rarity-sorts the gathered scratchList, appends it to typeList, removes those items from list
    /// and starts a new empty scratchList; with an empty scratchList it returns list unchanged. The
    /// returned list is the same object that was passed in.
    /// </summary>
    private List<InventoryItem> AddToScratchToType(List<InventoryItem> list) {
        if (this.scratchList.Count > 0) {
            this.scratchList = this.SortByRarity(this.scratchList);
            this.typeList.AddRange(this.scratchList);
            foreach (InventoryItem f in scratchList) {
                if (list.Contains(f)) {
                    list.Remove(f);
                }
            }
            this.scratchList = new List<InventoryItem>();
        }
        return (list);
    }

    /// <summary>
    /// Moves each item ahead of any earlier item with a lower SellValue, giving descending value
    /// order in place. Example: values [3,5,4] go i=1, j=0: 5&gt;3, so 5 moves to the front, giving
    /// [5,3,4]; then i=2, j=1: 4&gt;3, giving [5,4,3]. The strict comparison leaves items of equal
    /// value where they are relative to each other.
    /// </summary>
    private List<InventoryItem> SortByValue(List<InventoryItem> list) {
        int i = 0;
        int j = 0;
        InventoryItem temp = null;
        for (i = 0; i < list.Count; i++) {
            for (j = 0; j < list.Count; j++) {
                if (list[j] != null && list[i] != null) {
                    if (list[j] != list[i]) {
                        if (list[i].SellValue > list[j].SellValue) {
                            // Index checks keep items moving only toward the front. Because the
                            // removed item sits after list[j], removing it does not shift list[j],
                            // so the insert lands directly before it.
                            if (list.IndexOf(list[i]) > list.IndexOf(list[j])) {
                                temp = list[i];
                                list.Remove(temp);
                                list.Insert(list.IndexOf(list[j]), temp);
                            }
                        }
                    }
                }
            }
        }
        return (list);
    }

    /// <summary>
    /// Orders by Rarity, highest enum value first, in place. Items with Null rarity are never moved
    /// themselves but are passed by every rated item, so they end up behind all rated items.
    /// </summary>
    private List<InventoryItem> SortByRarity(List<InventoryItem> list) {
        if (list.Count == 0) {
            return (list);
        }
        int i = 0;
        int j = 0;
        InventoryItem temp = null;
        for (i = 0; i < list.Count; i++) {
            // Null entries and Null-rarity items are skipped as movers; null entries are also
            // skipped as comparison targets below.
            if (list[i] == null || list[i].Rarity == InventoryItem.RarityCategory.Null) {
                continue;
            }
            for (j = 0; j < list.Count; j++) {
                if (list[j] != null) {
                    if (list[j] != list[i]) {
                        // Null rarity counts as lower than any real rarity here, whatever its enum
                        // value.
                        if (list[j].Rarity == InventoryItem.RarityCategory.Null || list[i].Rarity > list[j].Rarity) {
                            //if current index is higher rarity than the one to compare it to
                            if (list.IndexOf(list[i]) > list.IndexOf(list[j])) {
                                temp = list[i];
                                list.Remove(temp);
                                list.Insert(list.IndexOf(list[j]), temp);
                            }
                        }
                    }
                }
            }
        }
        return (list);
    }

    /// <summary>
    /// Clears all toggles, then turns on the one matching the string: indexes 0 to 6 map Loot
    /// through Character, so filterToggles needs at least seven entries for every string to work.
    /// "all" lights no toggle. Any other string leaves sortingFilter unchanged with every toggle
    /// off.
    /// </summary>
    public virtual void BTN_SetSortFilter(string f) {
        foreach (Toggle ui in this.filterToggles) {
            ui.isOn = false;
        }
        if (f == "all") {
            this.sortingFilter = SortFilter.All;
        } else if (f == "loot") {
            this.sortingFilter = SortFilter.Loot;
            filterToggles[0].isOn = true;
        } else if (f == "consumable") {
            this.sortingFilter = SortFilter.Consumable;
            filterToggles[1].isOn = true;
        } else if (f == "weapon") {
            this.sortingFilter = SortFilter.Weapon;
            filterToggles[2].isOn = true;
        } else if (f == "armor") {
            this.sortingFilter = SortFilter.Armor;
            filterToggles[3].isOn = true;
        } else if (f == "shield") {
            this.sortingFilter = SortFilter.Shield;
            filterToggles[4].isOn = true;
        } else if (f == "accessory") {
            this.sortingFilter = SortFilter.Accessory;
            filterToggles[5].isOn = true;
        } else if (f == "character") {
            this.sortingFilter = SortFilter.Character;
            filterToggles[6].isOn = true;
        }
        // Only the views are refreshed here; filterList is rebuilt when CheckFilter next runs with
        // the new sortingFilter.
        if (this.ref_backpack != null) {
            this.ref_backpack.Refresh();
        }
        if (this.ref_stash != null) {
            this.ref_stash.Refresh();
        }
    }

    /// <summary>
    /// Rebuilds filterList from items whose GetFilterType equals the requested type, showing their
    /// icons at full and dimming the rest to 0.2. Icons without an item are left as they were.
    /// </summary>
    private void Filter(InventoryItem.ItemType filter) {
        this.filterList = new List<InventoryItem>();
        foreach (UIItem ii2 in itemIcons) {
            if (ii2 != null && ii2.GetItem() != null) {
                if (ii2.GetItem().GetFilterType() == filter) {
                    ii2.FadeIcon(1F);
                    filterList.Add(ii2.GetItem());
                } else {
                    ii2.FadeIcon(0.2F);
                }
            }
        }
    }

    /// <summary>
    /// The active character is fetched again rather than relying on the value cached in OnEnable,
    /// so a character switch while the menu is open is reflected. If there is no character or
    /// class, filterList stays empty, no icon is faded and the sort buttons fall back to the whole
    /// list.
    /// </summary>
    private void FilterCharacter() {
        this.filterList = new List<InventoryItem>();
        this.activeCharacter = Game.GetPlayerInfo().Party.GetActiveCharacter();
        if (this.activeCharacter != null && this.activeCharacter.Class != null) {
            foreach (UIItem ii2 in itemIcons) {
                if (ii2 != null && ii2.GetItem() != null) {
                    // Medkits are judged by whether they can be used on the character, and every
                    // other item by whether the character's class can equip it. A Medkit-typed
                    // item that is not Item_Medkit is dimmed.
                    if (ii2.GetItem().Type == InventoryItem.ItemType.Medkit) {
                        var medkit = ii2.GetItem() as Item_Medkit;
                        if (medkit != null) {
                            if ((ii2.GetItem() as Item_Medkit).CanBeUsedOn(this.activeCharacter)) {
                                ii2.FadeIcon(1F);
                                filterList.Add(ii2.GetItem());
                            } else {
                                ii2.FadeIcon(0.2F);
                            }
                        } else {
                            ii2.FadeIcon(0.2F);
                        }
                    } else if (this.activeCharacter.Class.CanEquip(ii2.GetItem())) {
                        ii2.FadeIcon(1F);
                        filterList.Add(ii2.GetItem());
                    } else {
                        ii2.FadeIcon(0.2F);
                    }
                }
            }
        }
    }
}
