/*
 * Defines combat abilities for crab enemies: a melee claw, two shell abilities and a ranged shot.
 * Each class fills its base stats in SetStats, finds named child objects in FindLinks, and runs
 * its turn as an Execute coroutine that ends by starting Complete. The infected claw and the spore
 * shell each make a sibling ability on the same GameObject selectable and make themselves
 * unselectable. The spore shell keeps a flag that its attack hook reads once to infect an
 * attacker, and the hook then clears it.
 */
using System;
using System.Collections;
using Boo.Lang;
using UnityEngine;
using Object = UnityEngine.Object;

[Serializable]
public class MA_Melee_InfectedCrabby : MobAbility_Combat
{
	public GameObject myMeleeEffect;
	/// <summary>
	/// Fetched lazily in Execute from the same GameObject, so that component must exist there
	/// before the claw finishes its turn.
	/// </summary>
	private MA_CallPlops_InfectedCrabby Ability_CallPlops;

	public override void SetStats()
	{
		_abilityName = "Claw";
		_cooldown = 0;
		_animString = "meleeAttack";
		_tuCost = 50;
		_dmgMod = 0.5f;
	}

	public override void FindLinks()
	{
		Component[] componentsInChildren = null;
		// This overload returns only active objects, so an already inactive "CrabbyMelee" child is
		// not found; if several children match, the last one found is kept.
		componentsInChildren = GetComponentsInChildren(typeof(Transform));
		foreach (Transform item in componentsInChildren)
		{
			if (item.name == "CrabbyMelee")
			{
				myMeleeEffect = item.gameObject;
				// Hidden here and shown only briefly by DoMeleeSwipeEffect.
				myMeleeEffect.SetActive(false);
			}
		}
	}

	public override IEnumerator Execute()
	{
		bool value = true;
		if (!Ability_CallPlops)
		{
			Ability_CallPlops = gameObject.GetComponent<MA_CallPlops_InfectedCrabby>();
		}
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName + " on " + _target.GetName(), 1f);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(0.5f);
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == value)
		{
			// Example: a roll of 16 between dmgMin and dmgMax, times 0.5 gives 8; with a
			// _casterDmgMod of 0.25, another 2 is added, for 10 before crits.
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		// Claw and call-plops take turns as the selectable option: after the claw is used, it is
		// locked and the plops ability is unlocked.
		Ability_CallPlops.NotSelectable = false;
		NotSelectable = true;
		StartCoroutine(Complete(0.1f));
	}

	public override IEnumerator DoMeleeSwipeEffect()
	{
		if  (!IsActive)
		{
			yield break;
		}
		myMeleeEffect.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		myMeleeEffect.SetActive(false);
	}

}

[Serializable]
public class MA_Shell_Crabby : MobAbility_Combat
{
	private int _boostAmount;
	public GameObject myEyeShieldEffect;
	public ParticleSystem myEyeChargeEffect;
	private Item_Shield shield;
	public bool boostsCapacity;

	public MA_Shell_Crabby()
	{
		boostsCapacity = true;
	}

	public override void SetStats()
	{
		// Replaces only an empty name, so a name that is already assigned is kept.
		if (_abilityName == string.Empty)
		{
			_abilityName = "Shell";
		}
		// Links are resolved before the shield is cached, because CheckAvailability and Execute
		// both read the shield.
		FindLinks();
		shield = gameObject.GetComponent<Item_Shield>();
	}

