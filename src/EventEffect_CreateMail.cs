/*
 * Builds and sends one in-game mail through PlayerInfo.CreateMail. The mail combines preset items,
 * items shared in through SM_SetLootPackage, several credit sources, and a sender and message that
 * may be picked at random. Items are copied with Object.Instantiate, can be set to the mission or
 * party level, and then pass through any RandomGearLoot or RandomCredLoot component before
 * sending. Shared loot can be destroyed and emptied afterwards.
 */
using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

[Serializable]
public class EventEffect_CreateMail : EventEffect
{
    public List<InventoryItem> items;
    public bool sendAllItems;
    public int itemMin;
    public int itemMax;
    public int credits;
    public string message;
    public List<string> randomMessages;
    public List<string> randomSenderNames;
    public int randomCredsXFiveMin;
    public int randomCredsXFiveMax;
    public int scaledCreditsMultiplier;
    public string senderName;
    public string subject;
    public bool preserveOnFail;
    public bool useCacheFactionAsSender;
    public bool useCachedCredits;
    public bool scaleItemToMissionLevel;
    /// <summary>
    /// Collects every package received through SM_SetLootPackage until it is emptied at the end of
    /// a trigger.
    /// </summary>
    LootPackage sharedLootPackage;
    public bool OnLootPackageShare_AddToChooseFrom;
    public bool clearItemsAfterTrigger;
    /// <summary>
    /// Holds the value fed to Random.seed during the random-pick loop; it is set again on each
    /// trigger that picks randomly.
    /// </summary>
    float seed;
    public EventEffect_CreateMail()
    {
        items = new List<InventoryItem>();
        sendAllItems = true;
        itemMin = 1;
        itemMax = 1;
        message = string.Empty;
        randomMessages = new List<string>();
        randomSenderNames = new List<string>();
        senderName = string.Empty;
        subject = string.Empty;
        OnLootPackageShare_AddToChooseFrom = true;
    }

