/*
 * Changes how likely a target is to be critically hit and how much critical damage it takes. Init
 * applies both changes to the target, and RemoveEffect applies their negatives.
 * SM_EffectLateUpdate counts turns down and rebuilds the description through Refresh. Init does
 * not set _critDmgTakeMod, so it must already hold its value when Init runs.
 */
using UnityEngine;
using System.Linq;
using System;

using Boo.Lang.Runtime;
using UnityScript.Lang;

[System.Serializable]
public class EFFECT_ModCritResistance : Effect
{
	/// <summary>
	/// The sign picks buff or debuff in Start. A negative value is described as a boost.
	/// </summary>
	public float _critMod;
	public float _critDmgTakeMod;
	public EFFECT_ModCritResistance() {
	}
	public override void Start()
	{
		EFFECT_ModCritResistance local = this;
		if (this._critMod >= 0)
		{
			if (!this.showAsBuff)
			{
				this.isBuff = true;
			}
			if (this.display_name == string.Empty)
			{
				this.display_name = "Resilience";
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
				this.display_name = "Frailty";
			}
		}
		local.Refresh();
		base.Start();
	}

	private void Refresh()
	{
		if (!this.isHidden)
		{
			this.display_description = string.Empty;
			// A negative _critMod reads as boosted and a positive one as decreased. Zero adds no
			// clause.
			if (!(this._critMod >= 0))
			{
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to be crit boosted ", Mathf.Abs(Mathf.Round(this._critMod * 100))), "%");
			}
			else if (!(this._critMod <= 0))
			{
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("Chance to be crit decreased ", Mathf.Abs(Mathf.Round(this._critMod * 100))), "%");
			}
			// Only a positive _critDmgTakeMod appears in the text. With _critMod 0.1,
			// _critDmgTakeMod 0.5 and duration 2, the result is "Chance to be crit decreased 10%
			// and damage from crits boosted 50% for 2 turns. ". With _critMod 0, the text starts
			// "Damage from crits".
			if (!(this._critDmgTakeMod <= 0))
			{
				if (this._critMod != 0)
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.display_description, " and d");
				}
				else
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.display_description, "D");
				}
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.display_description, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition("amage from crits boosted ", Mathf.Round(this._critDmgTakeMod * 100)), "%"));
			}
			if (!this.isPersistent)
			{
				if (this.duration > 0)
				{
					if (this.duration == 1)
					{
						// Singular wording is used when one turn remains.
						this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.display_description, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(" for ", this.duration), " turn. "));
					}
					else
					{
						this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.display_description, Boo.Lang.Runtime.RuntimeServices.op_Addition(Boo.Lang.Runtime.RuntimeServices.op_Addition(" for ", this.duration), " turns. "));
					}
				}
				else
				{
					this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.display_description, ". ");
				}
			}
			else
			{
				this.display_description = Boo.Lang.Runtime.RuntimeServices.op_Addition(this.display_description, ". ");
			}
		}
	}

	public override void Init(Character tar, Character cas, float cB, int dur)
	{
		this.duration = dur;
		this._critMod = cB;
		this.target = tar;
		this.caster = cas;
		this.target.UpdateCritResistanceMod(this._critMod);
		this.target.UpdateCritDamageTake(this._critDmgTakeMod);
	}

	public override void SM_EffectLateUpdate()
	{
		EFFECT_ModCritResistance local = this;
		if (!this.isPersistent)
		{
			this.duration--;
			if (this.duration <= 0)
			{
				this.RemoveEffect();
				return;
			}
		}
		local.Refresh();
	}

	public override float EffectUpdate()
	{
		return 0;
	}

	public override void RemoveEffect()
	{
		// Both changes are reversed whenever the target still exists, alive or not.
		if (this.target)
		{
			this.target.UpdateCritResistanceMod(-this._critMod);
			this.target.UpdateCritDamageTake(-this._critDmgTakeMod);
		}
		UnityEngine.Object.Destroy(this);
	}
}
