/*
 * Fills a character stats panel with display text for damage, crit, speed, accuracy, reduction,
 * dodge, crit resistance, experience boost, shield and per-element and fear resistances.
 * Button_Update starts the updateStats coroutine, which reads every Syndrome component on the
 * character's GameObject and, for each assigned Text, adds that stat's summed syndrome modifiers
 * to the character's base value. The sign of the summed modifier picks white, buffColor or
 * debuffColor. For TU cost and damage taken, a negative modifier is the buff. Element rows go
 * through CalculateResist and fear through CalculateFearResist, both given the same syndrome
 * array.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
[Serializable]
public class UI_CharacterStats : UICharacter
{
    public virtual void Button_Update()
    {
        // The refresh runs as a coroutine, so the texts change after this call returns rather than
        // during it.
        StartCoroutine(updateStats());
    }
    public Text damageText;
    public Text critText;
    public Text speedText;
    public Text accuracyText;
    public Text reductionText;
    public Text dodgeText;
    public Text shieldText;
    public Text shieldchargeText;
    public Text critResistText;
    public Text expBoostText;
    /// <summary>
    /// Both colours are shared by every row. Which one a row uses depends on whether a higher value
    /// of that stat is better or worse.
    /// </summary>
    public Color buffColor;
    public Color debuffColor;
    public Text resist_all;
    public Text resist_energy;
    public Text resist_fire;
    public Text resist_cryo;
    public Text resist_chemical;
    public Text resist_nanite;
    public Text resist_void;
    public Text resist_fear;
    public virtual IEnumerator updateStats()
    {
        // Yields once, so the character values below are read a frame after the button call.
        yield return null;
        if (Character != null)
        {
            // May be an empty array, in which case every summed modifier stays 0 and every row
            // shows white.
            Syndrome[] ss = Character.gameObject.GetComponents<Syndrome>();
            // Reused by every row and reset to 0 before each row sums its own syndrome field.
            float mod = 0;
            if (HealthText != null) HealthText.text = Character.GetMaxHealth().ToString();
            if (damageText != null)
            {
                var cDmgMin = Character.GetEquippedWeaponDmg_Min_Modded();
                var cDmgMax = Character.GetEquippedWeaponDmg_Max_Modded();
                mod = 0;
                foreach (Syndrome s in ss)
                    if (s != null)
                        mod += s.Mod_Damage;
                damageText.color = Color.white;
                if (mod != 0)
                {
                    // The damage modifier is a fraction scaling both ends. For example, min 10 and
                    // max 20 with mod 0.25 become 12 (12.5 truncated) and 25. Their mean of 18.5
                    // then rounds to 18 through Mathf.Round's round-half-to-even.
                    cDmgMin = (int)(cDmgMin + (cDmgMin * mod));
                    cDmgMax = (int)(cDmgMax + (cDmgMax * mod));
                    if (cDmgMin < 0) cDmgMin = 0;
                    if (cDmgMax < 0) cDmgMax = 0;
                }
                // The colour follows the modifier's sign only, even when the scaled damage was
                // clamped to 0.
                if (mod > 0) damageText.color = buffColor;
                else if (mod < 0) damageText.color = debuffColor;
                // Dividing by 2f keeps the mean fractional before rounding.
                var aDmg = (cDmgMin + cDmgMax) / 2f;
                aDmg = Mathf.Round(aDmg);
                if (aDmg < 0) aDmg = 0;
                damageText.text = aDmg + string.Empty;
            }
            if (critText != null)
            {
                var cCrit = Character.GetCritChance();
                mod = 0;
                foreach (Syndrome s in ss)
                    if (s != null)
                        mod += s.Mod_Crit;
                critText.color = Color.white;
                if (mod > 0) critText.color = buffColor;
                else if (mod < 0) critText.color = debuffColor;
                // Crit is a fraction: a base of 0.15 plus a mod of 0.05 displays as "20%".
                cCrit += mod;
                critText.text = Mathf.Round(cCrit * 100) + "%";
            }
            if (speedText != null)
            {
                // Lower TU cost is better, hence the reversed colours below. For example, weapon
                // 40 plus armor 5 with mod -10 shows "35 TU".
                var cSpeed = Character.GetEquippedWeapon_TUCost();
                cSpeed += Character.Inventory.GetArmor().TUModifier;
                mod = 0;
                foreach (Syndrome s in ss)
                    if (s != null)
                        mod += s.Mod_TU;
                speedText.color = Color.white;
                if (mod < 0) speedText.color = buffColor;
                else if (mod > 0) speedText.color = debuffColor;
                cSpeed = (int)(cSpeed + mod);
                if (cSpeed < 0) cSpeed = 0;
                speedText.text = cSpeed + " TU";
            }
            if (accuracyText != null)
            {
                // The base accuracy is truncated to an int before the modifier is added. The
                // result is clamped at 0 but not above 100.
                var cAcc = (int)(Character.GetAccuracy());
                mod = 0;
                foreach (Syndrome s in ss)
                    if (s != null)
                        mod += s.Mod_Accuracy;
                accuracyText.color = Color.white;
                if (mod > 0) accuracyText.color = buffColor;
                else if (mod < 0) accuracyText.color = debuffColor;
                cAcc = (int)(cAcc + mod);
                if (cAcc < 0) cAcc = 0;
                accuracyText.text = cAcc + "%";
            }
            if (reductionText != null)
            {
                var cReduc = (int)(Character.GetDamageReduction());
                mod = 0;
                reductionText.color = Color.white;
                if (mod < 0) reductionText.color = buffColor;
                else if (mod > 0) reductionText.color = debuffColor;
                cReduc = (int)(cReduc + (cReduc * mod));
                reductionText.text = Mathf.Round(cReduc) + " DMG";
            }
            if (dodgeText != null)
            {
                // Dodge has no clamp. A negative base shows the debuff colour even when no
                // syndrome modifies it.
                var cDodge = (int)(Character.GetDodgeChance());
                mod = 0;
                foreach (var s in ss)
                    if (s != null)
                        mod += s.Mod_Dodge;
                dodgeText.color = Color.white;
                if (mod > 0) dodgeText.color = buffColor;
                else if (mod < 0 || cDodge < 0) dodgeText.color = debuffColor;
                cDodge = (int)(cDodge + mod);
                dodgeText.text = cDodge + "%";
            }
            if (critResistText != null)
            {
                var cResist = Character.GetCritResistance();
                mod = 0;
                foreach (Syndrome s in ss)
                    if (s != null)
                        mod += s.Mod_CritResist;
                critResistText.color = Color.white;
                if (mod > 0) critResistText.color = buffColor;
                else if (mod < 0) critResistText.color = debuffColor;
                cResist += mod;
                critResistText.text = Mathf.Round(cResist * 100) + "%";
            }
            if (expBoostText != null && Character is PlayerCharacter)
            {
                // Only a PlayerCharacter has an experience modifier, so other characters skip this
                // block and the shield and resistance texts are still filled.
                var xpBoost = Character.GetExpMod();
                mod = 0;
                foreach (Syndrome s in ss)
                    if (s != null)
                        mod += s.Mod_Exp;
                expBoostText.color = Color.white;
                if (mod > 0) expBoostText.color = buffColor;
                else if (mod < 0) expBoostText.color = debuffColor;
                xpBoost += mod;
                expBoostText.text = Mathf.Round(xpBoost * 100) + "%";
            }
            // The shield rows use gear values only; no syndrome modifier is applied.
            if (shieldText != null) shieldText.text = Mathf.Round(Character.Inventory.GetShield().GetDamageAbsorb()) + " DMG";
            if (shieldchargeText != null) shieldchargeText.text = Character.GetShieldMaxCapacity() + "";
            // Unity's Object truthiness treats a null or destroyed Text as false, so that row is
            // skipped.
            if (resist_all)
            {
                // A positive damage-take value means more damage taken and is shown with a minus
                // sign. For example, -0.2 displays "20%" and 0.1 displays "-10%".
                var dmgResist = Character.GetDamageTakeMod();
                mod = 0;
                foreach (Syndrome s in ss)
                    if (s != null)
                        mod += s.Mod_DamageResist;
                resist_all.color = Color.white;
                if (mod < 0) resist_all.color = buffColor;
                else if (mod > 0) resist_all.color = debuffColor;
                dmgResist += mod;
                if (dmgResist < 0) {
                    dmgResist = Mathf.Abs(dmgResist);
                    resist_all.text = Mathf.Round(dmgResist * 100) + "%";
                }else if (dmgResist > 0){
                    dmgResist = Mathf.Abs(dmgResist);
                    resist_all.text = "-" + Mathf.Round(dmgResist * 100) + "%";
                }else
                    resist_all.text = Mathf.Round(dmgResist * 100) + "%";
            }
            if (resist_energy) CalculateResist(Character, resist_energy, ElementType.Energy, ss);
            if (resist_fire) CalculateResist(Character, resist_fire, ElementType.Fire, ss);
            if (resist_cryo) CalculateResist(Character, resist_cryo, ElementType.Cryo, ss);
            if (resist_chemical) CalculateResist(Character, resist_chemical, ElementType.Chemical, ss);
            if (resist_nanite) CalculateResist(Character, resist_nanite, ElementType.Nanite, ss);
            if (resist_void) CalculateResist(Character, resist_void, ElementType.Void, ss);
            if (resist_fear) CalculateFearResist(Character, resist_fear,ss);
        }
    }

    /// <summary>
    /// Only a PlayerCharacter whose Class is set and reports fear immunity shows "IMMUNE".
    /// Everything else sums integer resistance points from equipped gear and syndromes. This row
    /// never sets the text colour.
    /// </summary>
    void CalculateFearResist(Character c, Text t, Syndrome[] ss)
    {
        if (c as PlayerCharacter && (c as PlayerCharacter).Class && (c as PlayerCharacter).Class.IsFearImmune())
            t.text = "IMMUNE";
        else { 
            var res = 0;
            // Null gear entries are skipped through Unity's object truthiness.
            foreach (InventoryItem g in c.Inventory.GetEquippedGear())
                if (g)
                {
                    res += g.Mod_FearResist;
                }
            foreach (var s in ss)
                if (s)
                    res += s.GetResistForFear();
            // For example, 80 from gear plus 40 from syndromes clamps to 100, shown as "100%".
            res = Mathf.Clamp(res, -100, 100);
            t.text = Mathf.Round(res) + "%";
        }
    }
    /// <summary>
    /// Adds each syndrome's resistance for the element to the character's base fraction. A base of
    /// 0.1 plus 0.15 from syndromes shows "25%", coloured by the syndrome sum alone.
    /// </summary>
    void CalculateResist(Character c, Text t, ElementType type, Syndrome[] ss)
    {
        float resist = 0;
        resist = c.GetResistance(type);
        t.color = Color.white;
        float mod = 0;
        foreach (var s in ss)
            if (s != null)
                mod += s.GetResistFor(type);
        if (mod > 0) t.color = buffColor;
        else if (mod < 0) t.color = debuffColor;
        resist += mod;
        t.text = Mathf.Round(resist * 100) + "%";
    }
}
