/*
 * Buff that applies damage-taken and damage-dealt modifiers for its duration and, when
 * maxHealthAmount is set, caps the incoming damage it counts. When isCaster is set, it tells
 * Ability_HitTheDeck that the effect ended on each update or on death.
 */
using UnityEngine;

[System.Serializable]
public class EFFECT_HitTheDeck : Effect 
{
	public float _dmgReduction;
	public float _dmgNerf;
	float damageTaken;
	public float maxHealthAmount;
	float damageMax;
	public bool isCaster;
	
	public Ability_HitTheDeck reference;
	
	public override void Init ()
	{
		target.UpdateDamageTakenMod(_dmgReduction);
		target.UpdateDamageMod(_dmgNerf);
		isBuff = true;
		display_name = "Hit The Deck!";
		display_description = "Hit the deck to reduce incoming damage ";
		damageTaken = 0;
		if (maxHealthAmount != 0)
			damageMax = Mathf.Round(target.hP_max*maxHealthAmount);
	}

	public override void RemoveEffect ()
	{
		target.UpdateDamageTakenMod(-_dmgReduction);
		target.UpdateDamageMod(-_dmgNerf);
		Destroy(this);
	}

	public override float IncomingAttack (Character attacker, float amount, ElementType type)
	{
		// Raw amounts accumulate, and once the total reaches damageMax each hit returns its
		// negative: max health 200 at 0.25 caps at 50, so hits of 30 then 25 make the second
		// return -25.
		if (damageMax > 0)
		{
			damageTaken += amount;
			if (damageTaken >= damageMax)
				return -amount;
		}
		return 0;
	}

	public override void TargetDied (Character t)
	{
		var doo = true;
		if (isCaster == doo)
		{
			reference.EffectEnded();
		}
	}
	
	public override float EffectUpdate ()
	{
		var doo = true;
		if (isCaster == doo)
		{
			reference.EffectEnded();
		}
		return _effectDelay;
	}
}
