/*
 * Melee mob ability that plays its message, animation and sound, then rolls a hit check. On a hit
 * it deals scaled random damage, pushes the target's TU by 25 and applies shield damage; on a miss
 * it shows a floating MISS. FindLinks binds the child named MeleeSwipe as the swing effect, which
 * DoMeleeSwipeEffect shows for 0.1 seconds.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_Melee_Copbot : MobAbility_Combat
{
	public GameObject myMeleeEffect;
	private int _tuPushback;

	public MA_Melee_Copbot()
	{
		_tuPushback = 25;
	}

	public override void SetStats()
	{
		_abilityName = "Daze Baton";
		_cooldown = 0;
		_animString = "meleeAttack";
		_tuCost = 200;
		_dmgMod = 0.5f;
		_critChance = 5;
	}

	public override void FindLinks()
	{
		Component[] allTrans = null;
		allTrans = GetComponentsInChildren(typeof(Transform));
		int i = 0;
		Transform tran;
		Component[] componentArray = allTrans;
		int length = componentArray.Length;
		while (i < length)
		{
			tran = (Transform)componentArray[i];
			// There is no break, so if several children are named MeleeSwipe, the last one found
			// is kept; each match is hidden.
			if (tran.name == "MeleeSwipe")
			{
				myMeleeEffect = tran.gameObject;
				myMeleeEffect.SetActive(false);
			}
			i++;
		}
	}

	public override IEnumerator Execute()
	{
		bool gonnaHit = true;
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
		PlayCastSound();
		yield return new WaitForSeconds(0.5f);
		// gonnaHit is always true, so this branch runs when HitCheck returns false, ending the
		// coroutine after scheduling Complete.
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) != gonnaHit)
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
			StartCoroutine(Complete(0.1f));
			yield break;
		}
		CreateMobAbilityMessage(_target.GetName() + " is dazed by the attack! ", 1f);
		// A float roll between dmgMin and dmgMax is halved by _dmgMod, then raised by the caster
		// bonus: 20 becomes 10, then 12 with a _casterDmgMod of 0.2.
		float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
		damage *= _dmgMod;
		damage += damage * _casterDmgMod;
		InflictDamage(target, mob, damage, _critChance, false, false);
		TuPushFast(_target, _tuPushback);
		ApplyShieldDamage(target);
		StartCoroutine(Complete(0.1f));
	}

	public override IEnumerator DoMeleeSwipeEffect()
	{
		// Does nothing unless IsActive is set.
		if (!IsActive)
		{
			yield break;
		}
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		myMeleeEffect.SetActive(false);
	}
}
