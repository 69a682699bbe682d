/*
 * Lets the caster use an inventory item in combat. Attack consumables supply their own TU cost and
 * tooltip. Any other item costs its stored base TU plus the caster modifier.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class Ability_UseItem : Ability
{
    private InventoryItem item;

    private int baseTuCost;

    public override void Init()
    {
        if ((bool)item)
        {
            _name = RuntimeServices.op_Addition("Use ", item.GetDisplayName());
            baseTuCost = item.GetTuCost();
        }
        else
        {
            _name = "Use Item";
        }
    }

    /// <summary>
    /// Calling Init again refreshes the name and base cost for the new item. With a null item, the
    /// earlier baseTuCost is kept.
    /// </summary>
    public virtual void SetItem(InventoryItem i)
    {
        item = i;
        Init();
    }

    public override string GetDescriptiveText()
    {
        return string.Empty;
    }

    public override string GetMenuText()
    {
        return string.Empty;
    }

    public override string GetMenuText_NextLevel()
    {
        return string.Empty;
    }

    public override int GetTuCost()
    {
        if ((bool)item)
        {
            Item_Consumable_Combat_Attack item_Consumable_Combat_Attack = item as Item_Consumable_Combat_Attack;
            if ((bool)item_Consumable_Combat_Attack)
            {
                return item_Consumable_Combat_Attack.GetTuCost(_casterTuMod);
            }
        }
        // Example: baseTuCost 0 with _casterTuMod 2 gives 2, which is raised to the minimum of 5.
        int tuCost = baseTuCost + _casterTuMod;
        if (tuCost < 5)
        {
            tuCost = 5;
        }
        return tuCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        if ((bool)item)
        {
            Item_Consumable_Combat_Attack item_Consumable_Combat_Attack = item as Item_Consumable_Combat_Attack;
            if ((bool)item_Consumable_Combat_Attack)
            {
                return item_Consumable_Combat_Attack.GetTooltip(tooltip);
            }
        }
        return GetTuCost();
    }

    /// <summary>
    /// Waits for the item's own combat coroutine to finish. Complete is called even when no item is
    /// set.
    /// </summary>
    public override IEnumerator Execute()
    {
        if ((bool)item)
        {
            yield return StartCoroutine(item.ActivateCombatUse(_caster, _target));
        }
        Complete(0.1f);
    }
}
