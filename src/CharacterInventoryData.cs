/*
 * Holds a character's weapon, shield, armor and accessory slots as untyped objects.
 */
using UnityEngine;

[System.Serializable]
public class CharacterInventoryData
{
    public object Weapon;
    public object Shield;
    public object Armor;
    public object Accessory;
}
