/*
 * Runs a grab-and-crush ability. In phase 1, Execute picks a random eligible player; on a hit it
 * attaches a capture effect, tells the battle AI to keep channeling this ability, and adds a
 * persistent buff. While in phase 2, each Execute removes a fixed share of the victim's max
 * health. Meanwhile SM_TookDamage counts damage to the caster until it reaches a share of the
 * caster's max health. DropVictim undoes the capture state and returns to phase 1, and a drop
 * makes the end of Execute apply dropCooldown.
 */
using System;
using System.Collections.Generic;

[System.Serializable]
public class MA_FinalBoss_Capture : MobAbility_Combat
{
	public int phase;
	UnityEngine.Animator anim;
	
	public int weightGain;
	int weightBase;
	public float screenShake;
	
	public Character victim;
	public float victimDmg;
	EFFECT_FinalBoss_Captured captureEffect;
	public float damageTaken;
	
	/// <summary>
	/// Damage threshold for freeing the victim, set in Execute as round(max health * dropVictimAt);
	/// for example, 1000 * 0.1 gives 100.
	/// </summary>
	float casterHealth;
	public float dropVictimAt;
	
	bool statsSet;
	
	public float captureImpactShake;
	public int dropCooldown;
	
	MobCombatAnimController animControl;
	Enemy_AI_Battle ai;
	Effect dummyEffect;
	
	public UnityEngine.GameObject crushParticle;
	
	public string FMOD_crushingAttack;
	public string FMOD_flinchOverrideEvent;
	
	public float swipeResolveDelay;
	
	/// <summary>
	/// Set by DropVictim and read at the end of Execute. A drop from SM_TookDamage between turns
	/// therefore gets its cooldown at the next Execute, unless a new grab clears the flag first.
	/// </summary>
	bool droppedVictim;
	
	public MA_FinalBoss_Capture()
	{
		phase = 1;
		weightGain = 50;
		screenShake = 0.1f;
		victimDmg = 0.1f;
		dropVictimAt = 0.1f;
		captureImpactShake = 0.05f;
		dropCooldown = 3;
		FMOD_crushingAttack = String.Empty;
		FMOD_flinchOverrideEvent = String.Empty;
		swipeResolveDelay = 2.0f;
	}
	
	public virtual void SM_TookDamage(float d)
	{
		if (phase == 2)
		{
			// Damage counts only while a victim is held; DropVictim resets the total to zero, so
			// each capture starts fresh.
			damageTaken += d;
			
			if (!_caster)
			{
				_caster = gameObject.GetComponent<Character>();
			}
			
			if ((damageTaken >= casterHealth))
			{
				DropVictim();
			}
		}
	}
	
	/// <summary>
	/// Each step checks for null, so this can run when no capture is active; a drop is flagged only
	/// if a victim existed.
	/// </summary>
	public virtual void DropVictim()
	{
		phase = 1;
		damageTaken = 0;
		
		if (victim)
		{
			if (victim.GetIsAlive())
			{
				CreateMobAbilityMessage(_caster.GetName() + " drops " + victim.GetName() + "!", 1);
			}
			
			droppedVictim = true;
		}
		
		if (captureEffect)
		{
			captureEffect.RemoveEffect();
		}
		
		if (dummyEffect)
		{
			dummyEffect.RemoveEffect();
		}
		
		if (anim)
		{
			anim.SetBool("isCrushing", false);
		}
		
		if (!animControl)
		{
			animControl = gameObject.GetComponent<MobCombatAnimController>();
		}
		
		if (animControl)
		{
			animControl.SetFlinchOverride("");
		}
		
		victim = null;
		
		if (ai)
		{
			// Clears the channel request that was set during the grab, so the AI chooses freely
			// again.
			ai.pendingRequest = Enemy_AI_Battle.RequestType.None;
			ai.channelAbility = null;
		}
		
		_weight = weightBase;
		
		if (crushParticle)
		{
			crushParticle.SetActive(false);
		}
	}
	
	public override bool CheckAvailability()
	{
		// In phase 2 the ability always reports available, which keeps the crush being channeled.
		if (phase == 1)
		{
			_weight = _weight + weightGain;
			
			PlayerCharacter[] players = (CombatManagerScript.GetPlayerArray() as PlayerCharacter[]);
			List<Character> targets = new List<Character>();
			
			if ((players.Length > 0))
			{
				foreach (PlayerCharacter p in players)
				{
					if (p)
					{
						EFFECT_FinalBoss_Captured cEffect = p.gameObject.GetComponent<EFFECT_FinalBoss_Captured>();
						
						if (cEffect)
						{
							// Any player who already has a capture effect blocks a new grab
							// entirely.
							return false;
						}
						else
						{
							if (!p.GetIsVanish() && !p.isNpc)
							{
								targets.Add(p);
							}
						}
					}
				}
			}
			else
			{
				return false;
			}
			
			// Having fewer than MinTargetCount visible, non-NPC players also blocks it.
			if ((targets.Count < MinTargetCount))
			{
				return false;
			}
		}
		
		return true;
	}
	
	public override void SetStats()
	{
		if (statsSet)
		{
			return;
		}
		statsSet = true;
		
		anim = gameObject.GetComponent<UnityEngine.Animator>();
		
		weightBase = _weight;
		
		animControl = gameObject.GetComponent<MobCombatAnimController>();
		ai = gameObject.GetComponent<Enemy_AI_Battle>();
	}
	
