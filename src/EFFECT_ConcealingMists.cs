/*
 * Dodge buff. Init applies dodgeBoost to the target's dodge modifier, and RemoveEffect takes it
 * back. Each dodge can heal the bearer, report mob attackers and stealth triggers to the ability,
 * and start the ability's AllyDodged routine. Duration counts down each turn.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_ConcealingMists : Effect
{
	public int dodgeBoost;
	public int dodgeLoss;
	public bool stealth;
	public float heal;
	public Ability_ConcealingMists reference;
	
	public EFFECT_ConcealingMists() { dodgeBoost = -1; }

	public override void Start()
	{
		RefreshDisplay();		
		base.Start();
	}
	
	private void RefreshDisplay()
	{
		isBuff = true;
		display_name = "Concealing Mists";
		// Abs keeps the text positive whatever the boost's sign; the default boost is -1.
		display_description =  "Chance to dodge boosted by " + Mathf.Abs(dodgeBoost) + "%. Reduced by " + dodgeLoss + "% for all allies when a dodge occurs. ";
		if(heal > 0)
			display_description += "\nHeal for " + Mathf.Round(heal * 100) + "% of max health when you dodge.";
		if(stealth)
			display_description += "\nDodging reduces the Time Units of " + caster.GetName() + " by 5.";
	}
	
	public override void Init()
	{
		target.UpdateDodgeMod(dodgeBoost);
	}
	
	public override void SM_Dodge(Character attacker)
	{
		if(heal > 0 && target && target.GetIsAlive())
			target.RestoreHealth((int)Mathf.Ceil(target.GetMaxHealth() * heal), display_name);
		if(reference)
		{
			if(attacker && attacker.GetIsMob())
			{
				reference.ConcealingMistDodge(attacker);
			}
			if(stealth)
				reference.ConcealingMistsTriggered();
			StartCoroutine(reference.AllyDodged(dodgeBoost, duration));
		}
	}
	
	public override float EffectUpdate()
	{
		duration--;
		if(duration <= 0) RemoveEffect();
		return 0;
	}
	
	public override void RemoveEffect()
	{
		// Reverses exactly what Init applied, so dodgeBoost must not change between the two calls.
		if(target) target.UpdateDodgeMod(-dodgeBoost);
		Destroy(this);
	}

}
