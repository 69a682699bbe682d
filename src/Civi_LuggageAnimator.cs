/*
 * Runs the base loot container's open or close, then fires the matching "Open" or "Close" Animator
 * trigger; objects without an Animator skip the trigger.
 */
using System;
using UnityEngine;

[Serializable]
public class Civi_LuggageAnimator : LootContainerAnimator
{
    public override void Open()
    {
        base.Open();
        var anim = GetComponent<Animator>();
        if (anim != null)
            anim.SetTrigger("Open");
    }

    public override void Close()
    {
        base.Close();
        var anim = GetComponent<Animator>();
        if (anim != null)
            anim.SetTrigger("Close");
    }
}
