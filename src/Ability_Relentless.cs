/*
 * Runs a passive ability that sets damage-reduction and heal values from the points invested and
 * copies them onto a PASSIVE_Relentless component on the owner's GameObject. Init sets the name
 * and passive flag, then calls SetLeveledStats, which picks the values and calls UpdatePassive, so
 * the component is refreshed whenever the level is reapplied. UpdatePassive finds or adds that
 * component on first use and caches it. The text methods read the same fields and turn fractions
 * into percents wrapped in the lC/lCe markup.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Corale.Colore.Razer.Keypad;
using Boo.Lang.Runtime;

[System.Serializable]
public class Ability_Relentless : Ability
{
    public Ability_Relentless()
    {
        // The regen fraction is set only here and is not changed by level; UpdatePassive passes it
        // on only from three points up, and 0.01 is displayed as 1%.
        regen = 0.01f;
    }
    public override void Init()
    {
        _name = "Relentless";
        IsPassive = true;
        SetLeveledStats(PointsInvested());
    }
    public override void SetLeveledStats(int points)
    {
        // Zero and one points share the rank-one values. Any other count, such as 4, only logs and
        // keeps the previous values, but UpdatePassive still runs afterwards.
        switch (points)
        {
            case 0:
            case 1:
                _dmgMod = 0.3f;
                heal = 0.01f;
                break;
            case 2:
                _dmgMod = 0.4f;
                heal = 0.02f;
                break;
            case 3:
                _dmgMod = 0.5f;
                heal = 0.03f;
                break;
            default:
                Debug.Log("ERROR: Could not find a case for PointsInvested() = " + points);
                break;
        }
        UpdatePassive();
    }
    public override void UpdatePassive()
    {
        // With no owner the component lookup is skipped, and the check below returns unless a
        // component is already cached.
        if (_owner == null)
        {
            Debug.LogError("Owner is null!");
        }
        else if (_passiveEffect == null)
        {
            // Reuses an existing component first, so repeated updates never add a second one to
            // the GameObject.
            _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_Relentless>();
            if (_passiveEffect == null)
                _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_Relentless>();
        }
        if (_passiveEffect == null)
            return;
        _passiveEffect.abilityLevel = PointsInvested();
        _passiveEffect.dmgMod = _dmgMod;
        _passiveEffect.heal = heal;
        _passiveEffect.reference = this;

        // Below three points regen is not written, so the component keeps whatever regen value it
        // already had.
        if (PointsInvested() >= 3)
            _passiveEffect.regen = regen;
    }
    public override string GetDescriptiveText()
    {
        var txt = string.Empty;

        if (PointsInvested() >= 3)
            txt = "Heal for " + lC + Mathf.Round(regen * 100) + "%" + lCe + " of health each turn. ";
        txt += "When you gain a malfunction you heal for " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of your maximum health. ";

        txt += "When you shutdown from malfunctions you " + tauntWord + " all enemies for 1 turn";
        // The cleanse clause is added only from two points, so three points reads "..., cleanse
        // all debuffs, and take 50% reduced damage for 2 turns."
        if (PointsInvested() >= 2)
            txt += ", cleanse all debuffs,";
        txt += " and take " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " reduced damage for 2 turns. ";
        
        return txt;
    }
    public override string GetMenuText()
    {
        var txt = GetDescriptiveText();

        if (PointsInvested() < 1)
            txt += "\n" + _rankTwoTextPreview + lG + "When you shutdown, cleanse all debuffs on you." + lCe;
        if (PointsInvested() < 2)
            txt += "\n" + _rankThreeTextPreview + lG + "Heal for " + Mathf.Round(regen * 100) + "% of health each turn." + lCe;
        
        return txt;
    }
    public override string GetMenuText_NextLevel()
    {
        string txt = string.Empty;
        txt += "Every malfunction heals you for " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of your maximum health. ";

        txt += "When you shutdown, you take " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " reduced damage for 2 turns. ";


        // Rank text is appended only at exactly one or two points, so nothing extra is shown at
        // zero or three.
        if (PointsInvested() == 1)
            txt += "\n" + _rankTwoText + lC + "When you shutdown, cleanse all debuffs on you. " + lCe;
        if (PointsInvested() == 2)
            txt += "\n" + _rankThreeText + lC + "Heal for " + Mathf.Round(regen * 100) + "% of health each turn." + lCe;

        return txt;
    }

    PASSIVE_Relentless _passiveEffect;
    float heal;
    float regen;
}
