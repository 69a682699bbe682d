/*
 * A survival passive. On each EffectUpdate it heals its target by a fraction of max health, and it
 * reports stunResist for every incoming stun. From level 3 it gives a rez percent chance to
 * survive death with rezHealth of max health. SM_Init runs a one-time team heal over every player
 * and NPC in combat, guarded by triggered, and sets master as both caster and target. Start builds
 * the buff text from heal, stunResist and rez before calling the base Start.
 */
using Boo.Lang;
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Stat-feature passive container
/// </summary>
[Serializable]
public class PASSIVE_Ornery : Effect
{
    /// <summary>
    /// Passive level
    /// </summary>
    public int level;

    public Character master;

    public float heal;

    private int boostApplied;

    public int stunResist;

    /// <summary>
    /// Percent chance, from 1 to 100, that IncomingDeath saves the owner; it defaults to 90, and a
    /// value of 0 or less also drops the chance from the buff text.
    /// </summary>
    public int rez;

    /// <summary>
    /// Fraction of master's hP_max returned as kept health when a save succeeds.
    /// </summary>
    public float rezHealth;

    public int rezNerf;

    public Ability_Ornery reference;

    /// <summary>
    /// Set on the first SM_Init at level above 0, so the team heal happens once per component.
    /// </summary>
    private bool triggered;

    /// <summary>
    /// Fraction of each combatant's max health restored once in SM_Init; 0 or less skips the pass.
    /// </summary>
    public float teamHeal;

    public PASSIVE_Ornery()
    {
        rez = 90;
        rezHealth = 0.2f;
        rezNerf = 30;
    }

    /// <summary>
    /// Override for possible buff display
    /// </summary>
    public override void Start()
    {
        // master may be unset when Start runs, so it is filled from this GameObject's Character.
        if (!master)
        {
            master = gameObject.GetComponent<Character>();
        }

        showAsBuff = true;
        display_description = "You’re just plain stubborn. ";
        if (stunResist > 0)
        {
            display_description += "+" + stunResist + "% Stun resistance. ";
        }

        // A heal of 0.05 shows as "Healing 5% health each turn".
        display_description += "Healing " + Mathf.Round(heal * 100) + "% health each turn";
        if (rez <= 0)
        {
            display_description += ".";
        }
        else
        {
            display_description += " and " + rez + "% chance to evade death.";
        }

        base.Start();
    }

    /// <summary>
    /// Check at combat init to give team boost
    /// </summary>
    public override void SM_Init()
    {
        if (level <= 0)
        {
            return;
        }

        if (triggered)
        {
            return;
        }

        triggered = true;
        master = gameObject.GetComponent<Character>();
        target = master;
        caster = master;
        if (teamHeal > 0)
        {
            var playerAndNpcArray = CombatManager.GetInstance().GetPlayerAndNpcArray();
            var i = 0;
            var count = playerAndNpcArray.Length;
            while (i < count)
            {
                // Null entries in the combat array are skipped; with teamHeal 0.1, a combatant
                // with 250 max health gets 25.
                if (playerAndNpcArray[i])
                {
                    playerAndNpcArray[i].RestoreHealth((int)(playerAndNpcArray[i].GetMaxHealth() * teamHeal), display_name);
                }

                i++;
            }
        }
    }

    /// <summary>
    /// Applies constant healing
    /// </summary>
    public override float EffectUpdate()
    {
        if (target)
        {
            if (target.GetIsAlive())
            {
                // The amount is truncated: heal 0.05 on 130 max health restores 6. Dead targets
                // get nothing.
                target.RestoreHealth((int)(target.GetMaxHealth() * heal), display_name);
            }
        }

        return 0;
    }

    /// <summary>
    /// Does chance check to die
    /// </summary>
    public override int IncomingDeath(Character c)
    {
        int result;
        if (level >= 3)
        {
            // Random.Range with ints excludes the upper bound, so the roll is 1 to 100 and rez 90
            // saves on 90 of 100 rolls.
            var roll = UnityEngine.Random.Range(1, 101);
            if (roll <= rez)
            {
                UnityEngine.Debug.Log("REZ triggered : " + roll + " <= " + rez);
                // The returned number is the health kept: hP_max 150 with rezHealth 0.2 gives 30,
                // and 0 means no save. reference, if set, is told before returning.
                var rezAmount = (int)Mathf.Round(master.hP_max * rezHealth);
                if (reference)
                {
                    reference.RezTriggered(this);
                }

                result = rezAmount;
            }
            else
            {
                UnityEngine.Debug.Log("REZ failed : " + roll + " > " + rez);
                result = 0;
            }
        }
        else
        {
            result = 0;
        }

        return result;
    }

    /// <summary>
    /// Returns incoming stun resistance
    /// </summary>
    public override int IncomingStun(EFFECT_Stun e)
    {
        // No level check here: stunResist is returned for every stun.
        return stunResist;
    }

    /// <summary>
    /// Remove passive effect
    /// </summary>
    public override void RemoveEffect()
    {
    }
}
