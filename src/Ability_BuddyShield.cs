/*
 * Implements a gunslinger ability that lets the caster hide behind an ally. GetTooltip chooses the
 * buddy: the non-caster in the player array with the highest health, with ties going to the one
 * with the lower damage-take modifier. Execute then adds two cross-linked EFFECT_BuddyShield
 * components, one on the buddy and one on the caster, and copies the rank-dependent values into
 * them. Execute only reads buddy, so it depends on GetTooltip having run first; with no buddy it
 * only logs. effectActive blocks reuse until EffectEnded clears it and starts the cooldown.
 */
using System.Collections;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using System.Collections.Generic;

[System.Serializable]
public class Ability_BuddyShield : Ability
{
    /// <summary>
    /// Damage reduction as a fraction, set by rank in SetLeveledStats; the text shows it rounded to
    /// a percent, so 0.15 shows as 15.
    /// </summary>
    private float dmgShield = 0.1f;

    /// <summary>
    /// Copied into the effects only at rank 3 or higher.
    /// </summary>
    private float dmgBarrier = 0.9f;

    /// <summary>
    /// Buddy health threshold for the medkit, copied into the effects only at rank 2 or higher,
    /// like heal below.
    /// </summary>
    private float health = 0.2f;

    private float heal = 0.2f;

    /// <summary>
    /// Chosen in GetTooltip and read in Execute; stays null when no other live player is found.
    /// </summary>
    private Character buddy;

    /// <summary>
    /// Reset in CombatStart and copied into both effects at rank 2 or higher.
    /// </summary>
    private bool medkit;

    /// <summary>
    /// Set in Execute after the delay and cleared in EffectEnded; while true, RequirementsAreMet
    /// returns false and the tooltip reports failure.
    /// </summary>
    private bool effectActive;

    private string _useReqMetTextA = "Already hiding behind a buddy";

    public override void Init()
    {
        _name = "Buddy Shield";
        _useReqMetText = "Requires 1 buddy to hide behind";
        _useReqMetTextA = "Already hiding behind a buddy";
        _tuMod = 1f;
        _cooldown = 8;
        _isGunslingerAbility = true;
        _abilityCanCrit = false;
        _abilityCanMiss = false;
        // Runs after the base values are set, so the rank values overwrite the field defaults.
        SetLeveledStats(PointsInvested());
    }

    public override void CombatStart()
    {
        // Resetting per combat is what keeps the medkit to one use per combat.
        effectActive = false;
        medkit = false;
    }

