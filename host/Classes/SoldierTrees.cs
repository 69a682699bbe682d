// The Soldier's three ability trees (SOLDIER_A, SOLDIER_B, SOLDIER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class SoldierTrees
{
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			// Grenades, bombs and rockets: This Is Fine beside the incendiary grenade whose burns it feeds on; the bomblets
			// that the grenades, the bouncing mine and the Boom King drop are what UXO sets off; the burns the grenades and
			// rockets leave are what charge the Hellfire Salvo.
			AbilityContent.Tree(AbilityTree.TreeName_Label.SOLDIER_A, "Demolitions", "Grenades, bombs and rockets that blast the enemy line and set it burning.<BRK>Spend points to learn them.",
				new Type[] { typeof(Ability_IncendiaryGrenade), typeof(Ability_Grenade), typeof(Ability_ThisIsFine) },
				new Type[] { typeof(Ability_Rocket), typeof(Ability_PulseGrenade) },
				new Type[] { typeof(Ability_BouncingBetty), typeof(Ability_MagnetroncBomb) },
				new Type[] { typeof(Ability_BoomKing), typeof(Ability_UXO) },
				new Type[] { typeof(Ability_Barrage), typeof(Ability_HellfireSalvo) }),
			// The gun: aimed and covering shots first, then what critical hits charge, The Specialist last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.SOLDIER_B, "Marksman", "Aimed shots, covering fire and critical hits with the Soldier's gun.<BRK>Spend points to learn them.",
				new Type[] { typeof(Ability_CrackShot), typeof(Ability_MarkTarget) },
				new Type[] { typeof(Ability_Overwatch), typeof(Ability_Vigilance) },
				new Type[] { typeof(Ability_HotStreak), typeof(Ability_RapidReload) },
				new Type[] { typeof(Ability_Decimate), typeof(Ability_KillCount) },
				new Type[] { typeof(Ability_WeaponSpecialist) }),
			// Taunts, battle cries and cover: the taunting abilities (Meat Shield's and Best Defense's taunts, Bloodthirst's)
			// before the Juggernaut they charge and Defiance, which feeds on them; As One, the whole team's strike, last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.SOLDIER_C, "Vanguard", "Taunts, battle cries and cover that draw the enemy's fire and keep the team standing.<BRK>Spend points to learn them.",
				new Type[] { typeof(Ability_Taunt), typeof(Ability_CryHavoc) },
				new Type[] { typeof(Ability_MeatShieldImproved), typeof(Ability_HitTheDeck) },
				new Type[] { typeof(Ability_BestDefense), typeof(Ability_Bloodthirst) },
				new Type[] { typeof(Ability_Juggernaut), typeof(Ability_Defiance) },
				new Type[] { typeof(Ability_AsOne) }),
		};
		Particles(trees);
		return trees;
	}

	// The particles the abilities' own fields hold (set on the prefab, never by the code): blank.
	static void Particles(AbilityTree[] trees)
	{
		SummonContent.Ability<Ability_Grenade>(trees).nadePrefab = SummonContent.Particle("Soldier_GrenadeToss_Frag");
		SummonContent.Ability<Ability_BoomKing>(trees).scorchParticle = SummonContent.Particle("BoomKing_Scorch");
		SummonContent.Ability<Ability_Decimate>(trees).bulletsParticle = SummonContent.Particle("Decimate_Bullets");
		SummonContent.Ability<Ability_BestDefense>(trees).bulletsParticle = SummonContent.Particle("BestDefense_Bullets");
		SummonContent.Ability<Ability_MeatShieldImproved>(trees).meatShieldParticle = SummonContent.Particle("MeatShield_Particle");
	}

	// Made once a process, as assets on disk are.
	static GameObject s_bomblet;

	// What the abilities load by path: the bomblet the grenades, mines and rockets scatter (Ability.SoldierBomblets), whose
	// Bomblet the bomblet control counts down and sets off, lying where it was dropped until the Magnetronc Bomb pulls it
	// (its flight); its spark, explosion and look blank.
	public static void Register()
	{
		if (s_bomblet == null)
		{
			s_bomblet = EngineHost.NewPrefab("Soldier_Bomblet");
			Placeholders.Fill(s_bomblet.AddComponent<Bomblet>(), 1, "UXO");
			SlerpControl pull = s_bomblet.AddComponent<SlerpControl>();
			pull.go = false;
			pull.setPositionOnStart = false;
			pull.debugLoop = false;
		}
		Resources.Register("Prefabs/EFX/Effects/Abilities/Soldier/Bomblet/Soldier_Bomblet", s_bomblet);
	}
}
