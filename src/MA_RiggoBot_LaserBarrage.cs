/*
 * A channeled enemy attack that spends several turns charging and then fires a burst of shots at
 * random players. Each call to Execute is one turn, and turnCount counts the charge turns against
 * channelTurnCount. Each charge call shows a message, sets the next turn's cost to channelCost,
 * increments turnCount and finishes. The firing call resets turnCount and the cost to initCost and
 * runs the attack animation coroutine alongside the shots. Interrupt, reached on stun or death,
 * resets the same state and removes the head effect.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MA_RiggoBot_LaserBarrage : MobAbility_Combat
{
	public BoltControl.MovementType shotMovement;

	public int shotCount;

	public GameObject particleShot;

	public GameObject particleMuzzle;

	public GameObject myShotSpawn;

	public bool doMessage;

	public float DamageDelay;

	private GameObject barrageBone;

	public GameObject gatherParticle;

	private GameObject gatherBone;

	private GameObject gather;

	public GameObject laserBlast;

	private GameObject particle;

	public int initCost;

	public int channelCost;

	public int shockBoostsCrit;

	public MA_RiggoBot_LaserBarrage()
	{
		shotCount = 11;
		DamageDelay = 1f;
		initCost = 150;
		channelCost = 50;
	}

	public override void SetStats()
	{
		isChanneled = true;
		_animString = "specialB";
		// Bone lookups happen here, so both bones must be present in the hierarchy before Execute
		// or the attack animation needs them.
		FindLinks();
	}

	public override void Start()
	{
		// The cost alternates: channelCost during charging, and initCost again after the release
		// or an Interrupt.
		_tuCost = initCost;
	}

	public override void FindLinks()
	{
		Component[] componentsInChildren = null;
		// The loop does not stop on a match, so if several children share a name, the last one
		// found is kept; with no match the field stays null.
		componentsInChildren = GetComponentsInChildren(typeof(Transform));
		int i = 0;
		int length = componentsInChildren.Length;
		while (i < length)
		{
			if (((Transform)componentsInChildren[i]).name == "ChestLasers_FX")
			{
				barrageBone = ((Transform)componentsInChildren[i]).gameObject;
			}
			if (((Transform)componentsInChildren[i]).name == "Head")
			{
				gatherBone = ((Transform)componentsInChildren[i]).gameObject;
			}
			i++;
		}
	}

	public override IEnumerator Execute()
	{
		bool hitResult = true;
		// With channelTurnCount 2, calls with turnCount 0 and 1 charge, and the third call fires.
		if (turnCount < channelTurnCount)
		{
			// Only the first charge turn starts the charge animation flag and spawns the gathering
			// effect.
			if (turnCount == 0)
			{
				CreateMobAbilityMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster.GetName(), " begins to charge "), _abilityName), "! "), 2f);
				DoAbilityAnimation_Charge();
				PlayCastSound();
				_tuCost = channelCost;
				if ((bool)gatherBone && (bool)gatherParticle)
				{
					gather = UnityEngine.Object.Instantiate(gatherParticle, gatherBone.transform.position, Quaternion.identity);
					// Parenting the effect and zeroing its local transform makes it follow the
					// head bone.
					gather.transform.parent = gatherBone.transform;
					gather.transform.localPosition = Vector3.zero;
					gather.transform.localScale = Vector3.one;
					gather.transform.localEulerAngles = Vector3.zero;
				}
			}
			else
			{
				PlaySound("event:/enemies/other/riggo/ab_barrage_charge_2", _caster);
				CreateMobAbilityMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster.GetName(), " is charging "), _abilityName), "... "), 2f);
				yield return new WaitForSeconds(1f);
				_tuCost = channelCost;
			}
			yield return new WaitForSeconds(0.5f);
			turnCount++;
			StartCoroutine(Complete(0.1f));
			yield break;
		}
		PlaySound("event:/enemies/other/riggo/ab_barrage", _caster);
		CreateMobAbilityMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster.GetName(), " unleashes "), _abilityName), "! "), 1f);
		yield return new WaitForSeconds(0.5f);
		// Resetting here means the next use starts charging from zero again.
		turnCount = 0;
		_tuCost = initCost;
		StartCoroutine(DoAbilityAnimation_Attack());
		// The 3 second wait matches the animation coroutine's 1 + 2 seconds, so hits begin when
		// the lasers are fired.
		yield return new WaitForSeconds(3f);
		target = CombatManagerScript.GetRandomPlayer(target);
		Character character = null;
		character = target;
		if ((bool)gather)
		{
			UnityEngine.Object.Destroy(gather);
		}
		for (int i = shotCount; i > 0; i--)
		{
			character = target;
			// Each shot picks a new player and falls back to the previous target if none is
			// returned; the burst ends early when there is still no target or it is dead.
			target = CombatManagerScript.GetRandomPlayer(character);
			if (!target)
			{
				target = character;
			}
			if (!target)
			{
				break;
			}
			if (!target.GetIsAlive())
			{
				break;
			}
			if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hitResult)
			{
				// For example, a roll of 10 with _dmgMod 1.5 gives 15, and _casterDmgMod 0.2 adds
				// 3, giving 18.
				float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
				damage *= _dmgMod;
				damage += damage * _casterDmgMod;
				if (shockBoostsCrit > 0)
				{
					// The crit chance is recomputed for every shot. With 3 Shock stacks and
					// shockBoostsCrit 10 it is 30, and a target without Shock gets 0.
					_critChance = 0;
					EFFECT_ModResistance[] components = target.gameObject.GetComponents<EFFECT_ModResistance>();
					int j = 0;
					for (int length = components.Length; j < length; j++)
					{
						if ((bool)components[j] && components[j].effectType == EffectType.Shock)
						{
							_critChance = components[j].GetStackCount() * shockBoostsCrit;
							break;
						}
					}
				}
				InflictDamage(target, mob, damage, _critChance, false, false);
				ApplyShieldDamage(target);
			}
			else
			{
				CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
			}
			// With 11 shots this spaces the hits over about 1.1 seconds.
			yield return new WaitForSeconds(0.1f);
		}
		StartCoroutine(Complete(0.1f));
	}

	private IEnumerator DoAbilityAnimation_Attack()
	{
		SetBool("isChargeLaser", false);
		PlayAnimImmediate("SpecialB");
		yield return new WaitForSeconds(1f);
		if ((bool)laserBlast)
		{
			particle = UnityEngine.Object.Instantiate(laserBlast, barrageBone.transform.position, Quaternion.identity);
			particle.transform.parent = barrageBone.transform;
			particle.transform.localPosition = Vector3.zero;
			particle.transform.localScale = Vector3.one;
			particle.transform.localEulerAngles = Vector3.zero;
			// DontRequireReceiver keeps the message from raising an error if the prefab has no
			// handler.
			particle.SendMessage("SM_PrepAllLasers", SendMessageOptions.DontRequireReceiver);
		}
		yield return new WaitForSeconds(2f);
		if ((bool)particle)
		{
			particle.SendMessage("SM_FireAllLasers", SendMessageOptions.DontRequireReceiver);
		}
	}

	private void DoAbilityAnimation_Charge()
	{
		SetBool("isChargeLaser", true);
	}

	public override void SM_Stunned()
	{
		Interrupt();
	}

	public override void Interrupt()
	{
		base.Interrupt();
		turnCount = 0;
		_tuCost = initCost;
		SetBool("isChargeLaser", false);
		if ((bool)gather)
		{
			UnityEngine.Object.Destroy(gather);
		}
	}

	public override void SM_Died()
	{
		Interrupt();
	}
}
