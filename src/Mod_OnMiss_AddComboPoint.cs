/*
 * On a miss, rolls addChance (default 50) and gives the target one combo point. If the target has
 * no EFFECT_ComboPoint component yet, one is added and initialised first.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnMiss_AddComboPoint : Mod
{
	public int addChance;
	public Mod_OnMiss_AddComboPoint()
	{
		addChance = 50;
	}

	public override void Event_OnMiss(InventoryItem ite, Character target, float damage, Ability ability)
	{
		if(target != null && RollCheck(ite, addChance))
		{
			EFFECT_ComboPoint effect = null;
			effect = target.gameObject.GetComponent<EFFECT_ComboPoint>();
			if(effect == null)
			{ 
				effect = target.gameObject.AddComponent<EFFECT_ComboPoint>();
				effect.Init(null);
			} 
			effect.AddComboPoint(1);
		} 
	} 
}
