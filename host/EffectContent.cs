// The particle prefabs that the fights' abilities, effects, mob abilities and particle manager load by Resources path and
// read a component off (CreateParticleByPath, Resources.Load, Instantiate(Resources.Load(...)) in Effect_*, Ability_*,
// MA_*, ParticleManager): each carries the game's own component that its caller reads, with the parts that component
// reads in turn (a spell's path and particle, a laser's two beams, a shield bubble's renderer); a flight lands once. A
// path whose object is only placed or destroyed needs none: the stand-in's blank serves. Art blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class EffectContent
{
	const string Abilities = "Prefabs/EFX/Effects/Abilities/";
	const string Enemies = "Prefabs/EFX/Effects/Enemies/";
	const string Other = "Prefabs/EFX/Effects/Other/";

	// Each path and the component its callers read off it.
	static readonly KeyValuePair<string, Type>[] s_table =
	{
		// A hacker's spell, moved to the target's head; its caller sets whether it hit.
		Entry<HackerSpell>(Abilities + "Hacker/Mindmelt/Hacker_MindMelt_Spell"),
		Entry<HackerSpell>(Abilities + "Hacker/Corruption/Hacker_Corruption_Spell"),
		Entry<HackerSpell>(Abilities + "Hacker/Hotlink/Hacker_Hotlink_Spell"),
		Entry<HackerSpell>(Abilities + "Hacker/Scramble/Hacker_Scramble"),
		Entry<HackerSpell>(Abilities + "Hacker/RootHack/Hacker_RootHack"),
		Entry<HackerSpell>(Abilities + "Hacker/Overheat/Hacker_Overheat_Spell"),
		// A status mark that follows a mob's head (or eye).
		Entry<RootHackEffectController>(Abilities + "Hacker/Mindmelt/Hacker_mindmeltEffect"),
		Entry<RootHackEffectController>(Abilities + "Hacker/RootHack/Hacker_charmedEffect"),
		Entry<RootHackEffectController>(Other + "Generic_StunEffectParticle"),
		Entry<RootHackEffectController>(Other + "Generic_FearEffectParticle"),
		Entry<RootHackEffectController>(Other + "Generic_BlindEffectParticle"),
		// A blow, mark or icon particle that follows its target.
		Entry<FollowTransform>(Abilities + "Engineer/PneumatoFist/Engineer_PneumatoFist_Attack"),
		Entry<FollowTransform>(Abilities + "Soldier/CrackShot/CrackShot_Particle"),
		Entry<FollowTransform>(Other + "Generic_Taunt_Particle"),
		Entry<FollowTransform>(Other + "Generic_StunEffectParticle_BattleIcon"),
		Entry<Ninja_ExposeWeaknessScript>(Abilities + "Ninja/ExposeWeakness/Ninja_ExposeWeakness"),
		Entry<TarPitEffectController>(Abilities + "Hacker/TarPit/Hacker_TarEffect"),
		Entry<TarballController>(Abilities + "Hacker/Tarpit/Hacker_Tarball"),
		Entry<VoidPsyker_VoidEnergyGain_Controller>(Abilities + "VPsyker/VoidEnergy_Gain"),
		Entry<BouncingBulletController>(Abilities + "Smuggler/TrickShot/TrickShot_BouncingBullet"),
		// Rockets and the void horror: a flight to the target whose end the ability hears.
		Entry<SlerpControl>(Abilities + "Soldier/Rocket/SoldierRocket"),
		Entry<SlerpControl>(Abilities + "Soldier/Hellfire/HellfireRocket"),
		Entry<SlerpControl>(Abilities + "VPsyker/Horror/Horror_Particle"),
		Entry<SoldierRocketController>(Abilities + "Soldier/Rocket/SoldierRocket_Barrage"),
		// The mobs' bolts, lasers and shots.
		Entry<BoltControl>(Enemies + "Plop/Plop_Shot"),
		Entry<BoltControl>(Enemies + "Plop/InfectedBolt_Red"),
		Entry<BoltControl>(Enemies + "Plop/InfectedBolt_Green"),
		Entry<SFE_LaserController>(Enemies + "Plop/PlopLaser"),
		Entry<ShotController>(Enemies + "BountyHunter/DogBot_Shot"),
		// Shields: a mob's bubble and its shatter, the shieldbot's overshield and the stream of its generator.
		Entry<ShieldSphere>("Prefabs/EFX/shieldSphere_mesh"),
		Entry<shieldShatter>("Prefabs/EFX/Shield_Shatter_02"),
		Entry<OvershieldSphere>(Enemies + "Shieldbot/overshieldSphere"),
		Entry<ParticleAttractor>(Enemies + "Shieldbot/Shieldbot_OvershieldGen"),
	};

	// Made once a process, as assets on disk are.
	static Dictionary<string, GameObject> s_prefabs;

	public static void Register()
	{
		if (s_prefabs == null)
		{
			s_prefabs = new Dictionary<string, GameObject>();
			foreach (KeyValuePair<string, Type> e in s_table) s_prefabs[e.Key] = Prefab(e.Key, e.Value);
		}
		foreach (KeyValuePair<string, GameObject> p in s_prefabs) Resources.Register(p.Key, p.Value);
	}

	static KeyValuePair<string, Type> Entry<T>(string path) where T : Component
	{
		return new KeyValuePair<string, Type>(path, typeof(T));
	}

	// The prefab, named after the path's last part, with the component and the parts it reads.
	static GameObject Prefab(string path, Type type)
	{
		GameObject prefab = EngineHost.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
		Component c = prefab.AddComponent(type);
		if (c is HackerSpell spell)
		{
			// Walked from its first path point to its second by a particle of its own.
			spell.pathPoints = new[] { Child(prefab, "PathPoint0"), Child(prefab, "PathPoint1") };
			spell.myParticle = Child(prefab, "Particle");
			spell.myParticle.AddComponent<ParticleSystem>();
		}
		else if (c is SFE_LaserController laser)
		{
			laser.laserLarge = Child(prefab, "LaserLarge").AddComponent<LineRenderer>();
			laser.laserSmall = Child(prefab, "LaserSmall").AddComponent<LineRenderer>();
		}
		else if (c is ShieldSphere)
			prefab.AddComponent<MeshRenderer>();
		else if (c is SlerpControl flight)
		{
			flight.debugLoop = false;
			flight.destroyOnComplete = true;
		}
		else if (c is VoidPsyker_VoidEnergyGain_Controller gain)
			gain.DEBUG_Loop = false;
		return prefab;
	}
}
