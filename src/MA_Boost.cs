/*
 * Support ability that applies a buff Effect, chosen by BoostType, to the caster, one ally or all
 * allies. SetStats stops it from ever targeting opponents and resolves conflicting targeting
 * flags. CheckAvailability gates casting on a cast limit, caster health, ally count and, for
 * non-stacking boosts, an existing effect with the same internal name. Execute announces and
 * animates the cast unless executingFromEffect is set, builds the target list, calls ApplyEffect
 * per target, then runs Complete. ApplyEffect replaces or merges prior copies, adds the component,
 * configures it and optionally scales the target.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityScript.Lang;

[Serializable]
public class MA_Boost : MobAbility_Combat
{
	[Serializable]
	public enum BoostType
	{
		Hit,
		Dodge,
		Crit,
		Damage,
		DamageReduction,
		Speed,
		Vampire,
		Barrier,
		Counter,
		ElementalResist
	}

	public MA_Boost.BoostType Boost;

	public ElementType ElementalResistType;

	public bool useAnimTrigger;

	public float animTriggerTime;

	public float boostAmount;

	public int boostDuration;

	public int boostCooldown;

	public GameObject boostCastParticle;

	public Transform castBoostParticleFrom;

	public float boostCastDelay;

	public GameObject boostParticle;

	public string boostEffectName;

	public string boostInternalName;

	public string boostEffectDesc;

	public Sprite boostSprite;

	public bool boostCanStack;

	public bool stacksCombine;

	public bool doEffectMessage;

	public string effectMessage;

	public bool doCastMessage;

	public string customCastMessage;

	/// <summary>
	/// A castMax of 0 means unlimited casts.
	/// </summary>
	public int castMax;

	/// <summary>
	/// Incremented at the start of Execute and not reset anywhere in this class.
	/// </summary>
	private int castCount;

	public float OPT_BarrierDmgBoost;

	public float OPT_CastHealthMin;

	public bool doEmbiggen;

	public float embiggenPercent;

	public float embiggenSpeed;

	public bool attachToEffect;

	/// <summary>
	/// When true, Execute skips the message, sound, animation, delays and Complete. Execute resets
	/// it to false at the end of every run.
	/// </summary>
	public bool executingFromEffect;

	public MA_Boost()
	{
		this.Boost = MA_Boost.BoostType.Hit;
		this.ElementalResistType = ElementType.Null;
		this.useAnimTrigger = (true);
		this.boostAmount = (1f);
		this.boostDuration = (1);
		this.boostCooldown = (1);
		this.boostCastDelay = (1f);
		this.boostEffectName = (string.Empty);
		this.boostInternalName = (string.Empty);
		this.boostEffectDesc = (string.Empty);
		this.effectMessage = (string.Empty);
		this.customCastMessage = (string.Empty);
		this.OPT_CastHealthMin = (0.3f);
		this.embiggenPercent = (0.05f);
		this.embiggenSpeed = (1f);
		this.attachToEffect = (true);
	}

	public override void SetStats()
	{
		// The cooldown comes from boostCooldown, and the cast animation is always castAttack.
		this._cooldown = boostCooldown;
		this._animString = ("castAttack");
		this.TargetsOpponents = (false);
		// Self-only takes precedence: it clears both ally flags first, so the following all-allies
		// check only fires when self-only was off.
		if (TargetsSelfOnly)
		{
			this.TargetsAllAllies = false;
			this.TargetsAlly = false;
		}
		if (TargetsAllAllies)
		{
			this.TargetsSelfOnly = (false);
		}
	}

	public override bool CheckAvailability()
	{
		if (this.castMax != 0 && this.castCount >= this.castMax)
		{
			return false;
		}
		// Example: the default 0.3 with 100 max health blocks casting below 30 health. This reads
		// the Character on this GameObject, which must exist.
		if (this.OPT_CastHealthMin > 0)
		{
			Character c = this.gameObject.GetComponent<Character>();
			if (c.GetHealth() < c.GetMaxHealth() * OPT_CastHealthMin)
			{
				return false;
			}
		}
		// With one mob on the field and the caster excluded, there is nobody to target.
		if (this.TargetsAlly == true && !this.IncludeCaster && this.CombatManagerScript.GetMobArray().Length == 1)
		{
			return false;
		}
		if (this.TargetsAllAllies == true && !this.IncludeCaster && this.CombatManagerScript.GetMobArray().Length == 1)
		{
			return false;
		}
		// A non-stacking boost is unavailable while any ally already carries an effect with this
		// internal name. For self-only boosts, only the caster is checked.
		if (this.boostInternalName != string.Empty && !boostCanStack)
		{
			Character[] allys = this.CombatManagerScript.GetMobArray();
			Effect[] gos = null;
			for (int i = 0; i < allys.Length; i++)
			{
				if (allys[i])
				{
					if (TargetsSelfOnly && allys[i] != this._caster)
					{
						continue;
					}
					gos = allys[i].gameObject.GetComponents<Effect>();
					for (int j = 0; j < gos.Length; j++)
					{
						Effect e = gos[j];
						if (e && e.internal_name == this.boostInternalName)
						{
							return false;
						}
					}
				}
			}
		}
		return true;
	}

	public override IEnumerator Execute()
	{
		// Counted before anything else, so runs started from an effect also count toward castMax.
		this.castCount++;
		this.IsActive = (true);
		if (!this.executingFromEffect)
		{
			if (this.doCastMessage)
			{
				if (this.customCastMessage != string.Empty)
				{
					this.CreateMobAbilityMessage((this._caster.GetName() + " " +
						 this.customCastMessage), 2);
				}
				if (TargetsAlly)
				{
					this.CreateMobAbilityMessage((this._caster.GetName() + " uses " +
						 this._abilityName + " on " +
						 this._target.GetName()), 2);
					yield return new WaitForSeconds(0.4f);
				}
				else
				{
					this.CreateMobAbilityMessage((this._caster.GetName() + " uses " +
						 this._abilityName), 2);
					// Only this branch retargets to the caster. Without a cast message, _target
					// keeps whatever was set before.
					this._target = this._caster;
					yield return new WaitForSeconds(0.4f);
				}
			}
			this.PlayCastSound();
			this.DoAbilityAnimation();
			// When not waiting on the animation event, the cast particle fires after
			// animTriggerTime seconds instead of from CastEvent.
			if (!useAnimTrigger)
			{
				yield return new WaitForSeconds(animTriggerTime);
				this.DoCastParticle();
			}
			yield return new WaitForSeconds(boostCastDelay);
		}
		if (TargetsAllAllies)
		{
			// A preset _targets list is used as is. Only an empty list is filled with every
			// non-null mob, with the caster added only if IncludeCaster is set.
			if (this._targets.Count == 0)
			{
				Character[] allMobs = this.CombatManagerScript.GetMobArray();
				for (int i = 0; i < allMobs.Length; i++)
				{
					if ((bool)allMobs[i])
					{
						if (allMobs[i] == this._caster)
						{
							if (IncludeCaster)
							{
								this._targets.Add(allMobs[i]);
							}
						}
						else
						{
							this._targets.Add(allMobs[i]);
						}
					}
				}
			}
			IEnumerator enumerator = (UnityRuntimeServices.GetEnumerator(this._targets));
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				if (!(item is Character))
				{
					item = (Boo.Lang.Runtime.RuntimeServices.Coerce(item, typeof(Character)));
				}
				Character value = (Character)item;
				if (value != null)
				{
					this.ApplyEffect(value);
					UnityRuntimeServices.Update(enumerator, value);
				}
			}
		}
		else
		{
			if (!this._target)
			{
				// Single-target casts with no target fall back to a random mob.
				this._target = this.CombatManagerScript.GetRandomMob();
			}
			this.ApplyEffect(this._target);
		}
		if (!this.executingFromEffect)
		{
			this.StartCoroutine(this.Complete(0.1f));
		}
		this.executingFromEffect = (false);
	}

	private void ApplyEffect(Character tar)
	{
		Effect effect = null;
		float amt = this.boostAmount;
		// Barrier amounts are a fraction of the target's max health: boostAmount 0.25 on 200 max
		// health gives 50.
		if (this.Boost == MA_Boost.BoostType.Barrier)
		{
			amt = Mathf.Round(tar.GetMaxHealth() * boostAmount);
		}
		Effect[] effects = null;
		// Non-stacking boosts remove prior copies with the same internal name, including those on
		// inactive children. Stacking boosts with stacksCombine add each old amount in before
		// removing it: 10 plus an existing 10 is applied as 20.
		if (!this.boostCanStack)
		{
			if (this.boostInternalName != string.Empty)
			{
				effects = tar.gameObject.GetComponentsInChildren<Effect>(true);
				foreach (Effect line in effects)
				{
					if (line.internal_name == this.boostInternalName)
					{
						line.RemoveEffect();
					}
				}
			}
		}
		else if (stacksCombine && this.boostInternalName != string.Empty)
		{
			effects = tar.gameObject.GetComponentsInChildren<Effect>(true);
			foreach (Effect stackedEffect in effects)
			{
				if (stackedEffect.internal_name == this.boostInternalName)
				{
					amt += stackedEffect.amount;
					stackedEffect.RemoveEffect();
				}
			}
		}
		switch (this.Boost)
		{
			case MA_Boost.BoostType.Hit:
				effect = tar.gameObject.AddComponent<EFFECT_ModHitChance>();
				break;
			case MA_Boost.BoostType.Dodge:
				effect = tar.gameObject.AddComponent<EFFECT_ModDodge>();
				break;
			case MA_Boost.BoostType.Crit:
				effect = tar.gameObject.AddComponent<EFFECT_ModCrit>();
				break;
			case MA_Boost.BoostType.Damage:
				effect = tar.gameObject.AddComponent<EFFECT_ModDamageCaused>();
				break;
			case MA_Boost.BoostType.DamageReduction:
				effect = tar.gameObject.AddComponent<EFFECT_ModDamageTaken>();
				break;
			case MA_Boost.BoostType.Speed:
				effect = tar.gameObject.AddComponent<EFFECT_ModTuCosts>();
				break;
			case MA_Boost.BoostType.Vampire:
				effect = tar.gameObject.AddComponent<EFFECT_Vampire>();
				break;
			case MA_Boost.BoostType.Barrier:
				effect = tar.gameObject.AddComponent<EFFECT_Barrier>();
				break;
			case MA_Boost.BoostType.Counter:
				effect = tar.gameObject.AddComponent<EFFECT_Counter>();
				break;
			case MA_Boost.BoostType.ElementalResist:
				effect = tar.gameObject.AddComponent<EFFECT_ModResistance>();
				break;
			default:
				break;
		}
		if (effect != null)
		{
			// Only a barrier receives the damage boost; the type test fails for every other
			// effect.
			if (OPT_BarrierDmgBoost > 0 && effect as EFFECT_Barrier)
			{
				((EFFECT_Barrier)effect).dmgBoost = OPT_BarrierDmgBoost;
			}
			if (this.Boost == MA_Boost.BoostType.ElementalResist)
			{
				ElementType elementalResistType = this.ElementalResistType;
				if (elementalResistType == ElementType.Energy)
				{
					effect.Resist_Energy = amt;
				}
				else if (elementalResistType == ElementType.Fire)
				{
					effect.Resist_Fire = amt;
				}
				else if (elementalResistType == ElementType.Chemical)
				{
					effect.Resist_Chemical = amt;
				}
				else if (elementalResistType == ElementType.Nanite)
				{
					effect.Resist_Nanite = amt;
				}
				else if (elementalResistType == ElementType.Cryo)
				{
					effect.Resist_Cryo = amt;
				}
				else if (elementalResistType == ElementType.Void)
				{
					effect.Resist_Void = amt;
				}
				else if (elementalResistType == ElementType.Multi || elementalResistType == ElementType.Meta)
				{
					effect.Resist_Energy = amt;
					effect.Resist_Fire = amt;
					effect.Resist_Chemical = amt;
					effect.Resist_Nanite = amt;
					effect.Resist_Cryo = amt;
					effect.Resist_Void = amt;
				}
			}
			// Init receives the possibly merged or barrier-scaled amount and the configured
			// duration.
			effect.Init(tar, this._caster, (float)amt, boostDuration);
			// A duration of -1 or less marks the effect persistent.
			if (this.boostDuration <= -1)
			{
				effect.isPersistent = true;
			}
			effect.isBuff = true;
			effect.display_name = (this.boostEffectName);
			effect.display_description = (this.boostEffectDesc);
			effect.display_icon = (this.boostSprite);
			// An empty internal name is filled from the display name and kept on this ability.
			// Later CheckAvailability and ApplyEffect calls then match existing effects by it.
			if (this.boostInternalName == string.Empty)
			{
				this.boostInternalName = effect.display_name;
			}
			if (this.boostInternalName != string.Empty)
			{
				effect.internal_name = (this.boostInternalName);
			}
			if (doEffectMessage && this.effectMessage != string.Empty)
			{
				this.CombatManagerScript.CreatePopUpMessageFloating(tar, this.effectMessage);
			}
			if ((bool)this.boostParticle)
			{
				effect.SpawnParticle(this.boostParticle);
			}
			if (doEmbiggen)
			{
				ScaleOverTime embiggen = tar.gameObject.AddComponent<ScaleOverTime>();
				embiggen.percent = embiggenPercent;
				embiggen.scaleSpeed = embiggenSpeed;
				// When attached, the scaling component is handed to the effect; otherwise it is
				// only added to the target.
				if (attachToEffect)
				{
					effect.AddScaleOverTime(embiggen);
				}
			}
			tar.UpdateTab();
		}
	}

	private void DoCastParticle()
	{
		if ((bool)this.boostCastParticle)
		{
			// Without a set origin, the caster's hit-effect transform is used and kept for later
			// casts.
			if (!this.castBoostParticleFrom)
			{
				this.castBoostParticleFrom = this._caster.myHitFx.transform;
			}
			GameObject part = UnityEngine.Object.Instantiate<GameObject>(this.boostCastParticle, this.castBoostParticleFrom.position, Quaternion.identity);
			if ((bool)part)
			{
				part.transform.position = this.castBoostParticleFrom.position;
				this.CombatManagerScript.AddToBattleBox(part);
			}
		}
	}

	/// <summary>
	/// Fires the cast particle from the animation event only when useAnimTrigger is on and the
	/// ability is active. This is the counterpart of the timed path in Execute.
	/// </summary>
	public override void CastEvent()
	{
		MA_Boost @this = this;
		if (!useAnimTrigger)
		{
			return;
		}
		if (!this.IsActive)
		{
			return;
		}
		@this.DoCastParticle();
	}
}
