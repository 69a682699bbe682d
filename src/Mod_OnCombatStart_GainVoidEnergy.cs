/*
 * At combat start, if RollCheck passes with Chance, a living combat-clone owner either gets the
 * COSMIC_HORROR_GEAR syndrome, when a 1 to 100 roll is at or under insaneChance, or otherwise gets
 * voidGain void energy added silently, if it has a PASSIVE_VoidEnergy component.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnCombatStart_GainVoidEnergy : Mod_OnCombatStart
{
	public int voidGain;
	public int insaneChance;
	
	public Mod_OnCombatStart_GainVoidEnergy()
	{
		voidGain = 15;
		insaneChance = 1;
	}
	public override void Event_OnCombatStart(InventoryItem item, Character target)
	{
		if( RollCheck(item, Chance) )
		{		
			Character user = item.GetOwner();
			// Integer Random.Range excludes its upper bound, so the roll below runs from 1 to 100,
			// and an insaneChance of 1 means only a roll of 1 applies the syndrome.
			if (user && user.isCombatClone && user.GetIsAlive() )
			{
				//Do the thing
				if (Random.Range(1,101)<= insaneChance)
				{
					insaneChance=1;//reset in case of rapid combats
					if(SyndromeManager.GetInstance())
					{
						SyndromeManager.GetInstance().ApplySyndrome("COSMIC_HORROR_GEAR", user);
					}
				}
				else
				{
					PASSIVE_VoidEnergy voidComponent = user.gameObject.GetComponent<PASSIVE_VoidEnergy>();
					if (voidComponent)
					{
						voidComponent.SM_AddVoidEnergy_Silent(voidGain);
					}
				}
			}
		}
	}
}
