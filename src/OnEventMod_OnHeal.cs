/*
 * Passes a heal event and its amount on to Reference unchanged, and does nothing without a
 * Reference.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnHeal : OnEventMod
{
    public override void Event_OnHeal(InventoryItem item, Character target, float heal)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnHeal(item, target, heal);
    }
}
