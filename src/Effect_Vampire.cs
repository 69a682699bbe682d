/*
 * Drains life: each time SM_CausedHealthDamage reports damage d, the caster is healed by d times
 * |amount|. A positive amount shows the effect as a buff on the caster, and any other amount shows
 * it as a debuff that names the caster. Duration is stored one higher than given and counts down
 * in the late update.
 */
using UnityEngine;
using Random=UnityEngine.Random;

[System.Serializable]
public class EFFECT_Vampire : Effect
{
	public EFFECT_Vampire() {}
		
	override public void Start()
	{
		if(!isHidden)
		{
			if(amount > 0)
			{
				// Moves the effect onto the caster, which makes the heal appear as the caster's
				// own buff.
				if(caster) target = caster;
				if(!showAsBuff) isBuff = true;
				if(display_name == string.Empty) display_name = "Life Drain";
				if(display_description == string.Empty)
				{
					display_description = "Healing for " + Mathf.Round(amount*100) + "% of damage dealt" ;
					if(!isPersistent)
					{
						if(duration >0)
						{
							if(duration == 1)
								display_description += " for " + duration + " turn. ";
							else
								display_description += " for " + duration + " turns. ";
						}
						else display_description += ". ";
					}
					else display_description += ". ";
				}
			}
			else
			{
				if(!showAsDebuff) isDebuff = true;
				if(display_name == string.Empty) display_name = "Vampire";
				if(display_description == string.Empty)
				{
					display_description = "Healing " + caster.GetName() + " for " + Mathf.Round(Mathf.Abs(amount)*100) + "% of damage dealt" ;
					if(!isPersistent)
					{
						if(duration >0)
						{
							if(duration == 1)
								display_description += " for " + duration + " turn. ";
							else
								display_description += " for " + duration + " turns. ";
						}
						else display_description += ". ";
					}
					else display_description += ". ";
				}
			}
		}
		base.Start();
	}
	override public void SM_CausedHealthDamage(int d)
	{
		// d 40 with amount -0.25 heals 10; the cast to int drops any fraction.
		float heal = d*Mathf.Abs(amount);
		if(heal > 0)
		{
			caster.RestoreHealth((int)heal, display_name);
			Debug.Log(display_name + " heals " + caster.GetName() + " for " + heal);
		}
	}
	override public void Init(Character tar, Character cas, float amo, int dur)
	{
		// The extra turn means dur 3 is removed on the fourth late update, when the count reaches
		// 0.
		duration = dur + 1;
		amount = amo;
		target = tar;
		caster = cas;
	}
	override public float EffectUpdate()
	{
		return 0;
	}
	override public void  SM_EffectLateUpdate()
	{
		if(isPersistent) return;
		if(!isPersistent)
		{
			duration --;
			if(duration <= 0)
				RemoveEffect();
		}
	}
	
	override public void RemoveEffect()
	{
		Destroy (this);
	}
}
