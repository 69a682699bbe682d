/*
 * Passes a pip reduction, with its item, target and amount, on to Reference if Reference is set.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnReducePips : OnEventMod
{
    public override void Event_OnReducePips(InventoryItem item, Character target, float pips)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnReducePips(item, target, pips);
    }
}
