/*
 * Single-target melee ability. Execute starts the animation, waits half a second and rolls the
 * hit, then deals damage or shows MISS before calling Complete. FindLinks locates the CrabbyMelee
 * child and hides it, and DoMeleeSwipeEffect shows it for a tenth of a second.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MA_Melee_Crabby : MobAbility_Combat
{
	public GameObject myMeleeEffect;
	
	public override void SetStats()
	{
		_abilityName = "Pinch";
		_cooldown = 0;
		_animString = "meleeAttack";
		
		_tuCost = 100;
		
		_dmgMod = 1.0f;
	}
	
	public override void FindLinks()
	{		
		foreach (Transform child in GetComponentsInChildren(typeof(Transform)))
			if(child.name == "CrabbyMelee")
			{
				myMeleeEffect = child.gameObject;
				myMeleeEffect.SetActive(false);
			}
	}
	
	public override System.Collections.IEnumerator Execute()
	{
		bool hitTest = true;
		
		DoAbilityAnimation();
		
		yield return new WaitForSeconds(0.5f);
		
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hitTest)
		{
			// Damage is the roll times _dmgMod plus that amount times _casterDmgMod, so 8 with a
			// caster modifier of 0.5 becomes 12.
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage = damage * _dmgMod;
			damage += (damage * _casterDmgMod);
						
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}
		else
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
			
		StartCoroutine(Complete(0.1f));
	}
	
	public override System.Collections.IEnumerator DoMeleeSwipeEffect()
	{
		// Exits before touching the effect while inactive; myMeleeEffect is set only if FindLinks
		// found the child.
		if(!IsActive) yield break;
		
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		myMeleeEffect.SetActive(false);
	}
}
