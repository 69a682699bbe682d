using System;
using UnityEngine;

/// <summary>
/// Cripple debuff on a stunned target: the damage it deals changes by nerf (negative, so -0.1
/// deals 10% less), and the change fades by fade of itself at each of its turns for 5 turns.
/// From rank 2 (crippleCrit) the target cannot critically hit, and from rank 3 (crippleBlind) it is
/// Blinded each turn. Shaped like EFFECT_Corrupt.
/// </summary>
[Serializable]
public class EFFECT_Cripple : Effect
{
	public Ability_Cripple reference;

	public float nerf;

	public float fade;

	public bool crippleCrit;

	public bool crippleBlind;

	private float applied;

	private bool critBlocked;

	public override void Init(Character t, Character c)
	{
		target = t;
		caster = c;
		duration = 5;

		internal_name = "CRIPPLE";
		display_name = "Crippled";
		isDebuff = true;

		if (!target)
			return;
		SetNerf(nerf);
		// A crit chance lowered by 1 (100%) leaves none.
		if (crippleCrit && !critBlocked)
		{
			critBlocked = true;
			target.UpdateCritMod(-1f);
		}
		Refresh();
	}

	private void SetNerf(float value)
	{
		if (target)
			target.UpdateDamageMod(value - applied);
		applied = value;
	}

	private void Refresh()
	{
		display_description = "Damage dealt reduced " + Mathf.Abs(Mathf.Round(applied * 100)) + "%.";
		if (critBlocked)
			display_description += " Cannot critically hit.";
		display_description += "\n" + duration + " turn duration. ";
	}

	public override float EffectUpdate()
	{
		if (!target)
			return 0;
		if (!target.GetIsAlive())
		{
			RemoveEffect();
			return 0;
		}

		if (crippleBlind && reference)
			reference.ApplyBlind(target, caster);

		// Example: -0.1 fading by 0.2 gives -0.08, then -0.064.
		SetNerf(applied * (1 - fade));
		duration--;
		if (duration <= 0)
			RemoveEffect();
		else
			Refresh();
		return 0;
	}

	public override void RemoveEffect()
	{
		SetNerf(0);
		if (critBlocked && target)
			target.UpdateCritMod(1f);
		critBlocked = false;
		Destroy(this);
	}
}
