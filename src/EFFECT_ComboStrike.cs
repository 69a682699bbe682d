/*
 * Mark placed by combo abilities. On an enemy target, each distinct allied attacker triggers the
 * linked ability's combo once, and critical hits can trigger a second combo once per ally; the
 * temp version allows repeats and ends on its next update. A copy on the caster itself stays
 * hidden and, when linked, removes the linked mark and itself on its update.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class EFFECT_ComboStrike : Effect
{
	public Ability_ComboStrike reference;
	public Ability_CycloneKick cycloneReference;
	/// <summary>
	/// Characters that already triggered the combo, seeded with the caster at Start.
	/// </summary>
	List<Character> attackers;
	public EFFECT_ComboStrike link;
	public int cpGain;
	public bool isTempVersion;
	bool added;
	
	public bool critical;
	List<Character>attackersCritical;
	
	public EFFECT_ComboStrike() { attackers = new List<Character>(); attackersCritical = new List<Character>(); }
	
	public override void Start()
	{
		if(target == caster)
			isHidden = true;
		else
		{
			if(target && target.GetIsAlive())
				SpawnParticle("Prefabs/EFX/Effects/Abilities/Ninja/Quickstrike/ComboStrike_Particle");
		
			attackers.Add(caster);
			showAsDebuff = true;
			display_name = "Combo Strike";
			if(!isTempVersion)
			{
				display_description = "Allied attacks against this target inflict bonus damage and add 1 - " + cpGain + " Combo Points. ";
				if(critical) display_description += "Critical hits triggers a second attack. ";
				display_description += "\nTriggers once per ally.";
			}
			else display_description = "Allied attacks against this target add up to " + cpGain + " Combo Points.";
			base.Start();
		}
	}
	
	public override void SM_WasCritBy(Character attacker)
	{
		if(!critical) return;
		
		if(!attacker) return;
		
		if(target == caster) return;
		if(attacker == caster) return;
		if(attacker.GetIsMob()) return;
		
		if(attacker)
		{
			// Non-temp marks record each critting ally once; the temp version fires on every crit.
			if(!isTempVersion && attackersCritical.Contains(attacker))
				return;
			attackersCritical.Add(attacker);
		}
		else
			return;
		
		if(reference)
		{
			StartCoroutine(reference.CriticalComboOn(target));
		}
	}
	
	public override void SM_Attacked(Character attacker)
	{
		if(!attacker) return;
		if(attacker.GetIsMob()) return;
		
		if(target == caster) return;
		if(attacker == caster) return;
		
		if(attacker)
		{
			if(!isTempVersion && attackers.Contains(attacker))
				return;
			attackers.Add(attacker);
		}
		else
			return;
		
		if(reference)
		{
			StartCoroutine(reference.ComboOn(target));
		}
		// The cyclone path fires at most once, guarded by added, and then removes the mark.
		if(cycloneReference)
		{
			if(added) return;
			added = true;
			cycloneReference.ComboOn(target);
			RemoveEffect();
		}
	}
	
	public override float EffectUpdate()
	{
		// A temp mark lives only until the first turn update.
		if(isTempVersion)
		{
			RemoveEffect();
			return 0;
		}
		else if(target == caster && link)
		{
			link.RemoveEffect();
			RemoveEffect();
			return 0;
		}
		
		return 0;
	}
}
