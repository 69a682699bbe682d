/*
 * A two-phase ability for a summoned construct. The first use deploys it through the
 * PASSIVE_SummonBolty component, and later uses spend junk to put a heal-over-time on it.
 * SetLeveledStats picks stats by points invested, and UpdatePassive copies them into that passive
 * component. RequirementsAreMet and GetTooltip fill in the cached construct and junkScript, which
 * HealBolty needs already set. The phase goes back to 1 when combat starts or ends and when the
 * construct ends, but RefreshDisplay puts it back to 2 once three or more points are invested.
 */
using System;
using System.Collections;
using UnityEngine;
[Serializable]
public class Ability_Summon_Bolty : Ability
{
    /// <summary>
    /// Defaults. The reactivation, junk-gain and shoot values are never changed here and are only
    /// forwarded to the passive component by UpdatePassive.
    /// </summary>
    public Ability_Summon_Bolty()
    {
        _boltyJunkGain = 1;
        phase = 1;
        _reactivationChance = 100;
        _reactivationReduction = 10;
        healAmount = 0.3f;
        healDuration = 3;
        _junkCost = 2;
        boltyDodge = 15;
        threatMod = 1f;
        boltyShootTuMod = 1f;
    }

    public override void Init()
    {
        _name = "Deploy Bolty";
        _tuMod = 1f;
        _duration = 9999;
        _dmgMod = 0;
        _abilityCanCrit = false;
        // Leveled stats are applied first, so the passive component and display match the current
        // points before the requirement text is built.
        SetLeveledStats(PointsInvested());
        _useReqMetText = "Requires " + _junkCost + " " + jigaWord + " to heal";
        RefreshDisplay();
    }

    public override void RefreshDisplay()
    {
        // This block runs before the phase-2 check, so at three or more points the name and icon
        // set here are overwritten at once.
        if (phase == 1)
        {
            _name = "Deploy Bolty";
            _iconSprite = _defaultSprite;
        }

        // Reaching three points forces phase 2 even right after SM_CombatStart, SM_CombatOver or
        // SetLeveledStats set phase to 1.
        if (phase == 2 || PointsInvested() >= 3)
        {
            _name = "Heal Bolty";
            phase = 2;
            _iconSprite = _iconSpriteAlt;
        }
    }

    public override void SetLeveledStats(int points)
    {
        // The phase is reset before stats change, and RefreshDisplay below may raise it again.
        // Point values above 3 or below 0 match no branch and keep the previous stats. For
        // example, 2 points give damage 0.35, construct health 0.25, junk chance 50, heal 0.45 and
        // threat 1.
        phase = 1;
        int level;
        level = points;
        if (level == 0 || level == 1)
        {
            _dmgMod = 0.3f;
            _constructHp = 0.2f;
            _junkChance = 40;
            healAmount = 0.3f;
            threatMod = 0.5f;
        }
        else
        {
            if (level == 2)
            {
                _dmgMod = 0.35f;
                _constructHp = 0.25f;
                _junkChance = 50;
                healAmount = 0.45f;
                threatMod = 1f;
            }
            else
            {
                if (level == 3)
                {
                    _dmgMod = 0.4f;
                    _constructHp = 0.3f;
                    _junkChance = 60;
                    healAmount = 0.6f;
                    threatMod = 1.5f;
                }
            }
        }

        RefreshDisplay();
        UpdatePassive();
    }

    /// <summary>
    /// The passive component is found or created once and then cached. All leveled values are
    /// copied on every call, so the component keeps up with each level change.
    /// </summary>
    public override void UpdatePassive()
    {
        if (_owner == null)
        {
            Debug.LogError("Owner is null!");
        }
        else
        {
            if (_passiveEffect == null)
            {
                // An existing component is reused so the owner never gets a second
                // PASSIVE_SummonBolty.
                _passiveEffect = _owner.gameObject.GetComponent<PASSIVE_SummonBolty>();
                if (_passiveEffect == null)
                {
                    _passiveEffect = _owner.gameObject.AddComponent<PASSIVE_SummonBolty>();
                }
            }
        }

        // If _owner is null, the error is logged but _passiveEffect may still be null here, so
        // these assignments are skipped until an owner has been set.
        if (_passiveEffect == null)
            return;
        _passiveEffect.abilityLevel = PointsInvested();
        _passiveEffect.boltyDodge = boltyDodge;
        _passiveEffect._dmgMod = _dmgMod;
        _passiveEffect._constructHp = _constructHp;
        _passiveEffect._junkChance = _junkChance;
        _passiveEffect.boltyShootTuMod = boltyShootTuMod;
        _passiveEffect._boltyJunkGain = _boltyJunkGain;
        _passiveEffect._reactivationChance = _reactivationChance;
        _passiveEffect._reactivationReduction = _reactivationReduction;
        _passiveEffect.threatMod = threatMod;
        // The back-reference lets the passive component reach this ability.
        _passiveEffect.reference = this;
    }

