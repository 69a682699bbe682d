/// <summary>
/// Performs a single-target slap. Execute shows a message, plays the specialA animation and rolls a
/// hit, then deals damage plus shield damage or shows a MISS popup. DoMeleeSwipeEffect briefly
/// shows the swipe object found by FindLinks.
/// </summary>
[System.Serializable]
public class MA_Melee02_Helperbot : MobAbility_Combat
{
    public UnityEngine.GameObject myMeleeEffect;
    public override void SetStats()
    {
        _abilityName = "Slap";
        _cooldown = 1;
        _animString = "specialA";
        _tuCost = 75;
        _dmgMod = (float)0.50;
    }

    /// <summary>
    /// Scans every Transform under this object, itself included, for MeleeSwipe and hides it. If
    /// several match, the last one found is kept.
    /// </summary>
    public override void FindLinks()
    {
        foreach (UnityEngine.Transform child in GetComponentsInChildren(typeof(UnityEngine.Transform)))
        {
            if (child.name == "MeleeSwipe")
            {
                myMeleeEffect = child.gameObject;
                myMeleeEffect.SetActive(false);
            }
        }
    }

    public override System.Collections.IEnumerator Execute()
    {
        bool hit = true;
        CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
        yield return new UnityEngine.WaitForSeconds(0.4f);
        DoAbilityAnimation();
        yield return new UnityEngine.WaitForSeconds(0.5f);
        if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
        {
            // Example: a roll of 16 at _dmgMod 0.5 gives 8, and _casterDmgMod 0.25 raises it to
            // 10.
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
    /// Shows the swipe for 0.1 seconds, and does nothing while the ability is inactive.
    /// </summary>
    public override System.Collections.IEnumerator DoMeleeSwipeEffect()
    {
        if (!IsActive)
        {
            yield break;
        }
        myMeleeEffect.SetActive(true);
        yield return new UnityEngine.WaitForSeconds(0.1f);
        myMeleeEffect.SetActive(false);
    }
}
