/*
 * Runs a two-turn channeled slam. The first Execute starts a charge and switches to phase 2. The
 * next Execute strikes every valid target except the caster, stuns hit targets that survive, and
 * returns to phase 1. CheckAvailability raises the selection weight on each call, and Execute or
 * SM_Stunned restores it to the base that SetStats captured.
 */
using System;

[System.Serializable]
public class MA_BigSmash : MobAbility_Combat
{
	public int phase;
	public int phaseOne_tuCost;
	public int phaseTwo_tuCost;
	UnityEngine.Animator anim;
	
	public int weightGain;
	int weightBase;
	
	public float screenShake;
	
	public UnityEngine.GameObject impact;
	public UnityEngine.GameObject impactBone;
	public float smashDelay;
	
	public float dmgBoost;
	
	public int stunAmount;
	
	/// <summary>
	/// Makes SetStats run its lookups and capture the base weight only once; Execute and SM_Stunned
	/// both call it first, because either may run first.
	/// </summary>
	bool statsSet;
	
	public MA_BigSmash()
	{
		phase = 1;
		phaseOne_tuCost = 250;
		phaseTwo_tuCost = 100;
		weightGain = 50;
		screenShake = 0.1f;
		smashDelay = 0.17f;
		dmgBoost = 5.0f;
		stunAmount = 150;
	}
	
	public override bool CheckAvailability()
	{
		// Grows on every check, so a base of 10 becomes 60 and then 110 until a reset to
		// weightBase.
		_weight = _weight + weightGain;
		return base.CheckAvailability();
	}
	
	public override void SetStats()
	{
		if (statsSet)
		{
			return;
		}
		statsSet = true;
		anim = gameObject.GetComponent<UnityEngine.Animator>();
		isChanneled = true;
		FindLinks();
		
		weightBase = _weight;
		
		channelTurnCount = 1;
	}
	
	public override void SM_Stunned()
	{
		SetStats();
		
		anim.SetBool("isChargeLooping", false);
		
		_caster.mobBattleAi.CancelChannel();
		_tuCost = phaseOne_tuCost;
		phase = 1;
		StartCooldown();
		
		_weight = weightBase;
	}
	
	public override System.Collections.IEnumerator Execute()
	{
		SetStats();
		_weight = weightBase;
		bool newPhase = false;
		
		if (phase == 1)
		{
			anim.SetBool("isChargeLooping", true);
			anim.Play("StartCharge");
			CreateMobAbilityMessage(_caster.GetName() + " raises its arm...", 1);
			PlaySound("event:/enemies/boss/trash_compactor/phase_2/ab_pile_slam_charge");
			phase = 2;
			_tuCost = phaseTwo_tuCost;
			// Keeps the phase 2 block below from firing in the same call that just began the
			// charge.
			newPhase = true;
			
			turnCount = 0;
		}
		
		if (phase == 2 && (newPhase == false))
		{
			turnCount = 0;
			
			CreateMobAbilityMessage(_caster.GetName() + " attacks with <color=#e3b333>" + _abilityName + "</color>! ", 1);
			yield return new UnityEngine.WaitForSeconds(2);
			PlaySound("event:/enemies/boss/trash_compactor/phase_2/ab_pile_slam");
			
			anim.SetBool("isChargeLooping", false);
			anim.Play("ChargeAttack");
			
			yield return new UnityEngine.WaitForSeconds(smashDelay);
			
			float damage = 0.0f;
			
			if (impact)
			{
				UnityEngine.Object.Instantiate(impact, impactBone.transform.position, UnityEngine.Quaternion.identity);
			}
			
			Character[] allTargets = CombatManagerScript.GetAllValidTargets();
			
			foreach (Character t in allTargets)
			{
				if (t)
				{
					target = t;
					
					if (target == _caster)
					{
						continue;
					}
					
					if (CombatManagerScript.HitCheck(_caster, target, _hitMod))
					{
						// Example: a roll of 10 with _dmgMod 1 and _casterDmgMod 0.2 gives 10,
						// then 12.
						damage = UnityEngine.Random.Range(dmgMin, dmgMax);
						damage *= _dmgMod;
						damage += (damage * _casterDmgMod);
						
						InflictDamage(target, _caster, damage, _critChance, false, false);
						
						if (target && target.GetIsAlive())
						{
							EFFECT_Stun stunEffect = target.gameObject.AddComponent<EFFECT_Stun>();
							stunEffect.display_name = "Stunning Blow";
							stunEffect.internal_name = gameObject.name;
							
							stunEffect.Init(target, _caster, stunAmount);
						}
					}
					else
					{
						CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
					}
				}
			}
			
			_tuCost = phaseOne_tuCost;
			_caster.mobBattleAi.CancelChannel();
			phase = 1;
			
			// Stacks with no reset in this class, so a _dmgMod of 1 becomes 6 for the next smash.
			_dmgMod = _dmgMod + dmgBoost;
		}
		
		StartCoroutine(Complete(0.1f));
		
		// Phase is still 2 only when the charge has just begun; a zero cooldown lets the smash
		// land on the next turn.
		if (phase == 2)
		{
			SetCooldown(0);
		}
	}
}
