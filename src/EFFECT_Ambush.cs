/*
 * Hidden marker effect that forwards each dodge by its bearer to the linked ambush passive,
 * passing on the attacker.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Ambush : Effect
{
	public PASSIVE_Ambush ninjaSkill;
	
	public virtual void Init(PASSIVE_Ambush skill)
	{
		isHidden = true;
		ninjaSkill = skill;
	}
	
	public override void SM_Dodge(Character attacker)
	{
		if(ninjaSkill)
			ninjaSkill.AllyDodged(attacker);
	}
	
	public override void RemoveEffect() { Destroy(this); }

}
