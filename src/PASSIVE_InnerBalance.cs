using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Passive half of Inner Balance. Above upper Force Energy the owner's damage is raised by dmgMod;
/// below lower the owner gains regenAmount Force Energy at the start of each turn. From rank 2
/// each debuff adds debuffClear percent to a chance to cleanse one at turn start, and at rank 3
/// every ally carries an EFFECT_InnerBalance that calls the ability once health falls to health.
/// Does nothing while abilityLevel is 0 or below.
/// </summary>
[Serializable]
public class PASSIVE_InnerBalance : Effect
{
	public int abilityLevel;

	public float dmgMod;

	public Ability_InnerBalance reference;

	public int regenAmount;

	public int upper;

	public int lower;

	public float health;

	public int debuffClear;

	private PASSIVE_ForceEnergy FE;

	public override void Start()
	{
		if (abilityLevel <= 0)
			isHidden = true;
		else
		{
			isHidden = false;
			showAsBuff = true;
			display_name = "Inner Balance";
			display_description = "Damage dealt increased " + Mathf.Round(dmgMod * 100) + "% while Force Energy is above " + upper + ". ";
			display_description += "Gain " + regenAmount + " Force Energy each turn while it is below " + lower + ".";
			base.Start();
		}
	}

	public override void SM_Init()
	{
		caster = gameObject.GetComponent<Character>();
		target = caster;
		FE = gameObject.GetComponent<PASSIVE_ForceEnergy>();
		if (abilityLevel < 3 || health <= 0 || !caster || !CombatManager.GetInstance())
			return;

		// One guard per ally; the ability removes all of them the first time one fires.
		foreach (Character ally in CombatManager.GetInstance().GetPlayerArray())
		{
			if (ally && ally.GetIsAlive() && !ally.gameObject.GetComponent<EFFECT_InnerBalance>())
			{
				EFFECT_InnerBalance guard = ally.gameObject.AddComponent<EFFECT_InnerBalance>();
				guard.isHidden = true;
				guard.reference = reference;
				guard.health = health;
				guard.caster = caster;
				guard.target = ally;
			}
		}
	}

	private int GetForceEnergy()
	{
		if (!FE)
			FE = gameObject.GetComponent<PASSIVE_ForceEnergy>();
		return FE ? FE.forceEnergy : 0;
	}

	public override float ExecutingAttack(Character victim, float amount)
	{
		if (abilityLevel <= 0 || dmgMod <= 0)
			return 0;
		if (GetForceEnergy() > upper)
			return amount * dmgMod;
		return 0;
	}

	public override float EffectUpdate()
	{
		if (abilityLevel <= 0 || !caster || !caster.GetIsAlive())
			return 0;

		if (GetForceEnergy() < lower && FE)
		{
			FE.SM_AddForceEnergy(regenAmount);
			if (reference)
				reference.Balance();
		}

		// Each debuff adds debuffClear to the percent chance, e.g. three debuffs at 10 give 30.
		if (abilityLevel >= 2 && debuffClear > 0)
		{
			List<Effect> debuffs = caster.GetDebuffs();
			if (debuffs != null && debuffs.Count > 0 && UnityEngine.Random.Range(1, 101) <= debuffs.Count * debuffClear)
				caster.CleanseDebuff();
		}
		return 0;
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}
}
