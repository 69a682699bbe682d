/*
 * Runs a passive ability whose level-dependent numbers are set by SetLeveledStats and copied into
 * a PASSIVE_RollingThunder component on the owner's game object. UpdatePassive finds or creates
 * that component and caches it. Init calls SetLeveledStats, which calls UpdatePassive, so an owner
 * must already be assigned or the component is never set up. ThirdRail deals a hit scaled by
 * critBonusDmg and then applies shock. Zzzap counts calls against shocked targets and, on every
 * third one, rolls for damage to adjacent targets. The three text methods build tooltip strings
 * from the same fields, so they show whatever values the last SetLeveledStats call left.
 */
using System;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Ability_RollingThunder : Ability
{
    /// <summary>
    /// Cached component on the owner's game object; filled lazily by UpdatePassive and reused on
    /// later updates.
    /// </summary>
    private PASSIVE_RollingThunder _passiveEffect;

    /// <summary>
    /// Stack cap for the crit boost as a fraction; SetLeveledStats always sets it to 33 times
    /// critBoost.
    /// </summary>
    private float critBoostMax;

    /// <summary>
    /// Crit chance gained per stack as a fraction, so 0.02 means 2 percent.
    /// </summary>
    private float critBoost;

    /// <summary>
    /// Multiplier passed to CalculateDamageRange in ThirdRail; it is copied to the passive
    /// component only at 3 or more points.
    /// </summary>
    private float critBonusDmg;

    /// <summary>
    /// Percent chance from 0 to 100, compared against an integer roll of 1 to 100 in Zzzap.
    /// </summary>
    private int shockAdjChance;

    /// <summary>
    /// Fraction of weapon damage dealt to adjacent targets by Zzzap.
    /// </summary>
    private float shockAdjDamage;

    /// <summary>
    /// Counts Zzzap calls against shocked targets; it is reset to 0 on every third call, whatever
    /// the roll gives.
    /// </summary>
    private int shockCrit;

    /// <summary>
    /// These defaults hold only until Init runs; for 0 to 3 points SetLeveledStats then overwrites
    /// critBoost, critBoostMax and shockAdjChance.
    /// </summary>
    public Ability_RollingThunder()
    {
        this.critBoostMax = 1f;
        this.critBoost = 0.02f;
        this.critBonusDmg = 1f;
        this.shockAdjChance = 15;
        this.shockAdjDamage = 0.3f;
    }

    public override void Init()
    {
        this._name = "Rolling Thunder";
        this.IsPassive = true;
        // This also pushes the stats into the passive component, so the owner must be assigned
        // before Init.
        this.SetLeveledStats(this.PointsInvested());
    }

    /// <summary>
    /// For a points value outside 0 to 3, no branch matches, so the fields keep their previous
    /// values and UpdatePassive still runs.
    /// </summary>
    public override void SetLeveledStats(int points)
    {
        int level = points;

        if (level == 0 || level == 1)
        {
            this.critBoost = 0.01f;
            // At 1 point this gives 0.01 * 33 = 0.33, shown as 33 percent; level 2 gives 66
            // percent and level 3 gives 99 percent.
            this.critBoostMax = this.critBoost * 33;
            this.shockAdjChance = 15;
        }
        else if (level == 2)
        {
            this.critBoost = 0.02f;
            this.critBoostMax = this.critBoost * 33;
            this.shockAdjChance = 15;
        }
        else if (level == 3)
        {
            this.critBoost = 0.03f;
            this.critBoostMax = this.critBoost * 33;
            // Only rank 3 doubles the adjacent-shock chance from 15 to 30.
            this.shockAdjChance = 30;
        }

        // Called after the fields are set, so the component receives the new values.
        this.UpdatePassive();
    }

    public override void UpdatePassive()
    {
        // Without an owner there is no game object to hold the component, so it returns after
        // logging.
        if (this._owner == null)
        {
            Debug.LogError("Owner is null!");
            return;
        }

        if (this._passiveEffect == null)
        {
            // An existing component is reused before a new one is added, so the object never gets
            // a second copy from this path.
            this._passiveEffect = ((PASSIVE_RollingThunder) this._owner.gameObject.GetComponent(typeof(PASSIVE_RollingThunder)));

            if (this._passiveEffect == null)
            {
                this._passiveEffect = ((PASSIVE_RollingThunder) this._owner.gameObject.AddComponent(typeof(PASSIVE_RollingThunder)));
            }
        }

        // These values are rewritten on every call, so the component always reflects the latest
        // level.
        this._passiveEffect.abilityLevel = this.PointsInvested();
        this._passiveEffect.critBoost = this.critBoost;
        this._passiveEffect.critBoostMax = this.critBoostMax;
        // Gives the component a back-reference to this ability, presumably so it can call
        // ThirdRail and Zzzap.
        this._passiveEffect.reference = this;

        // Below 3 points the component's critBonusDmg is not assigned here, so it keeps whatever
        // value it already had.
        if (this.PointsInvested() >= 3)
        {
            this._passiveEffect.critBonusDmg = this.critBonusDmg;
        }
    }

    /// <summary>
    /// t is the target and c the caster. The caster is recorded even if the alive checks below
    /// fail.
    /// </summary>
    public virtual void ThirdRail(Character t, Character c)
    {
        if (!this._caster)
        {
            this._caster = c;
        }

        if (t && c && t.GetIsAlive() && c.GetIsAlive())
        {
            this.SetCasterAndTarget(c, t);
            // The damage range is computed from critBonusDmg, so 1 means a full weapon-damage
            // roll.
            this.CalculateDamageRange(this.critBonusDmg);
            // The float overload of Random.Range is used here, so both dmgMin and dmgMax can be
            // returned.
            var finalDamage = UnityEngine.Random.Range(this.dmgMin, this.dmgMax);
            this.InflictDamage(t, c, finalDamage, true, true, true);
            // Shock is applied after the damage, and only when both characters were alive before
            // the hit.
            this.ApplyShock(t, c);
        }
    }

    public virtual void Zzzap(Character t, Character c)
    {
        // Calls against targets without shock return here and do not advance the chain counter.
        if (!this.HasShock(t))
        {
            return;
        }

        // The counter advances before the alive checks, so a hit on a dead target still counts
        // toward the chain.
        this.shockCrit++;

        if (this.shockCrit >= 3)
        {
            // Example trace: calls one and two return at the else branch, and call three resets
            // the counter to 0. With a chance of 15, a roll of 12 continues and a roll of 16
            // returns.
            this.shockCrit = 0; //reset chain counter

            //chance roll
            if (UnityEngine.Random.Range(1, 101) <= this.shockAdjChance)
            {
                //success!
            }
            else
            {
                // A failed roll still consumes the chain, so the next chance comes only after
                // three more shocked hits.
                return;
            }
        }
        else
        {
            return;
        }

        UnityEngine.Debug.Log("Zzzzzzap!");

        if (!this._caster)
        {
            this._caster = c;
        }

        if (t && c && t.GetIsAlive() && c.GetIsAlive())
        {
            // Only the target and the damage fraction are passed in; caster context comes from
            // _caster, which is set just above.
            this.AdjacentShock(t, this.shockAdjDamage);
        }
    }

    /// <summary>
    /// Percentages are shown as Mathf.Round(fraction * 100), so a critBoost of 0.02 shows as 2. The
    /// shock wording, amount and duration come from inherited members.
    /// </summary>
    public override string GetDescriptiveText()
    {
        var s = string.Empty;
        s = RuntimeServices.op_Addition(s,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("Damaging a target boosts your crit chance ", this.lC),
                            Mathf.Round(this.critBoost * 100)), "%"), this.lCe), " until the end of your turn. "));
        s = RuntimeServices.op_Addition(s,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(" This effect can stack up to ", this.lC),
                            Mathf.Round(this.critBoostMax * 100)), "%"), this.lCe), ". "));

        // The rank-3 paragraph is added before the rank-2 paragraph, so at 3 points the
        // bonus-damage text comes first.
        if (this.PointsInvested() >= 3)
        {
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition("\n\nEvery 3rd crit deals ", this.lC),
                                        Mathf.Round(this.critBonusDmg * 100)), "%"), this.lCe),
                            " bonus weapon damage and will "), this.shockWord),
                    " the target, reducing Energy "));
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition("resistance ", Mathf.Round(this.shockAmount * 100)), "% for "),
                        this.shockDuration), " turns."));
        }

        // Both this paragraph and the one above appear at 3 points; at 0 or 1 point neither
        // appears.
        if (this.PointsInvested() >= 2)
        {
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(
                                            RuntimeServices.op_Addition(
                                                RuntimeServices.op_Addition(
                                                    RuntimeServices.op_Addition(
                                                        RuntimeServices.op_Addition(
                                                            RuntimeServices.op_Addition(
                                                                "\n\nEvery 3rd crit against a ",
                                                                this.shockWordAlt), " target has a "), this.lC),
                                                    this.shockAdjChance), "%"), this.lCe),
                                        " chance to deal "), this.lC), Mathf.Round(this.shockAdjDamage * 100)), "%"), this.lCe),
                    " weapon damage to adjacent targets. "));
        }

        return s;
    }

    /// <summary>
    /// Adds preview text for ranks not yet reached after the current description. At 0 points both
    /// previews are added; at 1 point only the rank-3 preview is added; at 2 or more, none.
    /// </summary>
    public override string GetMenuText()
    {
        var s = this.GetDescriptiveText();

        if (this.PointsInvested() < 1)
        {
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(
                                            RuntimeServices.op_Addition("\n", this._rankTwoTextPreview),
                                            this.lG), "Every 3rd crit against a Shocked target has a "), this.shockAdjChance), "% chance to deal "),
                            Mathf.Round(this.shockAdjDamage * 100)), "% weapon damage to adjacent targets."), this.lCe));
        }

        // At 0 points this runs after the block above, so the rank-3 preview follows the rank-2
        // preview.
        if (this.PointsInvested() < 2)
        {
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this._rankThreeTextPreview),
                                this.lG), "Every 3rd crit deals "), Mathf.Round(this.critBonusDmg * 100)),
                    "% bonus weapon damage and will Shock the target, reducing Energy "));
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition("resistance ", Mathf.Round(this.shockAmount * 100)), "% for "),
                            this.shockDuration), " turns."), this.lCe));
        }

        return s;
    }

    /// <summary>
    /// Every value comes from the current fields, as set by the last SetLeveledStats call; none is
    /// computed for a higher points value.
    /// </summary>
    public override string GetMenuText_NextLevel()
    {
        var s = string.Empty;
        s = RuntimeServices.op_Addition(s,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(RuntimeServices.op_Addition("Crit boosted ", this.lC), Mathf.Round(this.critBoost * 100)),
                        "%"), this.lCe), " and "));
        s = RuntimeServices.op_Addition(s,
            RuntimeServices.op_Addition(
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(RuntimeServices.op_Addition("stacks up to ", this.lC),
                            Mathf.Round(this.critBoostMax * 100)), "%"), this.lCe), ". "));

        // At 2 and 3 points the adjacent-damage line is included.
        if (this.PointsInvested() >= 2)
        {
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(
                                            RuntimeServices.op_Addition(
                                                RuntimeServices.op_Addition(
                                                    RuntimeServices.op_Addition(
                                                        RuntimeServices.op_Addition(this.lC, this.shockAdjChance),
                                                        "%"), this.lCe), " chance for 3rd crit against "), this.shockWordAlt),
                                    " targets to deal "), this.lC), Mathf.Round(this.shockAdjDamage * 100)), "%"), this.lCe),
                    " weapon damage."));
        }

        // At 1 point this adds the rank-2 text; at 2 points the rank-3 text is added instead. At 0
        // or 3 points only the crit lines remain.
        if (this.PointsInvested() == 1)
        {
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this._rankTwoText), this.lC),
                                        "Every 3rd crit against a Shocked target has a "), this.shockAdjChance), "% chance to deal "),
                            Mathf.Round(this.shockAdjDamage * 100)), "% weapon damage to adjacent targets."), this.lCe));
        }

        if (this.PointsInvested() == 2)
        {
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", this._rankThreeText), this.lC),
                            "Every 3rd crit deals "), Mathf.Round(this.critBonusDmg * 100)),
                    "% bonus weapon damage and will Shock the target, reducing Energy "));
            s = RuntimeServices.op_Addition(s,
                RuntimeServices.op_Addition(
                    RuntimeServices.op_Addition(
                        RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition("resistance ", Mathf.Round(this.shockAmount * 100)), "% for "),
                            this.shockDuration), " turns."), this.lCe));
        }

        // At 0 points the result holds only the two crit sentences, using the level-0 stats of 1
        // and 33 percent.
        return s;
    }
}
