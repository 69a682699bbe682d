/*
 * Gives the target a hit-chance bonus and a damage-taken reduction that shrink on each late update
 * toward floors, plus optional fixed crit and damage boosts. Init applies every modifier once.
 * RefreshEffect takes off the current acc and dmg, lowers them by accDrop and dmgDrop, clamps them
 * at accMin and dmgMin, and reapplies them. RemoveEffect reverses whatever values are current, so
 * acc and dmg may change only along that path.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EFFECT_QwikStop : Effect
{
	public int acc;

	public int accMin;

	public int accDrop;

	public float dmg;

	public float dmgMin;

	public float dmgDrop;

	public float crit;

	public float dmgBoost;

	public EFFECT_QwikStop()
	{
	}

	public override void Start()
	{
		showAsBuff = true;
		display_name = "Qwik Stop";
		Refresh();
		base.Start();
	}

	private void Refresh()
	{
		display_description = "Chance to hit increased by " + acc + "% and damage taken reduced by " + Mathf.Round(dmg * 100) + "%.";
		if (!(crit <= 0))
		{
			display_description = display_description + "\nCritical hit chance increased " + Mathf.Round(crit * 100) + "%";
		}
		if (!(dmgBoost <= 0))
		{
			display_description = display_description + " and all damage dealt boosted " + Mathf.Round(dmgBoost * 100) + "%.";
		}
		else
		{
			display_description = display_description + ".";
		}
	}

	public override void Init()
	{
		target.UpdateHitChanceMod(acc);
		target.UpdateDamageTakenMod(0f - dmg);
		if (!(crit <= 0))
		{
			target.UpdateCritMod(crit);
		}
		if (!(dmgBoost <= 0))
		{
			target.UpdateDamageMod(dmgBoost);
		}
	}

	public override float EffectUpdate()
	{
		return 0f;
	}

	public override void SM_EffectLateUpdate()
	{
		RefreshEffect();
	}

	private void RefreshEffect()
	{
		target.UpdateHitChanceMod(0 - acc);
		target.UpdateDamageTakenMod(dmg);
		// Example: acc 20 with accDrop 5 and accMin 10 gives 15, then 10, then stays at 10.
		acc -= accDrop;
		if (acc < accMin)
		{
			acc = accMin;
		}
		dmg -= dmgDrop;
		if (!(dmg >= dmgMin))
		{
			dmg = dmgMin;
		}
		target.UpdateHitChanceMod(acc);
		target.UpdateDamageTakenMod(0f - dmg);
		Refresh();
	}

	public override void RemoveEffect()
	{
		if ((bool)target)
		{
			target.UpdateHitChanceMod(0 - acc);
			target.UpdateDamageTakenMod(dmg);
			if (!(crit <= 0))
			{
				target.UpdateCritMod(0f - crit);
			}
			if (!(dmgBoost <= 0))
			{
				target.UpdateDamageMod(0f - dmgBoost);
			}
		}
		Destroy(this);
	}
}
