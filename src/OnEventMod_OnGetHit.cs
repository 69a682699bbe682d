/*
 * Passes a hit taken, with item, target, damage, crit flag and element type unchanged, on to
 * Reference when it is set.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnGetHit : OnEventMod
{
    public override void Event_OnGetHit(InventoryItem item, Character target, float damage, bool isCritical, ElementType type)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnGetHit(item, target, damage, isCritical, type);
    }
}
