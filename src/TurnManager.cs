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
    public float dmgMod;

    public float dmgShield;

    public float healthMod;

    /// <summary>
    /// Passive level
    /// </summary>
    public int level;

    public Character master;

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

        // Levels 1–2 only open up builds through Check_Turret and Check_Launcher; stat buffs need
        // level 3, the same limit the Check_ methods use.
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
            effectModHealth.display_description = "Artisanally crafted by " + master.GetName() + ".\n";
            // The text shows the same Check_ values that are applied, rounded to whole percent.
            // Example: 0.25 shows as 25%.
            effectModHealth.display_description = effectModHealth.display_description + "Health boosted " + Mathf.Round(Check_HealthMod() * 100) + "%, damage by " + Mathf.Round(Check_DmgMod() * 100) + "%, and damage taken reduced " + Mathf.Round(Check_DmgShield() * 100) + "%.";
            if (resist > 0)
            {
                effectModHealth.display_description = effectModHealth.display_description + "\nResistance to all elements is boosted " + Mathf.Round(resist * 100) + "%.";
            }

            // Health is changed before the other modifiers are added; each modifier lasts 999
            // turns and is persistent so it holds for the whole fight.
            effectModHealth.ActivateHealthMod();
            if (resist > 0)
            {
                var effectModResistance = ai.gameObject.AddComponent<EFFECT_ModResistance>();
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
            // A negative value lowers damage taken by dmgShield.
            effectModDamageTaken.Init(character, character, -Check_DmgShield(), 999);
        }
    }

    /// <summary>
    /// Check if can build turrets
    /// </summary>
    public virtual int Check_Turret()
    {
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

    public int rez;

    public float rezHealth;

    public int rezNerf;

    public Ability_Ornery reference;

    private bool triggered;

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
        // Falls back to the Character on this object when no master was assigned.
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

        // Runs once per instance, so the team heal is not repeated if init fires again.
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
            var array = playerAndNpcArray;
            var count = array.Length;
            while (i < count)
            {
                if (array[i])
                {
                    // Heals every player and NPC in the array, enemies included, by teamHeal of
                    // their own max health, cut down to a whole number.
                    array[i].RestoreHealth((int)(array[i].GetMaxHealth() * teamHeal), display_name);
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
                // Heals heal of max health, cut down to a whole number. Example: 0.05 * 150 = 7.5
                // gives 7, so small max HP can heal 0.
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
        // The revive roll only applies from level 3. A roll of 1–100 succeeds when it is at or
        // below rez, so the default 90 gives a 90% chance.
        if (level >= 3)
        {
            var roll = UnityEngine.Random.Range(1, 101);
            if (roll <= rez)
            {
                UnityEngine.Debug.Log("REZ triggered : " + roll + " <= " + rez);
                // Health after revival comes from master's max HP. Example: hP_max 200 * rezHealth
                // 0.2 = 40. A result of 0 means death goes ahead, and master must be set before
                // death can happen.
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
        return stunResist;
    }

    /// <summary>
    /// Remove passive effect
    /// </summary>
    public override void RemoveEffect()
    {
    }
}

/// <summary>
/// Stat-feature passive container
/// </summary>
[Serializable]
public class PASSIVE_QwikStop : MonoBehaviour
{
    /// <summary>
    /// Passive level
    /// </summary>
    public int level;

    public Character master;

    public int acc;

    public int accMin;

    public int accDrop;

    public float dmg;

    public float dmgMin;

    public float dmgDrop;

    public float dmgBoost;

    public float crit;

    /// <summary>
    /// Apply team effect at combat init
    /// </summary>
    public void SM_Init()
    {
        if (level <= 0)
        {
            return;
        }

        master = gameObject.GetComponent<Character>();
        var playerArray = CombatManager.GetInstance().GetPlayerArray();
        var array = playerArray;
        var count = array.Length;
        // Buffs the player side only; empty slots are skipped.
        for (var i = 0; i < count; i++)
        {
            if (array[i])
            {
                var effectQwikStop = array[i].gameObject.AddComponent<EFFECT_QwikStop>();
                effectQwikStop.target = array[i];
                effectQwikStop.caster = master;
                effectQwikStop.acc = acc;
                effectQwikStop.accMin = accMin;
                effectQwikStop.accDrop = accDrop;
                effectQwikStop.dmg = dmg;
                effectQwikStop.dmgMin = dmgMin;
                effectQwikStop.dmgDrop = dmgDrop;
                // crit is passed on from level 2 and dmgBoost from level 3; at lower levels the
                // effect keeps its own defaults.
                if (level >= 2)
                {
                    effectQwikStop.crit = crit;
                }

                if (level >= 3)
                {
                    effectQwikStop.dmgBoost = dmgBoost;
                }

                effectQwikStop.Init();
            }
        }
    }
}

/// <summary>
/// Behaviour container for passives ability
/// </summary>
[Serializable]
public class PASSIVE_SummonBolty : MonoBehaviour
{
    public int abilityLevel;

    public int _passiveDeployChance;

    public Ability_Summon_Bolty reference;

    public Character _caster;

    public bool _boltyDeploy;

    public Item_Weapon _casterWeapon;

    public float boltyShootTuMod;

    private CombatManager cms;

    public int _reactivationChance;

    public int _reactivationReduction;

    public int boltyDodge;

    public Character construct;

    public AI_Engineer_Bolty constructAi;

    public float _dmgMod;

    public float _constructHp;

    public int _junkChance;

    public NPCA_Shoot_Bolty boltyShoot;

    public int _boltyJunkGain;

    public PASSIVE_EngineerJunk junkScript;

    public float threatMod;

    public bool boltyIsDead;

    public EFFECT_Bolty boltyEffect;

    public Ability_RocketElbow_Bolty RE;

    public Ability_GunArm_Bolty GA;

    public Ability_Grapple_Bolty GR;

    public Ability_PowerDrain_Bolty PD;

    public bool Autoroboto;

    public Ability_Autoroboto AR;

    public AI_Engineer_Bolty GetBoltyAi()
    {
        return constructAi;
    }

    public void SetAutoroboto(bool flag)
    {
        Autoroboto = flag;
        // The flag is stored here too so a Bolty deployed later can read it; a live effect is
        // updated at once.
        if ((bool)boltyEffect)
        {
            boltyEffect.Autoroboto = flag;
        }
    }

    /// <summary>
    /// Caches caster and combat manager references at combat init
    /// </summary>
    public void SM_Init()
    {
        var flag = true;
        if (abilityLevel == 0)
        {
            return;
        }

        // Once Bolty is deployed, later inits leave the cached references unchanged.
        if (_boltyDeploy == flag)
        {
            return;
        }

        if (!_caster)
        {
            _caster = gameObject.GetComponent<Character>();
        }

        if (!cms)
        {
            cms = CombatManager.GetInstance();
        }
    }

    /// <summary>
    /// Constructs bolty and gives it all stats
    /// </summary>
    /// <param name="time">Time at which bolty joins the turn order</param>
    public IEnumerator DeployBolty(int time)
    {
        if ((bool)MusicPlayer.GetInstance())
        {
            MusicPlayer.GetInstance().PlayUiSound("event:/abilities/engineer/bolty_deploy");
        }

        if (!_caster)
        {
            _caster = gameObject.GetComponent<Character>();
        }

        if (!junkScript)
        {
            junkScript = gameObject.GetComponent<PASSIVE_EngineerJunk>();
        }

        if (!cms)
        {
            cms = CombatManager.GetInstance();
        }

        if (!_casterWeapon)
        {
            _casterWeapon = _caster.Inventory.GetWeapon();
        }

        var flag = true;
        _boltyDeploy = flag;
        // A deploy right after ConstructEnded counts as a reactivation; the flag is cleared so the
        // next ordinary deploy shows the first-activation message.
        if (boltyIsDead == flag)
        {
            boltyIsDead = false;
            cms.CreateMessage("Bolty has reactivated! ", 1f);
        }
        else
        {
            cms.CreateMessage("Bolty has activated! ", 1f);
        }

        construct =
            cms.AddNpc(Resources.Load("Prefabs/Npcs/Combat/Engineer_Bolty") as GameObject, time, true);
        if (abilityLevel >= 2)
        {
            construct.DodgeChance = boltyDodge;
        }

        // Only this path adds EFFECT_Summoned and applies boltyDodge; LevelThreeBolty does
        // neither.
        construct.gameObject.AddComponent<EFFECT_Summoned>();
        construct.Inventory.OverrideEquippedItem(_casterWeapon);
        var effectThreatBoost = construct.gameObject.AddComponent<EFFECT_ThreatBoost>();
        effectThreatBoost.threatMod = threatMod;
        effectThreatBoost.isHidden = true;
        effectThreatBoost.isPersistent = true;
        effectThreatBoost.Init(construct, construct, threatMod, 1);
        boltyShoot = construct.gameObject.GetComponent<NPCA_Shoot_Bolty>();
        if (!boltyShoot)
        {
            boltyShoot = construct.gameObject.AddComponent<NPCA_Shoot_Bolty>();
        }

        boltyShoot._dmgMod = _dmgMod;
        boltyShoot.enabled = true;
        boltyShoot.reference = this;
        boltyShoot._tuCost = GetTuCost(boltyShootTuMod);
        boltyShoot._master = _caster;
        boltyShoot._casterWeapon = _casterWeapon;
        boltyShoot.refAbility = reference;
        constructAi = construct.gameObject.GetComponent<AI_Engineer_Bolty>();
        if (!constructAi)
        {
            constructAi = construct.gameObject.AddComponent<AI_Engineer_Bolty>();
        }

        constructAi.Duration = 9999;
        constructAi.IsPersistent = flag;
        constructAi.boltyAbility_reference = this;
        constructAi.master = _caster;
        // EFFECT_Bolty is expected on the prefab and is not added when missing, so the lines after
        // would fail on a prefab without it.
        boltyEffect = construct.gameObject.GetComponent<EFFECT_Bolty>();
        boltyEffect.boltyPassive = this;
        boltyEffect.bolty = construct;
        var component = _caster.gameObject.GetComponent<PASSIVE_BuiltRealGood>();
        // Built Real Good bonuses are copied only when that passive is on the caster with a level
        // above 0; otherwise boltyEffect keeps its prefab values.
        if ((bool)component && component.level > 0)
        {
            boltyEffect.BRG_level = component.level;
            boltyEffect.healthMin = component.healthMin;
            boltyEffect.heal = component.heal;
            boltyEffect.regen = component.regen;
            boltyEffect._dmgMod = component._dmgMod;
            boltyEffect.dmgShield = component.dmgShield;
            boltyEffect.berserk = component.berserk;
            boltyEffect.reference = component.reference;
            boltyEffect.junkScript = junkScript;
        }

        reference.construct = construct;
        // Waits one frame before setting health so AddNpc's own setup runs first and cannot
        // overwrite it; the construct gets hP_max = caster hP_max * _constructHp and starts at
        // full health.
        yield return null;
        construct.hP_max = (int)(_caster.hP_max * _constructHp);
        construct.hP_current = construct.hP_max;
        construct.UpdateTab();
    }

    /// <summary>
    /// Level 3 automatic construct
    /// </summary>
    public Character LevelThreeBolty()
    {
        if ((bool)reference)
        {
            reference.phase = 2;
        }

        if (!_caster)
        {
            _caster = gameObject.GetComponent<Character>();
        }

        if (!junkScript)
        {
            junkScript = gameObject.GetComponent<PASSIVE_EngineerJunk>();
        }

        if (!cms)
        {
            cms = CombatManager.GetInstance();
        }

        if (!_casterWeapon)
        {
            _casterWeapon = _caster.Inventory.GetWeapon();
        }

        var flag = true;
        _boltyDeploy = flag;
        boltyIsDead = false;
        // Builds Bolty outside AddNpc, so the steps that call normally does are repeated here by
        // hand: AI init message, Init, SetInventory and parenting under BB_Players.
        var boltyObject = (GameObject)Instantiate(Resources.Load("Prefabs/Npcs/Combat/Engineer_Bolty"));
        boltyObject.SendMessage("SM_Init_AI", SendMessageOptions.DontRequireReceiver);
        construct = boltyObject.GetComponent<Character>();
        boltyObject.name = construct.GetName();
        construct.Init();
        construct.SetInventory();
        construct.Inventory.OverrideEquippedItem(_casterWeapon);
        var playersParent = GameObject.Find("BB_Players");
        if ((bool)playersParent)
        {
            boltyObject.transform.SetParent(playersParent.transform);
        }

        var effectThreatBoost = construct.gameObject.AddComponent<EFFECT_ThreatBoost>();
        effectThreatBoost.threatMod = threatMod;
        effectThreatBoost.isHidden = true;
        effectThreatBoost.isPersistent = true;
        effectThreatBoost.Init(construct, construct, threatMod, 1);
        boltyShoot = construct.gameObject.GetComponent<NPCA_Shoot_Bolty>();
        if (!boltyShoot)
        {
            boltyShoot = construct.gameObject.AddComponent<NPCA_Shoot_Bolty>();
        }

        boltyShoot._dmgMod = _dmgMod;
        boltyShoot.enabled = true;
        boltyShoot.reference = this;
        boltyShoot._tuCost = GetTuCost(boltyShootTuMod);
        boltyShoot._master = _caster;
        boltyShoot._casterWeapon = _casterWeapon;
        boltyShoot.refAbility = reference;
        constructAi = construct.gameObject.GetComponent<AI_Engineer_Bolty>();
        if (!constructAi)
        {
            constructAi = construct.gameObject.AddComponent<AI_Engineer_Bolty>();
        }

        constructAi.Duration = 9999;
        constructAi.IsPersistent = flag;
        constructAi.boltyAbility_reference = this;
        constructAi.master = _caster;
        boltyEffect = construct.gameObject.GetComponent<EFFECT_Bolty>();
        boltyEffect.boltyPassive = this;
        boltyEffect.bolty = construct;
        var component = _caster.gameObject.GetComponent<PASSIVE_BuiltRealGood>();
        if ((bool)component && component.level > 0)
        {
            boltyEffect.BRG_level = component.level;
            boltyEffect.healthMin = component.healthMin;
            boltyEffect.heal = component.heal;
            boltyEffect.regen = component.regen;
            boltyEffect._dmgMod = component._dmgMod;
            boltyEffect.dmgShield = component.dmgShield;
            boltyEffect.berserk = component.berserk;
            boltyEffect.reference = component.reference;
            boltyEffect.junkScript = junkScript;
        }

        // Same one-frame delay as in DeployBolty, run as a coroutine so this method can return the
        // construct at once while it still has its prefab health.
        StartCoroutine(DoBoltyHealth(construct, _caster));
        reference.construct = construct;
        return construct;
    }

    private IEnumerator DoBoltyHealth(Character c, Character m)
    {
        yield return null;
        c.hP_max = (int)(m.hP_max * _constructHp);
        c.hP_current = c.hP_max;
        c.UpdateTab();
    }

    /// <summary>
    /// Calculates TU cost of action using mod
    /// </summary>
    /// <param name="mod">Multiplier applied to the weapon's TU cost</param>
    public int GetTuCost(float mod)
    {
        // Rounds the scaled weapon cost to the nearest multiple of 5, with a floor of 5. Example:
        // TUCost 30, mod 0.5 gives round(6 * 0.5) * 5 = 15. TUCost is divided by 5 first, so the
        // result depends on TUCost's type; an integer cost drops its remainder before scaling.
        var cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5);
        if (cost < 5)
        {
            cost = 5;
        }

        return cost;
    }

    public bool BoltyCheck()
    {
        return construct ? construct.CanAct() : false;
    }

    /// <summary>
    /// Returns bolty to caller
    /// </summary>
    /// <param name="caller">Ability requesting bolty</param>
    public Character GetBolty(Ability caller)
    {
        if (!construct)
        {
            Debug.Log(caller + " requested Bolty, but Bolty is null ");
        }

        return construct;
    }

    /// <summary>
    /// When combat is done removes bolty
    /// </summary>
    public void SM_CombatOver()
    {
        if ((bool)construct)
        {
            Destroy(construct.gameObject);
        }

        // Clears both flags so the next combat starts from a fresh deploy, not a reactivation.
        _boltyDeploy = false;
        boltyIsDead = false;
    }

    /// <summary>
    /// When bolty ends its construct can be deployed again
    /// </summary>
    public void ConstructEnded()
    {
        // Frees the summon for redeploy and tells every linked Bolty ability that the construct is
        // gone; unset links are skipped.
        boltyIsDead = true;
        _boltyDeploy = false;
        if ((bool)RE)
        {
            RE.BoltyDied();
        }

        if ((bool)GA)
        {
            GA.BoltyDied();
        }

        if ((bool)GR)
        {
            GR.BoltyDied();
        }

        if ((bool)PD)
        {
            PD.BoltyDied();
        }

        if ((bool)AR)
        {
            AR.BoltyDied();
        }
    }

    public void Main()
    {
    }
}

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
        // A damage of -1 marks a value that was never set; it still reaches the description and
        // the damage call as given.
        damage = -1f;
    }

    public override void Start()
    {
        // Hidden corrosion never sets isDebuff or description and never lowers resistance, but
        // RemoveEffect still adds corrosionBoost back, so hidden instances should keep
        // corrosionBoost at zero.
        if (!isHidden)
        {
            isDebuff = true;
            // A preset display name is kept; only an empty name falls back to "Corrosion".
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
                    // Resistance is lowered only when the effect is visible and the target is
                    // alive at start; RemoveEffect restores it under the same alive check, so a
                    // target that dies while corroded keeps the lowered Chemical resistance.
                    if (target.GetIsAlive())
                    {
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
        // Duration counts down before damage is dealt, so a duration of 3 deals three ticks and
        // the third tick removes the effect.
        duration--;
        if ((bool)target)
        {
            if (target.GetIsAlive() && (bool)reference)
            {
                // Damage is dealt only while a source ability is set; without reference the effect
                // still counts down and still changes resistance, but deals no damage.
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

            // A non-zero return keeps the effect running; zero is returned only on the tick that
            // removes it.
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
                    // Undoes the reduction from Start by adding the same amount back; if
                    // corrosionBoost changed in between, the target's resistance drifts by the
                    // difference.
                    target.ModResistance(ElementType.Chemical, corrosionBoost);
                }
            }
        }

        base.RemoveEffect();
    }
}
