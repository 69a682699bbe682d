/*
 * Cry Havoc is a team shout. Execute makes one crit check for the caster, then ApplyEffect gives
 * every non-null player character a new EFFECT_CryHavoc. What that effect holds depends on whether
 * the ally is above the health cutoff or at or below it. Init sets the base ability values and
 * then calls SetLeveledStats, which replaces the constructor defaults for damage boost and
 * reduction according to invested points. The text methods build tooltip and menu strings from the
 * same fields, with extra clauses at two and three points, so changing a stat also changes what
 * players read.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_CryHavoc : Ability
{
    /// <summary>
    /// These are fractions of 1, and the text methods show them as whole percentages through
    /// Mathf.Round(x * 100), so 0.05 is shown as 5.
    /// </summary>
    private float dmgReduction;
    private float dmgBoost;
    private float critBoost;
    private float heal;
    /// <summary>
    /// This health fraction decides between the two branches in ApplyEffect; 0.5 means half of max
    /// health.
    /// </summary>
    private float cutoff;
    private float critShout;

    public Ability_CryHavoc()
    {
        dmgReduction = 0.05f;
        dmgBoost = 0.05f;
        critBoost = 0.15f;
        heal = 0.05f;
        cutoff = 0.5f;
        critShout = 0.3f;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tuCost = -1;
        tuCost = GetTuCost();
        tooltip.text_TU.text = (tuCost.ToString()) + " Time Units";
        tooltip.text_title.text = _name;
        string t = "";
        t += "\nIf ally health is above " + Mathf.Round(cutoff * 100) + "%, boost damage";
        // The crit and heal clauses appear only from three invested points, the same threshold
        // ApplyEffect uses.
        if (PointsInvested() >= 3)
            t += " and crit chance. ";
        else
            t += ". ";
        t += "If below " + Mathf.Round(cutoff * 100) + "%, reduce damage";
        if (PointsInvested() >= 3)
            t += " taken and heal for " + Mathf.Round(heal * 100) + "% of max health.\n";
        else
            t += " taken.\n";
        tooltip.text_special.text = t;

        tooltipCreated = tooltip;
        return tuCost;
    }

    public override string GetDescriptiveText()
    {
        string t = string.Empty;
        t += "Inspire the team with a rallying battle cry!\n";
        t += "If ally health is above " + Mathf.Round(cutoff * 100) + "%, boost damage they deal ";
        if (PointsInvested() >= 3)
            t += "and crit chance ";
        t += "by " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + " for " + lC + "1" + lCe + " turn.\n";
        t += "If ally health is below " + Mathf.Round(cutoff * 100) + "%, reduce damage taken " + lC + Mathf.Round(dmgReduction * 100) + "%" + lCe + " for " + _duration + " turns";
        if (PointsInvested() >= 3)
            t += " and heal " + lC + Mathf.Round(heal * 100) + "%" + lCe + " of their max health. ";
        else
            t += ". ";
        // The crit shout sentence needs two points, the same threshold ApplyEffect uses before
        // copying critShout.
        if (PointsInvested() >= 2)
            t += "\n\nIf " + _name + " critically hits, allies gain a bonus " + lC + Mathf.Round(critShout * 100) + "%" + lCe + " damage reduction for 1 turn. ";
        return t;
    }

    public override string GetMenuText()
    {
        string t = GetDescriptiveText();
        // Below one point both the rank-two and rank-three previews are appended; at one point
        // only the rank-three preview is added.
        if (PointsInvested() < 1)
            t += "\n" + _rankTwoTextPreview + lG + "If " + _name + " critically hits, allies gain a bonus " + Mathf.Round(critShout * 100) + "% damage reduction for 1 turn." + lCe;
        if (PointsInvested() < 2)
        {
            t += "\n" + _rankThreeTextPreview + lG + "If health is above " + Mathf.Round(cutoff * 100) + "%, crit ";
            t += "chance is boosted " + Mathf.Round(dmgBoost * 100) + "%. If health is below " + Mathf.Round(cutoff * 100) + "%, ";
            t += "heal for " + Mathf.Round(heal * 100) + "% of max health." + lCe;
        }
        return t;
    }

    public override string GetMenuText_NextLevel()
    {
        string t = string.Empty;
        t += "Boost damage " + lC + Mathf.Round(dmgBoost * 100) + "%" + lCe + " or ";
        t += "damage reduced " + lC + Mathf.Round(dmgReduction * 100) + "%" + lCe + ".";
        // Only the next rank is described: one point shows the rank-two bonus, two points the
        // rank-three bonus, and three or more shows neither.
        if (PointsInvested() == 1)
            t += "\n" + _rankTwoText + lC + "If " + _name + " critically hits, allies gain a bonus " + Mathf.Round(critShout * 100) + "% damage reduction for 1 turn. " + lCe;
        if (PointsInvested() == 2)
        {
            t += "\n" + _rankThreeText + lC + "If health is above " + Mathf.Round(cutoff * 100) + "%, crit ";
            t += "chance increases " + Mathf.Round(dmgBoost * 100) + "%. If health is below " + Mathf.Round(cutoff * 100) + "%, ";
            t += "heal for " + Mathf.Round(heal * 100) + "% of max health." + lCe;
        }
        return t;
    }

    public override int GetTuCost()
    {
        // The weapon cost is scaled by _tuMod, snapped to a multiple of 5, then shifted by the
        // caster modifier; for example TUCost 20 with _tuMod 0.5 gives 20/5*0.5 = 2, then 2*5 =
        // 10, plus _casterTuMod, and the result is floored at 5.
        int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (cost < 5)
            cost = 5;
        return cost;
    }

    public override void Init()
    {
        _name = "Cry Havoc";
        _cooldown = 6;
        _dmgMod = 0;
        _tuMod = .5f;
        _duration = 3;
        _abilityCanCrit = true;
        Crit_Pierce_Shields = true;

        // Leveled stats are applied last, replacing the constructor defaults for dmgReduction and
        // dmgBoost.
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Zero and one points share a tier, and any other count leaves the current values in
        // place.
        switch (points)
        {
            case 0:
            case 1:
                dmgReduction = 0.1f;
                dmgBoost = 0.15f;
                break;
            case 2:
                dmgReduction = 0.15f;
                dmgBoost = 0.17f;
                break;
            case 3:
                dmgReduction = 0.2f;
                dmgBoost = 0.2f;
                break;
        }
    }

    public override IEnumerator Execute()
    {
        PlayPositionalFMODEvent("event:/abilities/soldier/hit_the_deck", _caster);
        DoChromaEffect();
        var e = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/CryHavoc/Soldier_CryHavoc_Effect"), _caster.GetTab().gameObject.transform.position, Quaternion.identity);
        // After parenting to the caster's tab, local scale and position are reset so the effect
        // sits centred on it at unit scale.
        e.transform.parent = _caster.GetTab().gameObject.transform;
        e.transform.localScale = Vector3.one;
        e.transform.localPosition = Vector3.zero;
        // The crit is rolled once per cast, so every ally gets the same result.
        var crit = CheckForCrit(null, _caster);
        if (crit)
            Debug.Log(this + " critical shout!");
        Character[] targets = CombatManagerScript.GetPlayerArray();
        foreach (Character ui in targets)
        {
            // Empty or destroyed entries in the player array are skipped.
            if (ui)
                ApplyEffect(ui, crit);
        }
        Complete(0.5f);
        // Nothing is yielded; all the work is done before an empty enumerator is returned.
        return UnityRuntimeServices.EmptyEnumerator;
    }

    private void ApplyEffect(Character target, bool isCrit)
    {
        // Any Cry Havoc effect already on the target gets RemoveEffect before a new component is
        // added, so each cast leaves a freshly configured buff.
        EFFECT_CryHavoc buff = target.gameObject.GetComponent<EFFECT_CryHavoc>();
        if (buff)
            buff.RemoveEffect();
        buff = target.gameObject.AddComponent<EFFECT_CryHavoc>();
        buff.target = target;
        buff.caster = _caster;
        if (PointsInvested() >= 2)
        {
            // critShout is copied only with two or more points and a critical cast; otherwise the
            // buff keeps its own value.
            if (isCrit)
                buff.critShout = critShout;
        }
        // The test is strictly greater: with max health 100 and cutoff 0.5, 51 health takes the
        // boost branch while exactly 50 takes the reduction branch.
        if (target.GetCurrentHealth() > target.GetMaxHealth() * cutoff)
        {
            buff.dmgBoost = dmgBoost;
            if (PointsInvested() >= 3)
                buff.critBoost = dmgBoost;
            buff.duration = 1;
        }
        else
        {
            buff.dmgReduction = dmgReduction;
            if (PointsInvested() >= 3)
            {
                // The heal amount is truncated to int, so max health 130 times 0.05 gives 6; the
                // same amount is added as caster threat before the health is restored.
                this.AddGenericThreat(_caster, (int)(target.GetMaxHealth() * heal));
                target.RestoreHealth((int)(target.GetMaxHealth() * heal), _name);
            }
            buff.duration = _duration;
        }
        // Init is called only after every field above has been set.
        buff.Init();
    }
}
