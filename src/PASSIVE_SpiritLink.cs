using System;
using UnityEngine;

/// <summary>
/// Passive half of Spirit Link. On the owner's first turn of a combat every ally gets a barrier of
/// barrierAmount of the owner's current health. When one of the owner's barriers absorbs
/// elemental damage, all allies gain resist resistance to that element for 1 turn. damageBoost is
/// read by Ability.CreateBarrierOn, and from rank 3 a dying ally destroys the owner's weakest
/// barrier and is healed for its health. Does nothing while abilityLevel is 0 or below.
/// </summary>
[Serializable]
public class PASSIVE_SpiritLink : Effect
{
	public int abilityLevel;

	public float barrierAmount;

	public float damageBoost;

	public float resist;

	public Ability_SpiritLink reference;

	private bool firstTurnDone;

	public override void SM_Init()
	{
		isHidden = true;
		caster = gameObject.GetComponent<Character>();
		target = caster;
		firstTurnDone = false;
		if (abilityLevel < 3 || !caster || !CombatManager.GetInstance())
			return;

		foreach (Character ally in CombatManager.GetInstance().GetPlayerAndNpcArray())
		{
			if (ally && !ally.gameObject.GetComponent<EFFECT_SpiritLink>())
			{
				EFFECT_SpiritLink link = ally.gameObject.AddComponent<EFFECT_SpiritLink>();
				link.isHidden = true;
				link.reference = this;
				link.abilityLevel = abilityLevel;
				link.caster = caster;
				link.target = ally;
			}
		}
	}

	public override float EffectUpdate()
	{
		if (firstTurnDone || abilityLevel <= 0 || !caster || !caster.GetIsAlive() || !reference || !CombatManager.GetInstance())
			return 0;
		firstTurnDone = true;

		int barrier = (int)Mathf.Ceil(barrierAmount * caster.GetHealth());
		if (barrier <= 0)
			return 0;
		foreach (Character ally in CombatManager.GetInstance().GetPlayerAndNpcArray())
		{
			if (ally && ally.GetIsAlive())
				reference.CreateBarrierOn(ally, caster, barrier);
		}
		return 0;
	}

	public virtual void BarrierAbsorbedDmg(EFFECT_Barrier barrier, int absorbed, ElementType type)
	{
		if (abilityLevel <= 0 || resist <= 0 || absorbed <= 0 || !CombatManager.GetInstance())
			return;
		if (type != ElementType.Energy && type != ElementType.Fire && type != ElementType.Cryo && type != ElementType.Chemical && type != ElementType.Nanite && type != ElementType.Void)
			return;

		// One resistance per element on each ally: a further absorb only renews the turn.
		string resistName = "SPIRITLINK_" + type;
		foreach (Character ally in CombatManager.GetInstance().GetPlayerAndNpcArray())
		{
			if (!ally || !ally.GetIsAlive())
				continue;
			EFFECT_ModResistance found = null;
			foreach (EFFECT_ModResistance existing in ally.gameObject.GetComponents<EFFECT_ModResistance>())
			{
				if (existing && existing.internal_name == resistName)
					found = existing;
			}
			if (found)
			{
				found.duration = 1;
				continue;
			}
			EFFECT_ModResistance effect = ally.gameObject.AddComponent<EFFECT_ModResistance>();
			effect.internal_name = resistName;
			effect.display_name = "Spirit Link";
			effect.isBuff = true;
			effect.ModResistanceTo(type, resist);
			effect.Init(ally, caster, resist, 1);
		}
	}

	/// <summary>
	/// Destroys the weakest barrier the owner made and returns its health as the hit points the
	/// dying ally keeps; 0 when the owner has no barrier up.
	/// </summary>
	public virtual int DyingAlly(Character c)
	{
		if (abilityLevel < 3 || !caster || !CombatManager.GetInstance())
			return 0;

		EFFECT_Barrier weakest = null;
		foreach (Character ally in CombatManager.GetInstance().GetPlayerAndNpcArray())
		{
			if (!ally)
				continue;
			foreach (EFFECT_Barrier b in ally.gameObject.GetComponents<EFFECT_Barrier>())
			{
				if (b && b.caster == caster && b.amount > 0 && (!weakest || b.amount < weakest.amount))
					weakest = b;
			}
		}
		if (!weakest)
			return 0;

		int heal = (int)weakest.amount;
		weakest.amount = 0;
		weakest.RemoveEffect();
		return heal;
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}
}
