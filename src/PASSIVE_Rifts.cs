/*
 * Rifts passive: whenever the caster applies Blind, Corrupt or Vulnerable, it rolls against chance
 * and on success calls Rifts on the linked Ability_Rifts with the caster and ability level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class PASSIVE_Rifts : Effect
{
	public int abilityLevel;

	public int chance;

	public Ability_Rifts reference;

	public PASSIVE_Rifts()
	{
	}

	public override void SM_Init()
	{
		this.caster = this.gameObject.GetComponent<Character>();
	}

	public override void SM_ApplyBlind(Character t)
	{
		if (this.abilityLevel <= 0)
		{
			return;
		}
		// Random.Range(0, 101) yields 0 to 100, so chance 20 passes on 21 of 101 values, about
		// 21%.
		if (this.reference !=null && this.caster != null && UnityEngine.Random.Range(0, 101) <= this.chance)
		{
			this.reference.Rifts(this.caster, this.abilityLevel);
		}
	}

	public override void SM_ApplyCorrupt(Character t)
	{
		if (this.abilityLevel <= 0)
		{
			return;
		}
		if (this.reference !=null && this.caster != null && UnityEngine.Random.Range(0, 101) <= this.chance)
		{
			this.reference.Rifts(this.caster, this.abilityLevel);
		}
	}

	public override void SM_ApplyVulnerable(Character t)
	{
		if (this.abilityLevel <= 0)
		{
			return;
		}
		if (this.reference !=null && this.caster != null && UnityEngine.Random.Range(0, 101) <= this.chance)
		{
			this.reference.Rifts(this.caster, this.abilityLevel);
		}
	}

	public override void RemoveEffect()
	{
	}
}