	public virtual void ANIM_FlinchOverrideEvent()
	{
		if (((FMOD_flinchOverrideEvent != String.Empty) && (_caster != null)))
		{
			_caster.PlayPositionalFMODEvent(FMOD_flinchOverrideEvent);
		}
	}
	
	public override System.Collections.IEnumerator Execute()
	{
		SetStats();
		// Recomputed on every Execute, so a change to the caster's max health moves the threshold.
		casterHealth = UnityEngine.Mathf.Round((_caster.GetMaxHealth() * dropVictimAt));
		_weight = weightBase;
		
		if (phase == 1)
		{
			PlayCastSound();
			
			//Start capture
			PlayerCharacter[] players = (CombatManagerScript.GetPlayerArray() as PlayerCharacter[]);
			
			if ((players.Length > 0))
			{
				List<Character> targets = new List<Character>();
				
				foreach (PlayerCharacter p in players)
				{
					if (p)
					{
						EFFECT_FinalBoss_Captured cEffect = p.gameObject.GetComponent<EFFECT_FinalBoss_Captured>();
						
						if (cEffect)
						{
							continue;
						}
						else
						{
							if (!p.GetIsVanish() && !p.isNpc)
							{
								targets.Add(p);
							}
						}
					}
				}
				
				if ((targets.Count > 0))
				{
					target = targets[UnityEngine.Random.Range(0, targets.Count)];
					
					if (target)
					{
						if (CombatManagerScript.HitCheck(_caster, target, _hitMod))
						{
							anim.Play("SpecialB");
							if (anim)
							{
								anim.SetBool("isCrushing", true);
							}
							
							if (!animControl)
							{
								animControl = gameObject.GetComponent<MobCombatAnimController>();
							}
							
							if (animControl)
							{
								animControl.SetFlinchOverride("Capture_Flinch");
							}
							
							yield return new UnityEngine.WaitForSeconds(swipeResolveDelay);
							
							DoScreenShake(captureImpactShake, 2.0f);
							
							// The target may have died or been destroyed during the delay; in that
							// case no capture happens and phase stays 1.
							if (target)
							{
								if (target.GetIsAlive())
								{
									victim = target;
									
									CreateMobAbilityMessage(_caster.GetName() + " grabs " + victim.GetName() + "!", 1);
									
									captureEffect = target.gameObject.AddComponent<EFFECT_FinalBoss_Captured>();
									captureEffect.reference = this;
									
									captureEffect.Init(target, _caster);
									
									// These make the AI channel this ability on later turns. Phase
									// itself switches to 2 further down, once the victim is
									// confirmed alive.
									ai.pendingRequest = Enemy_AI_Battle.RequestType.Channel;
									ai.channelAbility = this;
									
									if (dummyEffect)
									{
										dummyEffect.RemoveEffect();
									}
									
									// Replaces any earlier buff, so only one Crushing Grasp shows
									// on the caster.
									dummyEffect = gameObject.AddComponent<Effect>();
									dummyEffect.showAsBuff = true;
									dummyEffect.display_name = "Crushing Grasp";
									dummyEffect.display_description = "Crushing " + victim.GetName() + " to death in a viselike grip. Attack the claw to make it drop its victim!";
									dummyEffect.isPersistent = true;
									_caster.UpdateTab();
									
									droppedVictim = false;
									
									if (crushParticle)
									{
										crushParticle.SetActive(true);
									}
								}
							}
						}
						else
						{
							anim.Play("SpecialA");
							
							yield return new UnityEngine.WaitForSeconds(swipeResolveDelay);
							
							CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
						}
					}
				}
			}
		}
		
		if (phase == 2)
		{
			if (victim)
			{
				if (victim.GetIsAlive())
				{
					PlaySound(FMOD_crushingAttack, _caster);
					
					CreateMobAbilityMessage(_caster.GetName() + " is crushing " + victim.GetName() + "!", 1);
					yield return new UnityEngine.WaitForSeconds(1);
					
					DoScreenShake(captureImpactShake, 2.0f);
					
					anim.Play("Capture_Crush");
					
					yield return new UnityEngine.WaitForSeconds(0.5f);
					
					if (victim)
					{
						if (victim.GetIsAlive())
						{
							// Example: a victim at 80 of 200 health with victimDmg 0.1 loses
							// round(20), leaving 60. At 10 health the result of -10 is clamped to
							// 0, and the negated test also turns NaN into 0.
							float damage = (victim.GetHealth() - UnityEngine.Mathf.Round((victim.GetMaxHealth() * victimDmg)));
							if (!(damage >= 0))
							{
								damage = 0;
							}
							victim.SetHealth(damage);
							victim.UpdateTab();
							
							victim.CheckForDeath();
						}
					}
				}
			}
			
			yield return new UnityEngine.WaitForSeconds(1);
		}
		
		if (phase == 1)
		{
			if (victim)
			{
				if (victim.GetIsAlive())
				{
					phase = 2;
				}
			}
		}
		
		// A victim who has died or been destroyed ends the capture here.
		if ((phase == 2))
		{
			if (victim)
			{
				if (!victim.GetIsAlive())
				{
					DropVictim();
				}
			}
			else
			{
				DropVictim();
			}
		}
		
		StartCoroutine(Complete(0.2f));
		
		// While a live victim is held, a zero cooldown lets the crush repeat on the next turn.
		if ((phase == 2))
		{
			if (victim)
			{
				SetCooldown(0);
			}
		}
		
		if (droppedVictim)
		{
			SetCooldown(dropCooldown);
			UnityEngine.Debug.Log("Victim dropped - starting cooldown");
			droppedVictim = false;
		}
	}
}
