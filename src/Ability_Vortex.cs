/*
 * Defines a passive placeholder ability flagged as not yet implemented, with no cooldown or
 * damage, a lock icon, and menu text taken from nyiText.
 */
using System.Collections;
using UnityEngine;

[System.Serializable]
public class Ability_Vortex : Ability
{
    public override void Init()
    {
        _cooldown = 0;
        _dmgMod = 0;
        _icon = "Upgrade_Lock";
        _name = "* NYI * " + "Vortex ";
        IsPassive = true;
        IsNYI = true;
    }

    public override string GetDescriptiveText() { return string.Empty; }

    public override string GetMenuText()
    {
        return nyiText;
    }

    /// <summary>
    /// Not an iterator, so Complete runs as soon as Execute is called, and the returned enumerator
    /// over an empty array ends on its first step.
    /// </summary>
    public override IEnumerator Execute()
    {
        Complete(0.1f);
        return new object[0].GetEnumerator();
    }
    public override int GetTuCost()
    {
        Debug.Log("Base TU Cost: " + _baseTuCost);
        return _baseTuCost;
    }

    //TOOLTIP
    public override int GetTooltip(FloatingTooltipController tooltipObject)
    {
        int totalTuCost = -1;
        totalTuCost = GetTuCost();

        return totalTuCost;
    }
}
