/*
 * Passes dealt damage, with its item, victim, amount, crit flag and element type, on to Reference
 * when Reference is set.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnDealDamage : OnEventMod
{
    public override void Event_OnDealDamage(InventoryItem ite, Character victim, float damage, bool isCritical, ElementType type)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnDealDamage(ite, victim, damage, isCritical, type);
    }
}
