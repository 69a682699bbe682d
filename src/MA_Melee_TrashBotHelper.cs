/*
 * Single-target melee ability that starts its animation and cast sound together and rolls one hit
 * after 0.5 s. It deals scaled random damage plus shield damage on a hit and a floating "MISS"
 * otherwise. FindLinks hides the "MeleeSwipe" child that DoMeleeSwipeEffect shows for 0.1 s.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_Melee_TrashBotHelper : MobAbility_Combat
{
    public GameObject myMeleeEffect;
    public MA_Melee_TrashBotHelper()
    {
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
        DoAbilityAnimation();
        PlayCastSound();
        yield return new WaitForSeconds(0.5f);
        if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hit)
        {
            float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
            damage *= _dmgMod;
            // Damage is raised by the fraction _casterDmgMod: 10 with a mod of 0.2 becomes 12.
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

        // The swipe flash appears only while the ability is active.
        if (!IsActive)
            yield break;

        myMeleeEffect.SetActive(true);
        yield return new WaitForSeconds(0.1f);
        myMeleeEffect.SetActive(false);
    }
}
