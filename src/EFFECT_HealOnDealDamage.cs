/*
 * Curses a target so that the health damage it deals heals the caster by a fraction of that
 * damage. Start drops the effect when either character is missing. EffectUpdate removes it when
 * either character dies and otherwise counts turns down. SM_CausedHealthDamage does the healing.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_HealOnDealDamage : Effect
{
	public GameObject battleIconParticle;
	public EFFECT_HealOnDealDamage() {
	}

	public override void Init(Character t, Character c, float amo, int dur)
	{
		this.target = t;
		this.caster = c;
		this.amount = amo;
		this.duration = dur;
	}

	public override void Start()
	{
		if (this.caster == null || this.target == null)
		{
			this.RemoveEffect();
			return;
		}
		this.isDebuff = true;
		if (this.display_name == string.Empty)
		{
			this.display_name = "Cursed Healing";
		}
		if (this.display_description == string.Empty)
		{
			// amount is a fraction shown as a percent, so 0.25 reads as 25%.
			this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Cursed to heal ", this.caster.GetName()), " for "), Mathf.Round(this.amount * 100)), "% of damage dealt.");
		}
		this.origDescription = this.display_description;
		this.RefreshDescription();
		if (this.battleIconParticle)
		{
			this.SpawnParticle(this.battleIconParticle, this.target);
		}
		base.Start();
	}

	public override float EffectUpdate()
	{
		float delay;
		if (this.caster == null || this.target == null)
		{
			this.RemoveEffect();
			delay = 0f;
		}
		else if (!this.caster.GetIsAlive() || !this.target.GetIsAlive())
		{
			this.RemoveEffect();
			delay = 0f;
		}
		else
		{
			// Removal waits for the update after the counter reaches zero, so duration 2 lasts
			// through three updates.
			if (this.duration > 0)
			{
				this.duration--;
				this.RefreshDescription();
			}
			else
			{
				this.RemoveEffect();
			}
			delay = 0f;
		}
		return(float)delay;
	}

	public override void SM_CausedHealthDamage(int healthDamage)
	{
		if (this.caster && this.caster.GetIsAlive())
		{
			// Damage of 7 with amount 0.25 gives 1.75, truncated to 1. The sign of the damage
			// value is ignored.
			this.caster.RestoreHealth((int)(Mathf.Abs(healthDamage) * this.amount), this.display_name);
		}
	}
}
