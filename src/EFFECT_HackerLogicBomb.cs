using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Hacker virus placed by Ability_LogicBomb. Each turn it deals its damage to the target; when the
/// target is critically hit the bomb explodes on the enemies beside it, and at rank 3 it has a
/// divideChance percent chance each turn to kill an ordinary enemy outright. Shaped like
/// EFFECT_Mindmelt, whose Init signature it shares.
/// </summary>
[Serializable]
public class EFFECT_HackerLogicBomb : Effect
{
	public Ability_LogicBomb reference;

	PASSIVE_Shareware shareware;

	public int abilityLevel;

	public int divideChance;

	public float damage;

	public float bombDamage;

	public float base_damage;

	public float base_bombDamage;

	public int base_duration;

	public bool isShareware;

	public override void Start()
	{
		isDebuff = true;
		display_name = "Virus: Logic Bomb";
		Refresh();
		base.Start();
	}

	private void Refresh()
	{
		display_description = "Deals " + Mathf.Round(damage) + " damage each turn and explodes on adjacent enemies when critically hit.\n" + duration + " turn duration. ";
	}

	/// <summary>
	/// d is the damage dealt each turn and bombD the explosion's share of weapon damage.
	/// </summary>
	public override void Init(Character tar, Character cas, float d, float bombD, int dur)
	{
		effectType = EffectType.Virus;
		isVirus = true;
		target = tar;
		caster = cas;
		damage = d;
		bombDamage = bombD;
		duration = dur;
		base_damage = d;
		base_bombDamage = bombD;
		base_duration = dur;
		_effectDelay = 0.5f;
		//check if caster has shareware, if not count yourself in for spreading
		if (!isShareware && caster)
		{
			shareware = caster.gameObject.GetComponent<PASSIVE_Shareware>();
			if (shareware)
				shareware.Infect(this);
		}
		isShareware = false;
	}

	public override void Reinfect()
	{
		base.Reinfect();
		Init(target, caster, base_damage, base_bombDamage, base_duration);
		Start();
	}

	public override float EffectUpdate()
	{
		if (!target)
			return 0f;
		if (!target.GetIsAlive())
		{
			RemoveEffect();
			return 0f;
		}

		if (caster)
			caster.gameObject.SendMessage("SM_HackerLogicBomb", this, SendMessageOptions.DontRequireReceiver);

		if (DivideByZero())
			return _effectDelay;

		if (reference)
		{
			if (caster)
				reference.SetCasterAndTarget(caster, target);
			reference.InflictDamageOverTime(target, caster, damage, false, false, true);
		}

		duration--;
		if (duration <= 0)
		{
			if (!RefreshCheck())
				RemoveEffect();
		}
		else
			Refresh();
		return _effectDelay;
	}

	/// <summary>
	/// Only ordinary mobs can be killed this way; bosses, elites and rares are spared, as with the
	/// timed mine's kill chance.
	/// </summary>
	private bool DivideByZero()
	{
		if (abilityLevel < 3 || divideChance <= 0)
			return false;
		if (UnityEngine.Random.Range(1, 101) > divideChance)
			return false;
		if (!target.GetIsMob() || target.GetIsBoss())
			return false;
		if (target.gameObject.GetComponent<EFFECT_Elite>() || target.gameObject.GetComponent<EFFECT_Rare>())
			return false;

		ShowCombatLog(target, "suffers a Divide By Zero!");
		target.SetDamageSource("Divide By Zero");
		target.lastAttacker = caster;
		target.DoDeath();
		RemoveEffect();
		return true;
	}

	/// <summary>
	/// A critical hit on the target sets the bomb off on the enemies in the neighbouring slots.
	/// </summary>
	public virtual void SM_WasCrit(float d)
	{
		if (!reference || !target || !CombatManager.GetInstance())
			return;

		foreach (Character neighbour in GetAdjacent())
		{
			if (neighbour && neighbour.GetIsAlive())
				reference.DoExplosionAttackOn(neighbour, neighbour.gameObject.GetComponent<EFFECT_HackerLogicBomb>() != null, this);
		}
	}

	/// <summary>
	/// Slot neighbours as in Ability.AdjacentShock: 0 sits between 1 and 2, 1 between 3 and 0, 2
	/// between 0 and 4.
	/// </summary>
	private List<Character> GetAdjacent()
	{
		List<Character> list = new List<Character>();
		CombatManager cm = CombatManager.GetInstance();
		int[] slots;
		switch (target.GetSlotId())
		{
			case 0: slots = new int[] { 1, 2 }; break;
			case 1: slots = new int[] { 3, 0 }; break;
			case 2: slots = new int[] { 0, 4 }; break;
			case 3: slots = new int[] { 1 }; break;
			case 4: slots = new int[] { 2 }; break;
			default: slots = new int[0]; break;
		}
		foreach (int slot in slots)
		{
			Character c = cm.GetMobInSlot(slot);
			if (c && c != target)
				list.Add(c);
		}
		return list;
	}

	public override void RemoveEffect()
	{
		Destroy(this);
	}
}
