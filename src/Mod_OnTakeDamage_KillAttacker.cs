/*
 * On a successful Chance roll, logs the activation and calls TakeDamage on target with 9000 Meta
 * damage credited to the item's owner.
 */
using UnityEngine; 
using System;

[Serializable]
public class Mod_OnTakeDamage_KillAttacker : Mod_OnTakeDamage
{
	public Mod_OnTakeDamage_KillAttacker()
	{
	}

	public override void Event_OnTakeDamage(InventoryItem item, Character target, Character v, float damage, bool isCritical, ElementType type)
	{
		if(RollCheck(item, Chance))
		{
			print(item._owner + " activated " + this + " on " + target);

			target.TakeDamage(item._owner, 9000, ElementType.Meta);
		}
	}
}
