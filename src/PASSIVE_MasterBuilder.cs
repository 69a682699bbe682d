/*
 * Gates an engineer's construct options by passive level and, from level 3, buffs each deployed
 * construct. Check_Turret and Check_Launcher return 1 once level reaches 1 and 2 respectively, and
 * the three stat getters return their field only from level 3, else 0. SM_DeployedConstruct reads
 * those getters and attaches health, resistance, damage-caused and damage-taken effects to the
 * construct's GameObject, with master named as caster of the visible health buff.
 */
using Boo.Lang;
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Handles passives that need specific npc level check
/// </summary>
[Serializable]
public class PASSIVE_MasterBuilder : Effect
{
    /// <summary>
    /// Fraction added to the construct's damage; 0.25 shows as 25% in the buff text and goes
    /// unchanged to EFFECT_ModDamageCaused.
    /// </summary>
    public float dmgMod;

    /// <summary>
    /// Fraction of damage taken that is removed; it is negated before reaching
    /// EFFECT_ModDamageTaken, so 0.2 is passed as -0.2.
    /// </summary>
    public float dmgShield;

    /// <summary>
    /// Fraction of max health added through EFFECT_ModHealth, which has useHpMax set.
    /// </summary>
    public float healthMod;

    /// <summary>
    /// Passive level
    /// </summary>
    public int level;

    public Character master;

    /// <summary>
    /// Resistance to all elements given to constructs at level 3; 0 or less skips both the
    /// resistance effect and its line in the buff text.
    /// </summary>
    public float resist;

    public PASSIVE_MasterBuilder()
    {
    }

    private int PointsInvested()
    {
        return level;
    }

    /// <summary>
    /// Check on deploy construct to give bonuses
    /// </summary>
    public virtual void SM_DeployedConstruct(AI_Engineer_Construct ai)
    {
        if (level <= 0)
        {
            return;
        }

        // Level 3 is the same threshold the Check_ getters use, so inside this block they return
        // the raw fields.
        if (level >= 3)
        {
            var effectModHealth = ai.gameObject.AddComponent<EFFECT_ModHealth>();
            var character = ai.GetCharacter();
            effectModHealth.caster = master;
            effectModHealth.target = character;
            effectModHealth.healthBoost = Check_HealthMod();
            effectModHealth.useHpMax = true;
            effectModHealth.isHidden = false;
            effectModHealth.display_name = "Master Builder";
            effectModHealth.showAsBuff = true;
            // The description is built in two steps: with healthMod 0.3, dmgMod 0.15 and dmgShield
            // 0.1 it reads "Health boosted 30%, damage by 15%, and damage taken reduced 10%."
            effectModHealth.display_description = "Artisanally crafted by " + master.GetName() + ".\n";
            effectModHealth.display_description = effectModHealth.display_description + "Health boosted " + Mathf.Round(Check_HealthMod() * 100) + "%, damage by " + Mathf.Round(Check_DmgMod() * 100) + "%, and damage taken reduced " + Mathf.Round(Check_DmgShield() * 100) + "%.";
            if (resist > 0)
            {
                effectModHealth.display_description = effectModHealth.display_description + "\nResistance to all elements is boosted " + Mathf.Round(resist * 100) + "%.";
            }

            effectModHealth.ActivateHealthMod();
            if (resist > 0)
            {
                var effectModResistance = ai.gameObject.AddComponent<EFFECT_ModResistance>();
                // The resistance, damage-caused and damage-taken effects are persistent, hidden
                // and last 999, so only the health buff is shown.
                effectModResistance.isPersistent = true;
                effectModResistance.isHidden = true;
                effectModResistance.ModResistanceToAll(resist);
                effectModResistance.Init(character, character, resist, 999);
            }

            var effectModDamageCaused = ai.gameObject.AddComponent<EFFECT_ModDamageCaused>();
            effectModDamageCaused.isPersistent = true;
            effectModDamageCaused.isHidden = true;
            effectModDamageCaused.Init(character, character, Check_DmgMod(), 999);
            var effectModDamageTaken = ai.gameObject.AddComponent<EFFECT_ModDamageTaken>();
            effectModDamageTaken.isPersistent = true;
            effectModDamageTaken.isHidden = true;
            effectModDamageTaken.Init(character, character, -Check_DmgShield(), 999);
        }
    }

    /// <summary>
    /// Check if can build turrets
    /// </summary>
    public virtual int Check_Turret()
    {
        // Returns 1 or 0 rather than a bool; turrets unlock at level 1 and launchers at level 2.
        return PointsInvested() < 1 ? 0 : 1;
    }

    /// <summary>
    /// Check if can build launcher
    /// </summary>
    public virtual int Check_Launcher()
    {
        return PointsInvested() < 2 ? 0 : 1;
    }

    /// <summary>
    /// Returns HP bonus
    /// </summary>
    public virtual float Check_HealthMod()
    {
        return PointsInvested() < 3 ? 0 : healthMod;
    }

    /// <summary>
    /// Returns damage bonus
    /// </summary>
    public virtual float Check_DmgMod()
    {
        return PointsInvested() < 3 ? 0 : dmgMod;
    }

    /// <summary>
    /// Returns damage reduction bonus
    /// </summary>
    public virtual float Check_DmgShield()
    {
        return PointsInvested() < 3 ? 0 : dmgShield;
    }
}
