using System;
using UnityEngine;

/// <summary>
/// Hyper Thread buff on an ally: dodge chance is raised by _dodgeBoost percent, and each time
/// another ally with Hyper Thread dodges it gains _hyperBoost percent more (Stack). A dodge by
/// this ally is reported to the ability, which cuts this ally's Time Units by tuDodge from rank 2
/// and stacks the others. It lasts until the Hacker's next turn, like Overcharge. Shaped like the
/// stacking EFFECT_Optimization.
/// </summary>
[Serializable]
public class EFFECT_HyperThread : Effect
{
	public Ability_HyperThread reference;

	public int _dodgeBoost;

	public int _hyperBoost;

	public int tuDodge;

	private int stacks;

	private int applied;

	public EFFECT_HyperThread()
	{
		tuDodge = 5;
	}

	public override void Start()
	{
		isBuff = true;
		Refresh();
		base.Start();
	}

	private void Refresh()
	{
		display_name = "Hyper Thread";
		if (stacks > 0)
			display_name += " " + TextFormatter.IntToNumeral(stacks + 1);
		display_nameShort = display_name;
		display_description = "Dodge chance boosted " + applied + "%. Boosted a further " + _hyperBoost + "% each time another ally dodges.";
	}

	public override void Init()
	{
		duration = 1;
		stacks = 0;
		SetDodge(_dodgeBoost);
	}

	/// <summary>
	/// Moves the target's dodge modifier from what this effect applied so far to the new total.
	/// </summary>
	private void SetDodge(int total)
	{
		if (!target)
			return;
		target.UpdateDodgeMod(total - applied);
		applied = total;
	}

	public override void Stack()
	{
		stacks++;
		SetDodge(_dodgeBoost + _hyperBoost * stacks);
		Refresh();
	}

	public override void SM_Dodge(Character attacker)
	{
		if (reference && target && target.GetIsAlive())
			reference.HyperThreadTriggered(this);
	}

	public override float EffectUpdate()
	{
		// Only the Hacker's own copy counts the Hacker's turns.
		if (target && target == caster)
		{
			if (RefreshCheck())
				return 0f;
			if (reference)
				reference.EffectEnded();
			RemoveEffect();
		}
		else if (!caster || !caster.GetIsAlive())
			RemoveEffect();
		return 0f;
	}

	public override void RemoveEffect()
	{
		SetDodge(0);
		Destroy(this);
	}
}
