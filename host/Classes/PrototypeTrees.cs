// The Prototype's three ability trees (PROTOTYPE_A, PROTOTYPE_B, PROTOTYPE_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class PrototypeTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.PROTOTYPE_A, "PROTOTYPE_A", "", new Type[] {  }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.PROTOTYPE_B, "PROTOTYPE_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.PROTOTYPE_C, "PROTOTYPE_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
