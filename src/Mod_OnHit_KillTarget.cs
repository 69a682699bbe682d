/*
 * On a successful chance roll, logs the activation and calls TakeDamage on the hit target with
 * zero Meta damage credited to the item's owner.
 */
using UnityEngine; 
using System;



[Serializable]
public class Mod_OnHit_KillTarget : Mod_OnHit
{
	public Mod_OnHit_KillTarget()
	{
	}

	public override void Event_OnHit(InventoryItem item, Character target, float damage)
	{
		if(RollCheck(item, Chance))
		{
			print(item._owner + " activated " + this + " on " + target);

			target.TakeDamage(item._owner, 0, ElementType.Meta);
		}
	}
}
