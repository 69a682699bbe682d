/*
 * Chemical damage over time from a caster's ability, with an optional rise in the Chemical damage
 * the target takes. Start writes the text and lowers the target's Chemical resistance by
 * corrosionBoost. Each EffectUpdate counts down and has the reference ability deal damage.
 * RemoveEffect hands the resistance back before the base removal.
 */
using Boo.Lang;
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Corrosion effect container
/// </summary>
[Serializable]
public class EFFECT_JunkerCorrosion : Effect
{
    public float damage;

    public float corrosionBoost;

    public Ability reference;

    public EFFECT_JunkerCorrosion()
    {
        damage = -1f;
    }

    public override void Start()
    {
        if (!isHidden)
        {
            isDebuff = true;
            if (display_name == string.Empty)
            {
                display_name = "Corrosion";
            }

            display_description = "Deals " + damage + " Chemical damage every turn for " + duration + " turns. ";
            if (corrosionBoost > 0)
            {
                display_description = display_description + "\nIncreases all Chemical damage taken by " +
                                      Mathf.Round(corrosionBoost * 100) + "%.";
                if ((bool)target)
                {
                    if (target.GetIsAlive())
                    {
                        // Passes 0f - corrosionBoost, so a boost of 0.25 passes -0.25 (shown as
                        // 25% more Chemical damage taken), and RemoveEffect later passes +0.25.
                        target.ModResistance(ElementType.Chemical, 0f - corrosionBoost);
                    }
                }
            }
        }

        base.Start();
    }

    /// <summary>
    /// Applies damage and timer management
    /// </summary>
    public override float EffectUpdate()
    {
        // Duration drops before the damage, so a duration of 3 deals three ticks, the last one in
        // the same update that removes the effect.
        duration--;
        if ((bool)target)
        {
            if (target.GetIsAlive() && (bool)reference)
            {
                // A missing reference or dead target only skips this tick; the countdown still
                // goes on.
                reference.InflictDamageOverTime(target, caster, damage, false, false, true, ElementType.Chemical);
            }
        }

        float result;
        if (duration <= 0)
        {
            RemoveEffect();
            result = 0f;
        }
        else
        {
            display_description = "Deals " + damage + " Chemical damage every turn for " + duration + " turns. ";
            if (corrosionBoost > 0)
            {
                display_description = display_description + "\nIncreases all Chemical damage taken by " +
                                      Mathf.Round(corrosionBoost * 100) + "%.";
            }

            // The half-second delay is returned only while the effect continues; the final tick
            // returns 0.
            result = 0.5f;
        }

        return result;
    }

    /// <summary>
    /// Restore modifier if any
    /// </summary>
    public override void RemoveEffect()
    {
        if (corrosionBoost > 0)
        {
            if ((bool)target)
            {
                if (target.GetIsAlive())
                {
                    target.ModResistance(ElementType.Chemical, corrosionBoost);
                }
            }
        }

        base.RemoveEffect();
    }
}