    public override string GetDescriptiveText()
    {
        return GetMenuText();
    }

    public override string GetMenuText()
    {
        string str = string.Empty;
        // Below three points both uses are described. At three points only the heal is shown,
        // matching the forced phase 2. A healAmount of 0.6 shows as "60%".
        if (PointsInvested() >= 3)
        {
            str = str + "Heal " + lC + Mathf.Round(healAmount * 100) + "%" + lCe + " of Bolty’s health over " + healDuration + " turns.\n";
        }
        else
        {
            str = str + oC + "1st use : " + lCe + "Deploy your personal tank - Bolty!\n";
            str = str + oC + "2nd use : " + lCe + "Heal " + lC + Mathf.Round(healAmount * 100) + "%" + lCe + " of Bolty’s health over " + healDuration + " turns.\n";
            str = str + "Bolty requires 2 " + jigaWord + " to activate his heal.\n";
        }

        str = str + "\nBolty has " + lC + Mathf.Round(_constructHp * 100) + "%" + lCe + " of your max health";
        if (PointsInvested() >= 3)
        {
            str = str + ", " + lC + boltyDodge + "%" + lCe + " dodge";
        }

        str = str + ", and deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage with " + lC + Mathf.Round(threatMod * 100) + "%" + lCe + " " + threatWord + ".";
        str = str + "\nBolty can deploy once per battle";
        if (PointsInvested() >= 3)
        {
            str = str + " and auto-deploys when combat begins.";
        }
        else
        {
            str = str + ".";
        }

        // These preview lines list the ranks not yet reached: both are shown at 0 points and only
        // the rank-three line at 1 point.
        if (PointsInvested() < 1)
        {
            str = str + "\n" + _rankTwoTextPreview + lG + "Bolty gains " + boltyDodge + "% dodge." + lCe;
        }

        if (PointsInvested() < 2)
        {
            str = str + "\n" + _rankThreeTextPreview + lG + "Bolty deploys automatically when combat begins." + lCe;
        }

        return str;
    }

    public override string GetMenuText_NextLevel()
    {
        string str = string.Empty;
        str = str + "Bolty deploys with " + lC + Mathf.Round(_constructHp * 100) + "%" + lCe + " of your max health, ";
        str = str + "deals " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";
        str = str + "with " + lC + Mathf.Round(threatMod * 100) + "%" + lCe + " " + threatWord + ".\n";
        str = str + "Heals " + lC + Mathf.Round(healAmount * 100) + "%" + lCe + " health over " + healDuration + " turns.";
        // Only the single next rank's bonus is added, picked by the exact current points.
        if (PointsInvested() == 1)
        {
            str = str + "\n" + _rankTwoText + lC + "Bolty gains " + boltyDodge + "% dodge." + lCe;
        }

        if (PointsInvested() == 2)
        {
            str = str + "\n" + _rankThreeText + lC + "Bolty activates automatically when combat begins." + lCe;
        }

        return str;
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        // The phase is refreshed first so the phase-2 checks below see the point-based override.
        RefreshDisplay();
        // The bool cast uses Unity object truthiness, so a destroyed object counts as missing just
        // like null.
        if (((bool)caster))
        {
            passive = caster.gameObject.GetComponent<PASSIVE_SummonBolty>();
            if (((bool)passive))
            {
                passive.reference = this;
                if (!((bool)construct))
                {
                    // The construct is copied from the passive component only while none is cached
                    // here.
                    construct = passive.construct;
                }
            }
        }

        int result;
        if (phase == 2)
        {
            if (!((bool)junkScript))
            {
                junkScript = caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
            }

            // In phase 2 the heal needs at least _junkCost junk. With a cost of 2, holding 1 junk
            // returns false.
            junkCount = junkScript.GetJunk();
            if (junkCount < _junkCost)
            {
                result = 0;
                return result != 0;
            }
        }

        if (phase == 2 && !((bool)construct))
        {
            result = 0;
            return result != 0;
        }

        // Phase 1 always passes. Phase 2 also needs a cached, living construct.
        if (phase == 2 && !construct.GetIsAlive())
        {
            result = 0;
        }
        else
        {
            result = 1;
        }

        return result != 0;
    }

