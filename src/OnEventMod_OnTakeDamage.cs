/*
 * Passes damage taken, including the second character, crit flag and element type, on to Reference
 * unchanged when Reference is set.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnTakeDamage : OnEventMod
{
    public override void Event_OnTakeDamage(InventoryItem item, Character target, Character c, float damage, bool isCritical, ElementType type)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnTakeDamage(item, target, c, damage, isCritical, type);
    }
}
