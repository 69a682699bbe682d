/*
 * On a crit against a present target, if RollCheck passes with addChance, adds comboMin to
 * comboMax combo points. On first use it creates and initializes the target's EFFECT_ComboPoint
 * component.
 */
using UnityEngine;

[System.Serializable]
public class Mod_OnCrit_AddComboPoint : Mod
{	
	public int addChance;
	public int comboMin;
	public int comboMax;
	public Mod_OnCrit_AddComboPoint()
	{
		addChance = 30;
		comboMax = 2;
	}
	public override void Event_OnCrit(InventoryItem ite, Character target, float d)
	{
		if(target)
		if( RollCheck(ite, addChance) )
		{
			// The +1 offsets the exclusive integer maximum: with the default comboMin 0 and
			// comboMax 2, the draw is 0, 1 or 2, and a draw of 0 adds nothing.
			int amount = Random.Range(comboMin, comboMax + 1);
			if(amount > 0)
			{
				//deal w/ setting up combo
				EFFECT_ComboPoint comboComponent = null;
				comboComponent = target.gameObject.GetComponent<EFFECT_ComboPoint>();
				if(!comboComponent)
				{
					comboComponent = target.gameObject.AddComponent<EFFECT_ComboPoint>();
					comboComponent.Init(null);
				}
				comboComponent.AddComboPoint(amount);
			}
		}	
	}
}
