/*
 * Self-inflicted stun. Init calls SetIsStunned with amount and broadcasts SM_SmugglerSelfStun. The
 * first late update only clears safetyOn, so the stun lasts until the second late update, which
 * calls SetIsStunned with the negated amount.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_PushYerLuckSelfStun : EFFECT_Stun
{	
	private bool safetyOn = true;
	
	public EFFECT_PushYerLuckSelfStun() : base() {}
 	
 	public override void Init (Character tar, Character cas, int amo)
	{
		amount = amo;
		target = tar;
		caster = cas;
		
		target.gameObject.SendMessage ("SM_SmugglerSelfStun", SendMessageOptions.DontRequireReceiver);
		target.SetIsStunned ((int)amount);
	}
	
	public override void SM_EffectLateUpdate()
	{
		if (safetyOn == true)
		{
			safetyOn = false;
			return;
		}
		RemoveEffect ();
	}
    
	public override void RemoveEffect ()
	{
		target.SetIsStunned ((int)(-amount));
		Destroy (this);
	}
}
