/*
 * Ability icon for an equipped slot, identified by AbilitySlot.
 */
using System;
using UnityEngine;

[Serializable]
public class UI_EquippedAbilityIcon : UI_AbilityIcon
{
    public int AbilitySlot;

    /// <summary>
    /// This override never calls the base, so the hover timer never starts and no tooltip appears.
    /// </summary>
    public override void OnHover(bool isOver)
    {
    }

    public virtual void OnDrop(GameObject drag)
    {
    }
}
