/*
 * Passes a crit on to Reference, supplying the Item field as the item the event lacks.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnCrit : OnEventMod
{
    public override void Event_OnCrit(Character target, float damage)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnCrit(this.Item, target, damage);
    }
}