    public override void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share the lowest values. Any other count, such as 4, matches no branch,
        // and the earlier dmgShield and _duration stay.
        if (points == 0 || points == 1)
        {
            dmgShield = 0.1f;
            _duration = 3;
        }
        else if (points == 2)
        {
            dmgShield = 0.15f;
            _duration = 4;
        }
        else if (points == 3)
        {
            dmgShield = 0.2f;
            _duration = 5;
        }
    }

    public override string GetDescriptiveText()
    {
        return GetMenuText();
    }

    public override string GetMenuText()
    {
        // Unlocked rank lines are shown in full, and locked ones as previews. At 0 points both
        // previews are added, since 0 is both below 1 and below 2; at 1 point only the rank-three
        // preview is added.
        var txt = string.Empty;
        txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Hide behind your highest health ally for ", lC), _duration), lCe), " turns.\n"));
        txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Damage to you is reduced ", lC), Mathf.Round(dmgShield * 100)), "%"), lCe), ", split with your ally, "));
        txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition("and ", threatWord), " you generate is directed to your ally."));
        if (base.PointsInvested() >= 2)
        {
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nIf your buddy's health dips below ", lC), Mathf.Round(health * 100)), "%"), lCe), " while shielding you, "));
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("deploy a concealed medkit to heal them for ", lC), Mathf.Round(heal * 100)), "%"), lCe), " health. Limit 1 per combat."));
        }
        if (base.PointsInvested() >= 3)
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nOn use, both you and your ally reduce incoming damage by ", lC), Mathf.Round(dmgBarrier * 100)), "%"), lCe), " for 1 turn."));
        if (base.PointsInvested() < 1)
        {
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "If your buddy's health dips below "), Mathf.Round(health * 100)), "% while shielding you, "));
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("deploy a concealed medkit to heal them for ", Mathf.Round(heal * 100)), "% health. Limit 1 per combat."), lCe));
        }
        if (base.PointsInvested() < 2)
        {
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), "On use, both you and your ally reduce incoming damage by "), Mathf.Round(dmgBarrier * 100)), "% for 1 turn."), lCe));
        }
        return txt;
    }

    public override string GetMenuText_NextLevel()
    {
        var txt = string.Empty;
        txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Incoming damage reduced ", lC), Mathf.Round(dmgShield * 100)), "%"), lCe), " "));
        txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("and ", _name), " lasts "), lC), _duration), lCe), " turns. "));
        // Adds only the line that the next rank unlocks: the medkit going from 1 to 2, the barrier
        // going from 2 to 3.
        if (base.PointsInvested() == 1)
        {
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "If your buddy's health dips below "), Mathf.Round(health * 100)), "% while shielding you, "));
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("deploy a concealed medkit to heal them for ", Mathf.Round(heal * 100)), "% health. Limit 1 per combat."), lCe));
        }
        if (base.PointsInvested() == 2)
            txt = RuntimeServices.op_Addition(txt, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), "On use, both you and your ally reduce incoming damage by "), Mathf.Round(dmgBarrier * 100)), "% for 1 turn."), lCe));
        return txt;
    }

    public override int GetTuCost()
    {
        // Rounds the weapon cost scaled by _tuMod to a multiple of 5, then adds the caster
        // modifier. Example: a cost of 20 with _tuMod 1 gives round(4)*5 = 20; with _casterTuMod 0
        // the result is 20.
        var tu = (int) (Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        // Any result under 5, including one made negative by the caster modifier, is raised to 5.
        if (tu < 5) tu = 5;
        return tu;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        var tu = -1;
        tu = GetTuCost();
        var combatArray = CombatManagerScript.GetPlayerArray();
        // bestHealth holds the best health seen so far, cut down to an int. For example, an ally at 57.8
        // stores 57. A later ally at 57.5 still counts as higher and replaces it.
        var bestHealth = 0;
        // Cleared on every call so an ally chosen on an earlier call is not reused.
        buddy = null;

        for (var i = 0; i < combatArray.Length; i++)
        {
            // Null slots and the caster are skipped; only other allies can be chosen.
            if (combatArray[i])
            {
                if (combatArray[i] != _caster)
                {
                    if (combatArray[i].GetHealth() > bestHealth)
                    {
                        buddy = combatArray[i];
                        bestHealth = (int) combatArray[i].GetHealth();
                    }
                    else if (RuntimeServices.EqualityOperator(combatArray[i].GetHealth(), bestHealth) && buddy &&
                             !(combatArray[i].GetDamageTakeMod() >= buddy.GetDamageTakeMod()))
                    {
                        // A tie needs the ally's health to equal the truncated bestHealth exactly.
                        // The ally then replaces the current buddy only when its damage-take
                        // modifier is strictly lower.
                        Debug.Log(RuntimeServices.op_Addition(
                            RuntimeServices.op_Addition(
                                RuntimeServices.op_Addition(
                                    RuntimeServices.op_Addition(
                                        RuntimeServices.op_Addition(buddy, " and "),
                                        combatArray[i]), " have equal health, but "), combatArray[i]),
                            " has more damage reduction - I'ma hide behind them!"));
                        buddy = combatArray[i];
                    }
                }
            }
        }

        tooltip.text_TU.text = RuntimeServices.op_Addition(tu.ToString(), " Time Units");
        tooltip.text_title.text = _name;
        if (buddy)
        {
            tooltip.SetDamageHeader(RuntimeServices.op_Addition("HIDE BEHIND ", buddy.GetName().ToUpper()));
            tooltip.text_special.text =
                RuntimeServices.op_Addition(RuntimeServices.op_Addition("Hide behind ", buddy.GetName()), "! ");
        }

        // Stored before the failure checks below.
        tooltipCreated = tooltip;
        // The two checks are independent, so both failure messages can be raised on the same call.
        if (!buddy) AbilityFail(_useReqMetText);
        if (effectActive) AbilityFail(_useReqMetTextA);
        return tu;
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        // Fetches the combat manager on first use if it is not yet set.
        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
        Character[] combatArray = CombatManagerScript.GetPlayerArray();
        // Counts array entries, caster included, so it only ensures that there are at least two
        // slots. Whether a buddy is actually available is decided in GetTooltip.
        if (Extensions.get_length(combatArray) <= 1 || effectActive) return false;
        return true;
    }

    public override void EffectEnded()
    {
        // The cooldown starts here, when the shield ends, rather than when the ability is used.
        effectActive = false;
        SetCooldownRemaining(_cooldown);
    }

    public override IEnumerator Execute()
    {
        if (buddy)
        {
            DoShout();
            DoChromaEffect();
            PlaySound("event:/abilities/smuggler/buddy_shield");
            // The shout, chroma effect and sound play first; the shield is only applied after the
            // one-second wait.
            yield return new WaitForSeconds(1);
            effectActive = true;
            // Both components share buddy and caster but differ in target: the buddy for this one,
            // the caster for the second.
            var shield = buddy.gameObject.AddComponent<EFFECT_BuddyShield>();
            shield.buddy = buddy;
            shield.caster = _caster;
            shield.target = buddy;
            shield.dmgShield = dmgShield;
            shield.duration = _duration;
            // Below rank 2 these fields are not assigned, so the effect keeps whatever values it
            // starts with.
            if (PointsInvested() >= 2)
            {
                shield.health = health;
                shield.heal = heal;
                shield.medkit = medkit;
            }

            if (PointsInvested() >= 3) shield.dmgBarrier = dmgBarrier;
            shield.reference = this;
            // Init runs on the buddy's component before the caster's component exists and before
            // the two are linked.
            shield.Init();
            var casterShield = _caster.gameObject.AddComponent<EFFECT_BuddyShield>();
            casterShield.buddy = buddy;
            casterShield.caster = _caster;
            casterShield.target = _caster;
            casterShield.dmgShield = dmgShield;
            casterShield.duration = _duration;
            if (PointsInvested() >= 2)
            {
                casterShield.health = health;
                casterShield.heal = heal;
                casterShield.medkit = medkit;
            }

            if (PointsInvested() >= 3) casterShield.dmgBarrier = dmgBarrier;
            casterShield.reference = this;
            // Each component gets references to both components, so either one can reach its
            // partner.
            shield.casterVersion = casterShield;
            shield.buddyVersion = shield;
            casterShield.casterVersion = casterShield;
            casterShield.buddyVersion = shield;
            casterShield.Init();
        }
        else
            Debug.Log("Something broke. There ain't no buddy");

        // Set before Complete; the actual cooldown is applied later in EffectEnded.
        Override_IgnoreCooldown = true;
        Complete(0.1f);
    }
}
