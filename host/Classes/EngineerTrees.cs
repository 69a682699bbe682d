// The Engineer's three ability trees (ENGINEER_A, ENGINEER_B, ENGINEER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class EngineerTrees
{
	public static AbilityTree[] Trees()
	{
		return new[]
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.ENGINEER_A, "Tactics", "Plans that win fights.<BRK>Spend points to learn them.", new Type[] { typeof(Ability_Overshield), typeof(Ability_PneumatoFist) }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.ENGINEER_B, "ENGINEER_B", ""),
			AbilityContent.Tree(AbilityTree.TreeName_Label.ENGINEER_C, "ENGINEER_C", ""),
		};
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
