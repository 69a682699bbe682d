/*
 * Each update rolls 1 to 99 against triggerChance. On success it trips reference on target and
 * returns a 1-second delay. Otherwise it reports the miss to reference and returns 0.
 */
using System;
using UnityEngine;

[Serializable]
public class EFFECT_Trigger_ExplosiveTrap : Effect
{
	public int triggerChance;
	public Ability_ExplosiveTrap reference;
	
	public override void RemoveEffect () { Destroy (this); }
	
	public override float EffectUpdate ()
	{
		if (reference)
		{
			int r = UnityEngine.Random.Range (1, 100);
			if (r <= triggerChance)
			{
				reference.TripTheTrap (target);
				return 1.0f;
			}
			else
				reference.TrapNotTripped (triggerChance);
		}
		return 0;
	}
}
