/*
 * Passes the add-pips event to Reference with the same arguments, and does nothing while Reference
 * is unset.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnAddPips : OnEventMod
{
    public override void Event_OnAddPips(InventoryItem item, Character target, float pips)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnAddPips(item, target, pips);
    }
}
