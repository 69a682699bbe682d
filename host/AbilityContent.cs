// The classes' own abilities, each the game's own ability class as the class's name and the ability's effects point to it:
// the Soldier's incendiary grenade (its burn), the Hacker's degrade and its Mindmelt virus, the Engineer's overshield and
// the pneumato fist whose junk, refunded through the Engineer's junk passive, charges the overshield; the ability sets
// its name and stats itself when it is initialised; art blank.
using UnityEngine;
using static GameObjects;

public static class AbilityContent
{
	// Made once a process, as assets on disk are: the Mindmelt's cast, a spell particle walked from its first path point
	// to its second, and the virus's mark that follows the infected mob's head; the pneumato fist's blow, which follows
	// the struck mob.
	static GameObject s_mindmeltSpell, s_mindmeltMark, s_fistBlow;

	public static void Register()
	{
		if (s_mindmeltSpell == null)
		{
			s_mindmeltSpell = EngineHost.NewPrefab("Hacker_MindMelt_Spell");
			HackerSpell spell = s_mindmeltSpell.AddComponent<HackerSpell>();
			spell.pathPoints = new[] { Child(s_mindmeltSpell, "PathPoint0"), Child(s_mindmeltSpell, "PathPoint1") };
			spell.myParticle = Child(s_mindmeltSpell, "Particle");
			spell.myParticle.AddComponent<ParticleSystem>();
			s_mindmeltMark = EngineHost.NewPrefab("Hacker_mindmeltEffect");
			s_mindmeltMark.AddComponent<RootHackEffectController>();
			s_fistBlow = EngineHost.NewPrefab("Engineer_PneumatoFist_Attack");
			s_fistBlow.AddComponent<FollowTransform>();
		}
		Resources.Register("Prefabs/EFX/Effects/Abilities/Hacker/Mindmelt/Hacker_MindMelt_Spell", s_mindmeltSpell);
		Resources.Register("Prefabs/EFX/Effects/Abilities/Hacker/Mindmelt/Hacker_mindmeltEffect", s_mindmeltMark);
		Resources.Register("Prefabs/EFX/Effects/Abilities/Engineer/PneumatoFist/Engineer_PneumatoFist_Attack", s_fistBlow);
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
