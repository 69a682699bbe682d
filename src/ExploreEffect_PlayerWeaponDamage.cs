/*
 * Applies the fixed Damage and ShieldDamage to each mob whose index is enabled in TargetSlots,
 * stopping at the shorter array.
 */
using UnityEngine;
using System;

[Serializable]
public class ExploreEffect_PlayerWeaponDamage : ExploreModeEffect
{
	public float Damage = 50f;
	public int ShieldDamage = 0;
	public bool[] TargetSlots = new bool[5];


	public override void CombatExecute(Character[] mobs)
	{	
		
		base.CombatExecute(mobs);
		for (int i = 0; i < TargetSlots.Length && i < mobs.Length; i++)
		{
			if(TargetSlots[i] && mobs[i] != null)
			{
				mobs[i].TakeDamage_Instant(Damage, ShieldDamage);
			}
		}
	}
}
