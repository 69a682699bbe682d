/*
 * Passive effect for Relentless. ApplyBuff heals the character, and EffectUpdate can regenerate
 * health. On Shutdown, while the character lives, it applies damage reduction, taunts every mob
 * and, from rank 3, purges debuffs. At rank 0 or below the effect is hidden, and ApplyBuff and
 * Shutdown do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PASSIVE_Relentless : Effect
{	
	public float heal;
	
	public float regen;
	
	public float dmgMod;
	
	public int abilityLevel;
	
	public Ability_Relentless reference;
	
	private int errorCount;
	
	private CombatManager cm;
	
	public override void SM_Init()
	{
		caster = gameObject.GetComponent<Character>();
	}//end SM_Init
	
	
	public override float EffectUpdate()
	{
		if (regen > 0 && caster && caster.GetIsAlive())
		{
			// Regen is a fraction of max health, rounded up: 0.05 of 250 is 12.5, restored as 13.
			caster.RestoreHealth((int) Mathf.Ceil(caster.GetMaxHealth() * regen), display_name);
		}
		return 0;
	}//end update
	
	
	public override void ApplyBuff(int e)
	{
		if (abilityLevel <= 0)
		{
			return;
		}
		
		// The cast truncates: heal 0.1 on 175 max health gives 17.5, restored as 17, and the same
		// amount is added as threat.
		int hAmount = (int) (heal * caster.GetMaxHealth());
		
		if (reference)
			reference.AddGenericThreat(caster, hAmount);
		
		caster.RestoreHealth(hAmount, display_name);
	}//end ApplyBuff
	
	
	public override void Start()
	{
		cm = CombatManager.GetInstance();
		if (abilityLevel <= 0)
			isHidden = true;
		else
		{
			isHidden = false;
			showAsBuff = true;
			display_name = "Relentless";
			
			display_description = "Heal " + Mathf.Round(heal*100);
			display_description += "% of health when you gain a malfunction";

			if (regen > 0)
			{
				display_description += " and healing " + Mathf.Round(regen*100);
				display_description += "% health each turn.";
			}
			else display_description += ".";
			
			// base.Start runs only when the passive is shown; at rank 0 it is skipped.
			base.Start();
		}
	}//end Start

	
	public override void Shutdown()
	{
	    const bool red = true;
		
		if (abilityLevel <= 0)
		{
			return;
		}
		
		if (caster && caster.GetIsAlive() == red)
		{
			EFFECT_ModDamageTaken temp = caster.gameObject.AddComponent<EFFECT_ModDamageTaken>();
			temp.display_name = "Relentless";
			temp.display_description = "Damage taken decreased by " + Mathf.Round(Mathf.Abs(dmgMod)*100);
			temp.display_description += "% while rebooting. ";
			// dmgMod is negated, so a positive value lowers damage taken.
			temp.Init(caster, caster, -dmgMod, 2);
			
			if (abilityLevel >= 3)
			{
				List<Effect> dbufs = caster.GetDebuffs();
				foreach (Effect e in dbufs)
				{
					if (e)
					{
						print ("Relentless cleansed debuff: " + e);
						e.Purge();
					}
				}
			}
			
			EFFECT_Taunt tempTaunt = null;
			Character[] targ = cm.GetMobArray();
			foreach (Character c in targ)
			{
				if (c)
				{
					tempTaunt = c.gameObject.GetComponent<EFFECT_Taunt>();
					if (tempTaunt)
						tempTaunt.RemoveEffect();
					
					// Any existing taunt is removed first, so each mob has one taunt, aimed at
					// this effect's target with a duration of 1.
					tempTaunt = c.gameObject.AddComponent<EFFECT_Taunt>();
					tempTaunt.showAsDebuff = true;
					tempTaunt.caster = caster;
					tempTaunt.target = target;
					tempTaunt.targets.Add(target);
					tempTaunt.duration = 1;
					tempTaunt.Init();
				}
			}
		}
		
		errorCount = 0;
	}//end Shutdown
	
	
	/// <summary>
	/// Left empty, so a call to RemoveEffect keeps this passive attached.
	/// </summary>
	public override void RemoveEffect()
	{
	}//end RemoveEffect
	
}//end PASSIVE_Relentless
