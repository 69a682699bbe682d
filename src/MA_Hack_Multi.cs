/*
 * A mob ability that follows one of three coroutine paths, picked by flags. Cannibalize hurts a
 * random other mob and stacks a lasting damage buff on the caster. Devour kills a low-health mob
 * and takes in its health. The default path fires one or more shots, and each shot's damage lands
 * after a delay. CheckAvailability runs the same victim searches as the first two paths, so
 * neither is offered without a victim. Each shot runs DelayThatDamage, then ResolveDamage, then
 * HitTarget, where the other flags add buff eating, cooldown disruption or damage-over-time
 * debuffs.
 */
using System;
using System.Collections;
using UnityEngine;

[Serializable]
public class MA_Hack_Multi : MA_Shoot_Generic
{
	public bool HACK_isFrenzy;
	/// <summary>
	/// Upper bound, in seconds, of the random pause between frenzy shots; at zero all shots start
	/// in the same frame.
	/// </summary>
	public float frenzyMiniDelay;
	public bool HACK_isConsume;
	public bool HACK_isDevour;
	public bool HACK_isCannibalize;
	public bool HACK_isSmoke;
	public bool HACK_isDisrupt;
	public bool HACK_isHaunt;
	public bool HACK_isGarotte;
	public bool HACK_isSabotage;

	public override bool CheckAvailability()
	{
		// Devour needs some other mob at or below 30% health, and Cannibalize needs any random mob
		// as a victim; otherwise the ability is reported unavailable before the base checks run.
		if (HACK_isDevour && !FindSnack()) return false;
		if (HACK_isCannibalize && !CombatManagerScript.GetRandomMob(_caster)) return false;
		return base.CheckAvailability();
	}

	/// <summary>
	/// Scans the mob array in order and returns the first match, not the weakest one; the caster
	/// and empty slots are skipped.
	/// </summary>
	private Character FindSnack()
	{
		Character[] mobs = CombatManagerScript.GetMobArray();
		foreach (Character character in mobs)
		{
			if ((bool)character && character != _caster && character.GetHealth() / character.GetMaxHealth() <= 0.3f)
			{
				return character;
			}
		}
		return null;
	}

