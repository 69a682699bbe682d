/*
 * A configurable mob ability that can damage its targets and then puts one chosen kind of debuff
 * on each character that passes the hit check. Two checks gate it: how many characters already
 * carry the debuff (debuffTargetMax), and, for unique debuffs, whether the target already has it.
 * ApplyDebuff replaces any existing effect with the same internal name, optionally merging its
 * amount and stack count, and can turn a high stack into a syndrome. Each created effect is
 * recorded so SM_Died can remove them. Shot and muzzle visuals come from animation events or from
 * a timer in Execute, depending on useAnimForTiming.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;

[System.Serializable]
public class MA_Debuff_Generic : MobAbility_Combat {

	public bool targetsAllPlayers;
	public bool dealDamage;
	public bool dealShieldDamage;

	public MA_Debuff_Generic.DebuffType Debuff;
	public int debuffTargetMax;
	public float DebuffAmount;
	public int debuffDuration;
	public string debuffDisplayName;
	public string debuffDisplayDescription;
	public string debuffInternalName;
	public GameObject debuffParticle;
	public bool debuffCanStack;
	public bool debuffIsUnique;
	public float debuffThreatBoost;
	/// <summary>
	/// Zero or less disables the syndrome; otherwise stackSyndrome is applied once the new effect's
	/// stack count reaches this value.
	/// </summary>
	public int triggerSyndromeAtStackCount;
	public string stackSyndrome;
	public bool syndromeConsumesEffect;
	private SyndromeManager sm;

	public float ShootDelay;
	public BoltControl.MovementType shotMovement;
	public GameObject particleShot;
	public GameObject particleMuzzle;
	public bool muzzleFollowBone;
	public bool useAnimForTiming;
	public float animDelayTime;
	public GameObject[] shootBones;
	public bool shoot_cycle;
	public bool shoot_random;
	public bool shoot_solo;
	/// <summary>
	/// Picked on the first solo shot and reused for every later shot of this instance.
	/// </summary>
	private GameObject soloBone;
	/// <summary>
	/// Next bone for shoot_cycle; wraps back to 0 after the last bone.
	/// </summary>
	private int index;

	public bool doMessage;

	public float DamageDelay;
	public float postDelay;
	public float impactShake;
	public bool clearDebuffOnDeath;
	/// <summary>
	/// Effects this ability created, for SM_Died; entries are never removed, so destroyed ones
	/// remain and are skipped by the null check there.
	/// </summary>
	private List<Effect> effects;

	public MA_Debuff_Generic()
	{
		targetsAllPlayers = true;
		dealDamage = true;
		dealShieldDamage = true;
		Debuff = MA_Debuff_Generic.DebuffType.Hit;
		debuffDuration = 1;
		debuffDisplayName = string.Empty;
		debuffDisplayDescription = string.Empty;
		// CanBeUsedOn skips the uniqueness check while the name still equals this placeholder.
		debuffInternalName = "MUST BE DEFINED";
		stackSyndrome = string.Empty;
		muzzleFollowBone = true;
		useAnimForTiming = true;
		shoot_cycle = true;
		DamageDelay = 1.0f;
		effects = new List<Effect>();
	}

	public override bool CheckAvailability()
	{
		int targetsWithDebuff;

		// A cap of zero or less means unlimited; with a cap of 2, the check fails as soon as a
		// second carrier is found.
		if (debuffTargetMax > 0)
		{
			if (!CombatManagerScript)
			{
				CombatManagerScript = CombatManager.GetInstance();
			}
			targetsWithDebuff = 0;
			Character[] characters = CombatManagerScript.GetPlayerAndNpcArray();
			for (int i = 0; i < characters.Length; i++)
			{
				Character character = characters[i];
				if (character && character.HasEffect(debuffInternalName))
				{
					targetsWithDebuff++;
					if (targetsWithDebuff >= debuffTargetMax)
					{
						Debug.Log("Limit of " + debuffTargetMax + " victims for " + this + " and " + targetsWithDebuff + " targets have it!");
						return false;
					}
				}
			}
		}

		return base.CheckAvailability();
	}

	public override void SM_Died()
	{
		Effect effect;
		
		if (clearDebuffOnDeath)
		{
			foreach (Effect appliedEffect in effects)
			{
				effect = appliedEffect;
				if (effect)
				{
					effect.RemoveEffect();
				}
			}
		}
	}

	public override void SetStats()
	{
	}

	public override bool CanBeUsedOn(Character t)
	{
		bool isUnique = true;
		// Only unique debuffs with a real internal name are checked; a match marks the whole
		// ability unavailable as well as refusing this target.
		if ((debuffIsUnique == isUnique && t != null) && debuffInternalName != "MUST BE DEFINED")
		{
			List<Effect> debuffs = t.GetDebuffs();
			foreach (Effect eff in debuffs)
			{
				Effect effect = eff;
				if ((bool)effect && effect.internal_name == debuffInternalName)
				{
					IsAvailable = false;
					return false;
				}
			}
		}

		return base.CanBeUsedOn(t);
	}

	public override IEnumerator Execute()
	{
		var shouldHit = true;

		if (doMessage)
		{
			if (!targetsAllPlayers)
			{
				CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
			}
			else
			{
				CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName, 1f);
			}

			yield return new WaitForSeconds(0.4f);
		}

		PlayCastSound();
		DoAbilityAnimation();
		// On this path the particle spawns on a timer here, and ShootEvent, CastEvent and DoBrush
		// do nothing.
		if (!useAnimForTiming)
		{
			yield return new WaitForSeconds(animDelayTime);
			StartCoroutine(DoAttackParticle());
		}

		// Damage and debuffs land DamageDelay seconds after the animation starts, plus
		// animDelayTime on the timer path.
		yield return new WaitForSeconds(DamageDelay);
		List<Character> targets = new List<Character>();
		if (targetsAllPlayers)
		{
			var characters = CombatManagerScript.GetPlayerAndNpcArray();
			for (int i = 0; i < characters.Length; i++)
			{
				Character cha = characters[i];
				// Vanished characters are left out of area targeting; single-target mode adds the
				// chosen target without this check.
				if ((bool)cha && !cha.GetIsVanish())
				{
					targets.Add(cha);
				}
			}
		}
		else
		{
			targets.Add(target);
		}

		foreach (Character cha in targets)
		{
			Character character = cha;
			if ((bool)character)
			{
				if (CombatManagerScript.HitCheck(mob, character, _hitMod) == shouldHit)
				{
					if (dealDamage)
					{
						// Example: roll 10 with _dmgMod 1.5 gives 15, and _casterDmgMod 0.2 adds
						// 3, so 18 goes to InflictDamage.
						float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
						damage *= _dmgMod;
						damage += damage * _casterDmgMod;
						InflictDamage(character, mob, damage, _critChance, false, false);
						if (dealShieldDamage)
						{
							ApplyShieldDamage(character);
						}

						if (impactShake > 0)
						{
							DoScreenShake(impactShake, 1f);
						}
					}

					// Applied on every successful hit, whether or not damage is dealt.
					ApplyDebuff(character);
				}
				else
				{
					CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
				}
			}
		}
		
		if (postDelay > 0)
		{
			yield return new WaitForSeconds(postDelay);
		}

		StartCoroutine(Complete(0f));
	}

	private void ApplyDebuff(Character t)
	{
		Effect neweffect;
		float amount;
		Effect[] currentEffects;
		int stackCount;
		int blindCount;
		
		if ((bool)t)
		{
			if (t.GetIsAlive())
			{
				neweffect = null;
				amount = DebuffAmount;
				// Inactive children are included, so a disabled copy of the same debuff is also
				// found and replaced.
				currentEffects = t.gameObject.GetComponentsInChildren<Effect>(true);
				stackCount = 1;
				foreach (Effect eff in currentEffects)
				{
					Effect effect = eff;
					// Any existing effect with this name is removed; with stacking its values
					// carry over. Example: existing amount 2, stack 1, DebuffAmount 3 gives amount
					// 5, stack 2.
					if (effect.internal_name == debuffInternalName)
					{
						if (debuffCanStack)
						{
							amount += effect.amount;
							stackCount += effect.GetStackCount();
						}
						effect.RemoveEffect();
					}
				}

				
				switch (Debuff)
				{
					case MA_Debuff_Generic.DebuffType.Hit:
					{
						// Hit calls ApplyBlind DebuffAmount times, fraction truncated, and creates
						// no Effect, so the steps under the neweffect check are skipped.
						blindCount = (int)DebuffAmount;
						while (blindCount > 0)
						{
							ApplyBlind(t, _caster);
							blindCount--;
						}

						break;
					}
					case MA_Debuff_Generic.DebuffType.Dodge:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_ModDodge>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.Crit:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_ModCrit>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.Damage:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_ModDamageCaused>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.DamageReduction:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_ModDamageTaken>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.Armor:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_DegradeArmor>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.Confuse:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_MA_Confuse>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.Charm:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_MA_Charm>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.Fear:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_Fear>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.HealOnDealDamage:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_HealOnDealDamage>();
						break;
					}
					case MA_Debuff_Generic.DebuffType.DamageLink:
					{
						neweffect = t.gameObject.AddComponent<EFFECT_DamageLink>();
						break;
					}
				}

				if ((bool)neweffect)
				{
					// Adds the target's current threat times debuffThreatBoost, truncated: threat
					// 40 with boost 0.5 adds 20.
					if (debuffThreatBoost > 0 && (bool)_caster && (bool)t)
					{
						Debug.Log(this + " boosted threat on " + t + " by " + _caster.GetMobBattleAi().GetThreatForTarget(t) * debuffThreatBoost);
						_caster.AddThreat(t, (int)(_caster.GetMobBattleAi().GetThreatForTarget(t) * debuffThreatBoost));
					}

					neweffect.Init(t, _caster, amount, debuffDuration);
					// These fields are assigned after Init, so they take effect over anything Init
					// sets for them.
					neweffect.isDebuff = true;
					neweffect.internal_name = debuffInternalName;
					neweffect.SetStackCount(stackCount);
					if (debuffDisplayName != string.Empty)
					{
						neweffect.display_name = debuffDisplayName;
					}

					if (debuffDisplayDescription != string.Empty)
					{
						neweffect.display_description = debuffDisplayDescription;
					}

					if ((bool)debuffParticle)
					{
						neweffect.SpawnParticle(debuffParticle);
					}

					// Example: a trigger of 3 fires once the merged stack count is 3 or more; sm
					// is looked up once and cached.
					if (triggerSyndromeAtStackCount > 0 && neweffect.GetStackCount() >= triggerSyndromeAtStackCount)
					{
						if (!sm)
						{
							sm = SyndromeManager.GetInstance();
						}

						if ((bool)sm)
						{
							Syndrome syndromeToApply = sm.ApplySyndrome(stackSyndrome, t);
							if ((bool)syndromeToApply)
							{
								syndromeToApply.OnCombatStart(t);
								t.UpdateTab();
							}

							if (syndromeConsumesEffect)
							{
								neweffect.RemoveEffect();
							}
						}
					}

					effects.Add(neweffect);
				}

				return;
			}
		}
	}

	private IEnumerator DoAttackParticle()
	{
		// An empty bone array spawns nothing.
		if (shootBones.Length != 0)
		{
			yield return new WaitForSeconds(ShootDelay);
			GameObject go = null;
			// Selection order is cycle, then random, then solo; the first flag set decides.
			if (shoot_cycle)
			{
				go = shootBones[index];
				index++;
				if (index >= shootBones.Length)
				{
					index = 0;
				}
			}
			else if (shoot_random)
			{
				go = shootBones[UnityEngine.Random.Range(0, shootBones.Length)];
			}
			else if (shoot_solo)
			{
				if (soloBone == null)
				{
					soloBone = shootBones[UnityEngine.Random.Range(0, shootBones.Length)];
				}

				go = soloBone;
			}

			var randomGo = go;
			var startPos = randomGo.transform.position;
			if ((bool)particleMuzzle)
			{
				var muzzle = Instantiate(particleMuzzle);
				muzzle.transform.position = randomGo.transform.position;
				if (muzzleFollowBone)
				{
					FollowTransform follow = muzzle.GetComponent<FollowTransform>();
					if ((bool)follow && (bool)randomGo)
					{
						follow.targetTransform = randomGo.transform;
					}
				}
			}

			if ((bool)particleShot)
			{
				GameObject _info = Instantiate(particleShot, startPos, Quaternion.identity);
				BoltControl info = _info.GetComponent<BoltControl>();
				if ((bool)info)
				{
					info.startPos = startPos;
					// The shot flies to a fixed world point, not to the attacked character.
					info.targetPos = new Vector3(0.0f, 0.1f, 0.0f);
					info.explosionCount = 0;
					info.Movement = shotMovement;
					info.go = true;
				}
			}
		}
	}

	/// <summary>
	/// ShootEvent, CastEvent and DoBrush are animation-event hooks that spawn the particle only
	/// when useAnimForTiming is set and the ability is active.
	/// </summary>
	public override void ShootEvent()
	{
		MA_Debuff_Generic _this = this;
		if (!useAnimForTiming)
		{
			return;
		}

		if (!IsActive)
		{
			return;
		}

		StartCoroutine(_this.DoAttackParticle());
	}

	public override void CastEvent()
	{
		MA_Debuff_Generic _this = this;
		if (!useAnimForTiming)
		{
			return;
		}

		if (!IsActive)
		{
			return;
		}

		StartCoroutine(_this.DoAttackParticle());
	}

	public override void DoBrush()
	{
		MA_Debuff_Generic _this = this;

		if (!useAnimForTiming)
		{
			return;
		}

		if (!IsActive)
		{
			return;
		}

		StartCoroutine(_this.DoAttackParticle());
	}
	
	[System.Serializable]
	public enum DebuffType
	{
		Hit = 0,
		Dodge = 1,
		Crit = 2,
		Damage = 3,
		DamageReduction = 4,
		Armor = 5,
		Confuse = 6,
		Charm = 7,
		Fear = 8,
		HealOnDealDamage = 9,
		DamageLink = 10,
	}
}
