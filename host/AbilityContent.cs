// The classes' own abilities, each the game's own ability class as the class's name and the ability's effects point to it:
// the Soldier's incendiary grenade (its burn), the Hacker's degrade, the Engineer's overshield; the ability sets its
// name and stats itself when it is initialised; art blank.
using UnityEngine;
using static GameObjects;

public static class AbilityContent
{
	// The class's ability, as a child of its tree.
	public static Ability ClassAbility(CharacterClass.ClassName c, GameObject tree)
	{
		switch (c)
		{
			case CharacterClass.ClassName.Hacker: return Child(tree, "Degrade").AddComponent<Ability_Degrade>();
			case CharacterClass.ClassName.Engineer: return Child(tree, "Overshield").AddComponent<Ability_Overshield>();
			default: return Child(tree, "IncendiaryGrenade").AddComponent<Ability_IncendiaryGrenade>();
		}
	}
}
