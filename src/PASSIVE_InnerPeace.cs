using System;
using UnityEngine;

/// <summary>
/// Passive half of Inner Peace. When the owner's Force Energy is below activationLevel at the
/// start or end of the owner's turn, the owner heals heal of max health and gains regen Force
/// Energy, at most limit times per combat. From rank 3 the first killing blow of a combat is
/// survived with deathHeal of max health and deathEnergy Force Energy. Does nothing while
/// abilityLevel is 0 or below.
/// </summary>
[Serializable]
public class PASSIVE_InnerPeace : Effect
{
	public int abilityLevel;

	public float heal;

	public int regen;

	public int limit;

	public int activationLevel;

	public Ability_InnerPeace reference;

	public float deathHeal;

	public int deathEnergy;

	private int uses;

	private bool deathSaved;

	private PASSIVE_ForceEnergy FE;

	public override void Start()
	{
		if (abilityLevel <= 0)
			isHidden = true;
		else
		{
			isHidden = false;
			showAsBuff = true;
			display_name = "Inner Peace";
			display_description = "When Force Energy drops below " + activationLevel + ", heal " + Mathf.Round(heal * 100) + "% of max health and gain " + regen + " Force Energy. ";
			display_description += (limit - uses) + " of " + limit + " uses left this combat.";
			base.Start();
		}
	}

	public override void SM_Init()
	{
		caster = gameObject.GetComponent<Character>();
		target = caster;
		FE = gameObject.GetComponent<PASSIVE_ForceEnergy>();
		uses = 0;
		deathSaved = false;
	}

	public override float EffectUpdate()
	{
		CheckPeace();
		return 0;
	}

	public override void SM_EffectLateUpdate()
	{
		CheckPeace();
	}

	private void CheckPeace()
	{
		if (abilityLevel <= 0 || uses >= limit || !caster || !caster.GetIsAlive())
			return;
		if (!FE)
			FE = gameObject.GetComponent<PASSIVE_ForceEnergy>();
		if (!FE || FE.forceEnergy >= activationLevel)
			return;

		uses++;
		// Rounded up, so any positive heal restores at least 1 point.
		caster.RestoreHealth((int)Mathf.Ceil(caster.GetMaxHealth() * heal), display_name);
		FE.SM_AddForceEnergy(regen);
		if (reference)
			reference.Peace();
		Start();
	}

	/// <summary>
	/// Returns the health to keep on a lethal hit, as EFFECT_DeathEvade does, once per combat.
	/// </summary>
	public override int IncomingDeath(Character c)
	{
		if (abilityLevel < 3 || deathSaved || deathHeal <= 0 || !c)
			return 0;

		deathSaved = true;
		if (!FE)
			FE = gameObject.GetComponent<PASSIVE_ForceEnergy>();
		if (FE)
			FE.SM_AddForceEnergy(deathEnergy);
		if (reference)
			reference.Lifesave(c);
		return (int)Mathf.Round(deathHeal * c.GetMaxHealth());
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}
}
