/*
 * Passes combat start on to Reference unchanged, and skips it when no Reference is set.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnCombatStart : OnEventMod
{
    public override void Event_OnCombatStart(InventoryItem item, Character target)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnCombatStart(item, target);
    }
}
