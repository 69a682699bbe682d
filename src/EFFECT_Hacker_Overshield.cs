using System;
using UnityEngine;

/// <summary>
/// Overcharge buff on an ally: the ally's shield absorbs amount more damage (a fraction, so 0.5
/// is 50%) and from rank 2 the ally deals dmgBoost more damage. It lasts until the Hacker's next
/// turn: the copy on the Hacker ends them all through the ability, unless a timed-release
/// refresh keeps them for another turn. Shaped like EFFECT_EngineerOvershield.
/// </summary>
[Serializable]
public class EFFECT_Hacker_Overshield : Effect
{
	public float dmgBoost;

	public Ability_Overcharge reference;

	private Item_Shield shield;

	private bool applied;

	public override void Start()
	{
		isBuff = true;
		display_name = "Overcharge";
		display_description = "Damage absorbed by shields boosted " + Mathf.Round(amount * 100) + "%.";
		if (dmgBoost > 0)
			display_description += "\nDamage dealt boosted " + Mathf.Round(dmgBoost * 100) + "%.";
		base.Start();
	}

	public virtual void Init(Character t, Character c, float shieldBoost)
	{
		target = t;
		caster = c;
		amount = shieldBoost;
		duration = 1;
		if (applied || !target)
			return;
		applied = true;
		shield = target.Inventory ? target.Inventory.GetShield() : null;
		if (shield)
			shield.UpdateDamageMod(amount);
		if (dmgBoost > 0)
			target.UpdateDamageMod(dmgBoost);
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
		if (applied)
		{
			applied = false;
			if (shield)
				shield.UpdateDamageMod(-amount);
			if (target && dmgBoost > 0)
				target.UpdateDamageMod(-dmgBoost);
		}
		Destroy(this);
	}
}
