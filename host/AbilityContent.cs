// The classes' own abilities, each the game's own ability class as the class's name and the ability's effects point to it:
// the Soldier's incendiary grenade (its burn), the Hacker's degrade and its Mindmelt virus, the Engineer's overshield and
// the pneumato fist whose junk, refunded through the Engineer's junk passive, charges the overshield; the ability sets
// its name and stats itself when it is initialised; art blank. The particles they load are EffectContent's.
using UnityEngine;
using static GameObjects;

public static class AbilityContent
{
	// The particles the abilities load (EffectContent holds them with every fight's).
	public static void Register()
	{
		EffectContent.Register();
	}

	// The class's abilities, as children of its tree.
	public static Ability[] ClassAbilities(CharacterClass.ClassName c, GameObject tree)
	{
		switch (c)
		{
			case CharacterClass.ClassName.Hacker: return new Ability[] { Child(tree, "Degrade").AddComponent<Ability_Degrade>(), Child(tree, "Mindmelt").AddComponent<Ability_Mindmelt>() };
			case CharacterClass.ClassName.Engineer: return new Ability[] { Child(tree, "Overshield").AddComponent<Ability_Overshield>(), Child(tree, "PneumatoFist").AddComponent<Ability_PneumatoFist>() };
			default: return new Ability[] { Child(tree, "IncendiaryGrenade").AddComponent<Ability_IncendiaryGrenade>() };
		}
	}
}
