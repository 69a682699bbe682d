/*
 * On a dodge, if RollCheck passes with Chance, logs the activation and deals 9000 Meta damage to
 * the target on the item owner's behalf.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnDodge_KillAttacker : Mod_OnDodge
{
	
	public Mod_OnDodge_KillAttacker()
	{}
	
	public override void Event_OnDodge(InventoryItem item, Character target)
	{
		if( RollCheck(item, Chance) )
		{
			MonoBehaviour.print(item._owner + " activated " + this + " on " + target );
			target.TakeDamage(item._owner, 9000, ElementType.Meta);
		}	
	}
}
