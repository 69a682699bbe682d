/*
 * Custom Armor is a passive that keeps a PASSIVE_CustomArmor component on its owner in step with
 * its leveled stats. Init marks the ability passive and calls SetLeveledStats, which picks the
 * light, medium and heavy armor values for the invested points and then pushes them through
 * UpdatePassive. UpdatePassive finds or adds the component once, caches it, and on each call
 * copies the current values and a back-reference. The text methods describe the same values and
 * add the sponsor clauses at two and three points.
 */
using System;
using UnityEngine;

[Serializable]
public class Ability_CustomArmor : Ability
{
    private PASSIVE_CustomArmor _passiveEffect;

    /// <summary>
    /// The three armor-type values change with points; dmg and factionBoost keep their constructor
    /// values because SetLeveledStats never sets them.
    /// </summary>
    private float LIGHT_dmg;
    private float MEDIUM_crit;
    private int HEAVY_tuMod;
    private float dmg;
    private float heal;
    private float factionBoost;

    public Ability_CustomArmor()
    {
        // set starting values
        LIGHT_dmg = 0.05f;
        MEDIUM_crit = 0.05f;
        HEAVY_tuMod = 10;
        dmg = 0.05f;
        heal = 0.05f;
        factionBoost = 0.02f;
    }

    public override void Init()
    {
        _name = "Custom Armor";
        IsPassive = true;

        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Zero and one points share a tier, and any other count keeps the previous values, though
        // UpdatePassive still runs.
        switch (points)
        {
            case 0:
            case 1:
                LIGHT_dmg = 0.03f;
                MEDIUM_crit = 0.05f;
                HEAVY_tuMod = 10;
                break;
            case 2:
                LIGHT_dmg = 0.05f;
                MEDIUM_crit = 0.07f;
                HEAVY_tuMod = 15;
                break;
            case 3:
                LIGHT_dmg = 0.08f;
                MEDIUM_crit = 0.1f;
                HEAVY_tuMod = 25;
                break;
        }
        UpdatePassive();
    }

    public override void UpdatePassive()
    {
        // Without an owner there is no object to hold the component, so no values are pushed.
        if (_owner == null)
        {
            Debug.LogError("Owner is null!");
            return;
        }

        // The lookup happens only while nothing is cached; later calls reuse the cached component
        // and just refresh its fields.
        if (_passiveEffect == null)
        {
            // A component already on the owner is reused instead of adding a second one.
            _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_CustomArmor>();
            if (_passiveEffect == null)
                _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_CustomArmor>();
        }

        // These fields are overwritten on every call, so the passive carries the result of the
        // latest SetLeveledStats.
        _passiveEffect.abilityLevel = PointsInvested();
        _passiveEffect.LIGHT_dmg = LIGHT_dmg;
        _passiveEffect.MEDIUM_crit = MEDIUM_crit;
        _passiveEffect.HEAVY_tuMod = HEAVY_tuMod;
        _passiveEffect.dmg = dmg;
        _passiveEffect.factionBoost = factionBoost;
        _passiveEffect.reference = this;
    }

    public override string GetDescriptiveText()
    {
        string t = string.Empty;
        t += "You make aftermarket mods to your armor.\n";
        t += "(But don't tell anyone, it's not strictly street-legal.)\n";
        t += "When combat begins, you gain an effect :\n";
        t += lightArmorText + "Damage dealt boosted " + lC + Mathf.Round(LIGHT_dmg * 100) + "%" + lCe + ".";
        t += mediumArmorText + "Crit chance boosted " + lC + Mathf.Round(MEDIUM_crit * 100) + "%" + lCe + ".";
        t += heavyArmorText + "Time Unit costs reduced by " + lC + HEAVY_tuMod + lCe + ".";
        // The sponsor text appears from two points, and the regen wording is added from three.
        if (PointsInvested() >= 2)
        {
            t += "\n\n<color=#feaf35>Corp Sponsor</color> : When combat begins, gain a buff ";
            if (PointsInvested() >= 3)
                t += "and " + regenWord + " ";
            t += "if you have positive rep with the maker of your armor. ";
            t += "Higher rep improves effect.";
        }
        return t;
    }

    public override string GetMenuText()
    {
        string t = GetDescriptiveText();
        // Below one point both locked-rank previews are appended; at one point only the rank-three
        // preview is added.
        if (PointsInvested() < 1)
            t += "\n" + _rankTwoTextPreview + lG + "Gain a buff at the start of combat if you have positive rep with the maker of your armor." + lCe;
        if (PointsInvested() < 2)
            t += "\n" + _rankThreeTextPreview + lG + "Gain Regeneration to heal at the start of combat if you have positive rep with the maker of your armor." + lCe;
        return t;
    }

    public override string GetMenuText_NextLevel()
    {
        string t = string.Empty;
        t += lightArmorText + "Damage dealt boosted " + lC + Mathf.Round(LIGHT_dmg * 100) + "%" + lCe + ".";
        t += mediumArmorText + "Crit chance boosted " + lC + Mathf.Round(MEDIUM_crit * 100) + "%" + lCe + ".";
        t += heavyArmorText + "Time Unit costs reduced by " + lC + HEAVY_tuMod + lCe + ".";
        // Only the next rank's unlock is described, and at three or more points neither is added.
        if (PointsInvested() == 1)
            t += "\n" + _rankTwoText + lC + "Gain a buff at the start of combat if you have positive rep with the maker of your armor." + lCe;
        if (PointsInvested() == 2)
            t += "\n" + _rankThreeText + lC + "Gain Regeneration to heal at the start of combat if you have positive rep with the maker of your armor." + lCe;
        return t;
    }
}
