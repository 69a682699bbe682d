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
    LootPackage sharedLootPackage;
    public bool OnLootPackageShare_AddToChooseFrom;
    public bool clearItemsAfterTrigger;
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
    /// The first package is kept as the shared package. Later packages add their items to it, so
    /// items build up across calls until the package is emptied.
    /// </summary>
    public override void SM_SetLootPackage(LootPackage p)
    {
        bool flag = sharedLootPackage == null;
        if (flag)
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
        // Shared loot items are appended to items on every trigger, so repeated triggers without
        // clearItemsAfterTrigger add the same items again.
        bool flag = (sharedLootPackage != null) && OnLootPackageShare_AddToChooseFrom;
        if (flag)
        {
            InventoryItem inventoryItem;
            IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(sharedLootPackage.Items);
            while (enumerator.MoveNext())
            {
                inventoryItem = (InventoryItem)enumerator.Current;
                bool flag2 = inventoryItem;
                if (flag2)
                {
                    items.Add(inventoryItem);
                    UnityRuntimeServices.Update(enumerator, inventoryItem);
                }
            }
        }
        bool flag3 = randomSenderNames.Count > 0;
        if (flag3)
        {
            senderName = randomSenderNames[Random.Range(0, randomSenderNames.Count)];
        }
        // This is applied after the random sender name, so the cached faction's name wins when
        // both are set.
        bool flag4 = useCacheFactionAsSender && caller && caller.factionCached;
        if (flag4)
        {
            senderName = caller.factionCached.GetDisplayName();
        }
        int num = credits;
        bool flag5 = useCachedCredits && caller;
        if (flag5)
        {
            // Abs makes a negative cached credit count as a reward too. For example, -40 adds 40.
            num += Mathf.Abs(caller.Get_CachedCredit());
        }
        // A zero minimum switches the random bonus off. With min 2 and max 4, the bonus is 10, 15
        // or 20, because the max is included by the +1 and the roll is multiplied by 5.
        bool flag6 = randomCredsXFiveMin != 0;
        if (flag6)
        {
            num += (Random.Range(randomCredsXFiveMin, randomCredsXFiveMax + 1) * 5);
        }
        bool flag7 = randomMessages.Count > 0;
        if (flag7)
        {
            message = randomMessages[Random.Range(0, randomMessages.Count)];
        }
        bool flag8 = scaledCreditsMultiplier > 0;
        if (flag8)
        {
            // The bonus is the retail cost of an item at the party's highest level, multiplied. At
            // a cost of 120 with a multiplier of 3, it adds 360 credits.
            num += (ItemGenerator.GetInstance().GetRetailCostForItem(Game.GetPlayerInfo().Party.HighestLevel()) * scaledCreditsMultiplier);
        }
        bool flag9 = Game.GetPlayerInfo();
        if (flag9)
        {
            List<InventoryItem> list = new List<InventoryItem>();
            bool flag10 = items.Count > 0;
            if (flag10)
            {
                InventoryItem inventoryItem2 = null;
                bool flag11 = sendAllItems;
                if (flag11)
                {
                    InventoryItem inventoryItem;
                    IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(items);
                    while (enumerator2.MoveNext())
                    {
                        inventoryItem = (InventoryItem)enumerator2.Current;
                        bool flag12 = inventoryItem;
                        if (flag12)
                        {
                            inventoryItem2 = Object.Instantiate(inventoryItem);
                            UnityRuntimeServices.Update(enumerator2, inventoryItem);
                            bool flag13 = scaleItemToMissionLevel;
                            if (flag13)
                            {
                                bool flag14 = Game.GetMission();
                                if (flag14)
                                {
                                    inventoryItem2.RequiredLevel = Game.GetMission().GetEffectiveDifficulty();
                                }
                                else
                                {
                                    inventoryItem2.RequiredLevel = Game.GetPlayerInfo().Party.HighestLevel();
                                }
                            }
                            list.Add(inventoryItem2);
                        }
                    }
                }
                else
                {
                    // This clamp writes itemMax back to the field, so an itemMax of 5 set in the
                    // inspector stays at 3 after the first trigger.
                    bool flag15 = itemMax > 3;
                    if (flag15)
                    {
                        itemMax = 3;
                    }
                    int num2 = Random.Range(itemMin, itemMax + 1);
                    int num3 = 0;
                    // Seeding from the mission seed makes the same mission pick the same items.
                    // Each pick then reseeds with seed+1, so picks differ from each other but
                    // still repeat per mission. This changes the global Random state for
                    // everything that runs afterwards.
                    bool flag16 = Game.GetMission();
                    if (flag16)
                    {
                        seed = Game.GetMission().GetOriginalMissionSeed();
                        Random.seed = (int)seed;
                    }
                    else
                    {
                        seed = Time.time;
                    }
                    while (num3 < num2)
                    {
                        num3++;
                        inventoryItem2 = Object.Instantiate(items[Random.Range(0, items.Count)]);
                        seed += 1f;
                        Random.seed = (int)seed;
                        bool flag17 = scaleItemToMissionLevel;
                        if (flag17)
                        {
                            // Like the send-all branch, this falls back to the party's highest
                            // level when there is no mission.
                            inventoryItem2.RequiredLevel = Game.GetMission() ? Game.GetMission().GetEffectiveDifficulty() : Game.GetPlayerInfo().Party.HighestLevel();
                        }
                        list.Add(inventoryItem2);
                    }
                }
            }
            // Items are modded after they are copied, so the prefabs in items stay unmodified. A
            // gear mod may replace the entry with the object DoMod returns.
            for (int i = 0; i < list.Count; i++)
            {
                bool flag18 = list[i];
                if (flag18)
                {
                    RandomGearLoot component = list[i].gameObject.GetComponent<RandomGearLoot>();
                    bool flag19 = component;
                    if (flag19)
                    {
                        list[i] = component.DoMod();
                    }
                    else
                    {
                        RandomCredLoot component2 = list[i].gameObject.GetComponent<RandomCredLoot>();
                        bool flag20 = component2;
                        if (flag20)
                        {
                            component2.ApplyMod();
                        }
                    }
                }
            }
            // {nameHero} is replaced in the field itself, so after the first trigger the
            // placeholder is gone from message.
            message = message.Replace("{nameHero}", Game.GetPlayerInfo().Party.GetHero().GetName());
            Game.GetPlayerInfo().CreateMail(list, num, message, senderName, subject, preserveOnFail);
            bool flag21 = clearItemsAfterTrigger && (sharedLootPackage != null);
            if (flag21)
            {
                // The shared items are only destroyed after the mail has been built from copies of
                // them. The package is emptied in either case, so the next share starts fresh.
                bool flag22 = OnLootPackageShare_AddToChooseFrom;
                if (flag22)
                {
                    InventoryItem inventoryItem;
                    IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(sharedLootPackage.Items);
                    while (enumerator3.MoveNext())
                    {
                        inventoryItem = (InventoryItem)enumerator3.Current;
                        bool flag23 = inventoryItem;
                        if (flag23)
                        {
                            Destroy(inventoryItem.gameObject);
                            UnityRuntimeServices.Update(enumerator3, inventoryItem);
                        }
                    }
                }
                sharedLootPackage.Empty();
            }
        }
    }
}
