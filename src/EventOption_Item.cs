/*
 * Decides whether an event option that depends on carried items is offered, and runs it when it is
 * picked. Validate checks a party class first, then tags, then specific items, then item types
 * against the player's inventory, optionally joined by stash and mail items. As a side effect it
 * switches linked options on or off. In any-tag mode Validate also stores the matched item in
 * itemsNeeded, which EvaluateChoice later uses for the charge roll or to consume, so Validate must
 * run first in that case. EvaluateChoice may swap onSelect for one selection, hands the calling
 * event's trigger and pop-up to the chosen event, and enters it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventOption_Item : EventOption
{
    public List<String> itemTagsNeeded;
    /// <summary>
    /// When true, the tag test asks the inventory whether it holds all listed tags instead of
    /// scanning items one by one, so stash and mail items are not searched.
    /// </summary>
    public bool OPT_REQ_AllTags;
    /// <summary>
    /// Set in the inspector, or cleared by Validate in any-tag mode and refilled with at most the
    /// one matched item. EvaluateChoice charge-rolls or consumes whatever it holds.
    /// </summary>
    public List<InventoryItem> itemsNeeded;
    public int itemTypeCountNeeded;
    public List<InventoryItem.ItemType> needItemsOfType;
    /// <summary>
    /// Null means there is no class requirement.
    /// </summary>
    public CharacterClass.ClassName OPT_REQ_class;
    public bool OPT_IncludeStash;
    public bool OPT_IncludeMail;
    public bool consumeItemOnSelect;
    private PlayerInventory inventory;
    public EventOption enabledIfDontHave;
    public EventOption disableIfHave;
    public EventOption enableIfNoClass;
    /// <summary>
    /// Inverts each pass/fail result of Validate, so the option is offered only when the
    /// requirement is not met. The linked options are still switched by whether the requirement is
    /// met.
    /// </summary>
    public bool showIfDontHave;
    public EventClass useItemChargeOutcome;
    public bool consumeItemOnItemChargeOutcome;
    /// <summary>
    /// Charges removed from the chosen item when its roll succeeds; 0 or less removes none.
    /// </summary>
    public int onSuccessUseCharges;
    public EventOption_Item()
    {
        itemTagsNeeded = new List<System.String>();
        itemsNeeded = new List<InventoryItem>();
        itemTypeCountNeeded = 1;
        needItemsOfType = new List<InventoryItem.ItemType>();
        OPT_REQ_class = CharacterClass.ClassName.Null;
    }
                              
    /// <summary>
    /// Outlines the option 20 units wider and taller than its rect, and draws links to onSelect and
    /// to the charge-failure outcome.
    /// </summary>
    protected override void DrawChildGizmos()
    {
        //draw our bounding area
        Gizmos.color = new Color(1.0f, 0.9f, 0.9f, 1);
        Gizmos.DrawWireCube(gameObject.transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));

        if (onSelect != null) DrawConnection(onSelect);
        if (useItemChargeOutcome != null) DrawConnection(useItemChargeOutcome);
    }
                     
    public override bool Validate()
    {
        // Including the stash forces mail inclusion on, so IncludeStash implies IncludeMail.
        if (OPT_IncludeStash) OPT_IncludeMail = true;

        base.Validate();
        if (!inventory) inventory = Game.GetPlayerInfo().Inventory;
        if (!inventory)
        {
            Debug.LogError("No PlayerInventory found via PlayerMain.GetInstance().Inventory - whaaaat?!");
            if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
            return false;
        }

        // enableIfNoClass is switched off first and back on only when the party lacks the class,
        // so it ends up active exactly when the class is missing.
        if (OPT_REQ_class != CharacterClass.ClassName.Null)
        {
            if (enableIfNoClass != null) enableIfNoClass.SetIsActive(false);
            if (!REQ_DoesPartyContainClass(OPT_REQ_class.ToString()))
            {
                if (enableIfNoClass != null) enableIfNoClass.SetIsActive(true);
                if (enabledIfDontHave) enabledIfDontHave.SetIsActive(false);
                if (disableIfHave != null) disableIfHave.SetIsActive(false);
                return false;
            }
        }

        // Holds carried items, followed by stash items and then mail items when those options are
        // set.
        List<InventoryItem> itemsOnPlayer = new List<InventoryItem>();
        itemsOnPlayer = inventory.GetItems();
        if (OPT_IncludeStash) itemsOnPlayer.AddRange(Game.GetPlayerInfo().Stash._inventoryItems);
        if (OPT_IncludeMail) itemsOnPlayer.AddRange(Game.GetPlayerInfo().GetMailItems());

        if (itemsOnPlayer.Count == 0) //no item no search
        {
            if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
            return showIfDontHave ? true : false;
        }
        else //otherwise build list of required items and find it on the Player.
        {
            if (!OPT_REQ_AllTags) //look for at least one item that has any tags in the list
            {
                // The first carried item that passes HasTags wins, and the scan returns a met
                // result right there.
                if (itemTagsNeeded.Count > 0)
                {
                    itemsNeeded.Clear();
                    foreach (InventoryItem item in itemsOnPlayer)
                    {
                        if (item && item.HasTags(itemTagsNeeded))
                        {
                            // itemsNeeded is cleared above, so it holds only the item matched by
                            // this Validate call.
                            itemsNeeded.Add(item);
                            if (disableIfHave) disableIfHave.SetIsActive(false);
                            return showIfDontHave ? false : true;
                        }
                    }
                    if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
                    return showIfDontHave ? true : false;
                }
                else if (itemsOnPlayer.Count == 0) //item but no tag search? looking for a specific item
                {
                    if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
                    return showIfDontHave ? true : false;
                }

            }
            else //all tags! check if player has all tags using new HasAllTags method
            {
                if (itemTagsNeeded.Count > 0)
                {
                    if (inventory.HasAllTags(itemTagsNeeded))
                    {
                        if (disableIfHave) disableIfHave.SetIsActive(false);
                        return showIfDontHave ? false : true;
                    }
                    else
                    {
                        if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
                        return showIfDontHave ? true : false;
                    }
                }
                else if (itemsOnPlayer.Count == 0) //all tags but no tag listed? whaaat
                {
                    if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
                    return showIfDontHave ? true : false;
                }
            }

            // itemCount counts needed items found among the carried entries, each needed item once.
            // Two copies of one needed item therefore count as 1.
            int itemCount = 0;
            // Reached only when itemTagsNeeded is empty, because each tag branch above returns
            // whenever tags are listed. Specific items take priority over item types. Example:
            // itemsNeeded holds two items and only one is carried, so itemCount is 1 < 2 and the
            // requirement is not met.
            if (itemsNeeded.Count > 0)
            {
                foreach (InventoryItem needItem in itemsNeeded)
                {
                    if (needItem && itemsOnPlayer.Contains(needItem)) itemCount++;
                }

                if (itemCount >= itemsNeeded.Count)
                {
                    if (disableIfHave) disableIfHave.SetIsActive(false);
                    return showIfDontHave ? false : true;
                }
                if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
                return showIfDontHave ? true : false;
            }
            else if (needItemsOfType.Count > 0)
            {
                // Each carried item adds one for every matching entry in needItemsOfType, so a
                // type listed twice counts twice. Example: needItemsOfType {A} and
                // itemTypeCountNeeded 2, with carried types A, B, A, give itemCount 2, which meets
                // the threshold.
                foreach (InventoryItem item in itemsOnPlayer)
                {
                    if (item)
                    {
                        foreach (InventoryItem.ItemType type in needItemsOfType)
                        {
                            if (item.Type == type) itemCount++;
                        }
                    }

                }
                if (itemCount >= itemTypeCountNeeded)
                {
                    if (disableIfHave) disableIfHave.SetIsActive(false);
                    return showIfDontHave ? false : true;
                }
                if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
                return showIfDontHave ? true : false;
            }
            else
            {
                // With no tags, items or types configured, the requirement counts as not met.
                if (enabledIfDontHave) enabledIfDontHave.SetIsActive(true);
                return showIfDontHave ? true : false;
            }
        }
    }
                              
    public override void EvaluateChoice(EventClass callingEvent)
    {
        if (!inventory) inventory = Game.GetPlayerInfo().Inventory;
        // Kept so onSelect can be restored after a charge failure redirects it.
        var defaultOnSelect = onSelect;
        if (useItemChargeOutcome != null && itemsNeeded.Count > 0)
        {
            InventoryItem bestItem = null;
            // Starting below zero lets an item with 0 charges still be chosen. Ties keep the
            // earliest item in itemsNeeded.
            int bestChargeValue = -1;

            //find the best item to use
            foreach (InventoryItem item in itemsNeeded) //find item with highest charge
            {
                if (item && item.GetCharges() > bestChargeValue)
                {
                    bestItem = item;
                    bestChargeValue = item.GetCharges();
                }
            }

            if (bestItem != null && bestChargeValue > -1)
            {
                // Range with int bounds returns 1 to 100 inclusive, and the roll fails when it
                // exceeds the charges. Example: 70 charges fail on 71 to 100, a 30 percent chance;
                // 100 or more charges never fail.
                int useRng = UnityEngine.Random.Range(1, 101);
                if (useRng > bestChargeValue)
                {
                    // On failure onSelect is replaced for this selection only and restored once the
                    // next step is entered.
                    onSelect = useItemChargeOutcome;

                    if (consumeItemOnItemChargeOutcome)
                    {
                        // Stops the consume pass below from removing the already destroyed item
                        // again. The field is not reset after this call.
                        consumeItemOnSelect = false; //override consuming the item with this option

                        inventory.RemoveItem(bestItem);
                        Destroy(bestItem.gameObject);
                    }
                }
                else 
                {
                    if (onSuccessUseCharges > 0) 
                        bestItem.AdjustCharges(-onSuccessUseCharges);
                }
            }
        }

        base.EvaluateChoice(callingEvent);
        callingEvent.isEnabled = true;

        // The new event takes over the calling event's state, the option's trigger and the shared
        // pop-up, and the pop-up script is repointed so it drives the new event.
        callingEvent.TransferTo(onSelect);
        onSelect.trigger = trigger;
        onSelect.popUp = callingEvent.popUp;
        onSelect.popUpScript = callingEvent.popUpScript;
        onSelect.popUpScript.@event = onSelect;

        if (consumeItemOnSelect)
        {
            // In all-tags mode, one item per non-empty tag is looked up and appended after
            // whatever Validate or the inspector left in itemsNeeded.
            if (OPT_REQ_AllTags)
            {
                foreach (String tag in itemTagsNeeded) //if all tags is needed just add all to itemsNeeded, as in this cases each will be provided
                {
                    if (!String.IsNullOrEmpty(tag)) itemsNeeded.Add(inventory.GetItemWithTag(tag));
                }
            }

            if (inventory) //we need a reference to inventory to be able to destroy the item. better check for it.
            {
                foreach (InventoryItem item in itemsNeeded)
                {
                    if (item)
                    {
                        inventory.RemoveItem(item);
                        Destroy(item.gameObject); //removes InventoryItem, Item gameobject
                    }
                }
            }
        }

        // The chosen event is entered only after consumption. onSelect then reverts to its
        // configured target for the next selection.
        onSelect.SM_Enter();
        onSelect = defaultOnSelect;
        if (disableWhenSelected) SetIsActive(false);
    }

}
