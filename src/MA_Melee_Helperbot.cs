/// <summary>
/// Performs a single-target slap with the meleeAttack animation. Execute waits, animates and rolls
/// a hit, then applies damage and shield damage or a MISS popup. DoMeleeSwipeEffect flashes the
/// swipe object that FindLinks stored.
/// </summary>
[System.Serializable]
public class MA_Melee_Helperbot : MobAbility_Combat
{
    public UnityEngine.GameObject myMeleeEffect;
    public override void SetStats()
    {
        _abilityName = "Slap";
        _cooldown = 1;
        _animString = "meleeAttack";
        _tuCost = 75;
        _dmgMod = (float)0.50;
    }

    public override void FindLinks()
    {
        // Every Transform in this hierarchy, root included, is checked, and each MeleeSwipe match
        // is hidden. When there are several, the last one stays in myMeleeEffect.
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
            // Example: a roll of 12 at _dmgMod 0.5 gives 6, and _casterDmgMod 0.5 adds 3, for 9.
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
    /// Skipped while inactive; otherwise the swipe is visible for 0.1 seconds.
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
