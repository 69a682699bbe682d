/*
 * Defines a Soldier ability that marks a target and then has every party member attack it with
 * their own weapon, scaled by a rank-dependent damage multiplier. Init and SetLeveledStats set the
 * multiplier and the hit boost from the points invested. CombatStart puts the ability on cooldown
 * and attaches a PASSIVE_AsOne, pointing back to this instance, to the party's Soldier. The
 * tooltip and Execute both walk the player array, making each ally the caster in turn and
 * restoring the Soldier afterwards; the text methods build player-facing descriptions from the
 * same fields.
 */
using UnityEngine;
using System.Collections;
using Boo.Lang;

[System.Serializable]
public class Ability_AsOne : Ability
{
    /// <summary>
    /// Rich-text tags: uC opens a colored span for upgraded numbers, eC closes any span, and cG
    /// opens the grey span used for previews of locked ranks.
    /// </summary>
    private string uC = "<color=#76DC0F>";
    private string eC = "</color>";
    private string cG = "<color=grey>";
    private float heal;
    /// <summary>
    /// critBoost is a fraction (0.2 is shown as 20%) applied as the crit modifier only at rank 3;
    /// hitBoost is in percentage points and is applied as the hit modifier from rank 2.
    /// </summary>
    private float critBoost;
    private float hitBoost;

    GameObject flareEffect;

    public Ability_AsOne()
    {
        heal = 0.05f;
        critBoost = 0.2f;
        hitBoost = 15;

    }

    public override void Init()
    {
        _name = "As One!";
        _cooldown = 10;

        //DAMAGE PERCENTAGE MODIFIER
        _dmgMod = 0;
        _tuMod = 1;

        _useCasterWeapon = true;

        // Called last so that the rank values overwrite the _dmgMod of 0 set above.
        SetLeveledStats(PointsInvested());

    }
    public override void SetLeveledStats(int points)
    {
        // Points 0 and 1 share the rank-one values, and any count outside 0 to 3 matches no case
        // and leaves the previous values in place. For example, 3 points give 150% weapon damage
        // and a 20 point hit boost.
        switch (points)
        {
            case 0:
            case 1:
                _dmgMod = 1f;
                hitBoost = 15;
                break;
            case 2:
                _dmgMod = 1.25f;
                hitBoost = 15;
                break;
            case 3:
                _dmgMod = 1.5f;
                hitBoost = 20;
                break;
        }
    }

    public override void AddCharge(int i)
    {
        // Nothing happens once the cooldown has reached zero or below, so charges gained while the
        // ability is ready are not stored.
        if (_cooldownRemaining > 0) //if our cooldown is zero, then do nothing else
        {
            _cooldownRemaining -= i;
        }
    }

    public override void CombatStart()
    {
        const bool B = true;
        // Characters with no points in the ability skip both the cooldown and the passive.
        if (PointsInvested() <= 0) return;

        // The cooldown is raised by one only around StartCooldown, so that call sees one more turn
        // than _cooldown, and _cooldown is back to its normal value for the text and later calls.
        _cooldown++;
        StartCooldown();
        _cooldown--;
        if (!CombatManagerScript) CombatManagerScript = CombatManager.GetInstance();
        //Find the soldier in our command manager.
        _caster = null;
        //Let's look for the Soldier and do our work. Don't set the passive to the target either,
        //duh.
        if (CombatManagerScript)
        {
            Character[] party = CombatManagerScript.GetPlayerArray();
            // Takes the first non-null party member whose class is Soldier; if none is found,
            // _caster stays null and no passive is added.
            foreach (Character p in party)
            {
                if (p)
                {
                    if ((p as PlayerCharacter).Class.InternalName == CharacterClass.ClassName.Soldier)
                    {
                        _caster = p;
                        break;
                    }
                }
            }
        }

        // B is the constant true, so this only requires the Soldier to be alive.
        if (_caster && _caster.GetIsAlive() == B)
        {
            PASSIVE_AsOne passive = _caster.gameObject.AddComponent<PASSIVE_AsOne>();
            passive.reference = this;
        }
    }

