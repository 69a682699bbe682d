/*
 * Target lock whose role depends on how target compares with caster and lockedTarget: the caster's
 * copy, the locked target's copy, or a snubbed mob's copy. Damage hooks add _dmgBoost and
 * _critBoost when the caster hits the locked target and cut the caster's damage to others by
 * _dmgNerf. They can also shield the caster from the locked target. The caster's copy dims lights,
 * spawns a tracking particle and loops a sound in its update, then tears them down in late update
 * or on death. Only copies with isIgnored false count duration and report expiry.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class EFFECT_TargetAcquired : Effect
{
	public float _dmgBoost;

	public float _dmgNerf;

	public float _critBoost;

	public bool isIgnored;

	public Ability_TargetAcquired reference;

	public float dmgShield;

	public Character lockedTarget;

	public FMOD.Studio.EventInstance loopSound;

	public int level;

	public EFFECT_TargetAcquired()
	{
		// Starts as ignored, so a copy ticks no duration and death simply removes it unless the
		// applying code clears this flag.
		isIgnored = true;
	}

	private void DoLoopSound(bool play)
	{
		// Any existing instance is stopped and released before a new one is created, so a play
		// call every turn does not stack loops.
		if (play)
		{
			if (loopSound != null)
			{
				loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
				loopSound.release();
			}
			loopSound = FMODUnity.RuntimeManager.CreateInstance("event:/abilities/prototype/target_lock_loop");
			if (loopSound != null)
			{
				loopSound.setVolume(MusicPlayer.GetInstance().GetEffectVolume());
				loopSound.start();
			}
		}
		else if (loopSound != null)
		{
			loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			loopSound.release();
		}
	}

	public override void Start()
	{
		if ((bool)target && (bool)caster)
		{
			// These three checks are independent; a non-mob target that is neither caster nor
			// locked target gets no text here.
			if (target == caster)
			{
				isHidden = false;
				showAsBuff = true;
				display_name = "Target Lock";
				display_description = "Locked onto " + lockedTarget.GetName() + ". Crit chance boosted " + Mathf.Round(_critBoost * 100f) + "% and damage by " + Mathf.Round(_dmgBoost * 100f) + "%. ";
				display_description = display_description + "\nDamage dealt to other targets reduced by " + Mathf.Round(_dmgNerf * 100f) + "%. ";
			}
			if (target == lockedTarget)
			{
				showAsDebuff = true;
				display_name = "Target Lock";
				display_description = caster.GetName() + " deals " + Mathf.Round(_dmgBoost * 100f) + "% increased damage and +" + Mathf.Round(_critBoost * 100f) + "% crit when attacking this target. ";
				if (dmgShield > 0f)
				{
					display_description = display_description + "\nThis target deals less damage when attacking " + caster.GetName() + ".";
				}
				display_description = display_description + "\nOBSESSION! for Robots. By " + caster.GetName() + ".";
			}
			if (target != caster && target != lockedTarget && target.GetIsMob())
			{
				isHidden = false;
				showAsDebuff = true;
				display_name = "Snubbed";
				display_description = caster.GetName() + " deals " + Mathf.Round(_dmgNerf * 100f) + "% decreased damage to this target. ";
			}
		}
		base.Start();
	}

	public override void Init()
	{
	}

	public override void RemoveEffect()
	{
		BattleRoomScript.GetInstance().UpLights(2f);
		if ((bool)spawnedParticle)
		{
			UnityEngine.Object.Destroy(spawnedParticle);
		}
		if (loopSound != null)
		{
			loopSound.stop(FMOD.Studio.STOP_MODE.ALLOWFADEOUT);
			loopSound.release();
		}
		UnityEngine.Object.Destroy(this);
	}

	public override float ContinueTurn()
	{
		float result = EffectUpdate();
		return result;
	}

	public override float IncomingAttack(Character attacker, float amount, ElementType type)
	{
		float result;
		if ((bool)target && (bool)caster && (bool)lockedTarget && attacker == caster && target == lockedTarget)
		{
			// Returns only the extra damage: for example, 100 incoming with _dmgBoost 0.25 returns
			// 25, and other attackers or targets get 0.
			float bonusDamage = amount * _dmgBoost;
			result = bonusDamage;
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	public override float CritCheck(Character t, Character c)
	{
		float result;
		if ((bool)target && (bool)caster && (bool)lockedTarget && (bool)t && (bool)c && c == caster && t == lockedTarget)
		{
			float critBonus = _critBoost;
			result = critBonus;
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	public override float ExecutingAttack(Character vic, float dmg)
	{
		float result;
		// In the first branch, the caster's own copy trims damage dealt to anyone but the locked
		// target, so 80 with _dmgNerf 0.5 gives -40. In the second branch, the locked target's
		// copy trims its damage to the caster by dmgShield.
		if ((bool)vic && (bool)caster && (bool)target && (bool)lockedTarget && caster == target && vic != lockedTarget && _dmgNerf > 0f)
		{
			float damageCut = 0f - dmg * _dmgNerf;
			result = damageCut;
		}
		else if (dmgShield > 0f && (bool)vic && (bool)caster && (bool)target && (bool)lockedTarget && target == lockedTarget && vic == caster)
		{
			float shieldCut = 0f - dmg * dmgShield;
			result = shieldCut;
		}
		else
		{
			result = 0f;
		}
		return result;
	}

	public override float EffectUpdate()
	{
		if (target == caster)
		{
			BattleRoomScript.GetInstance().DimLights(2f);
			if (!spawnedParticle)
			{
				// Created once and reused while it exists, at offset (0, 1, -0.5) from the locked
				// target and parented to the battle box.
				spawnedParticle = (GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/EFX/Effects/Abilities/Prototype/TargetLock/TargetLock_Looping_Particle"), lockedTarget.transform.position + new Vector3(0f, 1f, -0.5f), Quaternion.identity);
				spawnedParticle.transform.parent = CombatManager.GetInstance().BattleBox.transform;
				LookAt lookAt = spawnedParticle.GetComponent<LookAt>();
				if (!lookAt)
				{
					lookAt = spawnedParticle.AddComponent<LookAt>();
				}
				lookAt.target = lockedTarget.myHitFx;
			}
			DoLoopSound(true);
		}
		float result;
		if (isIgnored)
		{
			result = 0f;
		}
		else
		{
			// While turns remain the result is _effectDelay; at zero the ability is told before
			// the effect is destroyed.
			duration--;
			if (duration <= 0)
			{
				reference.EffectExpired();
				RemoveEffect();
				result = 0f;
			}
			else
			{
				result = _effectDelay;
			}
		}
		return result;
	}

	public override void SM_EffectLateUpdate()
	{
		if (target == caster)
		{
			BattleRoomScript.GetInstance().UpLights(2f);
			if ((bool)spawnedParticle)
			{
				UnityEngine.Object.Destroy(spawnedParticle);
			}
			DoLoopSound(false);
		}
	}

	public override void TargetDied(Character t)
	{
		if (target == caster)
		{
			BattleRoomScript.GetInstance().UpLights(2f);
			if ((bool)spawnedParticle)
			{
				UnityEngine.Object.Destroy(spawnedParticle);
			}
			DoLoopSound(false);
		}
		if (isIgnored)
		{
			RemoveEffect();
		}
		else
		{
			// Kill credit goes to the ability only at level 3 or higher and only when the caster
			// landed the last hit on this target.
			if (level >= 3 && target.lastAttacker == caster)
			{
				reference.KilledByProto();
			}
			if ((bool)reference)
			{
				reference.EffectExpired();
			}
			RemoveEffect();
		}
	}
}
