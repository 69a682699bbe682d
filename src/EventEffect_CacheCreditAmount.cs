/*
 * Computes a credit amount, writes it into the listed credit options and credit adjustments, and
 * caches it on the caller. The base is the retail item cost at mission difficulty, or at the
 * highest party level, with a minimum level of 1. It is then scaled, given a random bonus, rounded
 * to tens and raised to at least 10.
 */
using System;
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class EventEffect_CacheCreditAmount : EventEffect {
	public int amount                           = 0;
	public bool useMissionLvlRetailAmount       = true;
	public float modAmountBy                    = 1f;
	public int randomMin                        = 0;
	public int randomMax                        = 0;
	public bool roundAmountToTen                = true;
	
	public List<EventOption_Creds> SET_EventOption_Creds = new List<EventOption_Creds>();
	
	public List<EventEffect_AdjustCredits> SET_EventEffect_AdjustCredits = new List<EventEffect_AdjustCredits>();
    public bool NegativeOnAdjustCredits         = true;
	
	public override void TriggerEffect (EventClass caller)
	{
		if(caller) {
			if(useMissionLvlRetailAmount) {
				if(Game.GetMission())
					amount = Game.GetMission().GetEffectiveDifficulty();
				else
					amount = Game.GetPlayerInfo().Party.HighestLevel();
				
				if(amount < 1)
					amount = 1;
				
				amount = ItemGenerator.GetInstance().GetRetailCostForItem(amount);
			}
			
			// Example: a base of 240 × 1.5 gives 360; a random bonus of 7 makes 367, and rounding
			// gives 36.7 → 37 → 370.
			amount = (int)(amount * modAmountBy);
			
			if(randomMin > 0 && randomMax > 0)
				amount += UnityEngine.Random.Range(randomMin, randomMax + 1);
			
			if(roundAmountToTen) {
				float temp = amount / 10f;
				amount = (int)(Mathf.Round(temp) * 10);
			}
			
			// The floor of 10 applies after rounding, so small or negative results still cost 10.
			if(amount < 10)
				amount = 10;
			
			foreach(EventOption_Creds o in SET_EventOption_Creds) {
				if(o)
					o.credsNeeded = amount;
			}
			
			foreach(EventEffect_AdjustCredits o in SET_EventEffect_AdjustCredits) {
				if(o) {
					// A negative amount turns each linked AdjustCredits effect into a charge that
					// matches the options' creds requirement.
					if(NegativeOnAdjustCredits)
						o.amount = -(amount);
					else
						o.amount = amount;
				}
			}
			
			caller.CacheCredit(amount);
		}
	}
}
