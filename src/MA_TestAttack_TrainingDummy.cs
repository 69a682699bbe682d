/*
 * Training dummy attack: after the animation and attackDelay, one second by default, a hit check
 * deals rolled damage scaled by _dmgMod and the caster bonus plus shield damage, or shows MISS.
 * Both paths schedule Complete.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_TestAttack_TrainingDummy : MobAbility_Combat
{
	public float attackDelay;

	public MA_TestAttack_TrainingDummy()
	{
		attackDelay = 1f;
	}

	public override void SetStats()
	{
		_abilityName = "Test Attack";
		_cooldown = 0;
		_animString = "rangedAttack";
	}

	public override IEnumerator Execute()
	{
		bool gonnaHit = true;
		DoAbilityAnimation();
		yield return new WaitForSeconds(attackDelay);
		// gonnaHit is always true, so this branch is the hit case.
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == gonnaHit)
		{
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
			StartCoroutine(Complete(0.1f));
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(_target, "MISS");
			StartCoroutine(Complete(0.1f));
		}
	}

	public override void MistSpray()
	{
	}
}
