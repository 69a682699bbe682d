/*
 * Turns shield damage into void energy for the caster. The first SM_DamagedShield sends the
 * converted amount and destroys the component, and otherwise the next SM_EffectLateUpdate destroys
 * it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_DrainListener : Effect
{
	public int voidConversion;
	public int voidGain;
	
	public EFFECT_DrainListener()
	{
		voidConversion = -1;
	}
	
	public virtual void Init( Character cas , int vC , int vG )
	{
		caster = cas;
		voidConversion = vC;
		voidGain = vG;
	}
	
	public override float EffectUpdate()
	{
		return 0.0f;
	}
	
	public override void SM_EffectLateUpdate()
	{
		RemoveEffect();
	}
	
	public override void RemoveEffect()
	{
		Destroy(this);
	}
	
	public virtual void SM_DamagedShield( int damage )
	{
		Debug.Log(("drain listener received damage: " + damage));
		// Integer division truncates before the gain multiplies: 25 damage with voidConversion 10
		// and voidGain 3 gives 25 / 10 = 2, then 6.
		var convert_v = damage / voidConversion;
		convert_v *= voidGain;
		Debug.Log(("converted to: " + convert_v));
		BoostVoidEnergy(convert_v);
	}
	
	public virtual void BoostVoidEnergy( int amount )
	{
		Debug.Log(("psyker void energy boosted by: " + amount));
		caster.gameObject.SendMessage("SM_AddVoidEnergy", amount, SendMessageOptions.DontRequireReceiver);
		RemoveEffect();
	}
	
}
