/*
 * Registers a reward passcode with the player. It picks a fixed or random three-word code, stores
 * it in the calling event's cached string, builds the reward items for PlayerInfo.AddNewPasscode
 * along with the credits, and records the code as a story key. It runs only once per component
 * instance. An optional reminder item that carries the code is shown in a popup and added to the
 * inventory, or mailed when the inventory refuses it.
 */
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
    /// <summary>
    /// When this is not empty, this exact code is used and the uniqueness check against story keys
    /// is skipped.
    /// </summary>
    public string USE_code;
    /// <summary>
    /// Templates only: every reward item is an Instantiate copy, possibly replaced by the result of
    /// its RandomGearLoot.
    /// </summary>
    public List<InventoryItem> USE_presetItems;
    public bool giveAllPresetItems;
    public int itemMin;
    public int itemMax;
    public int credits;
    public InventoryItem giveReminderItem;
    /// <summary>
    /// Set at the start of the first trigger, so later triggers do nothing even if that first run
    /// stops partway.
    /// </summary>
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
        bool notYetTriggered = !triggered;
        if (notYetTriggered)
        {
            triggered = true;
            string text = string.Empty;
            PlayerInfo playerInfo = Game.GetPlayerInfo();
            StoryProgression storyProgression = null;
            if (playerInfo)
            {
                storyProgression = playerInfo.Progression;
            }
            bool hasPresetCode = !(USE_code == string.Empty);
            if (hasPresetCode)
            {
                text = USE_code;
            }
            else if (storyProgression)
            {
                text = CreateRandomCode();
                // Story keys also record issued codes, so a random code is rolled again until it
                // is not already a key, and each collision logs an error.
                while (storyProgression.HasKey(text))
                {
                    Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("CODE ", text), " already found in progression - regen!"));
                    text = CreateRandomCode();
                }
            }
            else
            {
                text = CreateRandomCode();
            }
            if (caller)
            {
                // Stores the code on the calling event; without a caller the code is still
                // registered below.
                caller.SetCachedString(text);
            }
            List<InventoryItem> list = new List<InventoryItem>();
            InventoryItem inventoryItem = null;
            // The max is inclusive, so the defaults itemMin 1 and itemMax 3 give 1 to 3 random
            // picks. The count is rolled even when all presets are given, and is then not used.
            int itemCount = Random.Range(itemMin, itemMax + 1);
            bool hasPresetItems = USE_presetItems.Count > 0;
            if (hasPresetItems)
            {
                RandomGearLoot randomGearLoot = null;
                bool pickRandomly = !giveAllPresetItems;
                if (pickRandomly)
                {
                    // Picks with replacement, so the same preset can appear more than once.
                    while (itemCount > 0)
                    {
                        itemCount--;
                        inventoryItem = Object.Instantiate(USE_presetItems[Random.Range(0, USE_presetItems.Count)]);
                        randomGearLoot = inventoryItem.gameObject.GetComponent<RandomGearLoot>();
                        bool hasGearLoot = randomGearLoot;
                        if (hasGearLoot)
                        {
                            // DoMod's returned item takes the copy's place in the list.
                            inventoryItem = randomGearLoot.DoMod();
                        }
                        list.Add(inventoryItem);
                    }
                }
                else
                {
                    InventoryItem preset;
                    IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(USE_presetItems);
                    while (enumerator.MoveNext())
                    {
                        preset = (InventoryItem)enumerator.Current;
                        if (preset)
                        {
                            inventoryItem = Object.Instantiate(preset);
                            UnityRuntimeServices.Update(enumerator, preset);
                            randomGearLoot = inventoryItem.gameObject.GetComponent<RandomGearLoot>();
                            bool hasGearLoot = randomGearLoot;
                            if (hasGearLoot)
                            {
                                inventoryItem = randomGearLoot.DoMod();
                            }
                            list.Add(inventoryItem);
                        }
                    }
                }
            }
            // With no presets the list passed here is empty, so the credits are the only reward
            // handed over.
            playerInfo.AddNewPasscode(text, list, credits);
            if (storyProgression)
            {
                // Records the code as a story key with value 0; the HasKey check above reads these
                // keys to keep generated codes unique.
                storyProgression.SetKey(text, 0);
            }
            if (giveReminderItem)
            {
                InventoryItem reminder = Object.Instantiate(giveReminderItem);
                // Keeps the template's name, because Instantiate appends a clone suffix to the
                // copy's name.
                reminder.name = giveReminderItem.name;
                reminder.transform.SetParent(base.transform);
                // The code is written both to GenericString_A and as a tag on the reminder.
                reminder.GenericString_A = text;
                reminder.AddTag(text);
                bool hasPopup = PopupMessage.GetInstance();
                if (hasPopup)
                {
                    PopupMessage.GetInstance().ShowMessage_Loot(reminder);
                }
                // If AddItem returns false, the reminder is sent in a single-item mail with a
                // fixed text instead.
                bool notAdded = !playerInfo.Inventory.AddItem(reminder);
                if (notAdded)
                {
                    playerInfo.CreateMail_SingleItem(reminder, 0, "Hoi friend,<BRK><BRK>Found this floating in space and figured you'd lost it.<BRK><BRK>Cheers!", "The Wiremaster", "Lost In Space", true);
                }
            }
        }
    }

    /// <summary>
    /// Joins one random word from each of three lists with hyphens, which gives codes such as
    /// GREEN-DOMED-FLUME.
    /// </summary>
    string CreateRandomCode()
    {
        string text = string.Empty;
        UnityScript.Lang.Array firstWords = new UnityScript.Lang.Array(new object[]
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
        UnityScript.Lang.Array secondWords = new UnityScript.Lang.Array(new object[]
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
        UnityScript.Lang.Array thirdWords = new UnityScript.Lang.Array(new object[]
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
        object firstWord = firstWords[Random.Range(0, firstWords.length)];
        // Array elements are plain objects, so the first word is coerced to string before the
        // concatenations, which accept the other two words as objects.
        bool notString = !(firstWord is string);
        if (notString)
        {
            firstWord = RuntimeServices.Coerce(firstWord, typeof(string));
        }
        text = (string)firstWord;
        text = RuntimeServices.op_Addition(text, "-");
        text = RuntimeServices.op_Addition(text, secondWords[Random.Range(0, secondWords.length)]);
        text = RuntimeServices.op_Addition(text, "-");
        text = RuntimeServices.op_Addition(text, thirdWords[Random.Range(0, thirdWords.length)]);
        return text;
    }

}
