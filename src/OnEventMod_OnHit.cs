/*
 * Passes a hit on to Reference, supplying the Item field as the missing item argument.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnHit : OnEventMod
{
    public override void Event_OnHit(Character target, float damage)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnHit(this.Item, target, damage);
    }
}
