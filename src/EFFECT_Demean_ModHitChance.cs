/*
 * Taunt debuff that shifts the target's hit chance by amount and, for mobs, makes their threat
 * tracker target the caster. The late update counts the duration down, and removal reverses both
 * changes.
 */
using UnityEngine;
using System;
using Boo.Lang;

[System.Serializable]
public class EFFECT_Demean_ModHitChance : Effect
{

	public override void Init (Character tar, Character cas, float amo, int dur)
	{
		duration = dur;
		amount = amo;
		target = tar;
		caster = cas;
		// Target and caster are assigned first because this call and the taunt below use them.
		target.UpdateHitChanceMod (amount);
		//For the border AI.
		if (target.GetIsMob () == true) {
			target.mobBattleAi.GetThreatTracker ().SetTauntTarget (caster);
			if (target.SpeechBubble)
				target.SpeechBubble.ShowIcon ("Taunt", 1);
		}
	}

	public override float EffectUpdate ()
	{
		return 0f;
	}

	public override void SM_EffectLateUpdate ()
	{
		duration -= 1;
		if (duration <= 0)
			RemoveEffect ();
	}
	
	public override void RemoveEffect ()
	{
		// Only mobs have mobBattleAi, as in Init.
		if (target.GetIsMob () == true)
			target.mobBattleAi.GetThreatTracker ().TauntTargetEnded (caster);
		target.UpdateHitChanceMod (-amount);
		Destroy (this);
	}
}