	public override IEnumerator Execute()
	{
		GameObject particle = null;
		// An empty animation name falls back to the ranged attack animation.
		if (_animString == string.Empty)
		{
			_animString = "rangedAttack";
		}
		if (doMessage)
		{
			CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
			yield return new WaitForSeconds(0.4f);
		}
		if (HACK_isCannibalize)
		{
			// The victim is re-rolled here, so the opening message above still names the target
			// the ability was first aimed at.
			_target = CombatManagerScript.GetRandomMob(_caster);
			if (!_target)
			{
				StartCoroutine(Complete(0.1f));
				yield break;
			}
			CreateMobAbilityMessage(_caster.GetName() + " cannibalizes " + _target.GetName() + "!", 1f);
			yield return new WaitForSeconds(0.4f);
			DoAbilityAnimation();
			PlayCastSound();
			yield return new WaitForSeconds(shootDelay);
			particle = UnityEngine.Object.Instantiate(particleShot);
			particle.transform.SetParent(CombatManagerScript.BattleBox.transform);
			particle.transform.position = _target.myHitFx.transform.position;
			// The victim loses 20% of its own max health, for example 100 from a 500 max.
			_target.TakeDamage(_caster, _target.GetMaxHealth() * 0.2f, DamageType);
			if (castTime > 0)
			{
				yield return new WaitForSeconds(castTime);
			}
			// Any earlier cannibal buff is read and then removed, so its amount carries into one
			// new buff: 0.2 after the first eat, 0.4 after the second, 0.6 after the third.
			EFFECT_ModDamageCaused checkEatBuff = (EFFECT_ModDamageCaused)_caster.GetEffect("CORRUPTION_CANNIBAL");
			float eatBoost = 0f;
			if ((bool)checkEatBuff)
			{
				eatBoost = checkEatBuff.amount;
				checkEatBuff.RemoveEffect();
			}
			EFFECT_ModDamageCaused eatBuff = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			eatBuff.isBuff = true;
			if (_caster.HasTag("TYPE_CORRUPTION"))
			{
				eatBuff.elementType = ElementType.Corruption;
			}
			else if (_caster.HasTag("TYPE_SECURITY"))
			{
				eatBuff.elementType = ElementType.Security;
			}
			else if (_caster.HasTag("TYPE_DECEPTION"))
			{
				eatBuff.elementType = ElementType.Deception;
			}
			eatBuff.display_name = "Om Nom Nom";
			eatBuff.internal_name = "CORRUPTION_CANNIBAL";
			eatBuff.isPersistent = true;
			eatBuff.Init(_caster, _caster, 0.2f + eatBoost, -1);
			ScaleOverTime scaleOverTime = _caster.gameObject.AddComponent<ScaleOverTime>();
			// The caster grows by half the damage bonus, for example 0.2 for a 0.4 bonus.
			scaleOverTime.percent = (0.2f + eatBoost) * 0.5f;
			scaleOverTime.scaleSpeed = 1f;
			eatBuff.AddScaleOverTime(scaleOverTime);
			_caster.UpdateTab();
			if (postDelay > 0)
			{
				yield return new WaitForSeconds(postDelay);
			}
			StartCoroutine(Complete(0.1f));
		}
		else if (HACK_isDevour)
		{
			_target = FindSnack();
			if ((bool)_target)
			{
				CreateMobAbilityMessage(_caster.GetName() + " devours " + _target.GetName() + "!", 1f);
				yield return new WaitForSeconds(0.4f);
				DoAbilityAnimation();
				PlayCastSound();
				yield return new WaitForSeconds(shootDelay);
				particle = UnityEngine.Object.Instantiate(particleShot);
				particle.transform.SetParent(CombatManagerScript.BattleBox.transform);
				particle.transform.position = _target.myHitFx.transform.position;
				if (castTime > 0)
				{
					yield return new WaitForSeconds(castTime);
				}
				// Health is read before DoDeath. A victim with 60 health raises the caster's max
				// by 60 and heals it by 90.
				_caster.SetMaxHealth((int)((float)_caster.GetMaxHealth() + _target.GetHealth()));
				_caster.RestoreHealth((int)(_target.GetHealth() * 1.5f), "Devour");
				_caster.UpdateTab();
				_target.DoDeath();
				if (postDelay > 0)
				{
					yield return new WaitForSeconds(postDelay);
				}
				StartCoroutine(Complete(0.1f));
			}
			else
			{
				StartCoroutine(Complete(0.1f));
			}
		}
		else
		{
			int attackCount = 1;
			if (HACK_isFrenzy)
			{
				Effect frenzyCheck = _caster.GetEffect("CORRUPTION_FRENZY");
				if ((bool)frenzyCheck)
				{
					// The count uses the stored amount from before the increment: the first cast
					// adds the buff and fires 1 shot, the next fires 3, then 4, and so on. The
					// clamp keeps the amount at 10 or less, so no cast fires more than 12 shots.
					attackCount = (int)(2f + frenzyCheck.amount);
					frenzyCheck.amount += 1f;
					frenzyCheck.amount = Mathf.Clamp(frenzyCheck.amount, 1f, 10f);
					frenzyCheck.display_description = "Boost number of attacks from Frenzy by " + frenzyCheck.amount + ".";
				}
				else
				{
					frenzyCheck = _caster.gameObject.AddComponent<Effect>();
					frenzyCheck.isBuff = true;
					frenzyCheck.amount = 1f;
					frenzyCheck.display_name = "Frenzy";
					frenzyCheck.internal_name = "CORRUPTION_FRENZY";
					frenzyCheck.duration = 5;
					if (_caster.HasTag("TYPE_CORRUPTION"))
					{
						frenzyCheck.elementType = ElementType.Corruption;
					}
					else if (_caster.HasTag("TYPE_SECURITY"))
					{
						frenzyCheck.elementType = ElementType.Security;
					}
					else if (_caster.HasTag("TYPE_DECEPTION"))
					{
						frenzyCheck.elementType = ElementType.Deception;
					}
					frenzyCheck.display_description = "Boost number of attacks from Frenzy by 1.";
					_caster.UpdateTab();
				}
			}
			// With a positive cast sound delay, the sound plays from its own coroutine while the
			// cast goes on.
			if (castSoundDelay <= 0f)
			{
				PlayCastSound();
			}
			else
			{
				StartCoroutine(DelayedCastSound());
			}
			if ((bool)castParticle)
			{
				DoCastParticle();
			}
			DoAbilityAnimation();
			if (castTime > 0)
			{
				yield return new WaitForSeconds(castTime);
			}
			yield return new WaitForSeconds(shootDelay);
			// Each shot starts its own damage coroutine, so hits land DamageDelay after their
			// shot, whatever the later waits in this loop.
			for (int i = 1; i <= attackCount; i++)
			{
				DoAttackParticle();
				StartCoroutine(DelayThatDamage());
				if (frenzyMiniDelay > 0f)
				{
					yield return new WaitForSeconds(UnityEngine.Random.Range(0f, frenzyMiniDelay));
				}
			}
			if (postDelay > 0)
			{
				yield return new WaitForSeconds(postDelay);
			}
			StartCoroutine(Complete(0.1f));
		}
	}

