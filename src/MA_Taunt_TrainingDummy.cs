/*
 * Training dummy taunt that only posts a message, plays the animation and schedules completion;
 * MistSpray does nothing.
 */
using System;
using System.Collections;
using UnityScript.Lang;

[Serializable]
public class MA_Taunt_TrainingDummy : MobAbility_Combat
{
	public override void SetStats()
	{
		_abilityName = "Taunt";
		_cooldown = 0;
		_animString = "rangedAttack";
		_tuCost = 150;
	}

	public override IEnumerator Execute()
	{
		CreateMobAbilityMessage(_caster.GetName() + " taunts " + _target.GetName() + " mercilessly! ", 1f);
		DoAbilityAnimation();
		StartCoroutine(Complete(0.1f));
		// Not an iterator, so the body runs fully when Execute is called and the returned
		// enumerator yields nothing.
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override void MistSpray()
	{
	}
}
