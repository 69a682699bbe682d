// The VoidPsyker's three ability trees (VOIDPSYKER_A, VOIDPSYKER_B, VOIDPSYKER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class VoidPsykerTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.VOIDPSYKER_A, "VOIDPSYKER_A", "", new Type[] {  }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.VOIDPSYKER_B, "VOIDPSYKER_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.VOIDPSYKER_C, "VOIDPSYKER_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