    /// <summary>
    /// The first package object becomes the shared package itself, and later packages have their
    /// items appended to it, so that first object grows.
    /// </summary>
    public override void SM_SetLootPackage(LootPackage p)
    {
        bool firstPackage = sharedLootPackage == null;
        if (firstPackage)
        {
            sharedLootPackage = p;
        }
        else
        {
            sharedLootPackage.AddRange(p.Items);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        // Shared items are added to the items field itself, so they join the pool that both the
        // send-all and the random-pick branches read.
        bool addSharedItems = (sharedLootPackage != null) && OnLootPackageShare_AddToChooseFrom;
        if (addSharedItems)
        {
            InventoryItem inventoryItem;
            IEnumerator sharedEnumerator = UnityRuntimeServices.GetEnumerator(sharedLootPackage.Items);
            while (sharedEnumerator.MoveNext())
            {
                inventoryItem = (InventoryItem)sharedEnumerator.Current;
                bool itemExists = inventoryItem;
                if (itemExists)
                {
                    items.Add(inventoryItem);
                    UnityRuntimeServices.Update(sharedEnumerator, inventoryItem);
                }
            }
        }
        bool hasRandomSenders = randomSenderNames.Count > 0;
        if (hasRandomSenders)
        {
            senderName = randomSenderNames[Random.Range(0, randomSenderNames.Count)];
        }
        // Applied after the random name, so a cached faction's display name wins over
        // randomSenderNames.
        bool useFactionName = useCacheFactionAsSender && caller && caller.factionCached;
        if (useFactionName)
        {
            senderName = caller.factionCached.GetDisplayName();
        }
        int totalCredits = credits;
        bool addCachedCredits = useCachedCredits && caller;
        if (addCachedCredits)
        {
            // Abs makes a negative cached credit amount add to the total rather than subtract from
            // it.
            totalCredits += Mathf.Abs(caller.Get_CachedCredit());
        }
        bool addRandomCredits = randomCredsXFiveMin != 0;
        if (addRandomCredits)
        {
            // Counted in steps of five with an inclusive max: min 2 and max 4 adds 10, 15 or 20. A
            // min of zero turns this off even when the max is set.
            totalCredits += (Random.Range(randomCredsXFiveMin, randomCredsXFiveMax + 1) * 5);
        }
        bool hasRandomMessages = randomMessages.Count > 0;
        if (hasRandomMessages)
        {
            message = randomMessages[Random.Range(0, randomMessages.Count)];
        }
        bool addScaledCredits = scaledCreditsMultiplier > 0;
        if (addScaledCredits)
        {
            // Adds the retail cost returned for the party's highest level times the multiplier;
            // for example, a cost of 120 and a multiplier of 2 add 240.
            totalCredits += (ItemGenerator.GetInstance().GetRetailCostForItem(Game.GetPlayerInfo().Party.HighestLevel()) * scaledCreditsMultiplier);
        }
        // Without player info nothing is sent and shared loot is not cleared, although the random
        // sender and message picks have already overwritten their fields.
        bool hasPlayerInfo = Game.GetPlayerInfo();
        if (hasPlayerInfo)
        {
            List<InventoryItem> list = new List<InventoryItem>();
            bool hasItems = items.Count > 0;
            if (hasItems)
            {
                InventoryItem copy = null;
                if (sendAllItems)
                {
                    InventoryItem inventoryItem;
                    IEnumerator itemEnumerator = UnityRuntimeServices.GetEnumerator(items);
                    while (itemEnumerator.MoveNext())
                    {
                        inventoryItem = (InventoryItem)itemEnumerator.Current;
                        bool itemExists = inventoryItem;
                        if (itemExists)
                        {
                            // Sends copies, so the configured item objects stay unchanged for
                            // later triggers.
                            copy = Object.Instantiate(inventoryItem);
                            UnityRuntimeServices.Update(itemEnumerator, inventoryItem);
                            bool scaleLevel = scaleItemToMissionLevel;
                            if (scaleLevel)
                            {
                                bool inMission = Game.GetMission();
                                if (inMission)
                                {
                                    copy.RequiredLevel = Game.GetMission().GetEffectiveDifficulty();
                                }
                                else
                                {
                                    copy.RequiredLevel = Game.GetPlayerInfo().Party.HighestLevel();
                                }
                            }
                            list.Add(copy);
                        }
                    }
                }
                else
                {
                    // Caps the random count at three and writes the cap back into itemMax.
                    bool overMax = itemMax > 3;
                    if (overMax)
                    {
                        itemMax = 3;
                    }
                    // The max is inclusive: itemMin 1 and itemMax 3 give 1 to 3 picks, and picks
                    // may repeat the same source item.
                    int itemCount = Random.Range(itemMin, itemMax + 1);
                    int picked = 0;
                    bool inMission = Game.GetMission();
                    if (inMission)
                    {
                        // Seeding from the mission's original seed makes the picks repeat for the
                        // same mission. Outside a mission the time is only stored, and it is first
                        // applied after the first pick.
                        seed = Game.GetMission().GetOriginalMissionSeed();
                        Random.seed = (int)seed;
                    }
                    else
                    {
                        seed = Time.time;
                    }
                    while (picked < itemCount)
                    {
                        picked++;
                        copy = Object.Instantiate(items[Random.Range(0, items.Count)]);
                        // Each pick moves the seed on by one, so every pick after the first runs
                        // on a fresh, reproducible seed. Random.seed is global, so later random
                        // calls continue from the last seed set here.
                        seed += 1f;
                        Random.seed = (int)seed;
                        bool scaleLevel = scaleItemToMissionLevel;
                        if (scaleLevel)
                        {
                            // Like the send-all branch, this falls back to the party's highest
                            // level when there is no mission.
                            copy.RequiredLevel = Game.GetMission() ? Game.GetMission().GetEffectiveDifficulty() : Game.GetPlayerInfo().Party.HighestLevel();
                        }
                        list.Add(copy);
                    }
                }
            }
            for (int i = 0; i < list.Count; i++)
            {
                bool itemExists = list[i];
                if (itemExists)
                {
                    RandomGearLoot gearLoot = list[i].gameObject.GetComponent<RandomGearLoot>();
                    if (gearLoot)
                    {
                        // DoMod's returned item replaces the copy in the list; for RandomCredLoot,
                        // ApplyMod's result is not used and the copy stays in the list.
                        list[i] = gearLoot.DoMod();
                    }
                    else
                    {
                        RandomCredLoot credLoot = list[i].gameObject.GetComponent<RandomCredLoot>();
                        if (credLoot)
                        {
                            credLoot.ApplyMod();
                        }
                    }
                }
            }
            // The {nameHero} placeholder becomes the hero's name, and the result is stored back
            // into the message field before sending.
            message = message.Replace("{nameHero}", Game.GetPlayerInfo().Party.GetHero().GetName());
            Game.GetPlayerInfo().CreateMail(list, totalCredits, message, senderName, subject, preserveOnFail);
            bool clearShared = clearItemsAfterTrigger && (sharedLootPackage != null);
            if (clearShared)
            {
                // Shared items are put into the items list only when this flag is set, so only
                // then are their objects destroyed here; the package is emptied either way.
                if (OnLootPackageShare_AddToChooseFrom)
                {
                    InventoryItem inventoryItem;
                    IEnumerator sharedEnumerator = UnityRuntimeServices.GetEnumerator(sharedLootPackage.Items);
                    while (sharedEnumerator.MoveNext())
                    {
                        inventoryItem = (InventoryItem)sharedEnumerator.Current;
                        bool itemExists = inventoryItem;
                        if (itemExists)
                        {
                            Destroy(inventoryItem.gameObject);
                            UnityRuntimeServices.Update(sharedEnumerator, inventoryItem);
                        }
                    }
                }
                sharedLootPackage.Empty();
            }
        }
    }
}
