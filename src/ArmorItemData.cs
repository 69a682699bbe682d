/*
 * Serializable bundle of one armour item's category and combat numbers; Gap starts at 3.
 */
using System;

[Serializable]
class ArmorItemData
{

    public Item_Armor.ArmorCategory Category;
    public float DamageReduction;
    public int DodgeChance;
    public int TUModifier;
    public int CritResistance;
    public int Gap;
    public ArmorItemData()
    {
        Gap = 3;
    }

}
