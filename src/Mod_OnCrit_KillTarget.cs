/*
 * On a crit, if RollCheck passes with Chance, logs the activation and deals 90000 Meta damage to
 * the target, attributed to the item's owner.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnCrit_KillTarget : Mod_OnCrit
{	
	public Mod_OnCrit_KillTarget()
	{
		
	}
	public override void Event_OnCrit(InventoryItem item, Character target, float damage)
	{
		if( RollCheck(item, Chance) )
		{
			MonoBehaviour.print("CRITICAL!: " + item._owner + " activated " + this + " on " + target );
			target.TakeDamage(item._owner,  90000, ElementType.Meta);
		}	
	}
}
