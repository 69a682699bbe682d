// The ForcePsyker's three ability trees (FORCEPSYKER_A, FORCEPSYKER_B, FORCEPSYKER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class ForcePsykerTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.FORCEPSYKER_A, "FORCEPSYKER_A", "", new Type[] {  }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.FORCEPSYKER_B, "FORCEPSYKER_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.FORCEPSYKER_C, "FORCEPSYKER_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
