/*
 * Picks the character with the most Time Units other than the caster, pulls it forward in the
 * timeline, gives it haste and, from rank 2, a temporary damage boost. SetAlly chooses the target
 * and stores it in targetAlly. GetTooltip and RequirementsAreMet call SetAlly, and Execute acts on
 * whatever target that last call stored. SetLeveledStats, called from Init, sets the rank values
 * that drive both the effects and the generated description strings. The cooldown returns to
 * cooldownBase at each combat start and grows by cooldownGrow after every Execute.
 */
using UnityEngine;
using Boo.Lang;
using System.Collections;
using Boo.Lang.Runtime;

[System.Serializable]
public class Ability_Overclock : Ability
{
    /// <summary>
    /// Fraction of the weapon's TU cost by which the target is pulled forward, converted to whole
    /// TU by GetTuBoost.
    /// </summary>
    private float _amount;
    /// <summary>
    /// Fraction of the weapon's TU cost used as the haste amount, which is passed on as a negative
    /// value.
    /// </summary>
    private float _drainPenalty;
    /// <summary>
    /// Damage modifier for EFFECT_ModDamageCaused at rank 2 and above; the constructor's 0.30 is
    /// replaced whenever SetLeveledStats matches a rank.
    /// </summary>
    private float _dmgBoost;
    /// <summary>
    /// Result of the most recent SetAlly call; it stays null when no character other than the
    /// caster was found.
    /// </summary>
    private Character targetAlly;
    public GameObject overclockParticle;
    public GameObject overclockParticleBI;
    /// <summary>
    /// Added to _cooldown at the end of every Execute, including runs with no target.
    /// </summary>
    private int cooldownGrow;
    /// <summary>
    /// Restored at CombatStart, so cooldown growth does not carry over between battles.
    /// </summary>
    private int cooldownBase;
    /// <summary>
    /// Keeps ChromaLoop repeating; Execute sets it and clears it.
    /// </summary>
    private bool isChromaing;

    public Ability_Overclock()
    {
        _dmgBoost = 0.30f;
        cooldownGrow = 2;
        cooldownBase = 3;
    }

    public override void CombatStart()
    {
        _cooldown = cooldownBase;
    }

    public override void Init()
    {
        _name = "Overclock";
        _cooldown = 3;
        _tuMod = 0.5f;
        _duration = 1;
        _abilityCanCrit = false;
        hackerBuffDuration = 1;
        // Runs after the defaults above so the rank stats are set before any text or tooltip reads
        // them.
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Ranks 0 and 1 share the same values; a point count outside 0–3 matches no case and
        // leaves the fields as they were.
        switch (points)
        {
            case 0:
                _amount = 1.5f;
                _drainPenalty = 0.3f;
                _dmgBoost = 0.05f;
                break;
            case 1:
                _amount = 1.5f;
                _drainPenalty = 0.3f;
                _dmgBoost = 0.05f;
                break;
            case 2:
                _amount = 2.25f;
                _drainPenalty = 0.4f;
                _dmgBoost = 0.05f;
                break;
            case 3:
                _amount = 3.0f;
                _drainPenalty = 0.5f;
                _dmgBoost = 0.10f;
                break;
        }
    }

