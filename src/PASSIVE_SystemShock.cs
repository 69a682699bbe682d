/*
 * Turns a count of the caster's shots into a stacking hit-chance bonus, and adds virus stacks to
 * targets on hits or crits. ShotFired raises the shot counter and ResetShots clears it;
 * ShotComplete reads the counter but never clears it. ApplyStack adds the target effect on first
 * use and removes it once the effect reports true.
 */
using System;
using UnityEngine;

[System.Serializable]
public class PASSIVE_SystemShock : MonoBehaviour
{
	public int abilityLevel;
	public Ability_SystemShock reference;
	public Character caster;
	public int stackMax;
	public string _displayName = "System Shock";
	int shotStack;
	public int hackuracy;
	public int duration;

	public virtual void ResetShots()
	{
		shotStack = 0;
	}

	public virtual void ShotFired()
	{
		shotStack++;
	}

	public virtual void ShotComplete()
	{
		// Example: 3 shots with hackuracy 5 give 15.
		float hackChance = shotStack * hackuracy;
		
		if (hackChance > 0) 
		{
			EFFECT_ModHitChance[] hacks = caster.gameObject.GetComponents<EFFECT_ModHitChance>();
			foreach(EFFECT_ModHitChance hack in hacks)
			{
				if(hack)
				{
					if(hack.internal_name == "Hackuracy")
					{
						// An existing bonus is folded into the new one, so an old 10 plus 15
						// becomes a single 25 effect. Only the first match is merged.
						hackChance += hack.amount;
						hack.RemoveEffect();
						break;
					}
				}
			}
			
			EFFECT_ModHitChance hackEffect = caster.gameObject.AddComponent<EFFECT_ModHitChance>();
			hackEffect.Init(caster, caster, hackChance, duration);
			hackEffect.internal_name = "Hackuracy";
			hackEffect.display_name = "Hackuracy";
			hackEffect.display_description = "Chance to hit increased by " + hackChance + "%. " + duration + " turn duration. ";
		}
	}

	public virtual void Awake()
	{
		if (!caster)
			caster = gameObject.GetComponent<Character> ();
	}

	//called on crit
	public virtual bool ApplyCritStack(Character target)
	{
		// Crits add stacks only from level 3.
		if (abilityLevel >= 3) {
			return ApplyStack (target);
		} else
			return false;
	}

	public virtual bool ApplyStack(Character target)
	{
		// No stack is applied at level 0.
		if (abilityLevel == 0)
			return false;

		EFFECT_SystemShock virusScript = target.gameObject.GetComponent<EFFECT_SystemShock> ();
		if (!virusScript) {
			virusScript = target.gameObject.AddComponent<EFFECT_SystemShock> ();
			virusScript.reference = reference;
			virusScript.caster = caster;
			virusScript.stackMax = stackMax;
			virusScript.passive = this;
		}
		
		if(virusScript.ApplyStack())
		{
			virusScript.RemoveEffect();
			return true;
		}
		else
		{
			return false;
		}
	}
	
	public virtual void Main()
	{

	}
}