    public override IEnumerator Execute()
    {
        int currentPhase;
        // The phase is captured before it changes, so a deploy call switches to phase 2 without
        // also healing in the same call.
        currentPhase = phase;
        if (currentPhase == 1)
        {
            StartCoroutine(_passiveEffect.DeployBolty(5));
            DoChromaEffect(0);
            phase = 2;
        }
        else
        {
            if (currentPhase == 2)
            {
                HealBolty();
                DoChromaEffect(1);
            }
        }

        // Completion waits one second after the deploy or heal starts.
        yield return new WaitForSeconds(1);
        Complete(0.1f);
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        Ability_Summon_Bolty ability;
        int tuCost;
        ability = this;
        tuCost = GetTuCost();
        if (!((bool)junkScript))
        {
            junkScript = _caster.gameObject.GetComponent<PASSIVE_EngineerJunk>();
        }

        junkCount = junkScript.GetJunk();
        tooltip.text_title.text = _name;
        if (phase == 1)
        {
            dmgMin = _casterWeapon.DamageMin;
            dmgMax = _casterWeapon.DamageMax;
            // Phase 1 shows weapon damage scaled by _dmgMod. For example, 10–20 damage at 0.3
            // shows as "3 - 6".
            dmgMin *= _dmgMod;
            dmgMax *= _dmgMod;
            tooltip.text_damage.text = Mathf.Round(dmgMin).ToString() + " - " + Mathf.Round(dmgMax).ToString();
            tooltip.SetDamageHeader("DAMAGE PER TURN");
            tooltip.text_special.text = oC + "1st use : " + lCe + "Deploy Bolty!\n";
            tooltip.text_special.text += "Bolty's attacks deal " + Mathf.Round(threatMod * 100) + "% increased Threat.\n";
            tooltip.text_special.text += oC + "2nd use : " + lCe + "Heal " + Mathf.Round(healAmount * 100) + "% of Bolty’s health over " + healDuration + " turns.";
        }

        if (phase == 2)
        {
            tooltip.text_damage.text = hiC + "HEAL BOLTY " + "</color>";
            // Phase 2 shows the per-turn tick from GetHealAmount instead of damage.
            tooltip.SetDamageHeader("FOR " + ability.GetHealAmount() + " EACH TURN");
            tooltip.text_special.text = "Heal " + Mathf.Round(healAmount * 100) + "% of Bolty’s health over " + healDuration + " turns. ";
            tooltip.ShowJunkCost(_junkCost);
        }

        tooltip.text_TU.text = tuCost + " Time Units";
        tooltipCreated = tooltip;
        // Missing junk or a missing construct marks the tooltip as failed with the matching
        // message. Both checks can fire.
        if (phase == 2)
        {
            if (junkCount < _junkCost)
            {
                AbilityFail(_useReqMetText);
            }

            if (!((bool)construct))
            {
                AbilityFail("Bolty can only deploy once per battle");
            }
        }

        return tuCost;
    }

    public override int GetTuCost()
    {
        int tu;
        // The weapon's TU cost, scaled by _tuMod, is rounded to a multiple of 5. For example, 40
        // at 1.0 gives 40/5 = 8, rounded to 8, times 5 = 40. Results under 5 are raised to 5.
        tu = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5);
        if (tu < 5)
        {
            tu = 5;
        }

