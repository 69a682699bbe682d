/*
 * Debuff naming one caster as the hunter of its target: only attacks and crit checks where that
 * caster hits this target get dmgMod, critBoost and critDmgBoost. CritDamageCheck adds
 * critDmgBoost only while critBoost is positive, and the description lists just the positive
 * bonuses.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_Hunted : Effect {

	public float dmgMod;
	public float critBoost;
	public float critDmgBoost;

	public override void Init (Character t, Character c, int stack)
	{
		target = t;
		caster = c;
		// The stack count only changes the numeral in the name; Init leaves the bonus fields
		// unchanged.
		display_name = "Hunter Killer " + TextFormatter.IntToNumeral (stack);
		RefreshDisplay ();
	}

	public override float CritCheck (Character t, Character c)
	{
		if (caster && target && t && c && c == caster && t == target)
			return critBoost;
		else
			return 0;
	}

	public override float IncomingAttack (Character attacker, float amount, ElementType type)
	{
		if (caster && target && attacker && attacker == caster)
			return Mathf.Round (amount * dmgMod);
		else
			return 0;
	}

	public override float CritDamageCheck (Character t, Character c)
	{
		if (critBoost > 0)
			if (caster && target && t && c && c == caster && t == target)
				return critDmgBoost;
			else
				return 0;
		else
			return 0;
	}

	private void RefreshDisplay(){
		display_description = "Being hunted by " + caster.GetName () + "...";
		if(dmgMod > 0)
			display_description += "\nDamage against this target is boosted " + Mathf.Round(dmgMod * 100) + "%.";
		if(critBoost > 0)
			display_description += "\nCrit chance against this target is boosted " + Mathf.Round(critBoost * 100) + "%.";
		if(critDmgBoost > 0)
			display_description += "\nCrit damage against this target is boosted " + Mathf.Round(critDmgBoost * 100) + "%.";
	}

	public override void Start ()
	{
		showAsDebuff = true;
		base.Start ();
	}
}
