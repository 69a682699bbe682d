// The Cyberninja's three ability trees (CYBERNINJA_A, CYBERNINJA_B, CYBERNINJA_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class CyberninjaTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.CYBERNINJA_A, "CYBERNINJA_A", "", new Type[] {  }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.CYBERNINJA_B, "CYBERNINJA_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.CYBERNINJA_C, "CYBERNINJA_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
