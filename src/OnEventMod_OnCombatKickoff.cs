/*
 * Passes the combat kickoff event, with its own item and target, to Reference if one is set.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnCombatKickoff : OnEventMod
{
    public override void Event_OnCombatKickoff(InventoryItem item, Character target)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnCombatKickoff(item, target);
    }
}
