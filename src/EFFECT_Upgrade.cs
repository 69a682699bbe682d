/*
 * Boosts the target's damage dealt and can cut damage taken, either for the rest of battle or for
 * duration turns when isTemp is set. Start applies dmgBoost, a positive dmgShield and a one-turn
 * dmgImmediate. The first EffectUpdate takes dmgImmediate back and zeroes it, so later updates and
 * RemoveEffect do not take it back again. RemoveEffect reverses dmgBoost and dmgShield.
 */
using Boo.Lang.Runtime;
using UnityEngine;

[System.Serializable]
public class EFFECT_Upgrade : Effect
{
	public float dmgBoost;

	public float dmgShield;

	public int level;

	public float dmgImmediate;

	public bool isTemp;

	public EFFECT_Upgrade()
	{
	}

	public override void Start()
	{
		if ((bool)target)
		{
			showAsBuff = true;
			if (display_name == string.Empty)
			{
				display_name = "Upgrade";
			}
			display_description = "Damage dealt boosted " + Mathf.Round(dmgBoost * 100) + "%";
			if (!isTemp)
			{
				display_description += " for the remainder of battle.";
			}
			else
			{
				display_description += ".";
			}
			if (!(dmgShield <= 0))
			{
				display_description = display_description + "\nDamage taken reduced by " + Mathf.Round(dmgShield * 100) + "%.";
				// Only a positive shield is applied; for example, 0.2 lowers damage taken by 0.2
				// and the text reads 20%.
				target.UpdateDamageTakenMod(0f - dmgShield);
			}
			if (isTemp)
			{
				display_description = display_description + "\n" + duration + " turn duration. ";
			}
			target.UpdateDamageMod(dmgBoost);
			if (!(dmgImmediate <= 0))
			{
				target.UpdateDamageMod(dmgImmediate);
			}
		}
		base.Start();
	}

	public override float EffectUpdate()
	{
		if ((bool)target && !(dmgImmediate <= 0))
		{
			target.UpdateDamageMod(0f - dmgImmediate);
			dmgImmediate = 0f;
		}
		if (isTemp)
		{
			duration--;
			if (duration <= 0)
			{
				RemoveEffect();
			}
		}
		return 0f;
	}

	public override void RemoveEffect()
	{
		if ((bool)target)
		{
			target.UpdateDamageMod(0f - dmgBoost);
			target.UpdateDamageTakenMod(dmgShield);
			if (!(dmgImmediate <= 0))
			{
				target.UpdateDamageMod(0f - dmgImmediate);
				dmgImmediate = 0f;
			}
		}
		Destroy(this);
	}
}
