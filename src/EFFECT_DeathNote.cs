/*
 * Death note mark. On an enemy, each critical hit by its caster rolls against the stack count as a
 * percent chance. On success it kills the target outright or, in boss mode, deals Meta damage
 * through refAbility, then removes itself. A copy on the caster stays hidden and relays
 * SM_DeathNote to the assassinate ability.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_DeathNote : Effect
{
	public Ability_Assassinate reference;
	public Ability refAbility;
	public bool bossMode;
	
	public override void Start()
	{
		RefreshDisplay();
		base.Start();
	}
	
	private void RefreshDisplay()
	{
		if(caster == target)
			isHidden = true;
		else
		{
			isDebuff = true;
			
			// The mark removes itself once either side is missing or dead, and re-checks every
			// turn through EffectUpdate.
			if(!caster) RemoveEffect();
			else if(!target) RemoveEffect();
			else if(!caster.GetIsAlive()) RemoveEffect();
			else if(!target.GetIsAlive()) RemoveEffect();
			else
			{
				display_name = "Death Note";
				display_description = "Critical hits from " + caster.GetName() + " have a chance to kill common enemies instantly.";
			}
		}
	}
	
	public virtual void SM_DeathNote(Character t)
	{
		if(target == caster && reference)
			reference.DeathNoteAdded(t);
	}
	
	public override void SM_WasCritBy(Character attacker)
	{
		if(!caster) RemoveEffect();
		else if(!caster.GetIsAlive()) RemoveEffect();
		else
		{
			if(caster == target) return;
			if(attacker && attacker == caster && attacker.GetIsAlive())
			{
				int numstacks = GetStackCount();								// get hit %
				// Integer Range excludes the maximum, so rnd is 1 to 100; with 3 stacks the chance
				// is 3%.
				int rnd = UnityEngine.Random.Range(1,101);						// get random
				if(rnd <= numstacks)											// check for occurance
				{
					Debug.Log("Death Note : " + rnd + " <= " + numstacks + "...");
					Debug.Log("Death Note written for " + target.GetName() + "!!!");
					target.SetDamageSource("Death Note");
					// Source name and lastAttacker are recorded on the target before it dies or is
					// hit.
					target.lastAttacker = caster;
					
					if(!bossMode)
						target.DoDeath();
					else if(refAbility)
					{
						refAbility.SetCasterAndTarget(caster, target);
						// Boss damage is a float roll between the dmgMin and dmgMax that the
						// reference ability computes for its caster and target.
						refAbility.CalculateDamageRange(4);
						float dmg = UnityEngine.Random.Range(refAbility.dmgMin, refAbility.dmgMax);
						Debug.Log("Death Note on " + target.GetName() + " dmg : " + dmg);
						refAbility.InflictDamage(target, caster, dmg, false, false, true, ElementType.Meta);
					}
						
					RemoveEffect();
				}
			}
		}
	}
	
	public override void RemoveEffect()
	{
		// The removed flag means repeated calls, such as from both RefreshDisplay and a crit,
		// destroy only once.
		if(removed) return;
		removed = true;
		Destroy(this);
	}
	
	public override float EffectUpdate()
	{	
		RefreshDisplay();
		return 0;
	}

}
