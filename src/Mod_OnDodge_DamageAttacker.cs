/*
 * On a dodge, if RollCheck passes, strikes the target back for the owner's average weapon damage
 * scaled by dodgeDamageMod, with Physical as the default element.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnDodge_DamageAttacker : Mod_OnDodge
{
	public float dodgeDamageMod;
	public ElementType dmgElementType;
	
	public Mod_OnDodge_DamageAttacker()
	{
		dmgElementType = ElementType.Physical;
	}
	
	public override void Event_OnDodge(InventoryItem item, Character target)
	{
		if( RollCheck(item, Chance) )
		{
			float theDamage = item._owner.Inventory.GetWeapon().GetAverageDamage();
				// For example, an average damage of 20 with dodgeDamageMod 0.5 deals 10.
				theDamage *= dodgeDamageMod;
			target.TakeDamage(item._owner, theDamage, dmgElementType);
		}	
	}
}
