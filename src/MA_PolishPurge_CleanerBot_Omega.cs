/*
 * Cleaning ability that removes one random debuff from one random mob. CheckAvailability sums
 * debuff counts over all non-null mobs and allows the ability only when that sum is nonzero.
 * Execute rebuilds the list of mobs with debuffs, picks a target and then one of its debuffs,
 * waits through the animation, purges that debuff and adds a hidden sparkle effect of duration 1
 * if the target has none. DoBrush spawns mistPrefab on myBrush.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MA_PolishPurge_CleanerBot_Omega : MobAbility_Combat
{
	public GameObject myBrush;
	public GameObject mistPrefab;

	public override void SetStats()
	{
		_abilityName = "Polish";
		_animString = "meleeAttack";
	}

	public override bool CheckAvailability()
	{
		Character[] mobs = CombatManagerScript.GetMobArray();
		int debuffs = 0;
		int i = 0;
		Character mob;
		int length = mobs.Length;
		while (i < length)
		{
			mob = mobs[i];
			if (mob)
			{
				debuffs += mob.GetDebuffs().Count;
			}
			i++;
		}
		return debuffs != 0;
	}

	public override IEnumerator Execute()
	{
		Character[] mobs = CombatManagerScript.GetMobArray();
		_targets = new List<Character>();
		int i = 0;
		Character mob;
		int length = mobs.Length;
		while (i < length)
		{
			mob = mobs[i];
			// Null entries are skipped, as in CheckAvailability.
			if (mob && mob.GetDebuffs().Count > 0)
			{
				_targets.Add(mob);
			}
			i++;
		}
		// Reached when no mob has a debuff at execution time; the ability completes at once with
		// no effect and logs the mismatch.
		if (_targets.Count == 0)
		{
			StartCoroutine(Complete(0f));
			Debug.LogError(gameObject + " selected clean but there are not targets with debuffs");
		}
		else
		{
			// Integer Random.Range excludes the upper bound, so three candidates give index 0, 1
			// or 2.
			_target = _targets[UnityEngine.Random.Range(0, _targets.Count)];
			List<Effect> targetDebuffs = _target.GetDebuffs();
			// The debuff is chosen before the waits, so this same Effect is the one purged after
			// the animation.
			Effect debuff = targetDebuffs[UnityEngine.Random.Range(0, targetDebuffs.Count)];
			CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 2f);
			yield return new WaitForSeconds(0.5f);
			PlayCastSound();
			DoAbilityAnimation();
			yield return new WaitForSeconds(0.8f);
			CreateMobAbilityMessage(debuff.display_name + " has been removed! ", 2f);
			debuff.Purge();
			EFFECT_Sparkles effect = _target.gameObject.GetComponent<EFFECT_Sparkles>();
			// An existing sparkle effect is left unchanged, so its settings are not reset.
			if (!effect)
			{
				effect = _target.gameObject.AddComponent<EFFECT_Sparkles>();
				effect.target = _target;
				effect.caster = _caster;
				effect.isHidden = true;
				effect.duration = 1;
			}
			StartCoroutine(Complete(0.5f));
		}
	}

	public override void DoBrush()
	{
		if (!IsActive)
		{
			return;
		}
		// Created at the origin, then parented to the brush and zeroed locally, so the mist sits
		// on the brush with unit local scale.
		GameObject mistEffect = UnityEngine.Object.Instantiate(mistPrefab, new Vector3(0f, 0f, 0f), Quaternion.identity);
		mistEffect.transform.parent = myBrush.transform;
		mistEffect.transform.localPosition = Vector3.zero;
		mistEffect.transform.localEulerAngles = Vector3.zero;
		mistEffect.transform.localScale = new Vector3(1f, 1f, 1f);
	}
}
