/*
 * Computes level-based combat numbers for mobs, traps and the player from one scene singleton; the
 * static wrappers fetch the instance through GetInstance and call its private counterparts. Awake
 * builds Floors, a per-level table of (low, high) damage factors, and DmgCheck, then sets the mob
 * damage ramp for the current playthrough; SetPlayerInfo recomputes the resistance cap and repeats
 * that setup. Player weapon damage per level, derived from Floors, is the base for mob HP and for
 * shield and armor reductions. Calculate and iAdjustMobAbilityStats write the shared Mean, DmgMin
 * and DmgMax fields, which callers read right afterwards.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelScaling : UnityEngine.MonoBehaviour
{
    /// <summary>
    /// These are the multipliers for the three level bands of iGetMeanPlayerWeaponDamageForLevel:
    /// levels up to 29, 30 to 59, and 60 onwards.
    /// </summary>
    [System.NonSerialized]
    private static float playerBaseDmg = 19f;
    [System.NonSerialized]
    private static float playerBaseDmgNGPlus = 399f;
    [System.NonSerialized]
    private static float playerBaseDmgNGPlusPlus = 1596f;
    /// <summary>
    /// This is the divisor in ScaleResistance; SetPlayerInfo sets it between 30 and 100 by
    /// playthrough.
    /// </summary>
    [System.NonSerialized]
    private static float MobResistanceLevelCap = 30f;
    [System.NonSerialized]
    public static bool DEBUG_PlayerHealth = true;
    private float _baseDamageMod = 1f;
    private float _baseLevelMod = 0.1f;
    private float _baseConstantMod = 0.05f;
    private float _baseDamageMin = 6f;
    private float _baseDamageMax = 8f;
    private float StraightBoost;
    [System.NonSerialized]
    private static float mobElementalGrowth = 0.75f;
    private float mobHpModifier = 2f;
    private float mobHpModifierNGPlus = 1f;
    private float mobHpModifierNGPlusPlus = 1f;
    private float mobHpLevelBoost = 0.13f;
    private float mobArmorMod = 2f;
    private float mobArmorCap = 0.75f;
    private int MobBaseDmg = 10;
    private float mobDamageLevelMod = 0.1f;
    /// <summary>
    /// Per-level ramp added to CALC_baseDamage in iAdjustMobAbilityStats; iCalculateMobDamage
    /// replaces this initial value.
    /// </summary>
    private float mobDamageBooster = 0.0166f;
    /// <summary>
    /// Fraction of Mean subtracted and added to form DmgMin and DmgMax.
    /// </summary>
    private float mobDamageRangeMod = 0.1f;
    public bool DEBUG_Show_MobHealth;
    public bool DEBUG_Show_PlayerHealth;
    [System.NonSerialized]
    public static bool DEBUG_MobHealth = false;
    public float CALC_rampDamage = 4.1f;
    public float CALC_rampDamageNGPlus = 2f;
    public float CALC_baseDamage = 1f;
    public int CALC_overThisManyLevels = 30;
    private float playerHpModifier = 30f;
    public float Mob_Mission_dmgBoost = 0.1f;
    public float Mob_Mission_hpBoost = 0.1f;
    [System.NonSerialized]
    public static float EasyDiff_MobDmgNerf = -0.4f;
    [System.NonSerialized]
    public static float EasyDiff_MobHpNerf = -0.4f;
    [System.NonSerialized]
    public static float EasyDiff_MobDodge = -40f;
    /// <summary>
    /// Scratch results shared by Calculate and iAdjustMobAbilityStats. Each call overwrites them,
    /// so read them before the next calculation.
    /// </summary>
    private int DmgMin;
    private int DmgMax;
    private int Mean;
    public float HACK_MobHpMod = 0.5f;
    public int HACK_DmgConst = 1;
    public float HACK_MaskingMod = 0.1f;
    /// <summary>
    /// Indexed by level from 0 to 120; x and y are the low and high damage factors of that level's
    /// tier.
    /// </summary>
    public List<UnityEngine.Vector2> Floors = new List<UnityEngine.Vector2>();
    public List<float> DmgCheck = new List<float>();
    public bool useMobShieldConstant = true;
    public float mobShieldConstant = 0.7f;
    public bool useMobArmorConstant = true;
    private float mobArmorConstant_light = 0.1f;
    private float mobArmorConstant_medium = 0.2f;
    private float mobArmorConstant_heavy = 0.3f;
    [System.NonSerialized]
    private static LevelScaling _instance;

    public virtual void Awake()
    {
        this.iCalculateMobDamage();
    }

    public static void CalculateMobDamage()
    {
        LevelScaling.GetInstance().iCalculateMobDamage();
    }

    public virtual void iCalculateMobDamage()
    {
        this.CalculateFloors();
        // Float division spreads the ramp over the level span. 4.1 / 30 gives about 0.137 per
        // level, or 2 / 30 gives about 0.067 from the second playthrough on.
        this.mobDamageBooster = this.CALC_rampDamage / CALC_overThisManyLevels;
        if ((bool)Game.GetPlayerInfo() && Game.GetPlayerInfo().GetPlaythroughIndex() >= 2)
        {
            this.mobDamageBooster = this.CALC_rampDamageNGPlus / CALC_overThisManyLevels;
        }
        // Copies the inspector toggles into the static flags.
        LevelScaling.DEBUG_MobHealth = this.DEBUG_Show_MobHealth;
        LevelScaling.DEBUG_PlayerHealth = this.DEBUG_Show_PlayerHealth;
    }

    public static void SetPlayerInfo(PlayerInfo pi)
    {
        // The cap is 30 times the playthrough index, plus 10 from the third playthrough, clamped
        // to 30..100. Index 1 gives 30, 2 gives 60, 3 gives 100, and index 0 is raised to 30. With
        // no PlayerInfo the cap stays 30 and mob damage is not recalculated.
        LevelScaling.MobResistanceLevelCap = 30f;
        if ((bool)pi)
        {
            LevelScaling.MobResistanceLevelCap = 30f * pi.GetPlaythroughIndex();
            if (pi.GetPlaythroughIndex() >= 3)
                LevelScaling.MobResistanceLevelCap += 10f;
            LevelScaling.MobResistanceLevelCap = UnityEngine.Mathf.Clamp(LevelScaling.MobResistanceLevelCap, 30f, 100f);
            LevelScaling.CalculateMobDamage();
        }
    }

    public static float ScaleMobElementalDamage(float dmgMod, int lvl, Character c, ElementType e, MobAbility_Combat abil)
    {

        float result;
        // Returns dmgMod as passed, with no level scaling applied.
        return result = dmgMod;
    }

    public static float ScaleResistance(float r, int capMod, int lvl, Character c, ElementType e)
    {
        float result;
        // Non-positive resistance returns 0. Otherwise r grows linearly, reaching r times capMod
        // at level cap+1 and growing further past that. For example, r 0.2, capMod 3, level 16 and
        // cap 30 give 0.2 + 15 × 0.4 / 30 = 0.4. The result is rounded to two decimals.
        if (r <= 0f)
            result = 0;
        else
        {
            float scaled = r + (lvl - 1) * (r * (capMod - 1)) / LevelScaling.MobResistanceLevelCap;
            scaled = UnityEngine.Mathf.Round(scaled * 100f) / 100f;
            result = scaled;
        }
        return result;
    }

    public virtual void CalculateFloors()
    {
        LevelScaling self = this;
        this.Floors = new List<UnityEngine.Vector2>();
        // Up to level 29, tiers of five levels step up in a Fibonacci-like way: levels 0-4 are
        // (1,2), 5-9 (2,3), 10-14 (3,5), 15-19 (5,8), 20-24 (8,13) and 25-29 (13,21).
        float prev = 1f;
        float low = 1f;
        float high = 2f;
        int count = 0;
        for (int l = 0; l <= 120; l++)
        {
            this.Floors.Add(new UnityEngine.Vector2(low, high));
            count++;
            if (l < 30 && count >= 5)
            {
                prev = low;
                low = high;
                high = prev + high;
                count = 0;
            }
            // At 29 and 59 the range restarts at (1,2) for the next band. Level 59 skips the
            // ten-step advance below, so levels 50-59 all stay (3,4).
            if (l == 29 || l == 59)
            {
                low = 1f;
                high = 2f;
                count = 0;
            }
            // From 30 on, each tier spans ten levels, and low rises by 1 with high = low + 1.
            // Levels 30-39 are (1,2) and 40-49 are (2,3); from 60 the ranges run from (1,2) up to
            // (6,7) at 110-119, and level 120 gets (7,8).
            if (l >= 30 && l != 59 && count >= 10)
            {
                prev = low;
                low = high;
                high = low + 1f;
                count = 0;
            }
        }
        
        // Fills DmgCheck with mean player weapon damage for levels 1 to 110. This must come after
        // the Floors loop, since that lookup reads Floors.
        for (int l = 1; l <= 110; l++)
        {
            self.DmgCheck.Add(self.iGetMeanPlayerWeaponDamageForLevel(l));
        }
    }

    public static float GetMobDamageModifier()
    {
        return LevelScaling.GetInstance().mobDamageRangeMod;
    }

    public static int CalculatePlayerHp(int level)
    {
        return LevelScaling.GetInstance().iCalculatePlayerHp(level);
    }
    int iCalculatePlayerHp(int level)
    {
        this.Calculate(level);
        // Player HP is the unboosted Calculate mean times 30, so level 10 gives Mean 20 and 600
        // HP.
        return (int)(Mean * this.playerHpModifier);
    }

    public static MobAbility_Combat AdjustMobAbilityStats(int level, MobAbility_Combat ability)
    {
        return LevelScaling.GetInstance().iAdjustMobAbilityStats(level, ability);
    }

    public virtual List<UnityEngine.Vector2> GetFloors()
    {
        return this.Floors;
    }

    MobAbility_Combat iAdjustMobAbilityStats(int level, MobAbility_Combat ability)
    {
        if (level < 1)
        {
            level = 1;
        }
        // Example at level 10 with the first-playthrough ramp: Mean = 10 + 10 × 1 = 20, then 20 +
        // 20 × (1 + 0.137 × 10) ≈ 67, so DmgMin is 60 and DmgMax is 73 after truncation.
        this.Mean = (int)(MobBaseDmg + MobBaseDmg * (this.mobDamageLevelMod * level));
        this.Mean = (int)(Mean + Mean * (this.CALC_baseDamage + this.mobDamageBooster * level));
        this.DmgMin = (int)(Mean - Mean * this.mobDamageRangeMod);
        this.DmgMax = (int)(Mean + Mean * this.mobDamageRangeMod);
        // A null ability only refreshes Mean, DmgMin and DmgMax, which iCalculateDamageMeanScaled
        // relies on.
        if ((bool)ability)
        {
            // Hacking abilities ignore the mean and deal level × HACK_DmgConst, scaled by
            // HACK_MaskingMod for masking damage. At level 5, masking gives 0.5, which is raised
            // to the floor of 1.
            if (ability.isHacking == true)
            {
                if (level < 1)
                {
                    level = 1;
                }
                ability.dmgMin = level * this.HACK_DmgConst;
                ability.dmgMax = level * this.HACK_DmgConst;
                if (ability.dealMaskingDamage == true)
                {
                    ability.dmgMin = ability.dmgMin * this.HACK_MaskingMod;
                    ability.dmgMax = ability.dmgMax * this.HACK_MaskingMod;
                }
                if (ability.dmgMin < 1)
                {
                    ability.dmgMin = 1;
                }
                if (ability.dmgMax < 1)
                {
                    ability.dmgMax = 1;
                }
            }
            else
            {
                // Other abilities take the computed range, also floored at 1.
                ability.dmgMin = this.DmgMin;
                ability.dmgMax = this.DmgMax;
                if (ability.dmgMin < 1)
                {
                    ability.dmgMin = 1;
                }
                if (ability.dmgMax < 1)
                {
                    ability.dmgMax = 1;
                }
            }
        }
        return ability;
    }

    public static string GetMobArmorRating(float amount, int mobLevel, Item_Armor a)
    {
        return LevelScaling.GetInstance().iGetMobArmorRating(amount, mobLevel, a);
    }

    string iGetMobArmorRating(float amount, int mobLevel, Item_Armor a)
    {
        // The label depends only on a.Category; any category outside the three listed returns
        // "Armored".
        string b = "Armored";
        switch (a.Category)
        {
            case Item_Armor.ArmorCategory.Lite:
                b = "Light Armor";
                break;
            case Item_Armor.ArmorCategory.Medium:
                b = "Medium Armor";
                break;
            case Item_Armor.ArmorCategory.Heavy:
                b = "Heavy Armor";
                break;
        }
        return b;
    }

    public static float CalculateMobHp(int level)
    {
        return LevelScaling.GetInstance().iCalculateMobHp(level, null);
    }
    public static float CalculateMobHp(int level, Character mob)
    {
        return LevelScaling.GetInstance().iCalculateMobHp(level, mob);
    }
    float iCalculateMobHp(int level, Character mob)
    {
        LevelScaling self = this;
        float baseHp = 0f;
        // The per-playthrough multiplier is 2 for index 1 or below, and 1 after that. At level 12
        // on the first playthrough, 72.2 × 2 = 144.4, times 1 + 0.13 × 12 = 2.56, rounds to 370.
        if (Game.GetPlayerInfo().GetPlaythroughIndex() <= 1)
        {
            baseHp = self.iGetMeanPlayerWeaponDamageForLevel(level) * this.mobHpModifier;
        }
        else if (Game.GetPlayerInfo().GetPlaythroughIndex() == 2)
        {
            baseHp = self.iGetMeanPlayerWeaponDamageForLevel(level) * this.mobHpModifierNGPlus;
        }
        else if (Game.GetPlayerInfo().GetPlaythroughIndex() >= 3)
        {
            baseHp = self.iGetMeanPlayerWeaponDamageForLevel(level) * this.mobHpModifierNGPlusPlus;
        }
        float hp = baseHp + baseHp * (this.mobHpLevelBoost * level);
        return UnityEngine.Mathf.Round(hp);
    }

    public static int CalculateMobShieldReduction(float r, int level, Character m)
    {
        return LevelScaling.GetInstance().iCalculateMobShieldReduction(r, level, m);
    }
    public static float GetMeanPlayerWeaponDamageForLevel(int level)
    {
        return LevelScaling.GetInstance().iGetMeanPlayerWeaponDamageForLevel(level);
    }
    float iGetMeanPlayerWeaponDamageForLevel(int level)
    {
        if (level < 0)
        {
            level = 0;
        }
        float result = 0f;
        // Floors must already hold an entry for level, so level must be 0 to 120 and
        // CalculateFloors must have run.
        UnityEngine.Vector2 floor = new UnityEngine.Vector2(this.Floors[level].x, this.Floors[level].y);
        int tierStart = default(int);
        int step = default(int);
        float dmg = 0f;
        if (level <= 29)
        {
            // Within a five-level tier, damage moves linearly from low to high. Level 12 is tier
            // (3,5) at step 2, giving (3 + 0.4 × 2) × 19 = 72.2.
            tierStart = (int)(UnityEngine.Mathf.Floor(level / 5) * 5f);
            step = level - tierStart;
            dmg = (floor.x + (floor.y - floor.x) / 5f * step) * LevelScaling.playerBaseDmg;
        }
        else if (level > 29 && level <= 59)
        {
            tierStart = (int)(UnityEngine.Mathf.Floor(level / 10) * 10f);
            step = level - tierStart;
            // Ten-level tiers add 0.1 per step to the low factor instead of moving toward high.
            // Level 45 is tier (2,3) at step 5, giving 2.5 × 399 = 997.5.
            dmg = (floor.x + 0.1f * step) * LevelScaling.playerBaseDmgNGPlus;
        }
        else
        {
            tierStart = (int)(UnityEngine.Mathf.Floor(level / 10) * 10f);
            step = level - tierStart;
            dmg = (floor.x + 0.1f * step) * LevelScaling.playerBaseDmgNGPlusPlus;
        }
        result = dmg;
        if (result < 1f)
        {
            result = 1f;
        }
        return result;
    }

    int iCalculateMobShieldReduction(float r, int level, Character mob)
    {
        LevelScaling self = this;
        int meanDmg = (int)self.iGetMeanPlayerWeaponDamageForLevel(level);
        int reduction = 0;
        if (this.useMobShieldConstant)
        {
            // The constant path ignores r. Level 12 gives int(72.2) = 72, times 0.7 = 50, halved
            // to 25 when difficulty is below zero. Unlike the r path, this path has no floor of 1.
            reduction = (int)(meanDmg * this.mobShieldConstant);
            if (Game.GetDifficulty() < 0)
            {
                reduction = (int)(reduction * 0.5f);
            }
        }
        else
        {
            reduction = (int)(meanDmg * r);
            if (reduction < 1)
            {
                reduction = 1;
            }
        }
        return reduction;
    }

    public static int CalculateMobArmorReduction(float r, int level, Character m, Item_Armor a)
    {
        int result;
        // An r above 1 is taken as a flat amount and truncated, so 12.7 gives 12. Fractions of 1
        // or less scale the mean player damage instead.
        if (r > 1f)
        {
            result = (int)r;
        }
        else
        {
            result = LevelScaling.GetInstance().iCalculateMobArmorReduction(r, level, m, a);
        }
        return result;
    }
    int iCalculateMobArmorReduction(float r, int level, Character mob, Item_Armor a)
    {
        LevelScaling self = this;
        float reduction = 0f;
        float meanDmg = self.iGetMeanPlayerWeaponDamageForLevel(level);
        // Without the constant, r is capped at mobArmorCap (0.75). With it, r is replaced by 0.1,
        // 0.2 or 0.3 by category, and 0 for any other category.
        if (!this.useMobArmorConstant)
        {
            if (r > this.mobArmorCap)
            {
                r = this.mobArmorCap;
            }
        }
        else
        {
            switch (a.Category)
            {
                case Item_Armor.ArmorCategory.Lite:
                    r = this.mobArmorConstant_light;
                    break;
                case Item_Armor.ArmorCategory.Medium:
                    r = this.mobArmorConstant_medium;
                    break;
                case Item_Armor.ArmorCategory.Heavy:
                    r = this.mobArmorConstant_heavy;
                    break;
                default:
                    r = 0;
                    break;
            }
        }
        // Heavy armor at level 12 gives 72.2 × 0.3 = 21.66, truncated to 21. A negative r ends at
        // 0.
        reduction = meanDmg * r;
        if (reduction < 0)
        {
            reduction = 0;
        }
        return (int)reduction;
    }

    public static int CalculateDamageMean(int level)
    {
        return LevelScaling.GetInstance().iCalculateDamageMean(level);
    }
    public static int CalculateDamageMeanScaled(int level)
    {
        return LevelScaling.GetInstance().iCalculateDamageMeanScaled(level);
    }

    int iCalculateDamageMeanScaled(int level)
    {
        LevelScaling self = this;
        // Unlike iCalculateDamageMean, this includes CALC_baseDamage and the mobDamageBooster
        // ramp, so level 10 returns about 67 rather than 20.
        self.iAdjustMobAbilityStats(level, null);
        return this.Mean;
    }
    int iCalculateDamageMean(int level)
    {
        this.Calculate(level);
        return this.Mean;
    }
    public virtual void Calculate(int level)
    {
        if (level < 1)
        {
            level = 1;
        }
        // This is the base mob mean without the ramp: level 10 gives 10 + 10 × 1 = 20, with DmgMin
        // 18 and DmgMax 22. Levels below 1 count as 1.
        this.Mean = (int)(MobBaseDmg + MobBaseDmg * (this.mobDamageLevelMod * level));
        this.DmgMin = (int)(Mean - Mean * this.mobDamageRangeMod);
        this.DmgMax = (int)(Mean + Mean * this.mobDamageRangeMod);
    }

    public static int GetTrapDamage(int level)
    {
        return LevelScaling.GetInstance().iGetTrapDamage(level);
    }
    int iGetTrapDamage(int level)
    {
        this.Calculate(level);
        UnityEngine.Debug.Log("Trap of level " + level + " deals " + this.Mean + " damage");
        return this.Mean;
    }

    public static LevelScaling GetInstance()
    {
        if (LevelScaling._instance == null)
        {
            // The component is searched for once and cached. If none exists, the error is logged
            // and null is returned, and the search repeats on the next call.
            LevelScaling._instance = (LevelScaling)UnityEngine.Object.FindObjectOfType(typeof(LevelScaling));
            if (LevelScaling._instance == null)
            {
                UnityEngine.Debug.LogError("LevelScaling.GetInstance(): No LevelScaling component found!  Make sure there's exactly one in the scene somewhere if it will be used!");
            }
        }
        return LevelScaling._instance;
    }
}
