/*
 * Adds amount credits to the inventory and shows the change on the bank widget. When both random
 * bounds are positive, a roll inclusive of randomMax overwrites the amount field first.
 */
using System;
using UnityEngine;



[System.Serializable]
public class EventEffect_AdjustCredits : EventEffect { 

	public int amount	                = 0;
	public int randomMin	            = 0;
	public int randomMax	            = 0;
	
	
	public override void TriggerEffect (EventClass caller)
	{
		if(randomMin > 0 && randomMax > 0)
			amount = UnityEngine.Random.Range(randomMin, randomMax + 1);
		
		if(amount != 0) {
			Game.GetPlayerInfo().Inventory.AdjustCredits(amount);
			
			if(PlayerControl.GetInstance() && PlayerControl.GetInstance().BankWidget)
				PlayerControl.GetInstance().BankWidget.Show(amount);
		}
	}
}
