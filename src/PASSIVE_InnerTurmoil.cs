using System;
using UnityEngine;

/// <summary>
/// Passive half of Inner Turmoil. While the owner's health is below health of max health the
/// turmoil is active: damage dealt rises as health falls, from 0 at the threshold to dmgMod at 0
/// health, and critical hits deal crit extra damage. From rank 2 an active turmoil heals heal of
/// max health each turn, and from rank 3 each critical hit gains regen Force Energy. Does nothing
/// while abilityLevel is 0 or below.
/// </summary>
[Serializable]
public class PASSIVE_InnerTurmoil : Effect
{
	public int abilityLevel;

	public float dmgMod;

	public float crit;

	public Ability_InnerTurmoil reference;

	public float health;

	public float heal;

	public int regen;

	private bool active;

	public override void Start()
	{
		isHidden = abilityLevel <= 0 || !active;
		if (!isHidden)
		{
			showAsBuff = true;
			display_name = "Inner Turmoil";
			display_description = "Damage dealt increased " + Mathf.Round(GetDamageBoost() * 100) + "% and critical hits deal " + Mathf.Round(crit * 100) + "% extra damage.";
			base.Start();
		}
	}

	public override void SM_Init()
	{
		caster = gameObject.GetComponent<Character>();
		target = caster;
		CheckTurmoil();
	}

	/// <summary>
	/// Example: with health 0.5 and dmgMod 1, a character at 25% health deals 50% more damage.
	/// </summary>
	private float GetDamageBoost()
	{
		if (!caster || health <= 0 || caster.GetMaxHealth() <= 0)
			return 0;
		float fraction = caster.GetHealth() / caster.GetMaxHealth();
		if (fraction >= health)
			return 0;
		return dmgMod * (1 - fraction / health);
	}

	/// <summary>
	/// Switches the turmoil on or off to match the owner's health; the crit damage bonus is held
	/// on the character only while it is on.
	/// </summary>
	private void CheckTurmoil()
	{
		if (!caster)
			caster = gameObject.GetComponent<Character>();
		bool shouldBeActive = abilityLevel > 0 && caster && caster.GetIsAlive() && GetDamageBoost() > 0;
		if (shouldBeActive == active)
			return;
		active = shouldBeActive;
		if (active)
		{
			caster.UpdateCritDmgMod(crit);
			if (reference)
				reference.Turmoil();
		}
		else if (caster)
			caster.UpdateCritDmgMod(-crit);
		Start();
	}

	public override void SM_TookDamage(float amount)
	{
		CheckTurmoil();
	}

	public override void ReceivedHeal(int a)
	{
		CheckTurmoil();
	}

	public override float ExecutingAttack(Character victim, float amount)
	{
		CheckTurmoil();
		if (!active)
			return 0;
		return amount * GetDamageBoost();
	}

	public override float EffectUpdate()
	{
		CheckTurmoil();
		if (active && abilityLevel >= 2 && heal > 0)
		{
			caster.RestoreHealth((int)Mathf.Ceil(caster.GetMaxHealth() * heal), display_name);
			CheckTurmoil();
		}
		return 0;
	}

	public override void SM_CriticalDamage(Character t)
	{
		if (!active || abilityLevel < 3 || regen <= 0)
			return;
		PASSIVE_ForceEnergy FE = gameObject.GetComponent<PASSIVE_ForceEnergy>();
		if (FE)
			FE.SM_AddForceEnergy(regen);
	}

	public override void RemoveEffect()
	{
		if (active && caster)
			caster.UpdateCritDmgMod(-crit);
		active = false;
		Destroy(this);
	}
}