	private IEnumerator DelayThatDamage()
	{
		yield return new WaitForSeconds(DamageDelay);
		ResolveDamage();
	}

	protected virtual void ResolveDamage()
	{
		// A failed hit check shows a floating MISS and plays the impact sound only if
		// playImpactSoundOnMiss is set.
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == true)
		{
			if (FMOD_impactSound != string.Empty)
			{
				PlaySound(FMOD_impactSound);
			}
			HitTarget(target, mob);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
			if (playImpactSoundOnMiss && FMOD_impactSound != string.Empty)
			{
				PlaySound(FMOD_impactSound);
			}
		}
	}

	protected override void HitTarget(Character t, Character c)
	{
		HitTarget(t, c, _dmgMod);
	}

	protected override void HitTarget(Character t, Character c, float d)
	{
		// Worked roll: a base of 15 times a modifier of 1.2 gives 18, and a caster modifier of 0.5
		// adds 9 more, for 27.
		float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
		if (maxDmgModRange > 0)
		{
			damage *= UnityEngine.Random.Range(d, maxDmgModRange);
		}
		else
		{
			damage *= d;
		}
		damage += damage * _casterDmgMod;
		// PurgeBuff is only called when Consume is set, because the && stops early; the heal is
		// 20% of the caster's max health.
		if (HACK_isConsume && t.PurgeBuff())
		{
			CreateMobAbilityMessage(_caster.GetName() + " eats a buff!", 2f);
			_caster.RestoreHealth((int)((float)_caster.GetMaxHealth() * 0.2f), "Consume");
		}
		if (HACK_isSmoke)
		{
			Effect smokeCheck = t.GetEffect("DECEPTION_SMOKE_MOB");
			// The smoke, sabotage, garotte and haunt debuffs are each added only when the target
			// lacks one with the same internal name, so repeat hits don't stack them.
			if (!smokeCheck)
			{
				EFFECT_Generic_DoT smokeDot = t.gameObject.AddComponent<EFFECT_Generic_DoT>();
				smokeDot.display_name = "Smoke";
				smokeDot.internal_name = "DECEPTION_SMOKE_MOB";
				smokeDot.elementType = ElementType.Deception;
				smokeDot.isDebuff = true;
				smokeDot.dealMaskingDamage = true;
				// Smoke ticks for 10% of the hit, rounded up, with 3 passed as its length; 27
				// damage gives 3 per tick.
				smokeDot.Init(t, c, Mathf.Ceil(damage * 0.1f), 3);
			}
		}
		if (HACK_isSabotage)
		{
			Effect sabotageCheck = t.GetEffect("DECEPTION_SABOTAGE_MOB");
			if (!sabotageCheck)
			{
				EFFECT_Generic_DoT sabotageDot = t.gameObject.AddComponent<EFFECT_Generic_DoT>();
				sabotageDot.display_name = "Sabotage";
				sabotageDot.internal_name = "DECEPTION_SABOTAGE_MOB";
				sabotageDot.elementType = ElementType.Deception;
				sabotageDot.isDebuff = true;
				sabotageDot.countdown = true;
				// Sabotage carries the full hit damage as a countdown DoT instead of dealing it
				// now.
				sabotageDot.Init(t, c, damage, 5);
			}
		}
		if (HACK_isDisrupt && t.Abilities.HasCooldowns())
		{
			CreateMobAbilityMessage(_caster.GetName() + " disrupts your programs!", 2f);
			// Only targets with abilities on cooldown are disrupted; the call passes 2 as its
			// amount.
			t.Abilities.DisruptCooldowns(2);
		}
		if (HACK_isGarotte)
		{
			Effect garotteCheck = t.GetEffect("DECEPTION_GAROTTE_MOB");
			if (!garotteCheck)
			{
				EFFECT_Generic_DoT garotteDot = t.gameObject.AddComponent<EFFECT_Generic_DoT>();
				garotteDot.display_name = "Sever";
				garotteDot.internal_name = "DECEPTION_GAROTTE_MOB";
				garotteDot.isDebuff = true;
				garotteDot.elementType = ElementType.Deception;
				garotteDot.dealMaskingDamage = true;
				garotteDot.Init(t, c, Mathf.Ceil(damage * 0.1f), 5);
			}
		}
		if (HACK_isHaunt)
		{
			Effect hauntCheck = t.GetEffect("HACKING_HAUNT");
			if (!hauntCheck)
			{
				Effect haunt = t.gameObject.AddComponent<Effect>();
				haunt.isDebuff = true;
				haunt.display_name = "Haunt";
				haunt.internal_name = "HACKING_HAUNT";
				haunt.amount = 0.5f;
				haunt.elementType = ElementType.Deception;
				haunt.display_description = "Masking damage taken is boosted " + Mathf.Round(haunt.amount * 100f) + "%.";
				haunt.duration = 3;
			}
		}
		// Garotte, sabotage and haunt abilities deal no direct damage; sabotage and garotte deal
		// it through their DoTs instead.
		if (!HACK_isGarotte && !HACK_isSabotage && !HACK_isHaunt)
		{
			InflictDamage(t, c, damage, _critChance, false, false);
		}
		if (impactShake > 0f)
		{
			DoScreenShake(impactShake, 1f);
		}
		if (dazeAmount > 0)
		{
			TuPushFast(t, dazeAmount);
		}
		// Random.Range(1, 101) returns an int from 1 to 100, so each chance works as a percentage.
		// Burn spreads damage times burnAmount over its duration, for example 27 × 0.5 / 3 = 4.5
		// per tick.
		if (burnChance > 0 && burnAmount > 0 && UnityEngine.Random.Range(1, 101) <= burnChance)
		{
			ApplyBurn(t, c, damage * burnAmount / burnDuration, burnDuration);
		}
		if (shockChance > 0 && UnityEngine.Random.Range(1, 101) <= shockChance)
		{
			ApplyShock(t, c);
		}
		if (blindChance > 0 && UnityEngine.Random.Range(1, 101) <= blindChance)
		{
			ApplyBlind(t, c);
		}
		if (corruptChance > 0 && UnityEngine.Random.Range(1, 101) <= corruptChance)
		{
			ApplyCorrupt(t, c);
		}
		if (mutagenChance > 0 && UnityEngine.Random.Range(1, 101) <= mutagenChance)
		{
			ApplyMutagen(target, mob);
		}
		if (randomDebuffChance > 0 && UnityEngine.Random.Range(1, 101) <= randomDebuffChance)
		{
			ApplyRandomDebuff(target, mob, damage);
		}
		// Shield damage is applied last, after all the chance-based effects, whether or not direct
		// damage was dealt.
		ApplyShieldDamage(t);
	}
}
