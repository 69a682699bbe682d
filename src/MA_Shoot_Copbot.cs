/*
 * Pistol attack that announces itself, waits, then animates with its cast sound. After half a
 * second it rolls the hit and either deals damage scaled by _dmgMod and the caster's modifier or
 * shows MISS. It holds no scene links, so FindLinks is empty.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MA_Shoot_Copbot : MobAbility_Combat
{
	public GameObject myMeleeEffect;
	
	public override void SetStats()
	{
		_abilityName = "Pistol";
		_cooldown = 0;
		_animString = "rangedAttack";
		
		_tuCost = 150;
		
		_dmgMod = 1.0f;
		// This 5 is handed to InflictDamage as the crit chance.
		_critChance = 5;
	}
	
	public override void FindLinks()
	{
	}
	
	public override System.Collections.IEnumerator Execute()
	{
		bool hitTest = true;
		
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1.0f);
		yield return new WaitForSeconds(0.4f);
		
		DoAbilityAnimation();
		PlayCastSound();
		yield return new WaitForSeconds(0.5f);
		
		if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hitTest)
		{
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
	
	public virtual void DoMeleeSwipeEffect()
	{
	}
}
