/*
 * Applies one self-targeted effect to the caster each time DoBuff runs, chosen by the first BUFF_
 * flag that is set, in the order DoBuff tests them. Damage, barrier size and modifier amounts come
 * from GetProgramDamage, which scales the player's progression keys by a modifier. The ambush
 * branch attaches an EFFECT_Shadowfall that holds a reference back to this program.
 * ShadowfallTurnCheck stores a counter in ambushCounter and starts DoShadowfallAttacks, which
 * reads that counter and launches one ShadowfallOn coroutine per attack against random mobs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Program_Buff : Program_Generic
{
	public bool BUFF_ReduceSecurityCooldowns;

	public bool BUFF_ReduceDeceptionCooldowns;

	public bool BUFF_Barrier;

	public bool BUFF_Damage;

	public bool BUFF_Cleanse;

	public bool BUFF_Beguile;

	public bool BUFF_Amp;

	public bool BUFF_Setup;

	public bool BUFF_Ambush;

	private int ambushCounter;

	public string AMBUSH_AttackSound;

	public string AMBUSH_ImpactSound;

	public GameObject AMBUSH_AttackParticle;

	public Program_Buff()
	{
		AMBUSH_AttackSound = string.Empty;
		AMBUSH_ImpactSound = string.Empty;
	}

	/// <summary>
	/// Reads HACK_AP, or HACK_HP_MAX when BUFF_Barrier is set, scales it by mod and truncates it,
	/// with a floor of 1. Example: HACK_AP 7 and mod 0.1 give 0.7, which truncates to 0 and is
	/// raised to 1.
	/// </summary>
	public override int GetProgramDamage(float mod)
	{
		if (!(bool)PI)
		{
			PI = Game.GetPlayerInfo();
		}
		int damage = (int)(PI.Progression.GetKey("HACK_AP") * mod);
		if (BUFF_Barrier == true)
		{
			damage = (int)(PI.Progression.GetKey("HACK_HP_MAX") * mod);
		}
		if (damage < 1)
		{
			damage = 1;
		}
		return damage;
	}

	/// <summary>
	/// Returns how long the attack sequence needs so the caller can wait for it. Example: counter 3
	/// and PROG_atkDelay 0.4 give 1.7. A counter of zero or less starts nothing and returns 0.
	/// </summary>
	public virtual float ShadowfallTurnCheck(int counter, EFFECT_Shadowfall refer)
	{
		float result;
		if (counter <= 0)
		{
			result = 0f;
		}
		else
		{
			// DoShadowfallAttacks reads this shared field when it starts, so it must be set before
			// StartCoroutine. DoBuff resets it to 0.
			ambushCounter = counter;
			StartCoroutine(DoShadowfallAttacks());
			if (refer != null)
			{
				refer.hackEvadeCount = 0;
			}
			result = PROG_atkDelay * ambushCounter + 0.5f;
		}
		return result;
	}

	private IEnumerator DoShadowfallAttacks()
	{
		// Works on a local copy, so the loop counts down without changing the shared counter.
		int i = ambushCounter;
		while (i > 0)
		{
			i--;
			// Writes the shared _target field. If no mob is returned the loop ends and the
			// remaining attacks are dropped.
			_target = base.CombatManagerScript.GetRandomMob();
			if (!(_target == null))
			{
				// Each attack runs in its own coroutine, so the next one can start after
				// PROG_atkDelay while earlier ones are still waiting out their particle delay.
				StartCoroutine(ShadowfallOn(_target));
				yield return new WaitForSeconds(PROG_atkDelay);
				continue;
			}
			break;
		}
	}

	private IEnumerator ShadowfallOn(Character t)
	{
		bool hFlag = true;
		if (t != null)
		{
			// The hit roll and the damage are fixed when the attack is launched, before the visual
			// delay.
			bool hitResult = CombatManagerScript.HitCheck(_caster, t, _hitMod);
			int dmg = GetProgramDamage(_dmgMod);
			GameObject particle = UnityEngine.Object.Instantiate(AMBUSH_AttackParticle);
			particle.transform.SetParent(CombatManagerScript.BattleBox.transform);
			particle.transform.localPosition = new Vector3(0f, 0f, 0f);
			BoltControl boltControl = particle.GetComponent<BoltControl>();
			if ((bool)boltControl)
			{
				boltControl.startPos = new Vector3(0f, 0.1f, 0f);
				// The bolt is aimed at the target's hit effect, offset randomly by up to 0.1 on x
				// and y.
				boltControl.targetPos = t.myHitFx.transform.position + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), 0f);
				boltControl.go = true;
			}
			if (AMBUSH_AttackSound != string.Empty)
			{
				PlayPositionalFMODEvent(AMBUSH_AttackSound, t, "hit", 1f);
			}
			// The damage or the miss is applied only after the particle delay, so it lines up with
			// the bolt's arrival.
			yield return new WaitForSeconds(PROG_attackParticleDelay);
			if (hitResult == hFlag)
			{
				if (AMBUSH_ImpactSound != string.Empty)
				{
					PlayPositionalFMODEvent(AMBUSH_ImpactSound, t);
				}
				InflictDamage(t, _caster, dmg, true, true, true);
			}
			else
			{
				DoAbility_Miss(t, dmg);
			}
		}
	}

	protected override void DoBuff()
	{
		// The flags are tested in a fixed order, and only the first one that is set acts.
		if (BUFF_Ambush == true)
		{
			ambushCounter = 0;
			EFFECT_Shadowfall eFFECT_Shadowfall = _caster.gameObject.GetComponent<EFFECT_Shadowfall>();
			// A repeat cast refreshes the existing Shadowfall's duration instead of adding a
			// second one.
			if (eFFECT_Shadowfall != null)
			{
				eFFECT_Shadowfall.duration = _duration;
				return;
			}
			eFFECT_Shadowfall = _caster.gameObject.AddComponent<EFFECT_Shadowfall>();
			eFFECT_Shadowfall.elementType = ElementType.Deception;
			eFFECT_Shadowfall.display_name = GetName();
			eFFECT_Shadowfall.referenceHack = this;
			eFFECT_Shadowfall.duration = _duration;
			eFFECT_Shadowfall.internal_name = "AMBUSH";
			eFFECT_Shadowfall.Init();
		}
		else if (BUFF_ReduceDeceptionCooldowns == true)
		{
			int i = 0;
			Ability[] equippedAbilities = _caster.Abilities.EquippedAbilities;
			int length = equippedAbilities.Length;
			while (i < length)
			{
				// Skips empty slots, this program itself and abilities that are not Deception.
				// Example: 3 remaining minus _dmgModAlt 1.5 gives 1.5, which truncates to 1, with
				// a floor of 0.
				if (!equippedAbilities[i] || equippedAbilities[i] == this || equippedAbilities[i].DamageType != ElementType.Deception)
				{
					i++;
					continue;
				}
				int cooldown = (int)(equippedAbilities[i].CooldownRemaining() - _dmgModAlt);
				if (cooldown < 0)
				{
					cooldown = 0;
				}
				equippedAbilities[i].SetCooldownRemaining(cooldown);
				i++;
			}
		}
		else if (BUFF_Beguile == true)
		{
			EFFECT_ModDodge eFFECT_ModDodge = _caster.gameObject.AddComponent<EFFECT_ModDodge>();
			// The dodge amount is passed as a percentage, so _dmgModAlt 0.15 becomes 15.
			eFFECT_ModDodge.Init(_caster, _caster, Mathf.Round(_dmgModAlt * 100f), _duration + 1);
			eFFECT_ModDodge.isBuff = true;
			eFFECT_ModDodge.display_description = "Chance to Evade boosted " + Mathf.Abs(Mathf.Round(_dmgModAlt * 100f)) + "%.";
			eFFECT_ModDodge.elementType = ElementType.Deception;
			eFFECT_ModDodge.display_name = GetName();
			eFFECT_ModDodge.internal_name = "BEGUILE";
			_caster.UpdateTab();
		}
		else if (BUFF_Amp == true)
		{
			EFFECT_ModCrit eFFECT_ModCrit = _caster.gameObject.AddComponent<EFFECT_ModCrit>();
			// Crit is passed the raw fraction, and only its description is multiplied by 100.
			eFFECT_ModCrit.Init(_caster, _caster, _dmgModAlt, _duration + 1);
			eFFECT_ModCrit.isBuff = true;
			eFFECT_ModCrit.display_description = "Chance to Crit boosted " + Mathf.Abs(Mathf.Round(_dmgModAlt * 100f)) + "%.";
			eFFECT_ModCrit.elementType = ElementType.Deception;
			eFFECT_ModCrit.display_name = GetName();
			eFFECT_ModCrit.internal_name = "AMP";
			_caster.UpdateTab();
		}
		else if (BUFF_Setup == true)
		{
			// Counts the caster's active buffs before adding any new ones. Example: 3 buffs with
			// _dmgMod 0.05 give crit 0.15 (shown as 15%), and _dmgModAlt 0.02 gives dodge 6. With
			// no buffs, nothing is added.
			List<Effect> effects = _caster.GetEffects();
			int buffCount = 0;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(effects);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Effect))
				{
					current = RuntimeServices.Coerce(current, typeof(Effect));
				}
				Effect effect = (Effect)current;
				if ((bool)effect && effect.isBuff == true)
				{
					buffCount++;
				}
			}
			if (buffCount > 0)
			{
				EFFECT_ModCrit critEffect = _caster.gameObject.AddComponent<EFFECT_ModCrit>();
				critEffect.Init(_caster, _caster, buffCount * _dmgMod, _duration + 1);
				critEffect.isBuff = true;
				critEffect.display_description = "Chance to Crit boosted " + Mathf.Abs(Mathf.Round(buffCount * _dmgMod * 100f)) + "%.";
				critEffect.elementType = ElementType.Deception;
				critEffect.display_name = GetName() + " Crit";
				EFFECT_ModDodge dodgeEffect = _caster.gameObject.AddComponent<EFFECT_ModDodge>();
				dodgeEffect.Init(_caster, _caster, Mathf.Round(buffCount * _dmgModAlt * 100f), _duration + 1);
				dodgeEffect.isBuff = true;
				dodgeEffect.display_description = "Chance to Evade boosted " + Mathf.Abs(Mathf.Round(buffCount * _dmgModAlt * 100f)) + "%.";
				dodgeEffect.elementType = ElementType.Deception;
				dodgeEffect.display_name = GetName() + " Evade";
				_caster.UpdateTab();
			}
		}
		else if (BUFF_ReduceSecurityCooldowns == true)
		{
			int i = 0;
			Ability[] equippedAbilities = _caster.Abilities.EquippedAbilities;
			int length = equippedAbilities.Length;
			while (i < length)
			{
				if ((bool)equippedAbilities[i] && equippedAbilities[i] != this && equippedAbilities[i].DamageType == ElementType.Security)
				{
					// This branch reduces cooldowns by _dmgMod, where the Deception branch uses
					// _dmgModAlt.
					int cooldown = (int)(equippedAbilities[i].CooldownRemaining() - _dmgMod);
					if (cooldown < 0)
					{
						cooldown = 0;
					}
					UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Reduced cooldown of ", equippedAbilities[i].GetName()), " to "), cooldown));
					equippedAbilities[i].SetCooldownRemaining(cooldown);
				}
				i++;
			}
		}
		else if (BUFF_Barrier == true)
		{
			// With BUFF_Barrier set, GetProgramDamage scales HACK_HP_MAX, so the barrier's size
			// tracks maximum HP. The barrier component is then adjusted after it is created.
			CreateBarrierOn(_caster, _caster, GetProgramDamage(_dmgMod), false);
			EFFECT_Barrier component = _caster.gameObject.GetComponent<EFFECT_Barrier>();
			if (component != null)
			{
				component.isHacking = true;
				component.barrierFade = 0;
				component.elementType = ElementType.Security;
				component.barrierDuration = _duration;
			}
		}
		else if (BUFF_Damage == true)
		{
			EFFECT_ModDamageCaused eFFECT_ModDamageCaused = _caster.gameObject.AddComponent<EFFECT_ModDamageCaused>();
			eFFECT_ModDamageCaused.Init(_caster, _caster, _dmgMod, _duration + 1);
			eFFECT_ModDamageCaused.isBuff = true;
			eFFECT_ModDamageCaused.display_name = GetName();
			eFFECT_ModDamageCaused.elementType = ElementType.Security;
			_caster.UpdateTab();
		}
		else
		{
			if (BUFF_Cleanse != true)
			{
				return;
			}
			// The number of cleanses is _dmgMod truncated, so 2.9 gives two CleanseDebuff calls,
			// and anything below 1 gives none.
			for (int i = (int)_dmgMod; i > 0; i--)
			{
				UnityEngine.Debug.Log(RuntimeServices.op_Addition("Clear #", i));
				_caster.CleanseDebuff();
				_caster.UpdateTab();
			}
		}
	}
}
