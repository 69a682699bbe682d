/*
 * Debuff that rolls a chance percent (50 unless set) each turn to run the Rifts coroutine against
 * the target, adding a one-second delay when it fires, until duration runs out or the target dies.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

[System.Serializable]
public class EFFECT_Haunted : Effect
{
	public int chance;
	public Ability_Rifts reference;
	public int abilityLevel;
	
	public EFFECT_Haunted()
	{
		chance = 50;
	}
	
	public override void Start()
	{
		// Falls back to the Character on the same object when no target was assigned.
		if ( !target )
		{
			target = gameObject.GetComponent<Character>();
		}
		isDebuff = true;
		display_name = "Haunted";
		display_description = "Something is haunting this target...";
		base.Start();
	}
	
	public override float EffectUpdate()
	{
		_effectDelay = 0.0f;
		duration--;
		if ( !target.GetIsAlive() )
		{
			RemoveEffect();
			return 0.0f;
		}
		if ( (UnityEngine.Random.Range(1, 101) <= chance) && reference )
		{
			StartCoroutine(reference.Rifts(caster, target, true, abilityLevel));
			_effectDelay = 1.0f;
		}
		if ( duration <= 0 )
		{
			RemoveEffect();
			return _effectDelay;
		}
		else
		{
			return _effectDelay;
		}
	}
	
}