    public override string GetDescriptiveText()
    {
        string spiel = string.Empty;
        // Percentages are the fields times 100, rounded; for example, an _amount of 2.25 is shown
        // as 225%.
        spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Pull your ally with the highest Time Units forward in the timeline for ", lC), Mathf.Round(_amount * 100)), "%"), lCe), " of the TU value of your weapon"));
        if (PointsInvested() >= 2)
        {
            spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(", boost their damage ", lC), Mathf.Round(_dmgBoost * 100)), "%"), lCe), " for "));
            // The total duration is the base hackerBuffDuration plus GetHackerBuffDuration(); a
            // total of 1 or less uses the singular "turn".
            if (hackerBuffDuration + GetHackerBuffDuration() <= 1) spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(hackerBuffDuration + GetHackerBuffDuration(), " turn,"));
            else spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(hackerBuffDuration + GetHackerBuffDuration(), " turns,"));
        }
        spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and grant ", hasteWord), ", reducing the cost of their next action by "), lC), Mathf.Round(_drainPenalty * 100)), "%"), lCe), " of the TU value of your weapon."));
        spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n\nEach use of ", _name), " increases its cooldown by "), cooldownGrow), " for the remainder of battle."));
        if (PointsInvested() >= 3) spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition("\n\n", optiText));
        return spiel;
    }

    public override string GetMenuText()
    {
        string spiel = GetDescriptiveText();
        // Previews the ranks not yet reached; with 0 points both this line and the next apply, so
        // both previews are appended.
        if (PointsInvested() < 1) spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoTextPreview), lG), "Boost Overclocked ally's damage "), Mathf.Round(_dmgBoost * 100)), "% for 1 turn."), lCe));
        if (PointsInvested() < 2) spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeTextPreview), lG), optiTextPreview), lCe));
        return spiel;
    }

    public override string GetMenuText_NextLevel()
    {
        string spiel = string.Empty;
        spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Pull for ", lC), Mathf.Round(_amount * 100)), "%"), lCe), " of weapon TU value"));
        if (PointsInvested() >= 2) spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(", boost damage ", lC), Mathf.Round(_dmgBoost * 100)), "%"), lCe), ","));
        spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(" and reduce cost of next action by ", lC), Mathf.Round(_drainPenalty * 100)), "%"), lCe), "."));
        // Adds only the unlock for the very next rank: the damage boost at 1 point and the
        // rank-three text at 2 points.
        if (PointsInvested() == 1) spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankTwoText), lC), "Boost Overclocked ally's damage "), Mathf.Round(_dmgBoost * 100)), "% for 1 turn."), lCe));
        if (PointsInvested() == 2) spiel = RuntimeServices.op_Addition(spiel, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("\n", _rankThreeText), lC), optiText), lCe));
        return spiel;
    }

    public override int GetTuCost()
    {
        // The weapon TU is scaled and snapped to a multiple of 5 before the caster modifier is
        // added: weapon TU 40 with _tuMod 0.5 gives 40/5 = 8, then 8 × 0.5 = 4, then 4 × 5 = 20,
        // plus _casterTuMod. The result never drops below 5.
        int cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        if (cost < 5) cost = 5;
        return cost;
    }

    public override int GetTuBoost(float mod)
    {
        // Uses the same rounding as GetTuCost, without the caster modifier: weapon TU 40 with mod
        // 1.5 gives 8 × 1.5 = 12, then 12 × 5 = 60 TU.
        int boostAmount = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5);
        if (boostAmount < 5) boostAmount = 5;
        return boostAmount;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int cost = -1;
        cost = GetTuCost();
        // Re-runs the target choice so the tooltip names whoever currently has the most TU.
        SetAlly();
        tooltip.text_TU.text = RuntimeServices.op_Addition(cost.ToString(), " Time Units");
        tooltip.text_title.text = _name;
        if (targetAlly)
        {
            tooltip.text_damage.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(hiC, targetAlly.GetName()), "</color>");
            tooltip.SetDamageHeader("IS TARGETED");
            tooltip.text_special.text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Accelerate the actions of ", targetAlly.GetName()), " by "), GetTuBoost(_amount)), " Time Units. ");
        }
        tooltipCreated = tooltip;
        // Without a target, the tooltip still returns the cost but also reports the failure.
        if (!targetAlly) AbilityFail("No valid target to Overlock ");
        return cost;
    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {
        _caster = caster;
        SetAlly();
        // A Unity object converts to bool, so this is true only when SetAlly found a character.
        return targetAlly;
    }

    private void SetAlly()
    {
        Character chosenAlly = null;
        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
        // Falls back to the owner when no caster was given, as on the tooltip path.
        if (!_caster) _caster = _owner;
        Character[] chars = CombatManagerScript.GetPlayerAndNpcArray();
        // Starts at -1 so a character with 0 TU can still be chosen.
        int highestTU = (-1);
        foreach (Character ui in chars)
        {
            if (ui == _caster) continue;
            // On equal TU, the character whose battle icon lies further right on x wins; the
            // strict > test below never fires on a tie, so without this the first one found would
            // be kept.
            if (ui.tu == highestTU && chosenAlly)
            {
                if (ui.GetBattleIcon().gameObject.transform.position.x > chosenAlly.GetBattleIcon().gameObject.transform.position.x)
                {
                    chosenAlly = ui;
                    highestTU = ui.tu;
                }
            }
            if (ui.tu > highestTU)
            {
                chosenAlly = ui;
                highestTU = ui.tu;
            }
        }
        targetAlly = chosenAlly;
    }

    private void DoParticleEffect()
    {
        // Spawns at a fixed world position rather than at the target.
        GameObject myParticle = Object.Instantiate(overclockParticle, new Vector3(0, 0.5f, 1), Quaternion.identity);
    }

    private IEnumerator ChromaLoop()
    {
        // Calls DoChromaEffect about every 0.03 s until Execute clears isChromaing.
        while (isChromaing)
        {
            DoChromaEffect();
            yield return new WaitForSeconds(0.03f);
        }
    }

    public override IEnumerator Execute()
    {
        // With no target, every effect is skipped, but completion and cooldown growth below still
        // happen.
        if (targetAlly)
        {
            isChromaing = true;
            StartCoroutine(ChromaLoop());
            PlaySound("event:/abilities/hacker/overclock");
            DoParticleEffect();
            // Lets the sound, particle and chroma play before the target is pulled.
            yield return new WaitForSeconds(2.5f);
            StartCoroutine(CreateParticleOnBattleIcon(overclockParticleBI, targetAlly));
            // The negative value moves the target earlier in the timeline by GetTuBoost(_amount).
            StartCoroutine(CombatManagerScript.BI_Pull(targetAlly, (-(GetTuBoost(_amount)))));
            if (PointsInvested() >= 3) HackerOptimization();
            // The haste amount is negative, which lowers the cost of the target's next action; the
            // duration refresh is set only when ApplyHaste returned a buff.
            var buff = ApplyHaste(targetAlly, _caster, -GetTuBoost(_drainPenalty), hackerBuffDuration + GetHackerBuffDuration());
            if (buff) SetHackerDurationRefresh(buff);
            if (PointsInvested() >= 2)
            {
                // A new effect component is added to the target on each qualifying cast.
                EFFECT_ModDamageCaused boost = targetAlly.gameObject.AddComponent<EFFECT_ModDamageCaused>();
                boost.display_name = "Overclocked Damage";
                boost.Init(targetAlly, _caster, _dmgBoost, hackerBuffDuration + GetHackerBuffDuration());
                SetHackerDurationRefresh(boost);
            }
            yield return new WaitForSeconds(1);
        }
        // ChromaLoop stops at its next check of this flag.
        isChromaing = false;
        Complete(0.1f);
        // Growth stacks within a battle: with the defaults the cooldown goes 3, then 5, then 7.
        _cooldown += cooldownGrow;
    }
}