        return tu;
    }

    private int GetHealAmount()
    {
        int healTick;
        healTick = 0;
        if (((bool)construct) && construct.GetIsAlive())
        {
            // Each tick is the full heal split evenly over the duration. For example, 200 max
            // health × 0.3 / 3 turns gives 20.
            healTick = (int)Mathf.Round(construct.hP_max * healAmount / healDuration);
        }

        // With no living construct, or a result rounding to 0, the tick is clamped to 1.
        if (healTick < 1)
        {
            healTick = 1;
        }

        return healTick;
    }

    private void HealBolty()
    {
        Ability_Summon_Bolty ability;
        ability = this;
        // junkScript must already be cached by RequirementsAreMet or GetTooltip. Junk is spent
        // only when a living construct exists.
        if (((bool)construct) && construct.GetIsAlive())
        {
            junkScript.SM_LoseJunk(_junkCost);
            PlaySound("event:/abilities/engineer/bolty_heal");
            EFFECT_Heal[] healEffect;
            healEffect = construct.gameObject.GetComponents<EFFECT_Heal>();
            EFFECT_Heal[] existingHeals;
            existingHeals = healEffect;
            int index;
            for (index = 0; index < existingHeals.Length; index++)
            {
                EFFECT_Heal heal;
                heal = existingHeals[index];
                // Earlier heals from this ability are found by display name and removed, so a new
                // cast replaces the running heal. Other EFFECT_Heal components stay.
                if (heal.display_name == "Heal Bolty")
                {
                    heal.RemoveEffect();
                }
            }

            EFFECT_Heal newHeal;
            newHeal = construct.gameObject.AddComponent<EFFECT_Heal>();
            newHeal.display_name = "Heal Bolty";
            newHeal.target = construct;
            int healTick;
            healTick = ability.GetHealAmount();
            // The heal field holds the per-turn amount, not the total.
            newHeal.heal = healTick;
            newHeal.duration = healDuration;
            newHeal.isBuff = true;
            newHeal.display_description = "Healing for " + newHeal.heal + " damage for " + healDuration + " turns. ";
            StartCoroutine(newHeal.SpawnParticle((GameObject)Resources.Load("Prefabs/EFX/Effects/Abilities/Engineer/Bolty/BoltyHeal_BattleIcon_Particle"), construct.GetBattleIcon()));
            // Every mob gains threat toward the construct equal to one heal tick.
            TargetAllMobs();
            foreach (Character currentTarget in _targets)
            {
                if (((bool)currentTarget))
                {
                    currentTarget.AddThreat(construct, healTick);
                }
            }

            EFFECT_GiveJunk newBoost;
            // The caster also gets an EFFECT_GiveJunk with an amount equal to the junk cost just
            // spent.
            newBoost = _caster.gameObject.AddComponent<EFFECT_GiveJunk>();
            newBoost.caster = _caster;
            newBoost.target = _caster;
            newBoost.amount = _junkCost;
        }
    }

    public override void SM_CombatStart()
    {
        // Phase 1 is set before RefreshDisplay, which may still raise it to 2 at three points.
        phase = 1;
        RefreshDisplay();
    }

    public override void SM_CombatOver()
    {
        base.SM_CombatOver();
        phase = 1;
        RefreshDisplay();
    }

    public override void ConstructEnded()
    {
        // Unlike the combat resets, this does not call RefreshDisplay, so the name and icon stay
        // until the next refresh.
        phase = 1;
        constructDeployed = false;
    }

    /// <summary>
    /// Found or created in UpdatePassive. Execute uses it to start the deploy.
    /// </summary>
    public PASSIVE_SummonBolty _passiveEffect;
    /// <summary>
    /// Copied from the passive component in RequirementsAreMet. A missing or dead construct blocks
    /// phase 2.
    /// </summary>
    public Character construct;
    public AI_Engineer_Construct constructAi;
    public bool constructDeployed;
    /// <summary>
    /// 1 means the next use deploys, 2 means the next use heals.
    /// </summary>
    public int phase;
    private float _constructHp;
    private int _junkChance;
    private int _boltyJunkGain;
    private int _reactivationChance;
    private int _reactivationReduction;
    /// <summary>
    /// Fraction of the construct's max health restored in total over healDuration turns.
    /// </summary>
    private float healAmount;
    private int healDuration;
    private int _junkCost;
    /// <summary>
    /// Refreshed from junkScript in RequirementsAreMet and GetTooltip before each comparison with
    /// _junkCost.
    /// </summary>
    private int junkCount;
    private PASSIVE_EngineerJunk junkScript;
    private int boltyDodge;
    private PASSIVE_SummonBolty passive;
    private float threatMod;
    private NPCA_Shoot_Bolty boltyShoot;
    private float boltyShootTuMod;
}
