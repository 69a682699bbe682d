/*
 * Passes a dodge on to Reference, replacing the incoming item with the Item field.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnDodge : OnEventMod
{
    public override void Event_OnDodge(InventoryItem item, Character target)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnDodge(this.Item, target);
    }
}
