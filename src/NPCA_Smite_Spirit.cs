/*
 * Runs one ranged strike whose damage comes from the weapon in _masterWeapon rather than the
 * caster's own. Execute scales that weapon's range by the ability and caster modifiers, then rolls
 * a hit. It plays a positional sound and launches a bolt particle toward the target. After a short
 * delay it either applies damage, an impact effect, optional force energy for _master and shield
 * damage, or shows a miss popup. Either way it finishes through Complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class NPCA_Smite_Spirit : MobAbility_Combat
{
    public GameObject p_smite;
    public GameObject p_impact;
    public Character _master;
    public Item_Weapon _masterWeapon;
    public int forceRegen;

    public virtual void Start()
    {
        _abilityName = "Smite";
        _cooldown = 0;
    }

    public override IEnumerator Execute()
    {
        SM_Init();
        if (!_caster)
            _caster = gameObject.GetComponent<Character>();
        // _masterWeapon must be assigned before Execute runs, because its damage values are read
        // on the next line.
        _casterWeapon = _masterWeapon;
        dmgMin = _casterWeapon.DamageMin;
        dmgMax = _casterWeapon.DamageMax;
        // Both modifiers stack: a 10–20 weapon with _dmgMod 1.5 becomes 15–30, then _casterDmgMod
        // 0.2 adds 20% for 18–36.
        dmgMin = (dmgMin * _dmgMod);
        dmgMax = (dmgMax * _dmgMod);
        dmgMin = (dmgMin + (dmgMin * _casterDmgMod));
        dmgMax = (dmgMax + (dmgMax * _casterDmgMod));
        bool isHit = CombatManagerScript.HitCheck(mob, target, 0);
        // The hit result is passed to the sound event's "hit" parameter as 1 or 0.
        int setting = 0;
        if (isHit)
            setting = 1;
        else
            setting = 0;
        PlayPositionalFMODEvent("event:/abilities/force_psyker/warding_blow", target, "hit", setting);
        StartCoroutine(DoAttackParticle(new Vector3(0.1f, 0.1f, 0.1f)));
        // The bolt is launched first, so damage or the miss popup lands 0.45 seconds later on a
        // hit and 0.25 seconds later on a miss.
        yield return new WaitForSeconds(0.25f);
        if (isHit)
        {
            yield return new WaitForSeconds(0.2f);
            float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
            DoImpact();
            InflictDamage(target, mob, damage, _critChance, false, false);
            // Force energy goes to the master only when forceRegen is positive and the master is
            // present and alive; DontRequireReceiver lets the message pass silently if nothing
            // handles it.
            if (forceRegen > 0 && _master && _master.GetIsAlive())
                _master.gameObject.SendMessage("SM_AddForceEnergy", forceRegen, SendMessageOptions.DontRequireReceiver);
            ApplyShieldDamage(target);
        }
        else
        {
            CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
        }
        // Complete runs as its own coroutine on both hit and miss paths.
        StartCoroutine(Complete(0.1f));
    }

    /// <summary>
    /// Spawns the bolt at the origin and hands it start and target positions plus the target
    /// object. It sets go one frame later, after those fields are in place.
    /// </summary>
    public virtual IEnumerator DoAttackParticle(Vector3 startPos)
    {
        var particle = Object.Instantiate(p_smite, new Vector3(0, 0, 0), Quaternion.identity);
        particle.gameObject.SendMessage("SM_SetTarget", target.gameObject, SendMessageOptions.DontRequireReceiver);
        var particleScript = particle.GetComponent<VPsyker_Bolt>();
        particleScript.isHit = false;
        particleScript.startPos = startPos;
        particleScript.targetPos = target.myHitFx.transform.position;
        yield return null;
        particleScript.go = true;
    }

    private void DoImpact()
    {
        // The impact effect spawns where the target's hit-fx transform sits, matching the bolt's
        // target position.
        var iPos = target.myHitFx.transform.position;
        Object.Instantiate(p_impact, iPos, Quaternion.identity);
    }
}
