/*
 * Explore-mode effect applied in combat. For each enabled slot that holds a mob at the same index,
 * it applies one outcome, checked in this order: instant kill, fixed health, percentage health,
 * then damage.
 */
using UnityEngine;
using System;

[Serializable]
public class ExploreEffect_Damage : ExploreModeEffect
{
	public float Damage = 50f;
	public int SetHealthTo = 0;
	public float SetHealthToPercent = 0f;
	public int ShieldDamage = 0;
	public bool[] TargetSlots = new bool[5];
	public bool instaKill;

	public override void CombatExecute(Character[] mobs)
	{	
		
		base.CombatExecute(mobs);
		// Stops at the shorter of the two arrays, so extra slots or mobs are ignored.
		for (int i = 0; i < TargetSlots.Length && i < mobs.Length; i++)
		{
			if(TargetSlots[i] && mobs[i] != null)
			{
				if (instaKill)
				{
					Debug.Log("Killing " + mobs[i]);
					mobs[i].DoDeath();
				}
				else if (SetHealthTo > 0)
				{
					mobs[i].SetHealth(SetHealthTo);
					Debug.Log(mobs[i].GetName() + " had health set to : " + SetHealthTo, mobs[i].gameObject);
				}
				else if (SetHealthToPercent > 0)
				{
					// For example, SetHealthToPercent 0.25 on a mob with 200 max health sets it to
					// 50.
					mobs[i].SetHealth(mobs[i].GetMaxHealth()*SetHealthToPercent);
					Debug.Log(mobs[i].GetName() + " had health set to PERCENT : " + Mathf.Round(SetHealthToPercent*100) + "%", mobs[i].gameObject);
				}
				else if (Damage > 0)
				{	
					mobs[i].TakeDamage_Instant(Damage, ShieldDamage);
				}
			}
		}
	}
}
