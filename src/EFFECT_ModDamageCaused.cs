/*
 * Raises or lowers the damage a target deals for a number of turns. Init applies amount through
 * UpdateDamageMod, and RemoveEffect applies its negative once, guarded by the removed flag. The
 * countdown runs in SM_EffectLateUpdate. An effect whose internal name is TORPOR also lowers crit
 * by 100 and gives it back on removal.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_ModDamageCaused : Effect
{
	public EFFECT_ModDamageCaused() {
	}
	public override void Start()
	{
		if (!this.isHidden)
		{
			if (this.amount >= 0)
			{
				if (!this.showAsBuff)
				{
					this.isBuff = true;
				}
				if (this.display_name == string.Empty)
				{
					this.display_name = "Might";
				}
				if (this.display_description == string.Empty)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Damage dealt increased ", Mathf.Round(this.amount * 100)), "%.");
				}
			}
			else
			{
				if (!this.showAsDebuff)
				{
					this.isDebuff = true;
				}
				if (this.display_name == string.Empty)
				{
					this.display_name = "Weakness";
				}
				if (this.display_description == string.Empty)
				{
					// An amount of -0.2 reads as decreased 20%.
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Damage dealt decreased ", Mathf.Round(Mathf.Abs(this.amount) * 100)), "%.");
				}
			}
		}
		this.origDescription = this.display_description;
		base.Start();
	}

	public override void Init(Character tar, Character cas, float amo, int dur)
	{
		this.duration = dur;
		this.amount = amo;
		this.target = tar;
		this.caster = cas;
		this.target.UpdateDamageMod(this.amount);
		if (this.internal_name == "TORPOR")
		{
			this.target.UpdateCritMod(-100);
		}
	}

	public override void SM_EffectLateUpdate()
	{
		// Persistent effects never count down or refresh their text here.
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
				return;
			}
		}
		this.RefreshDescription();
	}

	public override float EffectUpdate()
	{
		return 0;
	}

	public override void RemoveEffect()
	{
		if (!this.removed)
		{
			this.removed = true;
			// Without a target nothing is reversed, but the component is still destroyed.
			if (this.target)
			{
				this.target.UpdateDamageMod(-this.amount);
				if (this.internal_name == "TORPOR")
				{
					this.target.UpdateCritMod(100);
				}
			}
			UnityEngine.Object.Destroy(this);
		}
	}
}
