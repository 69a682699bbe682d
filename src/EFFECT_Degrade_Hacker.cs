/*
 * Each turn, permanently raises the target's vulnerability to critical hits and, when elementMin
 * is positive, lowers all elemental resistances by a random amount. The accumulated penalty is
 * kept in one component of each kind. EffectUpdate calls Degrade and counts down duration. Degrade
 * finds earlier components by their internal_name, totals and removes them, then adds one new
 * component holding that total plus a fresh random roll. These components are persistent with
 * duration -1, so the penalty outlives this effect, and SM_VirusApplied runs an extra Degrade when
 * goViral is set.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EFFECT_Degrade_Hacker : Effect
{
	public float critBoostMin;

	public float critBoostMax;

	public float elementMin;

	public float elementMax;

	public bool goViral;

	private int baseDuration;

	public EFFECT_Degrade_Hacker()
	{
		critBoostMin = 0.01f;
		critBoostMax = 0.01f;
	}

	public override void Start()
	{
		SpawnParticle((GameObject)UnityEngine.Resources.Load("Prefabs/EFX/Effects/Abilities/Hacker/Degrade/Hacker_Degrade_Effect"), target);
		isDebuff = true;
		display_name = "Degrade";
		base.Start();
	}

	public override void RefreshDuration(int d)
	{
		duration = d;
	}

	public virtual void SM_VirusApplied(Effect e)
	{
		if (goViral)
		{
			Degrade();
		}
	}

	public override void Init()
	{
		baseDuration = duration;
		// The description is built once here and saved to origDescription; a range is shown only
		// when critBoostMax is greater than critBoostMin.
		display_description = "Permanently increases critical damage taken and chance to be critically hit by " + Mathf.Round(critBoostMin * 100) + "%";
		if (!(critBoostMax <= critBoostMin))
		{
			display_description = display_description + " - " + Mathf.Round(critBoostMax * 100) + "%";
		}
		display_description += " each turn";
		if (!(elementMin <= 0))
		{
			display_description = display_description + " and permanently decrease all elemental resistances by " + Mathf.Round(elementMin * 100) + "% - " + Mathf.Round(elementMax * 100) + "%.";
		}
		else
		{
			display_description += ".";
		}
		origDescription = display_description;
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}

	public virtual void Degrade()
	{
		if (!target)
		{
			RemoveEffect();
			return;
		}
		if (!target.GetIsAlive())
		{
			RemoveEffect();
			return;
		}
		float mod = 0f;
		// Earlier permanent crit stacks are folded into one: their stored magnitudes are summed as
		// negative values, removed, and replaced by a single component carrying the running total.
		EFFECT_ModCritResistance[] critEffects = target.gameObject.GetComponents<EFFECT_ModCritResistance>();
		int i = 0;
		for (int length = critEffects.Length; i < length; i++)
		{
			if ((bool)critEffects[i] && !(critEffects[i].internal_name != "EFFECT_Degrade_Hacker_Perm"))
			{
				mod -= critEffects[i]._critDmgTakeMod;
				critEffects[i].RemoveEffect();
			}
		}
		EFFECT_ModCritResistance critEffect = target.gameObject.AddComponent<EFFECT_ModCritResistance>();
		// The roll lies between the two negated bounds, so with min 0.01 and max 0.03 it falls in
		// about -0.03 to -0.01; added to earlier stacks worth -0.05, mod becomes about -0.07 and
		// 0.07 is stored.
		mod += Random.Range((0f - critBoostMin), (0f - critBoostMax));
		critEffect.display_name = "Degraded";
		critEffect.internal_name = "EFFECT_Degrade_Hacker_Perm";
		critEffect._critDmgTakeMod = Mathf.Abs(mod);
		critEffect.isPersistent = true;
		critEffect.isDebuff = true;
		critEffect.Init(target, caster, mod, -1);
		if (!(elementMin <= 0))
		{
			mod = 0f;
			EFFECT_ModResistance[] resistEffects = target.gameObject.GetComponents<EFFECT_ModResistance>();
			int j = 0;
			for (int length2 = resistEffects.Length; j < length2; j++)
			{
				if ((bool)resistEffects[j] && !(resistEffects[j].internal_name != "EFFECT_Degrade_Hacker_Perm_Resist"))
				{
					// Resistance stacks add their signed amount directly, while crit stacks store
					// a positive magnitude and are subtracted.
					mod += resistEffects[j].amount;
					resistEffects[j].RemoveEffect();
				}
			}
			EFFECT_ModResistance resistEffect = target.gameObject.AddComponent<EFFECT_ModResistance>();
			mod += Random.Range((0 - elementMin), (0 - elementMax));
			resistEffect.isDebuff = true;
			resistEffect.Resist_Energy = mod;
			resistEffect.Resist_Fire = mod;
			resistEffect.Resist_Chemical = mod;
			resistEffect.Resist_Nanite = mod;
			resistEffect.Resist_Void = mod;
			resistEffect.display_name = "Degraded";
			resistEffect.internal_name = "EFFECT_Degrade_Hacker_Perm_Resist";
			resistEffect.Init(target, caster, mod, -1);
		}
	}

	public override float EffectUpdate()
	{
		if (!target)
		{
			RemoveEffect();
			return 0f;
		}
		if (!target.GetIsAlive())
		{
			RemoveEffect();
			return 0f;
		}
		Degrade();
		duration--;
		if (duration <= 0)
		{
			RemoveEffect();
		}
		else
		{
			RefreshDescription();
		}
		return 0f;
	}
}
