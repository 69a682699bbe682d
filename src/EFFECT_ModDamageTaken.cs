/*
 * Raises or lowers the damage a target takes. Init applies amount through UpdateDamageTakenMod,
 * and RemoveEffect applies its negative once. Each turn, SM_EffectLateUpdate can shift the amount
 * by fade and counts the duration down. A positive amount shows as the debuff Frailty and a
 * negative one as the buff Reinforce.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_ModDamageTaken : Effect
{
	public float fade;
	public EFFECT_ModDamageTaken() {
	}
	public override void Start()
	{
		if (!this.isHidden)
		{
			if (this.amount >= 0)
			{
				if (!this.showAsDebuff)
				{
					this.isDebuff = true;
				}
				if (this.display_name == string.Empty)
				{
					this.display_name = "Frailty";
				}
				if (this.display_description == string.Empty)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Damage taken increased ", Mathf.Round(Mathf.Abs(this.amount) * 100)), "%.");
				}
			}
			else
			{
				if (!this.showAsBuff)
				{
					this.isBuff = true;
				}
				if (this.display_name == string.Empty)
				{
					this.display_name = "Reinforce";
				}
				if (this.display_description == string.Empty)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Damage taken decreased ", Mathf.Round(Mathf.Abs(this.amount) * 100)), "%.");
				}
			}
		}
		this.origDescription = this.display_description;
		this.RefreshDescription();
		base.Start();
	}

	public override void Init(Character tar, Character cas, float amo, int dur)
	{
		this.duration = dur;
		this.amount = amo;
		this.target = tar;
		this.caster = cas;
		this.target.UpdateDamageTakenMod(this.amount);
	}

	public override float EffectUpdate()
	{
		return 0;
	}

	public override void SM_EffectLateUpdate()
	{
		// The old change is removed and the shifted one applied, so the target carries only the
		// current amount. With amount -0.3 and fade 0.1 it becomes -0.2. A previous amount of zero
		// or more ends the effect instead, with amount set to 0 so that removal subtracts nothing
		// further.
		if (this.fade != 0)
		{
			float previousAmount = this.amount;
			this.target.UpdateDamageTakenMod(-this.amount);
			this.amount = previousAmount + this.fade;
			if (!(previousAmount < 0))
			{
				this.amount = 0;
				this.RemoveEffect();
				return;
			}
			this.target.UpdateDamageTakenMod(this.amount);
		}
		if (this.isPersistent)
		{
			return;
		}
		if (!this.isPersistent)
		{
			this.duration--;
			if (this.duration <= 0)
			{
				this.RemoveEffect();
			}
		}
		this.RefreshDescription();
	}

	public override void RemoveEffect()
	{
		if (!this.removed)
		{
			this.removed = true;
			this.target.UpdateDamageTakenMod(-this.amount);
			UnityEngine.Object.Destroy(this);
		}
	}
}