	public override void FindLinks()
	{
		// When both effect references are already assigned, they are only hidden and the child
		// search is skipped.
		if ((bool)myEyeChargeEffect && (bool)myEyeShieldEffect)
		{
			myEyeChargeEffect.gameObject.SetActive(false);
			myEyeShieldEffect.SetActive(false);
			return;
		}
		Component[] componentsInChildren = null;
		componentsInChildren = GetComponentsInChildren(typeof(Transform));
		foreach (Transform item in componentsInChildren)
		{
			if (item.name == "Crabby_EyeCharge")
			{
				myEyeChargeEffect = item.gameObject.GetComponent<ParticleSystem>();
				myEyeChargeEffect.gameObject.SetActive(false);
			}
			if (item.name == "Crabby_ShieldUp")
			{
				myEyeShieldEffect = item.gameObject;
				myEyeShieldEffect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The shell is usable only when the shield is spent: a CurrentCapacity of 0 or less returns
	/// true, and any positive capacity returns false.
	/// </summary>
	public override bool CheckAvailability()
	{
		if (!shield)
		{
			shield = gameObject.GetComponent<Item_Shield>();
		}
		int result;
		if (shield.CurrentCapacity > 0)
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		return result != 0;
	}

	public override IEnumerator Execute()
	{
		CreateMobAbilityMessage(_caster.GetName() + " uses " + _abilityName, 1f);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
		PlaySound("event:/enemies/makerbots/crabby/ab_shell");
		yield return new WaitForSeconds(1.5f);
		ParticleManagerScript.DoEnemyShield(mob);
		yield return new WaitForSeconds(0.1f);
		ParticleManagerScript.DoEnemyShield(mob);
		yield return new WaitForSeconds(0.1f);
		ParticleManagerScript.DoEnemyShield(mob);
		if (!shield)
		{
			shield = gameObject.GetComponent<Item_Shield>();
		}
		if (shield != null)
		{
			// Each cast raises the cap by one, up to 8: 7 becomes 8, and 8 goes to 9 and is
			// clamped back to 8. Shields are then refilled to the new cap.
			if (boostsCapacity)
			{
				shield.MaxCapacity++;
				if (shield.MaxCapacity > 8)
				{
					shield.MaxCapacity = 8;
				}
			}
			mob.RestoreShields(shield.MaxCapacity, false);
			mob.UpdateTab();
		}
		StartCoroutine(Complete(0.1f));
	}

	public override void DoEyeCharge(int numFlag)
	{
		if  (!IsActive)
		{
			return;
		}
		// A flag of 1 activates the effect and starts emission; any other value only stops
		// emission and leaves the object active.
		if (numFlag == 1)
		{
			myEyeChargeEffect.gameObject.SetActive(true);
			myEyeChargeEffect.enableEmission = true;
		}
		else
		{
			myEyeChargeEffect.enableEmission = false;
		}
	}

	public override void DoEyeShieldEffect()
	{
		if (!IsActive)
		{
		}
	}

	public override void DoShootEffect()
	{
	}

}

[Serializable]
public class MA_Shell_InfectedCrabby : MobAbility_Combat
{
	private float _boostAmount;
	public GameObject myEyeShieldEffect;
	public ParticleSystem myEyeChargeEffect;
	/// <summary>
	/// Set by Execute and cleared by SM_Attacked or SM_Died; only while it is true does an attack
	/// spread spores.
	/// </summary>
	public bool sporeShell_isActive;
	public ParticleSystem sporeShell_particle_A;
	public ParticleSystem sporeShell_particle_B;
	private int _tuPenalty;
	public MA_Spew_InfectedCrabby Ability_Spew;

	public MA_Shell_InfectedCrabby()
	{
		// _tuPenalty and the 4-turn _duration set in SetStats are passed to the spore effect
		// applied to an attacker.
		_boostAmount = 0.33f;
		_tuPenalty = 100;
	}

	public override void SetStats()
	{
		_abilityName = "Spore Shell";
		_animString = "castAttack";
		_cooldown = 0;
		_tuCost = 50;
		_dmgMod = 0.5f;
		_duration = 4;
		sporeShell_isActive = false;
		// The particle references are written directly, so they must already be assigned when
		// SetStats runs. The shell starts unselectable and targets only its caster.
		sporeShell_particle_A.enableEmission = false;
		sporeShell_particle_B.enableEmission = false;
		NotSelectable = true;
		TargetsSelfOnly = true;
	}

	public override void FindLinks()
	{
		Component[] componentsInChildren = null;
		componentsInChildren = GetComponentsInChildren(typeof(Transform));
		foreach (Transform item in componentsInChildren)
		{
			if (item.name == "Crabby_EyeCharge")
			{
				myEyeChargeEffect = item.gameObject.GetComponent<ParticleSystem>();
				myEyeChargeEffect.gameObject.SetActive(false);
			}
			if (item.name == "Crabby_ShieldUp")
			{
				myEyeShieldEffect = item.gameObject;
				myEyeShieldEffect.SetActive(false);
			}
		}
	}

	public override IEnumerator Execute()
	{
		if (!Ability_Spew)
		{
			Ability_Spew = gameObject.GetComponent<MA_Spew_InfectedCrabby>();
		}
		CreateMobAbilityMessage(_caster.GetName() + " gains " + _abilityName, 1f);
		yield return new WaitForSeconds(0.4f);
		DoAbilityAnimation();
		yield return new WaitForSeconds(1.5f);
		ParticleManagerScript.DoEnemyShield(mob);
		yield return new WaitForSeconds(0.1f);
		ParticleManagerScript.DoEnemyShield(mob);
		yield return new WaitForSeconds(0.1f);
		ParticleManagerScript.DoEnemyShield(mob);
		// The shell is armed only after the three shield bursts, then control passes to spew.
		SporeShieldToggle(true);
		Ability_Spew.NotSelectable = false;
		NotSelectable = true;
		StartCoroutine(Complete(0.1f));
	}

	public virtual void SM_Attacked(Character attacker)
	{
		bool value = true;
		MA_Shell_InfectedCrabby self = this;
		if (!mob)
		{
			mob = gameObject.GetComponent<Character>();
		}
		// The crab's own hits are ignored. An armed shell infects the first other attacker that is
		// not null and then disarms, so each cast infects at most once.
		if (!(attacker == mob))
		{
			if (sporeShell_isActive == value && attacker != null)
			{
				CreateMobAbilityMessage(_abilityName + " infects " + attacker.GetName() + " with Clinging Spores!", 1f);
				self.ApplyEffect(attacker);
				self.SporeShieldToggle(false);
			}
		}
	}

	private void ApplyEffect(Character target)
	{
		// Spores do not stack: any existing effect is removed before a fresh one is added, so the
		// penalty and duration start over.
		EFFECT_ClingingSpores existingSpores = target.GetComponent<EFFECT_ClingingSpores>();
		if (existingSpores != null)
		{
			print("found exsisting clinging spores on target - removing");
			existingSpores.RemoveEffect();
		}
		EFFECT_ClingingSpores newSpores = target.gameObject.AddComponent<EFFECT_ClingingSpores>();
		newSpores.Init(target, mob, _tuPenalty, _duration);
	}

	/// <summary>
	/// Dying disarms the shell and stops its particles, so it cannot infect anyone afterwards.
	/// </summary>
	public override void SM_Died()
	{
		MA_Shell_InfectedCrabby self = this;
		self.SporeShieldToggle(false);
	}

	private void SporeShieldToggle(bool isActive)
	{
		sporeShell_isActive = isActive;
		sporeShell_particle_A.enableEmission = isActive;
		sporeShell_particle_B.enableEmission = isActive;
	}

	public override void DoEyeCharge(int numFlag)
	{
		if  (!IsActive)
		{
			return;
		}
		if (numFlag == 1)
		{
			myEyeChargeEffect.gameObject.SetActive(true);
			myEyeChargeEffect.enableEmission = true;
		}
		else
		{
			myEyeChargeEffect.enableEmission = false;
		}
	}

	/// <summary>
	/// Declared virtual here rather than as an override; it shows the shield object for one second
	/// and then hides it.
	/// </summary>
	public virtual IEnumerator  DoEyeShieldEffect()
	{
		if  (!IsActive)
		{
			yield break;
		}
		myEyeShieldEffect.SetActive(true);
		yield return new WaitForSeconds(1);
		myEyeShieldEffect.SetActive(false);
	}

}

[Serializable]
public class MA_Shoot_Crabby : MobAbility_Combat
{
	public GameObject myShootEffect;
	public GameObject myShootBone;
	public GameObject muzzleEffect;

	public override void SetStats()
	{
		_abilityName = "Shoot";
		_cooldown = 0;
		_animString = "rangedAttack";
		// Costs three times the claw's TU and deals three times its damage modifier.
		_tuCost = 150;
		_dmgMod = 1.5f;
	}

	public override void FindLinks()
	{
		Component[] componentsInChildren = null;
		componentsInChildren = GetComponentsInChildren(typeof(Transform));
		foreach (Transform item in componentsInChildren)
		{
			if (item.name == "WeaponJoint_L")
			{
				myShootBone = item.gameObject;
			}
		}
	}

	public override IEnumerator Execute()
	{
		bool value = true;
		DoAbilityAnimation();
		// The shot uses a single 0.9 s wait with no message, so damage lands after the animation
		// has started.
		yield return new WaitForSeconds(0.9f);
		if (CombatManagerScript.HitCheck(mob, target, _hitMod) == value)
		{
			float damage = UnityEngine.Random.Range(dmgMin, dmgMax);
			damage *= _dmgMod;
			damage += damage * _casterDmgMod;
			InflictDamage(target, mob, damage, _critChance, false, false);
			ApplyShieldDamage(target);
		}
		else
		{
			CombatManagerScript.CreatePopUpMessageFloating(target, "MISS");
		}
		StartCoroutine(Complete(0.1f));
	}

	public override void DoShootEffect()
	{
		if  (!IsActive)
		{
			return;
		}
		DoShoot(myShootBone);
	}

	public override void DoShoot(GameObject spawn)
	{
		if  (!IsActive)
		{
			return;
		}
		// The laser records the bone's world position as its start and a fixed small offset as its
		// target, then is parented to the bone at local zero.
		GameObject shotEffect = Instantiate(myShootEffect, new Vector3(0f, 0f, 0f), Quaternion.identity);
		SFE_LaserController laser = shotEffect.GetComponent<SFE_LaserController>();
		laser.startPos = spawn.transform.position;
		laser.targetPos = new Vector3(0f, 0.1f, 0f);
		shotEffect.transform.parent = spawn.transform;
		shotEffect.transform.localPosition = Vector3.zero;
		shotEffect.transform.localScale = new Vector3(1f, 1f, 1f);
		// The muzzle flash is parented to the same bone with its position, rotation and scale
		// reset, so it follows the bone.
		GameObject muzzle = Instantiate(muzzleEffect, spawn.transform.position, Quaternion.identity);
		muzzle.transform.parent = spawn.transform;
		muzzle.transform.localPosition = Vector3.zero;
		muzzle.transform.localScale = new Vector3(1f, 1f, 1f);
		muzzle.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
	}

}
