/*
 * Changes a target's critical hit chance and critical damage for a number of turns. Init applies
 * both changes at once through UpdateCritMod, and RemoveEffect applies the negated values. The
 * countdown runs in SM_EffectLateUpdate, while EffectUpdate does nothing. The sign of amount
 * decides between buff and debuff display.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_ModCrit : Effect
{
	public float critDmgBoost;
	public EFFECT_ModCrit() {
	}
	public override void Start()
	{
		if (!this.isHidden)
		{
			if (this.amount >= 0)
			{
				// isBuff is set only when showAsBuff is false. The same pattern applies to
				// showAsDebuff below.
				if (!this.showAsBuff)
				{
					this.isBuff = true;
				}
				if (this.display_name == string.Empty)
				{
					this.display_name = "Focus";
				}
				if (this.display_description == string.Empty)
				{
					// An amount of 0.15 is shown as 15%. The absolute value keeps the sign out of
					// the text.
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to critically hit increased ", Mathf.Abs(Mathf.Round(this.amount * 100))), "%.");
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
					this.display_name = "Distraction";
				}
				if (this.display_description == string.Empty)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to critically hit decreased ", Mathf.Abs(Mathf.Round(this.amount * 100))), "%.");
				}
			}
		}
		this.origDescription = this.display_description;
		base.Start();
	}

	public override void Init(Character tar, Character cas, float cB, int dur)
	{
		// The shorter overload applies no change to critical damage.
		this.Init(tar, cas, cB, 0f, dur);
	}

	public override void Init(Character tar, Character cas, float cB, float cDb, int dur)
	{
		this.duration = dur;
		this.amount = cB;
		this.critDmgBoost = cDb;
		this.target = tar;
		this.caster = cas;
		this.target.UpdateCritMod(this.amount, this.critDmgBoost);
	}

	public override void SM_EffectLateUpdate()
	{
		if (this.isPersistent)
		{
			return;
		}
		this.duration--;
		if (this.duration <= 0)
		{
			this.RemoveEffect();
		}
		else
		{
			this.RefreshDescription();
		}
	}

	public override float EffectUpdate()
	{
		return 0;
	}

	public override void RemoveEffect()
	{
		// The removed flag keeps the negated values from being applied twice.
		if (this.removed)
		{
			return;
		}
		this.removed = true;
		// The change is undone only on a living target.
		if (this.target && this.target.GetIsAlive())
		{
			this.target.UpdateCritMod(-this.amount, -this.critDmgBoost);
		}
		UnityEngine.Object.Destroy(this);
	}
}
