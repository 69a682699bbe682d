using System;
using UnityEngine;

/// <summary>
/// Madness from Whispers: at each of the target's turns for duration turns the ability picks a
/// random Charm, Confuse, Stun or damage. When it runs out the component stays as immunity, which
/// the ability reads as "already mad". Shaped like EFFECT_FearAura1.
/// </summary>
[Serializable]
public class EFFECT_Madness : Effect
{
	public Ability_DarkWhispers reference;

	public bool isImmune;

	public virtual void Init(Character t, Character c, Ability_DarkWhispers a, int dur)
	{
		target = t;
		caster = c;
		reference = a;
		duration = dur;
		isImmune = false;
		internal_name = "MADNESS";
		Refresh();
	}

	private void Refresh()
	{
		if (isImmune)
		{
			isDebuff = false;
			showAsBuff = true;
			display_name = "Madness Immunity";
			display_description = "Immune to madness.";
		}
		else
		{
			isDebuff = true;
			display_name = "Madness";
			display_description = "Each turn, randomly Charmed, Confused, Stunned or damaged.\n" + duration + " turn duration. ";
		}
	}

	public override void Start()
	{
		Refresh();
		base.Start();
	}

	public override float EffectUpdate()
	{
		if (isImmune || !target)
			return 0;
		if (!target.GetIsAlive())
			return 0;

		if (reference)
			reference.MadnessOn(target);

		duration--;
		if (duration <= 0)
		{
			isImmune = true;
			isPersistent = true;
			if (target)
				target.UpdateTab();
		}
		Refresh();
		return 0.5f;
	}

	/// <summary>
	/// Removing the madness (a cleanse, for example) leaves the immunity behind; removing the
	/// immunity, or madness on a dead target, destroys the component.
	/// </summary>
	public override void RemoveEffect()
	{
		if (!isImmune && target && target.GetIsAlive())
		{
			isImmune = true;
			isPersistent = true;
			duration = 0;
			Refresh();
			return;
		}
		Destroy(this);
	}
}
