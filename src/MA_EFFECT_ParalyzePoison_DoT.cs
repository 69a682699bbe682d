using UnityEngine;



[System.Serializable]
// -------------------------------------------------------------
// ----------------- MOB ABILITY EFFECT DoT  -------------------
// ------                       DAMAGE OVER TIME         -------
// -------------------------------------------------------------
// This is a container that houses many different status effects  
// -------------------------------------------------------------
public class MA_EFFECT_ParalyzePoison_DoT : MA_EFFECT_DoT 
{
	public int tuPenalty = 0;
	
	public override void Start()
	{
		isDebuff = true;
		effectType = EffectType.Poison;
		display_name = "Paralyzing Poison";
		
		// The description is built once in Start, so a later change to tuPenalty or damage will
		// not show in the text.
		display_description = "Stuns the target for " + tuPenalty + " TU and inflicts " + damage + " damage every turn. ";
	}
	
	
	
}