    public override string GetDescriptiveText()
    {
        string s = "";
        s += "Rally your team to unleash hell on your mark.\n";
        s += "Each ally attacks with their weapon and deals " + uC + Mathf.Round(_dmgMod * 100) + "%" + eC + " weapon damage to the target. ";

        // Rank 2 mentions only hit chance and rank 3 adds crit chance, with both worded using the
        // hitBoost number.
        if (PointsInvested() >= 2)
        {
            s += "Team hit chance ";
            if (PointsInvested() >= 3)
                s += "and crit chance ";
            s += "is boosted " + uC + hitBoost + "%" + eC + " when attacking.";
        }

        s += "\n\nAs One begins combat with a " + _cooldown + " turn cooldown. Each time you " + tauntWord + ", this cooldown is reduced by " + uC + "1" + eC + ".";

        return s;
    }

    public override string GetMenuText()
    {
        string s = GetDescriptiveText();

        // Previews of locked ranks are appended in grey after the full description.
        if (PointsInvested() < 1)
            s += "\n" + _rankTwoTextPreview + cG + "Team hit chance boosted " + Mathf.Round(hitBoost) + "% when attacking." + eC;

        if (PointsInvested() < 2)
            s += "\n" + _rankThreeTextPreview + cG + "Team crit chance boosted " + Mathf.Round(critBoost * 100) + "% when attacking." + eC;

        return s;
    }
    public override string GetMenuText_NextLevel()
    {
        string s = "";
        s += "Allies deal " + uC + Mathf.Round(_dmgMod * 100) + "%" + eC + " weapon damage.";
        // Only the next rank's bonus is shown: the rank two text at one point and the rank three
        // text at two points.
        if (PointsInvested() == 1)
            s += "\n" + _rankTwoText + uC + "Team hit chance boosted " + Mathf.Round(hitBoost) + "% when attacking."+eC;

        if (PointsInvested() == 2)
            s += "\n" + _rankThreeText + uC + "Team crit chance boosted " + Mathf.Round(critBoost * 100) + "% when attacking."+eC;

        return s;
    }
    public override int GetTuCost()
    {
        // The weapon cost scaled by _tuMod is rounded to a multiple of 5 before the caster's flat
        // modifier is added. For example, a cost of 20 with _tuMod 1 and no modifier gives 4 * 5 =
        // 20, and the result is never below 5.
        int tuCost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * _tuMod) * 5 + _casterTuMod);

        if (tuCost < 5) tuCost = 5;
        return tuCost;
    }

    public override int GetTooltip(FloatingTooltipController tooltip)
    {
        int tu = -1;

        tu = GetTuCost();
        // Hit and crit modifiers are cleared and then set again by rank on each call, so a boost
        // from a higher rank does not linger; Execute repeats this before attacking.
        _critChanceMod = 0;
        _hitMod = 0;

        if (PointsInvested() >= 2) _hitMod = hitBoost;
        if (PointsInvested() >= 3) _critChanceMod = critBoost;


        // The Soldier is saved here because the loop below makes each ally the caster in turn.
        Character soldier = _caster;
        int dmgMinF = 0;
        int dmgMaxF = 0;

        Character[] allies = CombatManagerScript.GetPlayerArray();
        // Sums the damage range over every non-null party member, the Soldier included. Each
        // weapon range is multiplied by _dmgMod, raised by that character's _casterDmgMod
        // fraction, then truncated, so 10-20 with _dmgMod 1.25 and _casterDmgMod 0.2 adds 15 to
        // 30.
        foreach (Character c in allies)
        {
            if (c)
            {
                SetCasterAndTarget(c, _target);
                // reset damages
                dmgMin = _casterWeapon.DamageMin;
                dmgMax = _casterWeapon.DamageMax;

                dmgMin *= _dmgMod;
                dmgMax *= _dmgMod;

                dmgMin += dmgMin * _casterDmgMod;
                dmgMax += dmgMax * _casterDmgMod;

                dmgMinF += (int)dmgMin;
                dmgMaxF += (int)dmgMax;
            }
        }

        // Restores the Soldier as caster so that the hit chance below and later calls use the
        // Soldier's values.
        SetCasterAndTarget(soldier, _target);

        float hc = GetHitChance();
        string ht = GetHitString(hc);

        tooltip.text_hit.text = ht;
        tooltip.text_TU.text = tu.ToString() + " Time Units";

        tooltip.text_title.text = _name;
        tooltip.text_damage.text = Mathf.Round(dmgMinF).ToString() + " - " + Mathf.Round(dmgMaxF).ToString();
        // The header counts the array length minus one, so the Soldier's own entry is not counted
        // as an ally.
        if (allies.Length == 1)
            tooltip.SetDamageHeader("DAMAGE");
        else
            tooltip.SetDamageHeader("DAMAGE ( " + (allies.Length - 1) + " ALLIES )");

        string special = string.Empty;
        special += "Team immediately attacks for " + uC + Mathf.Round(_dmgMod * 100) + "%" + eC + " weapon damage each. ";
        if (PointsInvested() == 2)
            special += uC + "Team hit chance boosted " + hitBoost + "%" + eC + " when attacking.";

        if (PointsInvested() >= 3)
            special += uC + "Team hit and crit chance boosted " + hitBoost + "%" + eC + " when attacking.";

        tooltip.text_special.text = special;


        tooltipCreated = tooltip;

        
        CombatTargetingScript.CreateElipse(_target, true);

        return tu;
    }

    public override IEnumerator Execute()
    {
        DoChromaEffect(0);

        PlaySound("event:/abilities/soldier/mark_target", _target);

        if (flareEffect)
            Destroy(flareEffect);

        // Any earlier flare was destroyed above, so only one exists; the new one is placed at the
        // target with a small offset.
        flareEffect = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/MarkTarget/Soldier_FlareToss"), _target.transform.position + new Vector3(0, 0.02f, -0.1f), Quaternion.identity);

        // A negative x scale means the target is mirrored, so the flare is flipped to match.
        if (_target.transform.localScale.x < 0)
        {
            float saveX = flareEffect.transform.localScale.x;
            Vector3 temp = flareEffect.transform.localScale;
            temp.x = -saveX;
            flareEffect.transform.localScale = temp;
        }

        yield return new WaitForSeconds(2.5f);

        DoChromaEffect(1);
        PlaySound("event:/abilities/soldier/as_one");

        // The effect is parented to the Soldier's tab, and its local transform is reset so it sits
        // exactly on the tab.
        var particle = (GameObject)Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Soldier/CryHavoc/Soldier_CryHavoc_Effect"), _caster.GetTab().gameObject.transform.position, Quaternion.identity);
        particle.transform.parent = _caster.GetTab().gameObject.transform;
        particle.transform.localScale = new Vector3(1, 1, 1);
        particle.transform.localPosition = new Vector3(0, 0, 0);

        yield return new WaitForSeconds(.5f);

        _critChanceMod = 0;
        _hitMod = 0;

        if (PointsInvested() >= 2) _hitMod = hitBoost;
        if (PointsInvested() >= 3) _critChanceMod = critBoost;


        Character soldier = _caster;
        //Each of our (ALIVE) allies attack with weapon damage now.
        //This means getting our allies.

        Character[] allies = CombatManagerScript.GetPlayerArray();
        foreach (Character c in allies)
        {
            if (c)
            {
                // Each non-null ally becomes the caster and attacks the same target with _dmgMod.
                SetCasterAndTarget(c, _target);

                // do not delay for the duration of this attack
                _completeDelay = 0;

                // With _completeDelay zeroed above, the wait after DoWeaponAttack lasts whatever
                // delay that attack leaves in _completeDelay plus 0.1 s, so the allies attack one
                // after another.
                yield return new WaitForSeconds(.1f);
                DoWeaponAttack(_dmgMod, true);
                DoChromaEffect(Random.Range(2, 9));
                yield return new WaitForSeconds(_completeDelay + .1f);
            }
        }

        yield return new WaitForSeconds(.5f);
        // The flare is told to stop its smoke, and the message is ignored if no receiver handles
        // SM_SmokeOff.
        if (flareEffect)
            flareEffect.SendMessage("SM_SmokeOff", this, SendMessageOptions.DontRequireReceiver);


        // Restores the Soldier as caster before Complete so that the ability finishes on its
        // owner.
        SetCasterAndTarget(soldier, _target);
        Complete(.1f);
    }
}
