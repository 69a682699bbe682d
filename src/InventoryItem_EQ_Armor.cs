/*
 * Defines an armor item with damage reduction, dodge, time-unit and crit-resistance stats, and Gap
 * defaulting to 3.
 */
using UnityEngine;
using System;

[Serializable]
public class Item_Armor : InventoryItem
{
    public enum ArmorCategory
    {
        Light,
        Medium,
        Heavy,
        Hazard,
        EOD,
        Security,
    }

    //defense stat
    public float DamageReduction;
    public int DodgeChance;
    public int TUModifier;
    public int CritResistance;

    public int Gap;
	
	public Item_Armor(){
		TagInit();
		Gap = 3;
	}
	
	public override int GetCritResist()
    {
        return CritResistance;
    }
    /// <summary>
    /// Armor leaves outgoing crit damage unchanged.
    /// </summary>
    public override float GetCritOutgoingDamageModifier()
    {
        return 1;
    }
   
	public override void TagInit () {
		base.TagInit ();
	}
}
