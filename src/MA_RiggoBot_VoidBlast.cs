/*
 * A single-target enemy attack that optionally announces itself, plays its animation and waits
 * DamageDelay. It then rolls a hit, deals scaled damage and may stun the target before calling
 * Complete. ChargeEvent and ShootEvent, which act only while IsActive, spawn the muzzle and bolt
 * visuals at myShotSpawn.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MA_RiggoBot_VoidBlast : MobAbility_Combat
{
	public BoltControl.MovementType shotMovement;

	public GameObject particleShot;

	public GameObject particleMuzzle;

	public GameObject myShotSpawn;

	public bool doMessage;

	public float DamageDelay;

	public int stunChance;

	public int stunAmount;

	public MA_RiggoBot_VoidBlast()
	{
		DamageDelay = 1f;
	}

	public override void SetStats()
	{
	}

	public override IEnumerator Execute()
	{
		bool hitResult = true;
		PlayCastSound();
		if (doMessage)
		{
			CreateMobAbilityMessage(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(_caster.GetName(), " uses "), _abilityName), " on "), target.GetName()), 1f);
		}
		yield return new WaitForSeconds(0.4f);
		PlayAnimImmediate("SpecialA");
		yield return new WaitForSeconds(DamageDelay);
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == hitResult)
		{
			// Damage scales the same way as a roll times _dmgMod plus that product times
			// _casterDmgMod.
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
			// Random.Range with ints excludes the maximum, so the roll is 0 to 100. A stunChance
			// of 30 succeeds on 31 of 101 outcomes, and 100 or more always stuns.
			if (stunChance > 0 && UnityEngine.Random.Range(0, 101) <= stunChance)
			{
				ApplyStun(target, mob, stunAmount);
			}
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		StartCoroutine(Complete(0.1f));
	}

	private void DoAttackParticle(Vector3 startPos)
	{
		GameObject gameObject = null;
		if ((bool)particleShot)
		{
			gameObject = UnityEngine.Object.Instantiate(particleShot, startPos, Quaternion.identity);
		}
		else
		{
			// When no particleShot is assigned, a prefab is loaded from Resources instead.
			UnityEngine.Object @object = UnityEngine.Resources.Load("Prefabs/EFX/Effects/Enemies/Plop/Plop_Shot");
			gameObject = (GameObject)UnityEngine.Object.Instantiate(@object, startPos, Quaternion.identity);
		}
		BoltControl component = gameObject.GetComponent<BoltControl>();
		component.startPos = startPos;
		// The bolt flies toward this fixed position, not toward the target's position.
		component.targetPos = new Vector3(0f, 0.1f, -0.2f);
		component.Movement = shotMovement;
		component.go = true;
	}

	private void DoChargeParticle(Vector3 startPos)
	{
		GameObject gameObject = null;
		if ((bool)particleMuzzle)
		{
			gameObject = UnityEngine.Object.Instantiate(particleMuzzle, startPos, Quaternion.identity);
		}
		gameObject.transform.parent = myShotSpawn.transform;
		gameObject.transform.localPosition = Vector3.zero;
	}

	public virtual void ChargeEvent()
	{
		if (IsActive)
		{
			DoChargeParticle(myShotSpawn.transform.position);
		}
	}

	public override void ShootEvent()
	{
		if (IsActive)
		{
			DoAttackParticle(myShotSpawn.transform.position);
		}
	}
}
