using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MA_Test_Stun : MobAbility_Combat 
{
	/*
	 * This ability just applies TU debuff on target.
	 * */
	
	private int _tuPenalty = 250;
	
	public override void SetStats() 
	{	
		_abilityName = "Stun Attack";
		_cooldown = 3;
		_animString = "meleeAttack";
		_tuCost = 100;
		_dmgMod = 0;
	}
	
	public override IEnumerator Execute() 
	{
		// The 0.4 s and 0.5 s waits time the message, then the animation, before the stun lands.
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1);
		yield return new WaitForSeconds(0.4f);
		
		// if _animString isn't an empty string, get the caster to do an animation
		DoAbilityAnimation();
		
		yield return new WaitForSeconds(0.5f);
		
		ApplyEffect(target);
		
		// cleans everything up. Turn/Game state
		StartCoroutine(Complete(0.1f));
	}
	
	private void ApplyEffect(Character target) 
	{		
		// An existing stun is removed and a fresh one added, so stuns do not stack; the new one
		// starts with the full _tuPenalty of 250.
		EFFECT_Stun stunEffect = target.gameObject.GetComponent<EFFECT_Stun>();
		if (stunEffect != null) {
			stunEffect.RemoveEffect();
			stunEffect = target.gameObject.AddComponent<EFFECT_Stun>();
		} else {
			stunEffect = target.gameObject.AddComponent<EFFECT_Stun>();
		}
		stunEffect.Init(target, mob, _tuPenalty);
	}

	/// <summary>
	/// Overridden to do nothing, so this ability shows no melee swipe or brush effect.
	/// </summary>
	public virtual void DoMeleeSwipeEffect() {
		if(!IsActive)
			return;
	}

	public override void DoBrush() {
		if(!IsActive)
			return;

	}
}
