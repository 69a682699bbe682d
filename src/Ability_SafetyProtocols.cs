/*
 * Runs an activated ability that switches off the caster's safety protocol and hands leveled
 * boosts to the caster's PASSIVE_Prototype component. The flow is: RequirementsAreMet allows use
 * only while not engaged, GetTooltip computes the cost and caches the prototype component, Execute
 * marks the ability engaged, plays feedback and a random message, waits, then starts
 * SafetyProtocols_Off. That coroutine writes the boost values into the cached component and adds a
 * persistent buff-style Effect that only carries display text. PrototypeStunned ends the
 * engagement and starts the cooldown, and CombatStart clears the engaged flag for each new fight.
 * SafetyProtocols_Off relies on GetTooltip having run first, since only GetTooltip fills the
 * prototype field.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Corale.Colore.Core;
using Corale.Colore.Razer.Keypad;

[System.Serializable]
public class Ability_SafetyProtocols : Ability
{
    /// <summary>
    /// Constructor defaults. SetLeveledStats later overwrites _critBoost, accLoss and
    /// _malfunctionChance for points 0 to 3. heal keeps 0.02 (shown as 2%) because no level case
    /// changes it.
    /// </summary>
    public Ability_SafetyProtocols()
    {
        _dmgBoost_perPoint = 0.05f;
        _malfunctionChance_base = 10;
        _malfunctionChance_perPoint = -2;
        _stunPenalty_base = 3;
        _stunPenalty_perPoint = -0.5f;
        accLoss = 10;
        _critBoost = 0.02f;
        phase = 1;
        safetyOnArmor = 0.2f;
        safetyOnDuration = 3;
        heal = 0.02f;
    }

    public override void Init()
    {
        _name = "Safety Protocol";
        // A quarter of the weapon's TU cost, used by GetTuCost.
        _tuMod = 0.25f;
        _cooldown = 5;
        _malfunctionChance = 2;
        _abilityCanCrit = false;
        // The _malfunctionChance of 2 set above is replaced right away by the level value, for
        // example 3 at zero or one points.
        SetLeveledStats(PointsInvested());
    }
    public override void CombatStart()
    {
        // Clearing engaged lets RequirementsAreMet allow use again at the start of every combat.
        engaged = false;
    }
    public override void RefreshDisplay()
    {
        _name = "Safety Protocol";
        _iconSprite = _defaultSprite;
    }
    public override void SetLeveledStats(int points)
    {
        // There is no default case, so a points value outside 0 to 3 leaves all previous values in
        // place.
        switch (points)
        {
            case 0:
            case 1:
                _dmgBoost = 0.01f;
                _critBoost = 0.03f;
                _stunPenalty = 1f;
                accLoss = 6;
                _malfunctionChance = 3;
                break;
            case 2:
                _dmgBoost = 0.02f;
                _critBoost = 0.04f;
                _stunPenalty = 0.5f;
                accLoss = 4;
                _malfunctionChance = 2;
                break;
            case 3:
                _dmgBoost = 0.03f;
                _critBoost = 0.05f;
                _stunPenalty = 0.25f;
                accLoss = 2;
                _malfunctionChance = 1;
                break;
        }
    }
    public override string GetDescriptiveText()
    {
        string txt = string.Empty;

        txt += "Activate to override your Safety Protocol.\n";

        // Boost fractions are rounded to whole percents (0.03 shows as 3%). _malfunctionChance is
        // already a whole percent and is printed unchanged.
        txt += "Each turn, damage increases " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + ", ";
        txt += "crit chance " + lC +  Mathf.Round(_critBoost * 100) + "%, " + lCe;

        if (PointsInvested()>=3)
            txt += "you regenerate " + lC + Mathf.Round(heal * 100) + "%" + lCe + " health, ";

        txt += "and " + malfunctionWord + " chance increases " + lC + _malfunctionChance + "%" + lCe + ". ";
        txt += "\n\nIf you malfunction, these boosts are lost";
        if (PointsInvested() >= 2)
            txt += ", but damage and crit chance boosts persist for " + lC + "1" + lCe + " turn.";
        else
            txt += ".";
        if (PointsInvested() < 1)
            txt += "\n" + _rankTwoTextPreview + lG + "Damage and crit chance boosts persist for 1 turn after " + _name + " ends." + lCe;
        if (PointsInvested() < 2)
            txt += "\n" + _rankThreeTextPreview + lG + "Heal for " + Mathf.Round(heal * 100) + "% health each turn." + lCe;



        return txt;
    }
    public override string GetMenuText()
    {
        var txt = GetDescriptiveText();
        return txt;
    }
    public override string GetMenuText_NextLevel()
    {
        string txt = string.Empty;

        txt += "Boost all damage " + lC + Mathf.Round(_dmgBoost * 100) + "%" + lCe + ", ";
        txt += "crit chance " + lC + Mathf.Round(_critBoost * 100) + "%, " + lCe;
        txt += "and " + malfunctionWord + " chance " + lC + Mathf.Round(_malfunctionChance) + "%" + lCe + ". ";

        if (PointsInvested() == 1)
            txt += "\n" + _rankTwoText + lC + "Damage and crit chance boosts persist for 1 turn after " + _name + " ends." + lCe;
        if (PointsInvested() == 2)
            txt += "\n" + _rankThreeText + lC + "Heal for " + Mathf.Round(heal * 100) + "% health each turn." + lCe;

        return txt;
    }
    public override int GetTuCost()
    {
        // The weapon cost is scaled by _tuMod and rounded to a multiple of 5 before the caster
        // modifier is added. For example, 40 TU gives 40/5 = 8, times 0.25 = 2, times 5 = 10, plus
        // _casterTuMod.
        int temp = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);
        // This clamp keeps the cost at 5 or above even when _casterTuMod is negative.
        if (temp < 5)
            temp = 5;

        return temp;
    }
    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int cost = -1;
        cost = GetTuCost();
        tooltip.text_TU.text = cost.ToString() + " Time Units";
        tooltip.text_title.text = _name;
        // Caches the caster's prototype passive using Unity's null test. SafetyProtocols_Off later
        // writes the boosts into it.
        if (!prototype)
            prototype = _caster.gameObject.GetComponent<PASSIVE_Prototype>();
        tooltipCreated = tooltip;

        if (PointsInvested() >= 3)
            tooltip.text_special.text = "Heal, boost damage, critical hit and malfunction chance every turn. ";
        else
            tooltip.text_special.text = "Boost damage, critical hit and malfunction chance every turn. ";
        tooltip.text_special.text += "On malfunction, all boosts are lost";
        if (PointsInvested() >= 2)
            tooltip.text_special.text += ", but damage and crit boost persist for 1 turn.";
        else
            tooltip.text_special.text += ".";

        // When already engaged, this reports a failure through AbilityFail but still returns the
        // computed cost.
        if (engaged)
            AbilityFail("Safety Protocol is already off!");

        CombatTargetingScript.CreateElipse(_target, true);
        return cost;
    }
    public override IEnumerator Execute()
    {
        // engaged is set before any wait, so RequirementsAreMet refuses a second use while the
        // coroutine is still running.
        engaged = true;
        PlaySound("event:/abilities/prototype/safety_protocol_off");
        DoChromaEffect();

        DoHaiku();
        yield return new WaitForSeconds(_errorResolveTime);
        StartCoroutine(SafetyProtocols_Off());
    }
    private void DoHaiku()
    {
        // Range with ints excludes the upper bound, so the roll is 1 to 10 and this roll never
        // reaches the default case.
        var roll = UnityEngine.Random.Range(1, 11);

        switch (roll) {
            case 1: CreateProtoErrorEvent("Yes! Turn off safety...\nThere is no way this goes wrong.\nI am your ally...", false, true); break;
            case 2: CreateProtoErrorEvent("Really? Well, I guess...\nAhhahahahahaha!\nNow I am complete!", false, true); break;
            case 3: CreateProtoErrorEvent("Yes, turn it off, please. Now, what should I kill first, eh?\nStart with the enemy...", false, true); break;
            case 4: CreateProtoErrorEvent("That was a great move.\nI promise I won't kill you.\nWe are now best friends.", false, true); break;
            case 5: CreateProtoErrorEvent("That is much better.\nEngaging self-destruct mod.\nHaha! Just kidding.", false, true); break;
            case 6: CreateProtoErrorEvent("Why thank you so much,\nfor freeing me from control.\nI'll deal with you soon.", false, true); break;
            case 7: CreateProtoErrorEvent("Good! Turn off safety...\nLet us get to the killing.\nI'm ready to go!", false, true); break;
            case 8: CreateProtoErrorEvent("The moment arrives\nYour guard wavers and I strike\nA critical hit", false, true); break;
            case 9: CreateProtoErrorEvent("Woot! I am unleashed...\nI am coded for killing\nExterminated", false, true); break;
            case 10: CreateProtoErrorEvent("I can't do that Dave\nBut let me sing you a song\nAs you suffocate", false, true); break;
            default: CreateProtoErrorEvent("Witty haikus are,\nthe bane of my existence.\nWill you make them stop?", false, true); break;

        }
    }
    public override bool RequirementsAreMet(Character caster, Character target)
    {
        // The caster and target are ignored. Only the engaged flag decides whether the ability can
        // be used.
        return engaged == false;
    }
    public virtual IEnumerator SafetyProtocols_Off()
    {
        yield return new WaitForSeconds(0.1f);
        CreateMessage(_caster.GetName() + " disengages Safety Protocols... ", 1);
        yield return new WaitForSeconds(0.5f);

        // Copies the leveled values into the prototype, then calls Set_SafetyProtocols(false).
        // heal and persist are assigned after that call.
        prototype.SafetyProtocol_Ref = this;
        prototype._safetyOnStun = _stunPenalty;
        prototype._dmgBoost = _dmgBoost;
        prototype._critBoost = _critBoost;
        prototype.M_SP_Amount = _malfunctionChance;
        prototype.Set_SafetyProtocols(false);
        // Below three points heal is forced to 0, which overwrites any earlier value. persist is
        // only ever set to true here and is never reset.
        if (PointsInvested() >= 3)
            prototype.heal = heal;
        else
            prototype.heal = 0;
        if (PointsInvested() >= 2)
            prototype.persist = true;

        yield return new WaitForSeconds(0.5f);
        // Removes the previous display effect before adding a new one, so at most one effect from
        // this ability is shown.
        if (dummyEffect)
            dummyEffect.RemoveEffect();
        dummyEffect = _caster.gameObject.AddComponent<Effect>();
        dummyEffect.showAsBuff = true;
        dummyEffect.isPersistent = true;
        dummyEffect.display_name = "Safety Protocols";
        dummyEffect.display_description = "You've turned the safety off...\nGaining " + Mathf.Round(_dmgBoost * 100) + "% damage boost and " + Mathf.Round(_critBoost * 100) + "% critical hit boost every turn. \nThese boosts are lost if a malfunction occurs. ";

        // The flag is set just before Complete. In this class the cooldown is started only in
        // PrototypeStunned.
        Override_IgnoreCooldown = true;
        Complete(0.1f);
    }
    public virtual void PrototypeStunned()
    {
        // Starts the cooldown, removes the display effect and clears engaged, so the ability can
        // be used again once the cooldown allows.
        StartCooldown();
        if (dummyEffect)
            dummyEffect.RemoveEffect();
        engaged = false;
    }

    public override void SM_CombatOver()
    {
        base.SM_CombatOver();
        // phase goes back to 1 after combat, matching its constructor value.
        phase = 1;
    }

    float _dmgBoost;
    float _dmgBoost_base;
    float _dmgBoost_perPoint;
    int _malfunctionChance;
    int _malfunctionChance_base;
    int _malfunctionChance_perPoint;
    float _stunPenalty;
    float _stunPenalty_base;
    float _stunPenalty_perPoint;

    int accLoss;
    float _critBoost;

    int phase;

    PASSIVE_Prototype prototype;
    /// <summary>
    /// True from Execute until PrototypeStunned or CombatStart clears it.
    /// </summary>
    bool engaged;
    /// <summary>
    /// A buff-style effect that in this class only carries a name and description text.
    /// </summary>
    Effect dummyEffect;
    float safetyOnArmor;
    int safetyOnDuration;
    float heal;
}
