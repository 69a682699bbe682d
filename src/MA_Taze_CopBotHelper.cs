/*
 * Tazer attack that waits attackDelay seconds after its animation starts. If the target still
 * lives, it rolls to hit, deals damage at a 0.2 multiplier and may stun. The stun adds an
 * EFFECT_Stun that carries the TU penalty. DoMeleeSwipeEffect flashes the MeleeSwipe child found
 * by FindLinks.
 */
using System;
using UnityEngine;

[System.Serializable]
public class MA_Taze_CopBotHelper : MobAbility_Combat
{
	public GameObject myMeleeEffect;
	
	public float attackDelay = 4.0f;
	
	public int _stunChance = 30;
	
	public int _tuPenalty = 50;
	
	public override void SetStats()
	{
		_abilityName = "Tazer";
		_cooldown = 4;
		_animString = "specialA";
		
		_dmgMod = 0.2f;
	}
	
	public override void FindLinks()
	{		
		foreach (Transform child in GetComponentsInChildren(typeof(Transform)))
			if(child.name == "MeleeSwipe")
			{
				myMeleeEffect = child.gameObject;
				myMeleeEffect.SetActive(false);
			}
	}
	
	public override System.Collections.IEnumerator Execute()
	{
		bool hitTest = true;
		
		PlayCastSound();
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1.0f);
		yield return new WaitForSeconds(0.4f);
		
		DoAbilityAnimation();
		yield return new WaitForSeconds(attackDelay);
		
		// The target can die or be destroyed during the long wait, so it is checked again before
		// any roll.
		if(target && target.GetIsAlive())
		{
			if(CombatManagerScript.HitCheck(mob, target, _hitMod) == hitTest)
			{
				float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				damage = damage * _dmgMod;
				damage += (damage * _casterDmgMod);
							
				InflictDamage(target, mob, damage, _critChance, false, false);
				ApplyShieldDamage(target);
				
				// Integer Random.Range gives 1 to 99, so with _stunChance 30 the stun lands on 30
				// of 99 rolls.
				int roll = UnityEngine.Random.Range(1, 100);
				
				if(roll <= _stunChance)
					ApplyEffect(target);
			}
			else
				CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		
		StartCoroutine(Complete(0.1f));
	}
	
	public override void ApplyEffect(Character t)
	{
		// Dead or missing targets get neither the message nor the stun.
		if(t && t.GetIsAlive())
		{
			CreateMobAbilityMessage(t.GetName() + " is tazed! ", 1.0f);
			EFFECT_Stun _stunEffect = t.gameObject.AddComponent<EFFECT_Stun>();
			_stunEffect.Init(t, mob, _tuPenalty);
		}
	}
	
	public override System.Collections.IEnumerator DoMeleeSwipeEffect()
	{
		if(!IsActive) yield break;
		
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		myMeleeEffect.SetActive(false);
		
	}
}
