/*
 * Raises or lowers a target's dodge chance for a number of turns. Init reads whether combat is in
 * hacking mode, which picks Evade or dodge wording, and applies amount through UpdateDodgeMod.
 * RemoveEffect applies the negative of amount. Unlike the other modifier effects here, the
 * countdown runs in EffectUpdate.
 */
using UnityEngine;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_ModDodge : Effect
{
	private bool isHacking;
	public EFFECT_ModDodge() {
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
					this.display_name = "Agile";
				}
				if (this.display_description == string.Empty)
				{
					if (this.isHacking)
					{
						// amount is shown as it is, not scaled, so 10 reads as 10%.
						this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to Evade boosted ", Mathf.Abs(this.amount)), "%.");
					}
					else
					{
						this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to dodge boosted ", Mathf.Abs(this.amount)), "%.");
					}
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
					this.display_name = "Sluggish";
				}
				if (this.display_description == string.Empty)
				{
					if (this.isHacking)
					{
						this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to Evade decreased ", Mathf.Abs(this.amount)), "%.");
					}
					else
					{
						this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to dodge decreased ", Mathf.Abs(this.amount)), "%.");
					}
				}
			}
		}
		this.origDescription = this.display_description;
		base.Start();
	}

	public override void Init(Character tar, Character cas, int amo, int dur)
	{
		this.Init(tar, cas, (float)amo, dur);
	}

	public override void Init(Character tar, Character cas, float amo, int dur)
	{
		this.duration = dur;
		this.amount = amo;
		this.target = tar;
		this.caster = cas;
		// The mode is read once at Init, so a later change of mode does not change the wording.
		this.isHacking = CombatManager.GetInstance().GetIsHacking();
		this.target.UpdateDodgeMod(this.amount);
	}

	public override float EffectUpdate()
	{
		float delay;
		if (this.isPersistent)
		{
			delay = 0f;
		}
		else
		{
			if (!this.isPersistent)
			{
				this.duration--;
				if (this.duration <= 0)
				{
					this.RemoveEffect();
					return 0f;
				}
			}
			this.RefreshDescription();
			// Returns the base delay while turns remain, and zero when the effect is persistent or
			// has just been removed.
			delay = this._effectDelay;
		}
		return(float)delay;
	}

	public override void RemoveEffect()
	{
		if (this.target)
		{
			// The change is reversed whenever the target exists. The component is destroyed either
			// way.
			this.target.UpdateDodgeMod(-this.amount);
		}
		UnityEngine.Object.Destroy(this);
	}
}
