/*
 * A combo-point finisher ability that deals scaled weapon damage and then strips random buffs from
 * a surviving target. Higher ranks also give the caster Haste for each buff purged, and at rank
 * three add a Setup stack per purge. Init sets the base values, then SetLeveledStats overrides
 * cost, damage, purge count and haste by points invested. RequirementsAreMet stores the target's
 * combo points in cp, which GetTooltip reads later, so it must run first for the tooltip to show
 * damage. Execute rolls the hit, plays the effect, waits, then consumes points, damages, purges,
 * applies haste and calls Complete.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Ability_PurgingBlow : Ability
{
    private int cpConsume = 3;
    private float dmgBoost = 0.1f;
    private int buffRemove = 1;
    private float attackParticleDelay = 0.2f;
    private int cp;
    private float tuBoost = 0.15f;
    public GameObject particleMale;
    public GameObject particleFemale;

    public int baseCooldown;

    public override void Init()
    {
        _name = "Purging Blow";

        _dmgMod = 0.1f;
        _tuMod = 0.3f;
        _cooldown = 3;

        _abilityCanCrit = false;

        // Runs last so the rank values replace the _dmgMod set above.
        SetLeveledStats(PointsInvested());
    }

    public override void SetLeveledStats(int points)
    {
        // Points outside 0–3 match no case and keep whatever values were already set.
        switch (points)
        {
            case 0:
            case 1:
                cpConsume = 3;
                _dmgMod = 0.3f;
                buffRemove = 2;
                tuBoost = 0.15f;
                break;

            case 2:
                cpConsume = 2;
                _dmgMod = 0.4f;
                buffRemove = 3;
                tuBoost = 0.2f;
                break;

            case 3:
                cpConsume = 1;
                _dmgMod = 0.5f;
                buffRemove = 4;
                tuBoost = 0.25f;
                break;
        }
    }

    public override string GetDescriptiveText()
    {
        string desc = string.Empty;
        // With 2 points this reads "Consume 2 Combo Points to deal 40% weapon damage and purge 3
        // buff effects from the target." with the highlight markers around the numbers.
        desc += "Consume " + lC + cpConsume + lCe + " Combo Point";

        if (cpConsume > 1) desc += "s";

        desc += " to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage ";

        if (buffRemove == 1) desc += "and purge " + buffRemove + " buff effect from the target. ";
        else desc += "and purge " + buffRemove + " buff effects from the target. ";

        // Rank two adds the haste sentence, and rank three extends it with the Setup clause and
        // appends setupText after a blank line.
        if (PointsInvested() >= 2)
        {
            desc += "For each buff purged, gain " + hasteWord + ", reducing the cost of your next action by " + lC + Mathf.Round(tuBoost * 100) + "%" + lCe + " of the Time Unit value of your weapon";

            if (PointsInvested() >= 3)
                desc += " and add a stack of Setup. ";
            else desc += ". ";
        }

        if (PointsInvested() >= 3)
            desc += "\n\n" + setupText;

        return desc;
    }

    public override string GetMenuText()
    {
        string menu = GetDescriptiveText();

        // Previews show ranks not yet reached; the haste percentage comes from the current
        // tuBoost, so at 0 or 1 points it shows 15%.
        if (PointsInvested() < 1)
            menu += "\n" + _rankTwoTextPreview + lG + "For each buff purged, gain Haste, reducing the cost of your next action by " + Mathf.Round(tuBoost * 100) + "% of the Time Unit value of your weapon." + lCe;

        if (PointsInvested() < 2)
        {
            menu += "\n" + _rankThreeTextPreview + lG + "If a buff is purged, the target gains Setup.";
            menu += "\n" + setupTextPreview + lCe;
        }

        return menu;

    }




    public override string GetMenuText_NextLevel()
    {
        string menu = string.Empty;
        menu += "Consume " + lC + cpConsume + lCe + " Combo Point";

        if (cpConsume > 1) menu += "s";

        menu += " to deal " + lC + Mathf.Round(_dmgMod * 100) + "%" + lCe + " weapon damage. ";

        // Only the rank that the next point unlocks is described, so nothing extra appears at 0 or
        // 3 points.
        if (PointsInvested() == 1)
            menu += "\n" + _rankTwoText + lC + "For each buff purged, gain Haste, reducing the cost of your next action by " + Mathf.Round(tuBoost * 100) + "% of the Time Unit value of your weapon." + lCe;

        if (PointsInvested() == 2)
        {
            menu += "\n" + _rankThreeText + lC + "If a buff is purged, the target gains Setup. ";
            menu += "\n" + setupText + lCe;
        }

        return menu;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tu = 5;

        tu = GetTuCost();

        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;

        // With a 10–20 weapon and _dmgMod 0.4 the range is 4–8, and a _casterDmgMod of 0.25 then
        // raises it to 5–10.
        dmgMin *= _dmgMod;
        dmgMax *= _dmgMod;

        if (_casterDmgMod != 0)
        {
            dmgMin += dmgMin * _casterDmgMod;
            dmgMax += dmgMax * _casterDmgMod;
        }

        hC = GetHitChance();
        string hitString = GetHitString(hC);

        tooltip.text_TU.text = tu + " Time Units";
        tooltip.text_title.text = _name;
        bool showBuffs = false;
        if (_target.GetBuffs().Count > 0) showBuffs = true;

        tooltipCreated = tooltip;

        // cp holds the count from the last RequirementsAreMet call, not a fresh read.
        if (cp >= cpConsume)
        {
            tooltip.text_damage.text = Mathf.Round(dmgMin) + " - " + Mathf.Round(dmgMax);
            tooltip.text_hit.text = hitString;
            tooltip.text_special.text = "Consumes " + cpConsume + " Combo Point";

            if (cpConsume > 1) tooltip.text_special.text += "s";

            // The purge clause is added only when the target currently has buffs.
            if (showBuffs)
            {
                if (buffRemove == 1) tooltip.text_special.text += " and purges " + buffRemove + " buff effect from the target.";
                else tooltip.text_special.text += " and purges " + buffRemove + " buff effects from the target.";
            }

        }
        else
        {
            tooltip.text_special.text = "";
            AbilityFail("Requires Combo Points on target. ");
        }

        CombatTargetingScript.CreateElipse(_target, true);

        return tu;

    }

    public override int GetTuCost(float mod)
    {
        // Rounds to a multiple of 5: TUCost 40 gives 40/5 = 8, 8 × 0.3 = 2.4, which rounds to 2,
        // so the cost is 10 plus _casterTuMod, and it never goes below 5.
        int tu = (int)(Mathf.Round((_casterWeapon.TUCost / 5) * _tuMod) * 5 + _casterTuMod);

        if (tu < 5) tu = 5;

        return tu;
    }

    private void DoAttackParticle(bool isHit)
    {

        GameObject ninjaEffect = null;
        // Any casterGender other than "Male" uses the female prefab.
        if (casterGender == "Male")
            ninjaEffect = Instantiate(particleMale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);
        else
            ninjaEffect = Instantiate(particleFemale, _target.myHitFx.transform.position + new Vector3(0, 0, -0.1f), Quaternion.identity);

        NinjaFlurryController ninjaEC = ninjaEffect.GetComponent<NinjaFlurryController>();
        ninjaEC.DoRandomPose();

        // The same FMOD event plays either way, and its "hit" parameter is set to 1 on a hit and 0
        // on a miss.
        if (isHit) PlayPositionalFMODEvent("event:/abilities/cyber_ninja/purging_blow", _target, "hit", 1);
        else PlayPositionalFMODEvent("event:/abilities/cyber_ninja/purging_blow", _target, "hit", 0);

    }

    public override bool RequirementsAreMet(Character caster, Character target)
    {

        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();

        cp = GetComboPointsOnTarget(target, caster);

        if (cp < cpConsume) return false;

        return true;

    }

    public override IEnumerator Execute()
    {

        float damage = 0;
        bool alive = true;
        bool isHit = CombatManagerScript.HitCheck(_caster, _target, _hitMod);

        // The effect plays before the delay, so the visual leads the damage by attackParticleDelay
        // seconds.
        DoAttackParticle(isHit);

        yield return new WaitForSeconds(attackParticleDelay);

        if (isHit)
        {
            int purged = 0;
            DoChromaEffect();

            // Combo points are consumed only on a hit.
            ConsumeComboPoint(_target, _caster, cpConsume);
            CalculateDamageRange(_dmgMod);

            damage = UnityEngine.Random.Range(dmgMin, dmgMax);

            InflictDamage(_target, _caster, damage, true, true, true);
            ApplyShieldDamage(_target);

            DoScreenShake(0.01f, 0.05f);

            // Buffs are purged only if the damage left the target alive.
            if (_target.GetIsAlive() == alive)
            {
                int buffAmount = buffRemove;

                while (buffAmount > 0)
                {
                    buffAmount--;
                    // The buff list is fetched again on each pass, so a purged buff is not picked
                    // twice unless the list still holds it.
                    List<Effect> buffs = _target.GetBuffs();
                    if (buffs.Count > 0)
                    {
                        Effect buff = buffs[UnityEngine.Random.Range(0, buffs.Count)];

                        if (buff)
                        {
                            buff.Purge();
                            purged++;

                            if (PointsInvested() >= 3)
                                NinjaSetup(_target);

                            // Each purge is spaced out by 0.15 seconds; a null entry counts as a
                            // used attempt without a purge or a wait.
                            yield return new WaitForSeconds(0.15f);
                        }
                    }
                    else
                    {
                        // Once no buffs remain, any attempts left are dropped.
                        buffAmount = 0;
                        break;
                    }

                }
            }

            if (PointsInvested() >= 2 && purged > 0)
            {

                // The negative amount lowers the next action's cost and scales with the number
                // purged, so with tuBoost 0.2 and two purges it is twice GetTuModAmount(0.2).
                var hasteEffect = ApplyHaste(_caster, _caster, -GetTuModAmount(tuBoost) * purged, 1);

                // ignoreFirst is set on the effect that ApplyHaste returns, but only when that
                // return is non-null.
                if (hasteEffect)
                    hasteEffect.ignoreFirst = true;
            }

        }
        else DoAbility_Miss(_target, (int)damage);

        Complete(0.5f);

    }
}
