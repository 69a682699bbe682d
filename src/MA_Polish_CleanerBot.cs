/*
 * Cleaning ability that deals no damage. After a message, sound and animation it shows one of five
 * flavour lines about the target, then attaches a visible "Sparkles!" buff effect with duration 5
 * unless one is already present. FindLinks binds the child named BottomArm_ScrubBrush_R as
 * myBrush, and DoBrush, while the ability is active, spawns mistPrefab on it.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_Polish_CleanerBot : MobAbility_Combat
{
	public GameObject myBrush;
	public GameObject mistPrefab;

	public override void SetStats()
	{
		_abilityName = "Polish";
		_cooldown = 0;
		_animString = "meleeAttack";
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
			if (tran.name == "BottomArm_ScrubBrush_R")
			{
				myBrush = tran.gameObject;
				// Stops at the first match, so the first child with that name in
				// GetComponentsInChildren order is used.
				break;
			}
			i++;
		}
	}

	public override IEnumerator Execute()
	{
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
		yield return new WaitForSeconds(0.4f);
		PlayCastSound();
		DoAbilityAnimation();
		yield return new WaitForSeconds(0.8f);
		// Integer Random.Range excludes its upper bound, so rando is 1 to 5, each with equal odds
		// of picking its message.
		int rando = UnityEngine.Random.Range(1, 6);
		if (rando == 1)
		{
			CreateMobAbilityMessage(_target.GetName() + " sparkles with cleanliness!", 1f);
		}
		else if (rando == 2)
		{
			CreateMobAbilityMessage(_target.GetName() + " has been polished", 1f);
		}
		else if (rando == 3)
		{
			CreateMobAbilityMessage(_target.GetName() + " is much cleaner", 1f);
		}
		else if (rando == 4)
		{
			CreateMobAbilityMessage(_target.GetName() + " is shined to perfection!", 1f);
		}
		else if (rando == 5)
		{
			CreateMobAbilityMessage(_target.GetName() + " looks less grubby", 1f);
		}
		else
		{
			CreateMobAbilityMessage(_target.GetName() + " sparkles with cleanliness!", 1f);
		}
		yield return new WaitForSeconds(0.5f);
		EFFECT_Sparkles effect = _target.gameObject.GetComponent<EFFECT_Sparkles>();
		// Only a target without EFFECT_Sparkles gets a new one, so polishing again neither resets
		// the duration nor adds a second effect.
		if (!effect)
		{
			effect = _target.gameObject.AddComponent<EFFECT_Sparkles>();
			effect.target = _target;
			effect.caster = _caster;
			effect.ShowTutorial();
			effect.isBuff = true;
			effect.display_name = "Sparkles!";
			effect.display_description = "Thoroughly scrubbed by Sudsy. ";
			effect.duration = 5;
		}
		StartCoroutine(Complete(0.1f));
	}

	public override void DoBrush()
	{
		// Does nothing while the ability is not active.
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
