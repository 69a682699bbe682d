/*
 * One-time boss ability. Execute plays sound and animation and marks itself used, so
 * CheckAvailability is false from then on. It then waits completeDelay seconds before completing.
 * Each pound handler is a no-op unless the ability is active. Otherwise it picks a random player,
 * rolls a hit with _hitMod, and either stuns that player with stunAmount or shows MISS. The
 * two-handed pound shakes the screen twice as hard.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MA_SummonHelpers : MobAbility_Combat {
	
	public ParticleSystem bossBarf;
	public int stunAmount;

	bool used;
	public float completeDelay;

	public MA_SummonHelpers ()
	{
		stunAmount = 50;
		completeDelay = 5;
	}

	public override bool CheckAvailability()
	{
		return !used;
	}

	public override IEnumerator  Execute ()
	{
		PlayCastSound();
		DoAbilityAnimation();
		used = true;
		
		//wait for events
		yield return new WaitForSeconds(completeDelay);
		StartCoroutine(Complete(0.1f));
	}

	void StunCheck()
	{
		bool hitSuccess = true;
		
		// Nothing happens when no player is returned.
		Character rndPlayer = CombatManagerScript.GetRandomPlayer(null);
		if(rndPlayer) {
			if(CombatManagerScript.HitCheck(mob, rndPlayer, _hitMod)==hitSuccess) {
				CreateMobAbilityMessage(rndPlayer.GetName()+" is stunned! ", 0.5f);
				ApplyEffect(rndPlayer);
			}
			else {
				CombatManagerScript.CreatePopUpMessageFloating(rndPlayer, "MISS");
			}
		}
	}

	public override void ApplyEffect(Character target)
	{
		EFFECT_Stun efx = target.gameObject.AddComponent<EFFECT_Stun>();
		efx.isDebuff = true;
		efx.Init(target, mob, stunAmount);
	}
	
	public virtual void PoundLeft()
	{
		if(!IsActive) return;
		StunCheck();
		DoScreenShake(0.02f, 1);
	}

	public virtual void PoundRight()
	{
		if(!IsActive) return;
		StunCheck();
		DoScreenShake(0.02f, 1);
	}

	public virtual void PoundBoth()
	{
		if(!IsActive) return;
		StunCheck();
		DoScreenShake(0.04f, 1);
	}

}
