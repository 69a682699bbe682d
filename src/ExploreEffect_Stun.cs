/*
 * Adds a new stun component to each mob in an enabled slot. Each stun is set up with that mob,
 * this effect's Caster and TUPenalty truncated to an integer.
 */
using UnityEngine;
using System;

[Serializable]
public class ExploreEffect_Stun : ExploreModeEffect
{
	public float TUPenalty = 50f;
	public bool[] TargetSlots = new bool[5];

	public override void CombatExecute(Character[] mobs)
	{	
		
		base.CombatExecute(mobs);
		for (int i = 0; i < TargetSlots.Length && i < mobs.Length; i++)
		{
			if(TargetSlots[i] && mobs[i] != null)
			{
				EFFECT_Stun stun = mobs[i].gameObject.AddComponent<EFFECT_Stun>();
				stun.Init(mobs[i], Caster, (int)TUPenalty);
			}
		}
	}
}
