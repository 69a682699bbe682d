/*
 * "Slap" melee ability: it announces the attack, starts the animation 0.4 s later and makes one
 * hit roll against the target 0.5 s after that. No cast sound is played. A hit deals random damage
 * scaled by _dmgMod and _casterDmgMod plus shield damage, and a miss shows "MISS". FindLinks hides
 * the "MeleeSwipe" child, and DoMeleeSwipeEffect flashes it for 0.1 s while the ability is active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_Melee_Waiterbot : MobAbility_Combat
{
    public GameObject myMeleeEffect;
    public MA_Melee_Waiterbot()
    {
    }
    public override void SetStats()
    {
        _abilityName = "Slap";
        _cooldown = 0;
        _animString = "meleeAttack";
        _tuCost = 75;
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
        bool hit = true;
        // The message names the target through _target, while the hit roll and damage below use
        // target.
        CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
        yield return new WaitForSeconds(0.4f);
        DoAbilityAnimation();
        yield return new WaitForSeconds(0.5f);
        if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
        {
            // For example, a roll of 12 becomes 6 after _dmgMod 0.5, and a _casterDmgMod of 0.5
            // brings it to 9.
            float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
            damage *= _dmgMod;
            damage += damage * _casterDmgMod; //casterDmgMod is a percentage increase in damage.
            InflictDamage(target, mob, damage, _critChance);
            ApplyShieldDamage(target);
        }
        else
            CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
        // Complete runs only after the hit or miss has been applied.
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
