/// <summary>
/// Fires a single-target ranged shot. Execute runs the message, the rangedAttack animation and the
/// hit roll, then deals damage or shows a MISS popup. DoShootEffect spawns a laser and a muzzle
/// flash at the Eye bone that FindLinks located. Both effect prefabs are loaded by the resource
/// paths set in the constructor.
/// </summary>
[System.Serializable]
public class MA_Shoot_Helperbot : MobAbility_Combat
{
    public string myShootEffect;
    public UnityEngine.GameObject myShootBone;
    public string muzzleEffect;
    /// <summary>
    /// Sets the Resources paths from which DoShoot loads the laser and muzzle prefabs.
    /// </summary>
    public MA_Shoot_Helperbot()
    {
        myShootEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopLaser";
        muzzleEffect = "Prefabs/EFX/Effects/Enemies/Plop/PlopShootFlash";
    }

    public override void SetStats()
    {
        _abilityName = "Shoot";
        _cooldown = 0;
        _animString = "rangedAttack";
        _tuCost = 100;
        _dmgMod = (float)0.50;
    }

    public override void FindLinks()
    {
        // Keeps the last Transform named Eye, among this object and its children, as the spawn
        // point. If none exists, myShootBone keeps its previous value.
        foreach (UnityEngine.Transform child in GetComponentsInChildren(typeof(UnityEngine.Transform)))
        {
            if (child.name == "Eye")
            {
                myShootBone = child.gameObject;
            }
        }
    }

    public override System.Collections.IEnumerator Execute()
    {
        bool hit = true;
        CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
        yield return new UnityEngine.WaitForSeconds(0.4f);
        DoAbilityAnimation();
        // The wait before the hit roll is 0.9 seconds here, against 0.5 for the melee slaps.
        yield return new UnityEngine.WaitForSeconds(0.9f);
        if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
        {
            float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
            damage *= _dmgMod;
            damage += damage * _casterDmgMod;
            InflictDamage(target, mob, damage, _critChance, false, false);
            ApplyShieldDamage(target);
        }
        else
        {
            CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
        }
        StartCoroutine(Complete(0.1f));
    }

    /// <summary>
    /// Nothing is spawned while the ability is inactive. Otherwise the shot starts from the stored
    /// Eye bone.
    /// </summary>
    public override void DoShootEffect()
    {
        if (!IsActive)
        {
            return;
        }
        DoShoot(myShootBone);
    }

    public override void DoShoot(UnityEngine.GameObject spawn)
    {
        if (!IsActive)
        {
            return;
        }
        // The laser is spawned at the origin and takes its start position from the spawn's world
        // position. It is then parented to the spawn, with its local position zeroed and unit
        // scale.
        UnityEngine.GameObject laserEffectObj = UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(myShootEffect), new UnityEngine.Vector3(0, 0, 0), UnityEngine.Quaternion.identity) as UnityEngine.GameObject;
        SFE_LaserController laser = laserEffectObj.GetComponent<SFE_LaserController>();
        laser.startPos = spawn.transform.position;
        laser.targetPos = new UnityEngine.Vector3(0, (float)0.10, 0);
        laserEffectObj.transform.parent = spawn.transform;
        laserEffectObj.transform.localPosition = UnityEngine.Vector3.zero;
        laserEffectObj.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
        // The muzzle flash spawns at the same point and is parented with zero local position, unit
        // scale and zero rotation, so it follows the bone.
        UnityEngine.GameObject instance = (UnityEngine.GameObject)UnityEngine.Object.Instantiate(UnityEngine.Resources.Load(muzzleEffect), spawn.transform.position, UnityEngine.Quaternion.identity);
        instance.transform.parent = spawn.transform;
        instance.transform.localPosition = UnityEngine.Vector3.zero;
        instance.transform.localScale = new UnityEngine.Vector3(1, 1, 1);
        instance.transform.localEulerAngles = new UnityEngine.Vector3(0, 0, 0);
    }
}
