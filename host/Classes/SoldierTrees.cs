// The Soldier's three ability trees (SOLDIER_A, SOLDIER_B, SOLDIER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class SoldierTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.SOLDIER_A, "SOLDIER_A", "", new Type[] { typeof(Ability_IncendiaryGrenade) }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.SOLDIER_B, "SOLDIER_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.SOLDIER_C, "SOLDIER_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
