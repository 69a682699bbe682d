/*
 * Applies a Security debuff that punishes its target for using Corruption or Deception abilities.
 * UsedAbility raises a flag. SM_EffectLateUpdate then deals amount as damage through the reference
 * ability if the flag is set, counts the duration down and clears the flag. EffectUpdate also
 * clears it.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Overwatch_Hacking : Effect
{
	private bool used;
	public Ability reference;

	public override void Init(Character tar, Character cas, float dam, int dur)
	{
		duration = dur;

		target = tar;
		caster = cas;
		amount = dam;
		isDebuff = true;

		elementType = ElementType.Security;
		display_name = "Overwatch";

		display_description = "Suffers " + Mathf.Round(amount) + " damage when using a Corruption or Deception ability. ";
		display_description += duration + " turn duration.";
	}

	public override float EffectUpdate()
	{
		used = false;
		return 0;
	}

	public override void SM_EffectLateUpdate()
	{
		if (used == true)
		{
		    if (target != null && target.GetIsAlive() == true)
		    {
		        target.SetDamageSource(display_name);
                reference.InflictDamageOverTime(target, caster, amount, false, false, true, elementType);
            }
	    }
		// Duration falls on every late update, whether or not damage was dealt, so Init with dur 2
		// removes the effect on the second call.
		duration--;
        if (duration <= 0)
            RemoveEffect();
        else
        {
            display_description = "Suffers " + Mathf.Round(amount) + " damage when using a Corruption or Deception ability. ";
            display_description += duration + " turn duration.";
        }
		used = false;
	}

	public override void UsedAbility(ElementType abilType)
	{
	    if (target != null)
	        if (abilType == ElementType.Corruption || abilType == ElementType.Deception)
	        {
	            print(target.GetName() + " used a " + abilType + " ability!");
		        used = true;
		    }
	}
}
