// The Hacker's three ability trees (HACKER_A, HACKER_B, HACKER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class HackerTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.HACKER_A, "HACKER_A", "", new Type[] { typeof(Ability_Degrade), typeof(Ability_Mindmelt) }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.HACKER_B, "HACKER_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.HACKER_C, "HACKER_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
