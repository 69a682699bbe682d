/*
 * Flee action for the player side. GetFleeChance works out a 0–100 success chance from the combat
 * manager's rosters and keeps canFlee in step with it. The tooltip, the requirement check and the
 * button toggling all read that flag, so run GetFleeChance before GetCanFlee. Executing pushes
 * every other player and NPC back by a share of their own weapon's TU cost.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class Ability_Flee : Ability
{
	public bool canFlee = true;
	public GameObject fleeButton;
	public GameObject cannotFleeButton;


	/// <summary>
	/// Shows exactly one of the two buttons to match canFlee and returns the flag.
	/// </summary>
	public virtual bool GetCanFlee()
	{
		if (canFlee)
		{
			fleeButton.SetActive(true);
			cannotFleeButton.SetActive(false);
		}
		else
		{
			fleeButton.SetActive(false);
			cannotFleeButton.SetActive(true);
		}
		return canFlee;
	}
	
	public virtual void CheckFlee()
	{
		GetCanFlee();
	}
	
	public override void Init()
	{
		base.Init();
	}
	
	public override void Awake()
	{
		base.Awake();
		_name = "Flee";
		_tuMod = 2;
		_abilityCanCrit = false;
		_abilityCanMiss = false;
	}
	
	public override string GetDescriptiveText()
	{
		string str = string.Empty;
		str += "RUN AWAY!!!";
		return str;
	}
	
	
	public virtual int GetTuCost (int wc)
	{
		// For example, wc 10 and _tuMod 2: 10/5 is 2, times 2 is 4, times 5 gives 20. Results
		// under 5 become 5.
		int tuCost = (int) (Mathf.Round(wc/5 * _tuMod) * 5);
		if (tuCost < 5) tuCost = 5;
		return tuCost;
	}
	
	public override int GetTooltip(FloatingTooltipController tooltip)
	{
		// Computed first so that canFlee is current for the checks below.
		int chance = GetFleeChance();
		tooltip.text_TU.text = GetTuCost(_casterWeapon.TUCost) + " Time Units";
		tooltip.text_title.text = _name;
        tooltip.text_damage.text = GetHitString(chance);
		tooltip.SetDamageHeader("SUCCESS");
		
		if(canFlee && chance > 0) tooltip.text_special.text = "Attempt to flee from combat.\nIf you fail, each ally will be Dazed for " + (Mathf.Round(_tuMod*100)) + "% of the Time Unit cost of their weapon.";
		
		tooltipCreated = tooltip;
		if (!canFlee)
		{
			AbilityFail("You cannot flee from this battle.");
		}
		CombatTargetingScript.CreateElipse(_target, false);
		return GetTuCost(_casterWeapon.TUCost);
	}
	
	public override bool RequirementsAreMet(Character caster, Character target)
	{
		// Called only for its side effect of updating canFlee.
		GetFleeChance(); // run f() but ignore result
		return canFlee;
	}

	public virtual int GetFleeChance()
	{
		// When the combat manager forbids fleeing, canFlee is cleared and the chance is 0, with no
		// further checks.
		if (!CombatManagerScript.CanFleeCombat())
		{
			canFlee = false;
			return 0;
		} else {
			canFlee = true;
		}
		int chance = 100;
		
		foreach(Character playa in CombatManagerScript.GetPlayerArray()) if (playa) chance -= playa.GetFleeMod();

		
		bool isStunned = false;
		bool isBlinded = false;
		bool isConfused = false;
		// Each mob costs 2 points. Stun, hit-chance and confusion debuffs each add 5, at most once
		// across all mobs, because the flags are shared. For example, player mods summing to 10
		// and three mobs, one of them stunned: 100 - 10 - 6 + 5 = 89.
		foreach (Character m in CombatManagerScript.GetMobArray()) if(m)
		{
			chance -= 2;	
			foreach (object dingo in m.GetDebuffs())
			{
				Effect debuff = dingo as Effect;
				if (debuff)
				{
					if(!isStunned && debuff as EFFECT_Stun)
					{
						isStunned = true;
						Debug.Log("Found a stun effect on " + m.GetName());
						chance += 5;
					}
					else if(!isBlinded && debuff as EFFECT_ModHitChance)
					{
						isBlinded = true;
						Debug.Log("Found a blind effect on " + m.GetName());
						chance += 5;
					}
					else if(!isConfused && debuff as EFFECT_Confusion)
					{
						isConfused = true;
						Debug.Log("Found a charm / confuion effect on " + m.GetName());
						chance += 5;
					}
					else if(isStunned && isBlinded && isConfused)
					{
						break;
					}
				}
			}
		}
		
		// The calling mob's fleeMod is added before clamping, and a final chance of 0 disables
		// fleeing.
		if (CombatManagerScript.GetCallingMob()) chance += CombatManagerScript.GetCallingMob().fleeMod;
		chance = Mathf.Clamp(chance, 0, 100);
		if(chance <= 0) canFlee = false;
		return chance;
	}
	
	
	/////////////////////////////////
	// EXECUTES
	/////////////////////////////////
	public override IEnumerator Execute()
	{
		// Skips null entries and the caster.
		foreach (Character playa in CombatManagerScript.GetPlayerAndNpcArray())	if (playa && playa != _caster) TuPushFast(playa, GetTuCost(playa.Inventory.GetWeapon().GetTuCost()), true);
		Complete(1);
		return UnityRuntimeServices.EmptyEnumerator;
	}

}
