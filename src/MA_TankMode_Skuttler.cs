/*
 * Two-phase channeled self-ability. In phase 1, which CheckAvailability allows once the caster is
 * at or below half max HP, Execute plays the enter animation, attaches an EFFECT_TankMode
 * component to the caster and switches to phase 2. Each later use in phase 2 counts one channel
 * turn until turnCount reaches channelTurnCount. Then EffectEnded plays the end animation, cancels
 * the channel, resets to phase 1 and starts a cooldown of _postUseCooldown turns.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[System.Serializable]
public class MA_TankMode_Skuttler : MobAbility_Combat {
	public float _dmgTakenMod;
	public float _maxHpHeal;

	public float _useThreshold;
	public int _postUseCooldown;

	int phase;

	public MA_TankMode_Skuttler ()
	{
		_dmgTakenMod = 1;
		_maxHpHeal = 0.15f;

		_useThreshold = 0.5f;
		_postUseCooldown = 5;

		phase = 1;
	}

	public override void SetStats()
	{
		_postUseCooldown = 5;
		this.TargetsSelfOnly = true;
		
		isChanneled = true;
		channelTurnCount = _duration;
		turnCount = 0;
		
		this.FindLinks();
	}

	public override bool CheckAvailability()
	{
		// Example: with hP_max 300 the ability opens at 150 HP or less; once in phase 2 it stays
		// available whatever the HP.
		return (phase == 2 || _caster.hP_current <= Mathf.Round(_caster.hP_max*0.5f));
	}

	public override IEnumerator Execute()
	{
		if(phase == 1) {
			PlayCastSound();
			CreateMobAbilityMessage(_caster.GetName()+" enters "+_abilityName+"... ", 1);

			yield return new WaitForSeconds(0.4f);
			
			_caster.mobAnimControllerScript.SetTrigger(_animString);
			yield return new WaitForSeconds(1.5f);
			
			ApplyEffect(_caster);
			yield return new WaitForSeconds(1.5f);
			
			StartCoroutine(Complete(0.1f));
			phase = 2;
		
			yield break;
		}

		if(phase == 2) {
			// With _duration 3, uses two to four print the repair message and the fifth ends the
			// mode.
			if(turnCount < channelTurnCount) {
				CreateMobAbilityMessage(_caster.GetName()+" is repairing damage! ", 1);
				
				yield return new WaitForSeconds(1);
				turnCount++;
				
				StartCoroutine(Complete(0.1f));
			} else {
				EffectEnded();
				
				yield return new WaitForSeconds(1);
				StartCoroutine(Complete(0.1f));
			}
			
			yield break;
		}

	}

	void ApplyEffect(Character target)
	{
		EFFECT_TankMode tankModeEffect = target.gameObject.AddComponent<EFFECT_TankMode>();
		tankModeEffect.target = target;
		tankModeEffect.isSyndrome = true;
		tankModeEffect.display_name = _abilityName;
		tankModeEffect.DmgTakenMod = -_dmgTakenMod;
		// With hP_max 300 and _maxHpHeal 0.15 the heal amount is 45; DmgTakenMod is the negated
		// _dmgTakenMod.
		tankModeEffect.HealAmount = Mathf.Round(target.hP_max * _maxHpHeal);
		tankModeEffect.duration = _duration+1;  //account for the turncount/turncountQueue being to two sep variables. ex: first effect update would reduce the duration by one in effect and turn count
		tankModeEffect.Reference = this;
		tankModeEffect.Init();
	}

	public virtual void EffectEnded()
	{
		_caster.mobAnimControllerScript.SetTrigger("isTankingEnded");
		
		//cancel channeled ability
		_caster.mobBattleAi.CancelChannel();
		phase = 1;
		turnCount = 0;
		// The cooldown length is set from _postUseCooldown before StartCooldown runs.
		_cooldown = _postUseCooldown;

		StartCooldown();
	}


}
