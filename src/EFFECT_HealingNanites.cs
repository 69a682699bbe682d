/*
 * Turns a chosen enemy mod into a heal-over-time effect that stays hidden and dormant until the
 * character's health falls to a fraction of its max, then heals a fixed amount every turn.
 * RareSelected marks it as chosen. Start activates it at once when the threshold is 1 or more;
 * otherwise SM_TookDamage checks each incoming hit and activates it when health after the hit
 * would reach the threshold. Once active, EffectUpdate heals the target and, with healAllies,
 * every other character in the combat manager's mob array. An effect that was never selected
 * destroys itself on its first update.
 */
using Boo.Lang.Runtime;
using System;
using UnityEngine;

[Serializable]
public class EFFECT_HealingNanites : Effect
{
    /// <summary>
    /// Fraction of max health at which healing begins; a value of 1 or more makes the effect active
    /// as soon as combat starts.
    /// </summary>
    public float healActivateAt;

    public bool activated;

    public bool selected;

    public bool healAllies;

    public float healPercent = 0.05f;

    /// <summary>
    /// Fixed when the effect activates, so later changes to max health do not change the amount
    /// healed.
    /// </summary>
    private int heal;

    private CombatManager CombatManagerScript;

    public GameObject healParticle;

    public GameObject healingPulse;

    public override void RareSelected(EnemyMod e)
    {
        selected = true;
        isHidden = true;
    }

    public override void Start()
    {
        if (!target)
        {
            target = this.gameObject.GetComponent<Character>();
        }
        if (!target)
        {
            return;
        }
        // Outside combat this returns before base.Start, so the effect is neither activated nor
        // started.
        if (!target.GetInCombat())
        {
            return;
        }
        CombatManagerScript = CombatManager.GetInstance();
        // Any threshold of 1 or above activates here and is clamped to 1. The activated check
        // stops a second Start, such as the one SM_TookDamage triggers, from repeating this setup.
        if (!(healActivateAt < 1f) && !activated)
        {
            selected = true;
            activated = true;
            healActivateAt = 1f;
            isHidden = false;
            if (!isSyndrome)
            {
                isBuff = true;
            }
            // The amount is truncated, so 200 max health at 0.05 heals 10.
            heal = (int)(target.GetMaxHealth() * healPercent);
            if (display_name == string.Empty)
            {
                display_name = "Healing Nanites";
            }
            if (display_nameShort == string.Empty)
            {
                display_nameShort = display_name;
            }
            if (healAllies)
            {
                display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Healing all allies for " , heal), " damage each turn. Unlimited duration.");
            }
            else
            {
                display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Healing " , heal), " damage each turn. Unlimited duration.");
            }
            if (healParticle)
            {
                SpawnParticle(healParticle, target);
            }
        }
        // An unselected effect stays hidden until EffectUpdate removes it.
        if (!selected)
        {
            isHidden = true;
        }
        base.Start();
    }

    public override void SM_TookDamage(int amount)
    {
        if (!selected)
        {
            return;
        }
        if (!activated)
        {
            if (!target)
            {
                target = this.gameObject.GetComponent<Character>();
            }
            // Amount is the incoming hit, so the test uses health after the hit. For example, with
            // max 100 and a threshold of 0.5, a hit of 15 at 60 health leaves 45, which is at most
            // 50, so the effect activates.
            if ((float)(target.GetHealth() - amount) <= (float)target.GetMaxHealth() * healActivateAt)
            {
                heal = (int)(target.GetMaxHealth() * healPercent);
                // Clamped so that low-health characters still heal at least 1 per turn.
                if (heal < 1)
                {
                    heal = 1;
                }
                activated = true;
                isHidden = false;
                if (!isSyndrome)
                {
                    isBuff = true;
                }
                if (display_name == string.Empty)
                {
                    display_name = "Healing Nanites";
                }
                if (display_nameShort == string.Empty)
                {
                    display_nameShort = display_name;
                }
                if (healAllies)
                {
                    display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Healing all allies for " , heal), " damage each turn. Unlimited duration.");
                }
                else
                {
                    display_description = RuntimeServices.op_Addition(RuntimeServices.op_Addition("Healing " , heal), " damage each turn. Unlimited duration.");
                }
                if (healParticle)
                {
                    SpawnParticle(healParticle, target);
                }
                // Start runs again to reach base.Start; activated is now true, so Start skips its
                // own activation block.
                Start();
            }
        }
    }

    public override float EffectUpdate()
    {
        if (!selected)
        {
            // Removes only this component, ending the effect for characters whose mod was not
            // chosen.
            UnityEngine.Object.Destroy(this);
            return 0f;
        }
        if (activated)
        {
            if (!target)
            {
                target = this.gameObject.GetComponent<Character>();
            }
            if ((bool)target)
            {
                HealTarget(target, heal);
                if ((bool)healingPulse)
                {
                    UnityEngine.Object.Instantiate(healingPulse, target.myHitFx.transform.position, Quaternion.identity);
                }
            }
            if (healAllies)
            {
                Character[] mobArray = CombatManagerScript.GetMobArray();
                foreach (Character character in mobArray)
                {
                    // The target is skipped because it was healed above; destroyed or null entries
                    // are also skipped.
                    if ((bool)character && character != target)
                    {
                        HealTarget(character, heal);
                    }
                }
            }
        }
        return 0f;
    }

    private void HealTarget(Character t, int h)
    {
        if ((bool)t)
        {
            t.RestoreHealth(heal);
        }
    }
}
