/*
 * Passes the start-turn event to Reference's Event_StartTurn with the same item and target.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnStartTurn : OnEventMod
{
    public override void Event_StartTurn(InventoryItem item, Character target)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_StartTurn(item, target);
    }
}
