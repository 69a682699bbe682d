/*
 * Scales a damage bonus with the malfunction count passed to ApplyBuff. Each call backs out the
 * previous bonus and applies _dmgMod times the new count; a count of zero or less calls Shutdown
 * instead. At level 3 or higher, Shutdown has the ability attack a random mob, then drops the
 * bonus and resets the count. GetStunMod supplies a random negative stun adjustment, and with
 * randoClean each update may cleanse debuffs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class PASSIVE_ChaosModel : Effect
{
	private float dmgBoost;

	public float _dmgMod;

	public float shutdownDmg;

	public int stunMod;

	public int abilityLevel;

	public bool randoClean;

	public Ability_ChaosModel reference;

	private int errorCount;

	public override void SM_Init()
	{
		caster = base.gameObject.GetComponent<Character>();
		isHidden = true;
	}

	public virtual int GetStunMod()
	{
		int result;
		if (abilityLevel <= 0)
		{
			result = 0;
		}
		else
		{
			// A multiple of 5 from 5 to stunMod * 5, returned as a negative number; for example,
			// stunMod 3 gives -5, -10 or -15.
			int stunAmount = UnityEngine.Random.Range(1, stunMod + 1) * 5;
			result = -stunAmount;
		}
		return result;
	}

	public override void Start()
	{
		if (abilityLevel <= 0)
		{
			return;
		}
		caster = base.gameObject.GetComponent<Character>();
		target = caster;
		base.Start();
	}

	public override float EffectUpdate()
	{
		if (randoClean && (bool)caster && caster.GetIsAlive())
		{
			Effect effect = default(Effect);
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(caster.GetDebuffs());
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				if (!(current is Effect))
				{
					current = RuntimeServices.Coerce(current, typeof(Effect));
				}
				effect = (Effect)current;
				if ((bool)effect)
				{
					// Two independent rolls of 1 to 100; the debuff is cleansed when the second
					// roll is no higher than the first, which happens 50.5% of the time.
					int roll = UnityEngine.Random.Range(1, 101);
					int otherRoll = UnityEngine.Random.Range(1, 101);
					if (otherRoll <= roll)
					{
						effect.Cleanse();
						UnityRuntimeServices.Update(enumerator, effect);
					}
				}
			}
		}
		float result = 0f;
		return result;
	}

	public override void ApplyBuff(int e)
	{
		PASSIVE_ChaosModel self = this;
		if (abilityLevel <= 0)
		{
			return;
		}
		errorCount = e;
		// Removing the old bonus first makes repeated calls replace rather than stack; for
		// example, _dmgMod 0.05 with 3 errors gives 0.15.
		if (dmgBoost > 0f)
		{
			caster.UpdateDamageMod(0f - dmgBoost);
			dmgBoost = 0f;
		}
		if (errorCount > 0)
		{
			dmgBoost = _dmgMod * errorCount;
			caster.UpdateDamageMod(dmgBoost);
		}
		else
		{
			if (dmgBoost > 0f)
			{
				caster.UpdateDamageMod(0f - dmgBoost);
				dmgBoost = 0f;
			}
			Shutdown();
		}
		self.Refresh();
	}

	private void Refresh()
	{
		if (abilityLevel <= 0)
		{
			return;
		}
		showAsBuff = true;
		isHidden = false;
		display_name = "Chaos Model";
		if (errorCount > 0)
		{
			display_description = "Damage dealt increased by " + Mathf.Round(dmgBoost * 100f) + "% from " + errorCount;
			if (errorCount == 1)
			{
				display_description += " malfunction. ";
			}
			else
			{
				display_description += " malfunctions. ";
			}
		}
		else
		{
			display_description = "Damage dealt increases as malfunctions occur. ";
		}
		display_description += "\nStun from malfunction shutdown is reduced by 5 to " + stunMod * 5 + " Time Units. ";
		if (abilityLevel >= 3)
		{
			display_description += "\nWhen you shutdown, deal " + Mathf.Round(shutdownDmg * 100f) + "% weapon damage to a random target. ";
		}
	}

	public override void Shutdown()
	{
		bool alive = true;
		PASSIVE_ChaosModel self = this;
		if (abilityLevel <= 0)
		{
			return;
		}
		// The shutdown attack and the bonus removal both need a living caster, but errorCount
		// resets in every case past the level check.
		if (abilityLevel >= 3 && (bool)caster && caster.GetIsAlive() == alive && (bool)CombatManager.GetInstance() && (bool)reference)
		{
			Character randomMob = CombatManager.GetInstance().GetRandomMob();
			if ((bool)randomMob)
			{
				reference.ShutdownAttack(randomMob, caster);
			}
		}
		if ((bool)caster && caster.GetIsAlive() == alive && dmgBoost > 0f)
		{
			print("CM: Negating boost on shutdown");
			caster.UpdateDamageMod(0f - dmgBoost);
			dmgBoost = 0f;
		}
		errorCount = 0;
		self.Refresh();
	}

	public override void RemoveEffect()
	{
	}
}
