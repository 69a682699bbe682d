/*
 * On a successful Chance roll, gives the item's owner an EFFECT_ModDamageTaken of amount for
 * duration turns. This happens at most triggerCount_perTurn times between Event_NewTurn calls.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeDamage_ReduceDamageTaken : Mod_OnTakeDamage
{
	public float amount;
	public int duration;
	public int triggerCount_perTurn;
	public int triggers;
	public string effect_display_name;

	public Mod_OnTakeDamage_ReduceDamageTaken()
	{
		amount = -0.05f;
		duration = 1;
		triggerCount_perTurn = 1;
		effect_display_name = string.Empty;
	}
 
	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character v, float damage, bool isCritical, ElementType type)
	{
		// The cap is checked before the roll. Example: with triggerCount_perTurn 2, a third
		// qualifying hit adds nothing until Event_NewTurn resets triggers.
		if(triggers < triggerCount_perTurn && RollCheck(item, Chance))
		{
			triggers ++;
			print(item._owner + " activated " + this); 
			Character parent = item.GetOwner(); 
			EFFECT_ModDamageTaken effect = parent.gameObject.AddComponent<EFFECT_ModDamageTaken>();
			effect.display_name = effect_display_name;
			effect.Init(parent, parent, amount, duration);
		} 
	} 
 
	public override void Event_NewTurn()
	{ 
		triggers = 0;
	}

}
