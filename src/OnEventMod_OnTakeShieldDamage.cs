/*
 * Passes shield damage, with both characters, the amount and the crit flag, on to Reference
 * unchanged, and skips it when Reference is unset.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnTakeShieldDamage : OnEventMod
{
    public override void Event_OnTakeShieldDamage(InventoryItem item, Character target, Character victim, float damage, bool isCritical)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnTakeShieldDamage(item, target, victim, damage, isCritical);
    }
}
