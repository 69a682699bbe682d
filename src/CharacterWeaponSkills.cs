/*
 * Holds weapon categories and integer skill levels in two serializable lists created empty, next
 * to a component with an empty Main.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
internal class WeaponSkillsData
{
	public List<Item_Weapon.WeaponCategory> Categories;
	public List<int> SkillLevels;

	public WeaponSkillsData()
	{
		Categories = new List<Item_Weapon.WeaponCategory>();
		SkillLevels = new List<int>();
	}
}

public class CharacterWeaponSkills : MonoBehaviour
{
	public virtual void Main()
	{
	}
}
