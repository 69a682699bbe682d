// The Hacker's three ability trees (HACKER_A, HACKER_B, HACKER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using System.Collections.Generic;
using System.Reflection;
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
		trees[0].GetComponentInChildren<Ability_Summon_BlackIce>().icePrefab = BlackIce();
		foreach (AbilityTree tree in trees) Particles(tree, new Dictionary<string, Type>());
		return trees;
	}

	// Each particle an ability of the tree instantiates from a field of its own (a public GameObject its prefab held) and
	// still unset: a blank prefab named after the ability and the field, holding the game's component the ability reads
	// off it (parts: "Ability_X.field" to the component's type).
	public static void Particles(AbilityTree tree, Dictionary<string, Type> parts)
	{
		foreach (Ability a in tree.GetAllAbilities())
			foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.FieldType != typeof(GameObject) || f.GetValue(a) as GameObject != null) continue;
				GameObject particle = EngineHost.NewPrefab(a.GetType().Name.Replace("Ability_", "") + "_" + f.Name);
				Type part;
				if (parts.TryGetValue(a.GetType().Name + "." + f.Name, out part)) particle.AddComponent(part);
				f.SetValue(a, particle);
			}
	}

	// The Black Ice the Hacker compiles (Ability_Summon_BlackIce.icePrefab): a construct fighting on the party's side
	// (CombatManager.AddNpc), whose one attack is the ice's Mindmelt; the summon sets its health, rank and lifetime.
	static GameObject BlackIce()
	{
		GameObject prefab = EngineHost.NewPrefab("Hacker_BlackIce");
		Character ice = prefab.AddComponent<Character>();
		ice.DisplayName = "Black Ice";
		ice.Abilities = Child(prefab, "Abilities").AddComponent<AbilitySet>();
		prefab.AddComponent<AI_Engineer_Construct>();
		prefab.AddComponent<Ability_Mindmelt_BlackIce>()._abilityName = "Mindmelt";
		CombatContent.MobGear(prefab, "Nanites");
		Child(prefab, "Model").AddComponent<Animator>();
		Child(prefab, "Hit_FX");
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
				SlerpControl flight = EngineHost.NewPrefab(path.Substring(path.LastIndexOf('/') + 1)).AddComponent<SlerpControl>();
				flight.debugLoop = false;
				flight.destroyOnComplete = true;
				s_loaded[path] = flight.gameObject;
			}
		}
		foreach (KeyValuePair<string, GameObject> p in s_loaded) Resources.Register(p.Key, p.Value);
	}
}
