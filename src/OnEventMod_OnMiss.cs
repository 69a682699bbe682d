/*
 * Passes on the miss overload that carries an Ability to Reference, adding the Item field as the
 * item.
 */
using System;
using UnityEngine;

[Serializable]
public class OnEventMod_OnMiss : OnEventMod
{
    public override void Event_OnMiss(Character target, float damage, Ability a)
    {
        if (!(Reference != null))
            return;
        this.Reference.Event_OnMiss(this.Item, target, damage, a);
    }
}
