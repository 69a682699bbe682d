/*
 * Deploys and tracks the Engineer's Bolty construct. DeployBolty, a coroutine, adds Bolty through
 * the combat manager at a turn time, while LevelThreeBolty instantiates it directly. Both arm it
 * with the caster's weapon, a hidden threat boost, a configured shoot action, a persistent AI, the
 * prefab's EFFECT_Bolty and any PASSIVE_BuiltRealGood bonuses, and both set its health from the
 * caster's a frame later. _boltyDeploy and boltyIsDead track its state. ConstructEnded marks Bolty
 * dead, allows a redeploy and notifies linked abilities, and SM_CombatOver destroys it and clears
 * both flags.
 */
using Boo.Lang;
using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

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

    /// <summary>
    /// True while Bolty is out; SM_Init returns early while it is set, and ConstructEnded and
    /// SM_CombatOver clear it.
    /// </summary>
    public bool _boltyDeploy;

    public Item_Weapon _casterWeapon;

    /// <summary>
    /// Multiplier on the caster weapon's TU cost for Bolty's shot; see GetTuCost.
    /// </summary>
    public float boltyShootTuMod;

    private CombatManager cms;

    public int _reactivationChance;

    public int _reactivationReduction;

    public int boltyDodge;

    public Character construct;

    public AI_Engineer_Bolty constructAi;

    public float _dmgMod;

    /// <summary>
    /// Fraction of the caster's hP_max given to Bolty as max health, which is also its starting
    /// health.
    /// </summary>
    public float _constructHp;

    public int _junkChance;

    public NPCA_Shoot_Bolty boltyShoot;

    public int _boltyJunkGain;

    public PASSIVE_EngineerJunk junkScript;

    /// <summary>
    /// Threat passed to the hidden EFFECT_ThreatBoost placed on Bolty.
    /// </summary>
    public float threatMod;

    /// <summary>
    /// Set by ConstructEnded; the next DeployBolty then reports a reactivation and clears it.
    /// </summary>
    public bool boltyIsDead;

    public EFFECT_Bolty boltyEffect;

    /// <summary>
    /// Bolty abilities that ConstructEnded notifies; any left unset are skipped.
    /// </summary>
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

    public void SetAutoroboto(bool isOn)
    {
        // The flag is stored even with no Bolty out, and reaches EFFECT_Bolty only if one exists
        // now.
        Autoroboto = isOn;
        if ((bool)boltyEffect)
        {
            boltyEffect.Autoroboto = isOn;
        }
    }

    /// <summary>
    /// Caches caster and combat manager references at combat init
    /// </summary>
    public void SM_Init()
    {
        var isTrue = true;
        // Ability level 0, or a Bolty already deployed, returns before any reference is cached.
        if (abilityLevel == 0)
        {
            return;
        }

        if (_boltyDeploy == isTrue)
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

        // The weapon is cached only when unset, so Bolty keeps the weapon held at that point.
        if (!_casterWeapon)
        {
            _casterWeapon = _caster.Inventory.GetWeapon();
        }

        var isTrue = true;
        _boltyDeploy = isTrue;
        if (boltyIsDead == isTrue)
        {
            boltyIsDead = false;
            cms.CreateMessage("Bolty has reactivated! ", 1f);
        }
        else
        {
            cms.CreateMessage("Bolty has activated! ", 1f);
        }

        // AddNpc brings Bolty into combat at turn time time.
        construct =
            cms.AddNpc(Resources.Load("Prefabs/Npcs/Combat/Engineer_Bolty") as GameObject, time, true);
        if (abilityLevel >= 2)
        {
            // Dodge is set from level 2 only; otherwise the prefab's own DodgeChance stays.
            construct.DodgeChance = boltyDodge;
        }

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
        // The shot's TU cost is the caster weapon's cost scaled by boltyShootTuMod and snapped to
        // a multiple of 5, at least 5.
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
        constructAi.IsPersistent = isTrue;
        constructAi.boltyAbility_reference = this;
        constructAi.master = _caster;
        // EFFECT_Bolty is fetched, not added, so the prefab must carry one for the lines below.
        boltyEffect = construct.gameObject.GetComponent<EFFECT_Bolty>();
        boltyEffect.boltyPassive = this;
        boltyEffect.bolty = construct;
        var component = _caster.gameObject.GetComponent<PASSIVE_BuiltRealGood>();
        // Built Real Good bonuses are copied only when the caster has that passive above level 0.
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
        // One frame passes before health is written. Caster hP_max 200 with _constructHp 0.5 gives
        // Bolty 100 of 100, and UpdateTab refreshes its display.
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
            // Phase 2 is written to the ability before anything else.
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

        var isTrue = true;
        _boltyDeploy = isTrue;
        boltyIsDead = false;
        // Bolty is instantiated directly rather than through cms.AddNpc, so no turn time is given
        // here; SM_Init_AI is sent with no receiver required.
        var boltyObject = (GameObject)Instantiate(Resources.Load("Prefabs/Npcs/Combat/Engineer_Bolty"));
        boltyObject.SendMessage("SM_Init_AI", SendMessageOptions.DontRequireReceiver);
        construct = boltyObject.GetComponent<Character>();
        boltyObject.name = construct.GetName();
        construct.Init();
        construct.SetInventory();
        construct.Inventory.OverrideEquippedItem(_casterWeapon);
        // Bolty is parented under the BB_Players object when the scene has one.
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
        constructAi.IsPersistent = isTrue;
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

        // Health is set by DoBoltyHealth a frame later, as in DeployBolty, so the construct is
        // returned before its health is final.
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
        // _casterWeapon must be set before calling. The cost is the weapon TU cost in fifths,
        // times mod, rounded, times 5: TUCost 40 with mod 0.5 gives 8 × 0.5 = 4, so 20. A result
        // under 5, such as TUCost 10 with mod 0.2 giving 0, becomes 5.
        var cost = (int)(Mathf.Round(_casterWeapon.TUCost / 5 * mod) * 5);
        if (cost < 5)
        {
            cost = 5;
        }

        return cost;
    }

    public bool BoltyCheck()
    {
        // False when no construct exists; otherwise the construct's own CanAct decides.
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
            // A missing Bolty is logged with the caller, but null is still returned.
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
            // Destroying the GameObject removes Bolty, and both flags reset so the next combat
            // starts undeployed.
            Destroy(construct.gameObject);
        }

        _boltyDeploy = false;
        boltyIsDead = false;
    }

    /// <summary>
    /// When bolty ends its construct can be deployed again
    /// </summary>
    public void ConstructEnded()
    {
        // Marks Bolty dead so the next DeployBolty reports a reactivation, and clears _boltyDeploy
        // so Bolty can be deployed again.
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
