/*
 * Two-hit melee ability that strikes the current target and then one randomly picked second
 * target. Each strike rolls HitCheck on its own. A hit deals scaled random damage plus shield
 * damage, and a miss shows a floating "MISS". FindLinks finds and hides the "MeleeSwipe" child,
 * and DoMeleeSwipeEffect flashes it for 0.1 s when the ability is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_Melee02_Waiterbot : MobAbility_Combat
{
    public GameObject myMeleeEffect;
    public MA_Melee02_Waiterbot()
    {
    }
    public override void SetStats()
    {
        _abilityName = "Flail";
        _cooldown = 2;
        _animString = "specialA";
        _tuCost = 100;
        _dmgMod = 0.5f;
    }
    public override void FindLinks()
    {
        Component[] children = null;
        children = this.GetComponentsInChildren(typeof(Transform));
        for (int ui = 0, count = children.Length; ui < count; ui++)
            if (((Transform)children[ui]).name == "MeleeSwipe")
            {
                myMeleeEffect = ((Transform)children[ui]).gameObject;
                myMeleeEffect.SetActive(false);
            }
    }


    // ---------------------------------------------------------
    // Execute
    // ---------------------------------------------------------
    public override IEnumerator Execute()
    {
        // HitCheck's result is compared to this flag, so only a true result counts as a hit.
        bool hit = true;
        CreateMobAbilityMessage(_caster.GetName() + " flails wildly! ", 1f);
        yield return new WaitForSeconds(0.4f);
        DoAbilityAnimation();
        PlayCastSound();
        yield return new WaitForSeconds(1);
        // The first target is kept here and passed as the exclusion list for the second pick.
        Character[] exclude = null;
        exclude = new Character[1];
        exclude[0] = target;
        float damage;
        if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
        {
            // For example, dmgMin 10, dmgMax 20 and a roll of 16: times _dmgMod 0.5 gives 8, and a
            // _casterDmgMod of 0.25 adds 2, so 10 is passed on.
            damage = UnityEngine.Random.Range(dmgMin, dmgMax);
            damage *= _dmgMod;
            damage += damage * _casterDmgMod; //casterDmgMod is a percentage increase in damage.
            InflictDamage(target, mob, damage, _critChance);
            ApplyShieldDamage(target);
        }
        else
            CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
        yield return new WaitForSeconds(0.2f);
        // target is overwritten, so after Execute the field holds the second target (or null).
        target = GetRandomTarget(mob, exclude);
        // With no second target found, the second strike and its MISS popup are skipped. The else
        // belongs to the inner if.
        if (target != null)
            if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
            {
                damage = UnityEngine.Random.Range(dmgMin, dmgMax);
                damage *= _dmgMod;
                damage += damage * _casterDmgMod; //casterDmgMod is a percentage increase in damage.
                InflictDamage(target, mob, damage, _critChance);
                ApplyShieldDamage(target);
            }
            else
                CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
        StartCoroutine(Complete(0.1f));
    }

    public override IEnumerator DoMeleeSwipeEffect()
    {

        if (!IsActive)
            yield break;

        myMeleeEffect.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        myMeleeEffect.SetActive(false);
    }
}
