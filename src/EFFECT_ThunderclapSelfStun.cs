/*
 * Adds amount to the target's stun count as soon as Init runs, with no resist roll. The first late
 * update only clears safetyOn, and the second removes the stun by the same amount.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class EFFECT_ThunderclapSelfStun : EFFECT_Stun
{
	private bool safetyOn;

	public EFFECT_ThunderclapSelfStun()
	{
		safetyOn = true;
	}

	public override void Init(Character tar, Character cas, int amo)
	{
		base.amount = amo;
		base.target = tar;
		base.caster = cas;
		base.target.SetIsStunned((int)base.amount);
	}

	public override float EffectUpdate()
	{
		float result = 0f;
		return result;
	}

	public override void SM_EffectLateUpdate()
	{
		if (safetyOn)
		{
			safetyOn = false;
		}
		else
		{
			RemoveEffect();
		}
	}

	public override void RemoveEffect()
	{
		base.target.SetIsStunned((int)(0f - base.amount));
		UnityEngine.Object.Destroy(this);
	}
}
