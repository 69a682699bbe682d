// The Hacker's three ability trees (HACKER_A, HACKER_B, HACKER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class HackerTrees
{
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			// Viruses: the infections that tick on a foe, then what spreads them, feeds on them, carries them (the Black Ice
			// carries Mindmelt) and sets them all off.
			AbilityContent.Tree(AbilityTree.TreeName_Label.HACKER_A, "Viruses", "Infect foes with code that eats at them each turn.<BRK>Spread it, feed on it, set it all off.",
				new Type[] { typeof(Ability_LogicBomb), typeof(Ability_Mindmelt) },
				new Type[] { typeof(Ability_Overheat), typeof(Ability_TarPit) },
				new Type[] { typeof(Ability_Hotlink), typeof(Ability_Shareware) },
				new Type[] { typeof(Ability_Corruption), typeof(Ability_Summon_BlackIce) },
				new Type[] { typeof(Ability_KillSwitch) }),
			// Intrusion: the shock the Hacker's shots and strikes carry (the default attacks' hacker special), then hacks that
			// daze, weaken and turn a foe; Cripple needs a stunned one, Snowcrash (charged by stuns) takes them all.
			AbilityContent.Tree(AbilityTree.TreeName_Label.HACKER_B, "Intrusion", "Break into foes' systems: shock, weaken, stun and turn them.",
				new Type[] { typeof(Ability_SystemShock), typeof(Ability_Scramble) },
				new Type[] { typeof(Ability_Degrade) },
				new Type[] { typeof(Ability_RootHack) },
				new Type[] { typeof(Ability_Cripple) },
				new Type[] { typeof(Ability_Snowcrash) }),
			// Optimization: the allies' haste, shields and repairs, Timed Release lengthening them, Ex Machina charged by them.
			AbilityContent.Tree(AbilityTree.TreeName_Label.HACKER_C, "Optimization", "Tune the team's systems: haste, shields and repairs that boost their damage.",
				new Type[] { typeof(Ability_Overclock) },
				new Type[] { typeof(Ability_Overcharge) },
				new Type[] { typeof(Ability_TimedRelease) },
				new Type[] { typeof(Ability_MultiCore) },
				new Type[] { typeof(Ability_ExMachina) }),
		};
		SummonContent.Ability<Ability_Summon_BlackIce>(trees[0]).icePrefab = BlackIce();
		SummonContent.Blanks(trees);
		return trees;
	}

	// The Black Ice the Hacker compiles (Ability_Summon_BlackIce.icePrefab): a construct fighting on the party's side
	// (CombatManager.AddNpc), whose one attack is the ice's Mindmelt; the summon sets its health, rank and lifetime.
	static GameObject BlackIce()
	{
		Character ice = SummonContent.Body("Hacker_BlackIce", "Black Ice", "Nanites");
		GameObject prefab = ice.gameObject;
		ice.Abilities = Child(prefab, "Abilities").AddComponent<AbilitySet>();
		prefab.AddComponent<AI_Engineer_Construct>();
		prefab.AddComponent<Ability_Mindmelt_BlackIce>()._abilityName = "Mindmelt";
		return prefab;
	}

	const string Hacker = "Prefabs/EFX/Effects/Abilities/Hacker/";

	// Made once a process, as assets on disk are.
	static Dictionary<string, GameObject> s_loaded;

	// What the abilities load by path: the virus that Shareware spreads, flying from its victim to the next (SlerpControl).
	public static void Register()
	{
		if (s_loaded == null)
		{
			s_loaded = new Dictionary<string, GameObject>();
			foreach (string path in new[] { Hacker + "Hotlink/Hotlink_Shareware_Particle", Hacker + "Overheat/Overheat_Shareware_Particle",
				Hacker + "Mindmelt/Mindmelt_Shareware_Particle", Hacker + "LogicBomb/LogicBomb_Shareware_Particle" })
			{
				s_loaded[path] = SummonContent.Flight(path.Substring(path.LastIndexOf('/') + 1));
			}
		}
		foreach (KeyValuePair<string, GameObject> p in s_loaded) Resources.Register(p.Key, p.Value);
	}
}
