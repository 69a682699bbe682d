/*
 * Shifts a character's armor block modifier by a signed fraction for a number of turns, and undoes
 * the same shift on removal. The four-argument Init only stores target, caster, amount and
 * duration. The parameterless Init then applies amount through SetArmorMod, and RemoveEffect
 * applies its negation, so amount must not change in between. Each EffectUpdate on a
 * non-persistent effect uses up one turn, then either removes the effect or reruns Start.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EFFECT_DegradeArmor : Effect
{
	public override void Init()
	{
		target.SetArmorMod(amount);
	}

	public override void Init(Character t, Character c, float mod, int d)
	{
		target = t;
		caster = c;
		amount = mod;
		duration = d;
	}

	public override float EffectUpdate()
	{
		if (!isPersistent)
		{
			duration--;
			if (duration <= 0)
			{
				RemoveEffect();
			}
			else
			{
				Start();
			}
		}
		return 0f;
	}

	public override void Start()
	{
		if (!isHidden)
		{
			// A negative amount is labeled a debuff; for amount -0.25 the default text reads
			// "Armor block value reduced 25%", while zero or more counts as a buff.
			if (!(amount >= 0))
			{
				if (!showAsDebuff)
				{
					isDebuff = true;
				}
				if (display_name == string.Empty)
				{
					display_name = "Armor Degraded";
				}
				if (display_description == string.Empty)
				{
					display_description = "Armor block value reduced " + Mathf.Round(Mathf.Abs(amount) * 100) + "%";
					if (!isPersistent)
					{
						if (duration > 0)
						{
							display_description = (duration != 1) ? (display_description + " for " + duration + " turns. ") : (display_description + " for " + duration + " turn. ");
						}
						else
						{
							display_description += ". ";
						}
					}
					else
					{
						display_description += ". ";
					}
				}
			}
			else
			{
				if (!showAsBuff)
				{
					isBuff = true;
				}
				if (display_name == string.Empty)
				{
					display_name = "Armor Enhanced";
				}
				if (display_description == string.Empty)
				{
					display_description = "Armor block value increased by " + Mathf.Round(amount * 100) + "%";
					if (!isPersistent)
					{
						if (duration > 0)
						{
							display_description = (duration != 1) ? (display_description + " for " + duration + " turns. ") : (display_description + " for " + duration + " turn. ");
						}
						else
						{
							display_description += ". ";
						}
					}
					else
					{
						display_description += ". ";
					}
				}
			}
		}
		base.Start();
	}

	public override void RemoveEffect()
	{
		if ((bool)target)
		{
			target.SetArmorMod(0f - amount);
		}
		Destroy(this);
	}
}
