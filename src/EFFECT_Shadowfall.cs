/*
 * Shadowfall effect with three modes chosen in Init. A hacked buff counts evades and lets the buff
 * program act on them each turn until its duration runs out. A mark on another character stays
 * hidden and reports misses against it to the ability, and the caster's own copy is shown as a
 * buff.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Shadowfall : Effect
{
	public Ability_Shadowfall reference;
	public Program_Buff referenceHack;
	public int hackEvadeCount;
	
	public override void Init()
	{
		if(referenceHack != null)			// hacked buff
		{
			showAsBuff = false;
			isBuff = true;
			isHidden = false;
			hackEvadeCount = 0;
			display_description = "Deal damage at the start of your turn each time you Evade an attack. " + duration + " turn duration.";
			Start();
		}
		else if(caster != target)			// debuff
			isHidden = true;
		else				// ability version
		{
			showAsBuff = true;
			isHidden = false;
			Start();
		}
	}
	
	public override void RemoveEffect()
	{
		// Removal runs once, tells the ability the effect ended, and refreshes the caster's tab.
		if(removed) return;
		removed = true;
		
		if(reference != null) reference.ShadowfallEnded();
		Destroy(this);
		if(caster != null) caster.UpdateTab();
	}
	
	public override float EffectUpdate()
	{
		if(referenceHack != null)			// hacked buff
		{
			duration--;
			display_description = "Deal damage at the start of your turn each time you Evade an attack. " + duration + " turn duration.";
			// The returned value comes from the buff program, which is given the evades counted so
			// far.
			return referenceHack.ShadowfallTurnCheck(hackEvadeCount, this);
		}
		return 0;
	}
	
	public override void SM_EffectLateUpdate()
	{
		// Expiry is checked in the late update, after this turn's EffectUpdate has lowered the
		// duration.
		if(referenceHack != null && duration <= 0)			// hacked buff
		{
			RemoveEffect();
		}
	}
	
	public override void SM_Dodge(Character attacker)
	{
		if(referenceHack != null)			// hacked buff
			hackEvadeCount++;
	}
	
	public override void SM_Missed(Character a)
	{
		// if ability version...
		if(referenceHack != null) return;
		
		// Only an enemy mark reports misses, and only while its target lives.
		if(target && caster && target != caster && target.GetIsAlive() && reference != null)
			reference.ShadowfallMiss(target);
	}
}
