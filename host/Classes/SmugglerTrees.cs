// The Smuggler's three ability trees (SMUGGLER_A, SMUGGLER_B, SMUGGLER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class SmugglerTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.SMUGGLER_A, "SMUGGLER_A", "", new Type[] {  }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.SMUGGLER_B, "SMUGGLER_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.SMUGGLER_C, "SMUGGLER_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
