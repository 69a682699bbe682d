/*
 * Hands items to the player when an event fires. The items come from a configured item or pick
 * list, from hack utilities and programs generated for the current hacking node, or from a random
 * generator chosen by item type and quality. TriggerEffect either puts each item straight into the
 * inventory with a loot popup, or gathers the items into a LootPackage that OpenLootScreen shows
 * in the loot container menu. An item that does not fit is dropped as a loot cache at the player
 * in a mission, or mailed outside one. Random picks reseed UnityEngine.Random from the seed field,
 * which is bumped by one before each reseed, so inside a mission the rolls follow from the
 * mission's original seed. A package set through SM_SetLootPackage can add to the pick list, and
 * the new package can be passed on to a linked loot-package check option.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Boo.Lang.Runtime;
using UnityScript.Lang;


[System.Serializable()]
public class EventEffect_GiveInventoryItem : EventEffect
{
    /// <summary>
    /// When true (the default), items are gathered into lootPackage and shown through
    /// OpenLootScreen instead of being added to the inventory directly.
    /// </summary>
    public bool openLootScreen;
    /// <summary>
    /// Used as the container name only when it is not empty.
    /// </summary>
    public string lootScreenName;
    /// <summary>
    /// The single configured item. In the data-node modes it is filled with the first generated
    /// item of a trigger.
    /// </summary>
    public InventoryItem item;
    /// <summary>
    /// With item set, the pick list is replaced by item alone and the count is fixed at 1, so one
    /// copy is given.
    /// </summary>
    public bool cloneItem;
    /// <summary>
    /// Pool for the clone branch. Each pick chooses an entry at random, and the same entry can be
    /// picked more than once.
    /// </summary>
    public List<InventoryItem> chooseFrom;
    /// <summary>
    /// The clone branch gives a copy of each entry. The direct-item loot-screen branch adds the
    /// entries themselves. The data-node modes append their extra rolls here.
    /// </summary>
    public List<InventoryItem> alwaysGive;
    /// <summary>
    /// Inclusive bounds of the pick count: the roll is Random.Range(chooseFromMin, chooseFromMax +
    /// 1), so 1 and 3 give 1, 2 or 3 items.
    /// </summary>
    public int chooseFromMin;
    public int chooseFromMax;
    /// <summary>
    /// Switches TriggerEffect to the generator branch, which uses itemType, quality and
    /// itemLevelMod and ignores item and the pick lists.
    /// </summary>
    public bool useRandomItem;
    public InventoryItem.ItemType itemType;
    public InventoryItem.RarityCategory quality;
    /// <summary>
    /// Added to the level of a random party member to get the generated item's level.
    /// </summary>
    public int itemLevelMod;
    /// <summary>
    /// Added to this object by OpenLootScreen when it is not set.
    /// </summary>
    public LootContainer lootContainer;
    /// <summary>
    /// Package built by the current trigger for the loot screen, or for the crate and mail fallback
    /// of a directly given item.
    /// </summary>
    private LootPackage lootPackage;
    /// <summary>
    /// Set from outside through SM_SetLootPackage. Read only when
    /// OnLootPackageShare_AddToChooseFrom is set.
    /// </summary>
    private LootPackage sharedLootPackage;
    /// <summary>
    /// When set, every item of the shared package is appended to chooseFrom at the start of each
    /// non-random trigger.
    /// </summary>
    public bool OnLootPackageShare_AddToChooseFrom;
    /// <summary>
    /// Defaults to true. On each trigger it sets OnFailForceGiveMakeLootCrate inside a mission, or
    /// OnFailSendInMail outside one. Nothing here clears those flags again.
    /// </summary>
    public bool ForceGive;
    public bool OnFailForceGiveMakeLootCrate;
    public bool OnFailSendInMail;
    /// <summary>
    /// Passed on to the loot container menu each time OpenLootScreen runs.
    /// </summary>
    public bool SPECIAL_DoLootCrateIfItemsUntaken;
    /// <summary>
    /// Items are still generated, copied and parented, but none are added to the inventory or to a
    /// loot package.
    /// </summary>
    public bool DontGive;
    /// <summary>
    /// Each effect here receives item through ShareItem after a non-random trigger that had an item
    /// or pick list.
    /// </summary>
    public List<EventEffect> ShareItemWith;
    public EventOption_CheckLootPackage ShareItemWith_EventOption_CheckLootPackage;

    private UnityEngine.Random Rando = new UnityEngine.Random();
    /// <summary>
    /// Float seed that is cast to int before each reseed, so fractions of Time.time are dropped:
    /// 12.7 plus one gives 13.7, which seeds 13.
    /// </summary>
    private float seed;
    /// <summary>
    /// Number of hack items rolled per data-node trigger. With node security s above 1 it becomes 1
    /// + Random.Range(0, s), which is 1 to s. At security 1 or below it keeps its previous value.
    /// </summary>
    public int hackDataLootCount = 1;

    /// <summary>
    /// The three data modes. isDataLoot clears the other two at the start of each trigger. The node
    /// modes generate hack items, and all three mark the loot menu as data loot.
    /// </summary>
    public bool isDataNodeLoot;
    public bool isDataNodeProgram;
    public bool isDataLoot;

    /// <summary>
    /// Defaults to a loot screen with one pick and forced giving that falls back to a crate.
    /// </summary>
    public EventEffect_GiveInventoryItem()
    {

        openLootScreen = true;
        lootScreenName = string.Empty;
        chooseFrom = new List<InventoryItem>();
        alwaysGive = new List<InventoryItem>();
        chooseFromMin = 1;
        chooseFromMax = 1;
        itemType = InventoryItem.ItemType.Null;
        quality = InventoryItem.RarityCategory.Null;
        ForceGive = true;
        OnFailForceGiveMakeLootCrate = true;
        ShareItemWith = new List<EventEffect>();
    }
    /// <summary>
    /// Hold the last RandomGearLoot and RandomCredLoot components found on a copied item.
    /// </summary>
    private RandomGearLoot randomGearLoot;
    private RandomCredLoot randomCredLoot;
    /// <summary>
    /// Single-item package that DropOrMail builds for each item that does not fit.
    /// </summary>
    private LootPackage lp = null;
    /// <summary>
    /// Hack items generated by the last data-node trigger, so the next trigger can take them out of
    /// item and alwaysGive.
    /// </summary>
    private List<InventoryItem> hackLoot = new List<InventoryItem>();

    /// <summary>
    /// Stores the package that the next non-random trigger can merge into chooseFrom.
    /// </summary>
    public override void SM_SetLootPackage(LootPackage p)
    {
        this.sharedLootPackage = p;
    }

    /// <summary>
    /// Runs in four stages: data-node generation, choosing the seed, forced-give flags, then one of
    /// three giving routes. The routes are a pick of copies from chooseFrom plus alwaysGive, the
    /// configured item itself, or a freshly generated random item.
    /// </summary>
    public override void TriggerEffect(EventClass caller)
    {
        // Data loot uses only the security-based pick count, so it must not also run the
        // node-generation blocks below.
        if (this.isDataLoot)
        {
            this.isDataNodeProgram = false;
            this.isDataNodeLoot = false;
        }
        if (this.isDataNodeLoot || this.isDataNodeProgram || this.isDataNodeLoot)
            this.seed = UnityEngine.Time.time;
        InventoryItem newItem = null;
        // Hacking loot from an earlier trigger is dropped from item and alwaysGive before new rolls.
        if (this.isDataNodeLoot || this.isDataNodeProgram)
        {
            foreach (InventoryItem old in this.hackLoot)
            {
                // Only a generated item is cleared. A configured item is never in hackLoot, so it
                // stays.
                if (item == old)
                    this.item = null;
                this.alwaysGive.Remove(old);
            }
            this.hackLoot.Clear();
        }

        int remaining;
        if (this.isDataNodeLoot)
        {
            // Without a current node the count is reset to 1. With a node of security 1 or less
            // the earlier count is kept.
            if (HackingControl.GetInstance().GetCurrentNode() != null)
            {
                if (HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel() > 1)
                {
                    this.seed += 1f;
                    UnityEngine.Random.seed = (int)this.seed;
                    // For example, security 3 gives Range(0, 3), which is 0 to 2, so 1 to 3 items.
                    this.hackDataLootCount = 1 + UnityEngine.Random.Range(0, HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel());
                }
            }
            else
                this.hackDataLootCount = 1;
            // The first roll fills item when it is empty, and every further roll goes to
            // alwaysGive. Both routes below then hand out all of them.
            for (remaining = this.hackDataLootCount; remaining > 0; --remaining)
            {
                if (item == null)
                {
                    // Inside a mission the level is difficulty plus node security; outside it, or
                    // with no current node, it falls back to the highest party level.
                    if (Game.GetMission() != null && HackingControl.GetInstance().GetCurrentNode() != null)
                        this.item = ItemGenerator.GetInstance().GenerateRandomHackUtility(Game.GetMission().GetEffectiveDifficulty() + HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel());
                    else
                        this.item = ItemGenerator.GetInstance().GenerateRandomHackUtility(Game.GetPlayerInfo().Party.HighestLevel());
                    // Parented under this object and recorded so the next trigger can remove it.
                    this.item.transform.SetParent(this.gameObject.transform);
                    this.hackLoot.Add(this.item);
                }
                else
                {
                    if (Game.GetMission() != null && HackingControl.GetInstance().GetCurrentNode() != null)
                        newItem = ItemGenerator.GetInstance().GenerateRandomHackUtility(Game.GetMission().GetEffectiveDifficulty() + HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel());
                    else
                        newItem = ItemGenerator.GetInstance().GenerateRandomHackUtility(Game.GetPlayerInfo().Party.HighestLevel());
                    // Items generated on an earlier trigger were removed above, so alwaysGive
                    // holds only this trigger's rolls.
                    this.alwaysGive.Add(newItem);
                    newItem.transform.SetParent(this.gameObject.transform);
                    this.hackLoot.Add(newItem);
                }
            }
        }
        // Same steps as the utility block but with hack programs. If both node flags are set, both
        // blocks run, and item from the first block stays, so every program goes to alwaysGive.
        if (this.isDataNodeProgram)
        {
            if (HackingControl.GetInstance().GetCurrentNode() != null)
            {
                if (HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel() > 1)
                {
                    this.seed += 1f;
                    UnityEngine.Random.seed = (int)this.seed;
                    this.hackDataLootCount = 1 + UnityEngine.Random.Range(0, HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel());
                }
            }
            else
                this.hackDataLootCount = 1;
            for (remaining = this.hackDataLootCount; remaining > 0; --remaining)
            {
                if (item == null)
                {
                    if (Game.GetMission() != null && HackingControl.GetInstance().GetCurrentNode() != null)
                        this.item = ItemGenerator.GetInstance().GenerateRandomHackProgram(Game.GetMission().GetEffectiveDifficulty() + HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel());
                    else
                        this.item = ItemGenerator.GetInstance().GenerateRandomHackProgram(Game.GetPlayerInfo().Party.HighestLevel());
                    this.item.transform.SetParent(this.gameObject.transform);
                    this.hackLoot.Add(this.item);
                }
                else
                {
                    if (Game.GetMission() != null && HackingControl.GetInstance().GetCurrentNode() != null)
                        newItem = ItemGenerator.GetInstance().GenerateRandomHackProgram(Game.GetMission().GetEffectiveDifficulty() + HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel());
                    else
                        newItem = ItemGenerator.GetInstance().GenerateRandomHackProgram(Game.GetPlayerInfo().Party.HighestLevel());
                    this.alwaysGive.Add(newItem);
                    newItem.transform.SetParent(this.gameObject.transform);
                    this.hackLoot.Add(newItem);
                }
            }
        }
        // Inside a mission the picks below follow from the mission's original seed, so the same
        // mission repeats the same picks.
        if ((bool)Game.GetMission())
            this.seed = Game.GetMission().GetOriginalMissionSeed();
        else
            this.seed = UnityEngine.Time.time;
        // The node modes switch back to time seeding after the mission seed was taken.
        if (this.isDataNodeLoot || this.isDataNodeProgram || this.isDataNodeLoot)
            this.seed = UnityEngine.Time.time;
        // Decides which fallback a failed forced give uses, based on whether a mission is active.
        if (this.ForceGive)
        {
            if ((bool)Game.GetMission())
                this.OnFailForceGiveMakeLootCrate = true;
            else
                this.OnFailSendInMail = true;
        }
        if (!this.useRandomItem)
        {
            if (this.sharedLootPackage != null && this.OnLootPackageShare_AddToChooseFrom)
            {
                // Runs through the shared package with the Boo runtime enumerator. Each element is
                // coerced to InventoryItem, and null or destroyed entries are skipped.
                System.Collections.IEnumerator sharedEnumerator = UnityRuntimeServices.GetEnumerator(sharedLootPackage.Items);
                while (sharedEnumerator.MoveNext())
                {
                    object current = sharedEnumerator.Current;
                    if (!(current is InventoryItem))
                        current = RuntimeServices.Coerce(current, typeof(InventoryItem));
                    InventoryItem itemec = (InventoryItem)current;
                    if ((bool)itemec)
                    {
                        this.chooseFrom.Add(itemec);
                        UnityRuntimeServices.Update(sharedEnumerator, itemec);
                    }
                }
            }
            // With neither an item nor a pick list, only the loot screen is shown, with whatever
            // package is left from earlier.
            if ((bool)item || this.chooseFrom.Count > 0)
            {
                // cloneItem hands out copies, so the configured prefab or item is never given away
                // itself. A pick list with no item set is always handed out as copies.
                if (this.cloneItem || !(bool)item)
                {
                    if ((bool)item)
                    {
                        // The configured list object is replaced, so its earlier entries are gone
                        // for later triggers too.
                        this.chooseFrom = new List<InventoryItem>();
                        this.chooseFrom.Add(this.item);
                        this.chooseFromMin = 1;
                        this.chooseFromMax = 1;
                    }
                    if (this.openLootScreen)
                    {
                        // A fresh package each trigger, also handed to the linked check option so
                        // it can inspect what was offered.
                        this.lootPackage = new LootPackage();
                        if ((bool)ShareItemWith_EventOption_CheckLootPackage)
                            this.ShareItemWith_EventOption_CheckLootPackage.SM_SetLootPackage(this.lootPackage);
                    }
                    // Rolled on the current random state, before the reseed below.
                    int lootCount = UnityEngine.Random.Range(this.chooseFromMin, this.chooseFromMax + 1);
                    // Data loot with a current node replaces the roll with 1 plus a roll below
                    // the node security level.
                    if (this.isDataLoot && HackingControl.GetInstance().GetCurrentNode() != null && HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel() > 1)
                    {
                        this.seed += 1f;
                        UnityEngine.Random.seed = (int)this.seed;
                        lootCount = 1 + UnityEngine.Random.Range(0, HackingControl.GetInstance().GetCurrentNode().GetSecurityLevel());
                    }
                    // Reseeded before the first pick and again after every copy, so each pick
                    // follows from seed plus its index.
                    this.seed += 1f;
                    UnityEngine.Random.seed = (int)this.seed;
                    for (int i = 0; i < lootCount; ++i)
                    {
                        // Picks an entry of the pool at random and gives out a new copy of it,
                        // never the pool entry itself.
                        InventoryItem itemel = UnityEngine.Object.Instantiate<InventoryItem>(this.chooseFrom[UnityEngine.Random.Range(0, this.chooseFrom.Count)]);
                        this.randomGearLoot = itemel.gameObject.GetComponent<RandomGearLoot>();
                        if ((bool)randomGearLoot)
                            itemel = this.randomGearLoot.DoMod();
                        this.randomCredLoot = itemel.gameObject.GetComponent<RandomCredLoot>();
                        if ((bool)randomCredLoot)
                            this.randomCredLoot.ApplyMod();
                        this.seed += 1f;
                        UnityEngine.Random.seed = (int)this.seed;
                        // Copies take the configured item's name, dropping the suffix that
                        // Instantiate adds.
                        if ((bool)item)
                            itemel.name = this.item.name;
                        // Every copy is parented under this object, whether or not it is given.
                        itemel.transform.parent = this.transform;
                        if (!this.DontGive)
                        {
                            if (!this.openLootScreen)
                            {
                                // Each item that does not fit gets its own package in lp.
                                if (Game.GetPlayerInfo().Inventory.AddItem(itemel))
                                {
                                    PopupMessage.GetInstance().ShowMessage_Loot(itemel);
                                }
                                else
                                {
                                    this.DropOrMail(itemel);
                                }
                            }
                            else
                                this.lootPackage.Add(itemel);
                        }
                    }
                    // Each alwaysGive entry is copied and modified the same way as a pick. Only
                    // the missing-fit handling differs.
                    IEnumerator alwaysGiveEnumerator = UnityRuntimeServices.GetEnumerator(alwaysGive);
                    while (alwaysGiveEnumerator.MoveNext())
                    {
                        object current = alwaysGiveEnumerator.Current;
                        if (!(current is InventoryItem))
                            current = RuntimeServices.Coerce(
                                current, typeof(InventoryItem));
                        InventoryItem iteminf = (InventoryItem)current;
                        if ((bool)iteminf)
                        {
                            InventoryItem itemp = UnityEngine.Object.Instantiate<InventoryItem>(iteminf);
                            UnityRuntimeServices.Update(alwaysGiveEnumerator, iteminf);
                            this.randomGearLoot = itemp.gameObject.GetComponent<RandomGearLoot>();
                            if ((bool)randomGearLoot)
                                itemp = this.randomGearLoot.DoMod();
                            this.randomCredLoot = itemp.gameObject.GetComponent<RandomCredLoot>();
                            if ((bool)randomCredLoot)
                                this.randomCredLoot.ApplyMod();
                            itemp.transform.parent = this.transform;
                            if (!this.DontGive)
                            {
                                if (!this.openLootScreen)
                                {
                                    // Without ForceGive the popup is shown and the AddItem result
                                    // is ignored.
                                    if (this.ForceGive)
                                    {
                                        if (Game.GetPlayerInfo().Inventory.AddItem(itemp))
                                            PopupMessage.GetInstance().ShowMessage_Loot(itemp);
                                        else
                                        {
                                            this.DropOrMail(itemp);
                                        }
                                    }
                                    else
                                    {
                                        PopupMessage.GetInstance().ShowMessage_Loot(itemp);
                                        Game.GetPlayerInfo().Inventory.AddItem(itemp);
                                    }
                                }
                                else
                                    this.lootPackage.Add(itemp);
                            }
                        }
                    }
                    if (this.openLootScreen)
                        this.OpenLootScreen();
                }
                else
                {
                    // The configured item itself is given, not a copy.
                    if (!this.DontGive)
                    {
                        if (!this.openLootScreen)
                        {
                            if (this.ForceGive)
                            {
                                PopupMessage.GetInstance().ShowMessage_Loot(this.item);
                                // On failure the item goes into a package that the crate and mail
                                // fallbacks share.
                                if (!Game.GetPlayerInfo().Inventory.AddItem(this.item, true))
                                {
                                    // A package holding item is made only when none exists yet.
                                    if (this.lootPackage == null)
                                    {
                                        this.lootPackage = new LootPackage();
                                        this.lootPackage.Add(this.item);
                                    }
                                    // Both fallbacks are checked on their own, so with both flags
                                    // set the item can go to a crate and to the mail.
                                    if (this.OnFailForceGiveMakeLootCrate)
                                    {
                                        MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Failed to give player item: ", item), " creating loot cache"));
                                        var combatManager = CombatManager.GetInstance();
                                        var playerControl = PlayerControl.GetInstance();
                                        if ((bool)combatManager && (bool)playerControl)
                                        {
                                            UnityEngine.Vector3 crateLocation = new UnityEngine.Vector3(0, 0, 0);
                                            crateLocation = playerControl.gameObject.transform.position;
                                            // The crate goes at the player's position, lowered by
                                            // the player's vertical offset.
                                            crateLocation.y = crateLocation.y - playerControl.playerYOffset.y;
                                            combatManager.CreateLootCache(this.lootPackage, crateLocation);
                                            MonoBehaviour.print(RuntimeServices.op_Addition("Creating loot cache at ", crateLocation));
                                        }
                                    }
                                    if (this.OnFailSendInMail)
                                    {
                                        MonoBehaviour.print(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Failed to give player item: ", item), "  sending via mail system!"));
                                        // Mails every item in the package, not only item.
                                        Game.GetPlayerInfo().CreateMail(this.lootPackage.GetItems(), 0, "Hoi friend,<BRK><BRK>Found this floating in space and figured you'd lost it.<BRK><BRK>Cheers!", "The Wiremaster", "Lost In Space", true);
                                    }
                                }
                            }
                            else
                            {
                                PopupMessage.GetInstance().ShowMessage_Loot(this.item);
                                Game.GetPlayerInfo().Inventory.AddItem(this.item);
                            }
                        }
                        else
                        {
                            // item and the alwaysGive entries are added themselves, not as copies.
                            this.lootPackage = new LootPackage();
                            this.lootPackage.Add(this.item);
                            IEnumerator alwaysGiveEnumerator = UnityRuntimeServices.GetEnumerator(alwaysGive);
                            while (alwaysGiveEnumerator.MoveNext())
                            {
                                object current = alwaysGiveEnumerator.Current;
                                if (!(current is InventoryItem))
                                    current = RuntimeServices.Coerce(
                                        current, typeof(InventoryItem));
                                InventoryItem iteminf = (InventoryItem)current;
                                if (iteminf != null)
                                {
                                    this.lootPackage.Add(iteminf);
                                    UnityRuntimeServices.Update(alwaysGiveEnumerator, iteminf);
                                }
                            }
                            this.OpenLootScreen();
                        }
                    }
                }
                // Shares item, which is empty when only a pick list was used, not the copies that
                // were handed out.
                IEnumerator shareWithEnumerator = UnityRuntimeServices.GetEnumerator(ShareItemWith);
                while (shareWithEnumerator.MoveNext())
                {
                    object current = shareWithEnumerator.Current;
                    if (!(current is EventEffect))
                        current = RuntimeServices.Coerce(current, typeof(EventEffect));
                    EventEffect eventEffect = (EventEffect)current;
                    if ((bool)eventEffect)
                    {
                        eventEffect.ShareItem(this.item);
                        UnityRuntimeServices.Update(shareWithEnumerator, eventEffect);
                    }
                }
            }
            else
                this.OpenLootScreen();
        }
        else
        {
            // Level is the level of a random party member plus itemLevelMod, for example 7 + 2 =
            // 9. Accessories ignore level and quality.
            if (this.itemType == InventoryItem.ItemType.Weapon)
                this.item = ItemGenerator_Weapon.GenerateWeapon_Random(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + itemLevelMod, this.quality);
            else if (this.itemType == InventoryItem.ItemType.Armor)
                this.item = ItemGenerator_Armor.GenerateArmor_Random(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + this.itemLevelMod, this.quality);
            else if (this.itemType == InventoryItem.ItemType.Shield)
                this.item = ItemGenerator_Shield.GenerateShield_Random(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + itemLevelMod, this.quality);
            else if (this.itemType == InventoryItem.ItemType.Accessory)
                this.item = ItemGenerator.GetRandomAccessory();
            else
                this.item = ItemGenerator.GetRandomItem(Game.GetPlayerInfo().Party.GetRandomPartyMember()._level + itemLevelMod, this.quality);
            // Unlike the clone route, the generated item is not parented under this object here.
            if (item != null)
            {
                if (!this.DontGive)
                {
                    if (!this.openLootScreen)
                    {
                        PopupMessage.GetInstance().ShowMessage_Loot(this.item);
                        Game.GetPlayerInfo().Inventory.AddItem(this.item);
                    }
                    else
                    {
                        this.lootPackage = new LootPackage();
                        this.lootPackage.Add(this.item);
                        this.OpenLootScreen();
                    }
                }
            }
            else
                UnityEngine.Debug.Log("ERROR! Attempted to add random inventory item via event, but item object was null");
        }
    }

    // An item that does not fit gets its own package in lp: dropped as a crate at the player's
    // feet in a mission, or mailed outside one.
    private void DropOrMail(InventoryItem item)
    {
        // Replaced on every call, so lp only ever holds the last item that did not fit.
        this.lp = new LootPackage();
        this.lp.Add(item);
        // Inside a mission without both singletons, nothing is done with the item.
        if ((bool)Game.GetMission())
        {
            var combatManager = CombatManager.GetInstance();
            var playerControl = PlayerControl.GetInstance();
            if ((bool)combatManager && (bool)playerControl)
            {
                UnityEngine.Vector3 crateLocation = new UnityEngine.Vector3(0, 0, 0);
                crateLocation = playerControl.gameObject.transform.position;
                crateLocation.y = crateLocation.y - playerControl.playerYOffset.y;
                // A crate is created for each item that does not fit, holding only that item.
                combatManager.CreateLootCache(this.lp, crateLocation);
            }
        }
        else if (this.OnFailSendInMail)
        {
            // Mail is sent only when OnFailSendInMail is set, which ForceGive does outside
            // missions.
            Game.GetPlayerInfo().CreateMail_SingleItem(item, 0, "Hoi friend,<BRK><BRK>Found this floating in space and figured you'd lost it.<BRK><BRK>Cheers!", "The Wiremaster", "Lost In Space", true);
        }
    }

    /// <summary>
    /// Shows the loot container menu for this effect and creates the container when it is missing.
    /// </summary>
    private void OpenLootScreen()
    {
        if (!(bool)lootContainer)
            this.lootContainer = this.gameObject.AddComponent<LootContainer>();
        // With no package the container keeps whatever it held before.
        if (this.lootPackage != null)
        {
            if (this.lootScreenName != string.Empty)
                this.lootContainer.ContainerName = this.lootScreenName;
            this.lootContainer.SetLootPackage(this.lootPackage);
        }
        var mainMenu = PlayerMain.GetInstance().LootContainerMenu;
        // The data-loot flag on the menu is only ever set here, never cleared.
        if (this.isDataLoot || this.isDataNodeProgram || this.isDataNodeLoot)
            mainMenu.isDataLoot = true;
        mainMenu.SPECIAL_DoLootCrateIfItemsUntaken = this.SPECIAL_DoLootCrateIfItemsUntaken;
        // The menu is configured before Show, so it opens with this effect's container and flags.
        mainMenu.SetLootContainer(this.lootContainer);
        mainMenu.Show();
    }
}
