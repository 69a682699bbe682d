using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;

[Serializable]
public class EventEffect_CreatePasscodeItem : EventEffect
{
    public string USE_code;
    public List<InventoryItem> USE_presetItems;
    public bool giveAllPresetItems;
    public int itemMin;
    public int itemMax;
    public int credits;
    public InventoryItem giveReminderItem;
    bool triggered;
    public EventEffect_CreatePasscodeItem()
    {
        USE_code = string.Empty;
        USE_presetItems = new List<InventoryItem>();
        itemMin = 1;
        itemMax = 3;
    }

    public override void TriggerEffect(EventClass caller)
    {
        EventEffect_CreatePasscodeItem eventEffect_CreatePasscodeItem = this;
        // The flag is set before any work, so a second call does nothing even if this one stops
        // partway through.
        bool flag = !triggered;
        if (flag)
        {
            triggered = true;
            string text = string.Empty;
            PlayerInfo playerInfo = Game.GetPlayerInfo();
            StoryProgression storyProgression = null;
            bool flag2 = playerInfo;
            if (flag2)
            {
                storyProgression = playerInfo.Progression;
            }
            // A preset USE_code is used as it is, without the duplicate check that applies to
            // generated codes.
            bool flag3 = !(USE_code == string.Empty);
            if (flag3)
            {
                text = USE_code;
            }
            else if (storyProgression)
            {
                text = eventEffect_CreatePasscodeItem.CreateRandomCode();
                // The code is regenerated until it is not already a story key, and it is then
                // stored as a key further down, so generated codes stay unique within the
                // progression. This loop only ends while unused combinations remain.
                while (storyProgression.HasKey(text))
                {
                    Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("CODE ", text), " already found in progression - regen!"));
                    text = eventEffect_CreatePasscodeItem.CreateRandomCode();
                }
            }
            else
            {
                text = eventEffect_CreatePasscodeItem.CreateRandomCode();
            }
            bool flag4 = caller;
            if (flag4)
            {
                // The caller caches the code, so later effects on the same event can show it.
                caller.SetCachedString(text);
            }
            List<InventoryItem> list = new List<InventoryItem>();
            InventoryItem inventoryItem = null;
            // itemMax is included by the +1. With the defaults, 1 to 3 items are drawn, with
            // repeats allowed.
            int num = Random.Range(itemMin, itemMax + 1);
            bool flag5 = USE_presetItems.Count > 0;
            if (flag5)
            {
                RandomGearLoot randomGearLoot = null;
                bool flag6 = !giveAllPresetItems;
                if (flag6)
                {
                    while (num > 0)
                    {
                        num--;
                        inventoryItem = Object.Instantiate(USE_presetItems[Random.Range(0, USE_presetItems.Count)]);
                        randomGearLoot = inventoryItem.gameObject.GetComponent<RandomGearLoot>();
                        bool flag7 = randomGearLoot;
                        if (flag7)
                        {
                            inventoryItem = randomGearLoot.DoMod();
                        }
                        list.Add(inventoryItem);
                    }
                }
                else
                {
                    InventoryItem inventoryItem2;
                    IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(USE_presetItems);
                    while (enumerator.MoveNext())
                    {
                        inventoryItem2 = (InventoryItem)enumerator.Current;
                        bool flag8 = inventoryItem2;
                        if (flag8)
                        {
                            inventoryItem = Object.Instantiate(inventoryItem2);
                            UnityRuntimeServices.Update(enumerator, inventoryItem2);
                            randomGearLoot = inventoryItem.gameObject.GetComponent<RandomGearLoot>();
                            bool flag9 = randomGearLoot;
                            if (flag9)
                            {
                                inventoryItem = randomGearLoot.DoMod();
                            }
                            list.Add(inventoryItem);
                        }
                    }
                }
            }
            // playerInfo is used here without the null check made above. The passcode is
            // registered even when the item list is empty.
            playerInfo.AddNewPasscode(text, list, credits);
            bool flag10 = storyProgression;
            if (flag10)
            {
                storyProgression.SetKey(text, 0);
            }
            bool flag11 = giveReminderItem;
            if (flag11)
            {
                // The reminder item carries the code both as GenericString_A and as a tag. It is
                // parented under this object until the inventory takes it.
                InventoryItem inventoryItem3 = Object.Instantiate(giveReminderItem);
                inventoryItem3.name = giveReminderItem.name;
                inventoryItem3.transform.SetParent(base.transform);
                inventoryItem3.GenericString_A = text;
                inventoryItem3.AddTag(text);
                bool flag12 = PopupMessage.GetInstance();
                if (flag12)
                {
                    PopupMessage.GetInstance().ShowMessage_Loot(inventoryItem3);
                }
                // When the inventory refuses the item, it is mailed instead, so the reminder is
                // not lost.
                bool flag13 = !playerInfo.Inventory.AddItem(inventoryItem3);
                if (flag13)
                {
                    playerInfo.CreateMail_SingleItem(inventoryItem3, 0, "Hoi friend,<BRK><BRK>Found this floating in space and figured you'd lost it.<BRK><BRK>Cheers!", "The Wiremaster", "Lost In Space", true);
                }
            }
        }
    }

    /// <summary>
    /// Builds a code from three five-letter words joined by hyphens, one word picked from each
    /// list. 38 × 38 × 42 combinations are possible.
    /// </summary>
    string CreateRandomCode()
    {
        string text = string.Empty;
        UnityScript.Lang.Array array = new UnityScript.Lang.Array(new object[]
        {
            "GREEN",
            "SALTY",
            "LIVID",
            "PIOUS",
            "MANKY",
            "SAUCY",
            "LEERY",
            "MANGY",
            "RANGY",
            "TARTY",
            "VENAL",
            "RASTA",
            "PASTA",
            "FATTY",
            "JAZZY",
            "FUZZY",
            "WHIZZ",
            "FIZZY",
            "DIZZY",
            "LOAMY",
            "JUMPY",
            "LUMPY",
            "BUMPY",
            "FANCY",
            "ZIPPY",
            "ANGRY",
            "MAUVE",
            "JUNKY",
            "MILKY",
            "SILKY",
            "MAJOR",
            "MINOR",
            "TITAN",
            "OARED",
            "SAINT",
            "BEAST",
            "SLIMY",
            "BORED"
        });
        UnityScript.Lang.Array array2 = new UnityScript.Lang.Array(new object[]
        {
            "DOMED",
            "MOLDY",
            "JUMBO",
            "POLAR",
            "HERKY",
            "JERKY",
            "LOVED",
            "BOWED",
            "COWED",
            "DOWDY",
            "JOKEY",
            "POKEY",
            "JIGGY",
            "WIGGY",
            "JUKED",
            "JOWLY",
            "BUXOM",
            "GAUZY",
            "GUMMY",
            "DIRTY",
            "FUNKY",
            "CRAZY",
            "PORTA",
            "SAVOR",
            "AWFUL",
            "FAZED",
            "RARER",
            "IRATE",
            "LURID",
            "TEARY",
            "LEERY",
            "PETTY",
            "PEPPY",
            "GREAT",
            "SIRED",
            "MIRED",
            "STEEL",
            "PACED"
        });
        UnityScript.Lang.Array array3 = new UnityScript.Lang.Array(new object[]
        {
            "FLUME",
            "SMELL",
            "PIZZA",
            "EARTH",
            "SCUZZ",
            "JIMMY",
            "JOCKO",
            "TWEET",
            "QUIFF",
            "MOLAR",
            "ZOMBI",
            "ENZYM",
            "MODEL",
            "KLUTZ",
            "STINK",
            "QUIRK",
            "BOOZY",
            "FIELD",
            "GRUBS",
            "TRUNK",
            "PLONK",
            "JINKS",
            "JUICE",
            "JUDGE",
            "LABOR",
            "FAVOR",
            "MINER",
            "OFFAL",
            "JERKS",
            "BLITZ",
            "LISPS",
            "RISKS",
            "WISPS",
            "FJORD",
            "TOAST",
            "POLES",
            "SALSA",
            "GEARS",
            "SAILS",
            "TALES",
            "THING",
            "BALLS"
        });
        // Array elements are object, so the first pick is coerced to a string before the words are
        // concatenated.
        object obj = array[Random.Range(0, array.length)];
        bool flag = !(obj is string);
        if (flag)
        {
            obj = RuntimeServices.Coerce(obj, typeof(string));
        }
        text = (string)obj;
        text = RuntimeServices.op_Addition(text, "-");
        text = RuntimeServices.op_Addition(text, array2[Random.Range(0, array2.length)]);
        text = RuntimeServices.op_Addition(text, "-");
        text = RuntimeServices.op_Addition(text, array3[Random.Range(0, array3.length)]);
        return text;
    }

}
