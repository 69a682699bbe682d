/*
 * Stun counted in late updates rather than turns. Init stuns the target by amount and alerts,
 * EffectUpdate does nothing, and RemoveEffect takes the same amount back.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_VoidHorror_Stun : EFFECT_Stun
{
	public bool safetyOn;
	
	public EFFECT_VoidHorror_Stun()
	{
		safetyOn = true;
	}
	
	public override void Init( Character tar , Character cas , int amo )
	{
		amount = amo;
		target = tar;
		caster = cas;
		target.SetIsStunned((int)amount);
		StunAlert();
	}
	
	public override float EffectUpdate()
	{
		return 0.0f;
	}
	
	public override void SM_EffectLateUpdate()
	{
		var firstUpdate = true;
		// The first late update only clears safetyOn; the second removes the stun.
		if ( safetyOn == firstUpdate )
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
		target.SetIsStunned((int)(-amount));
		Destroy(this);
	}
	
}
