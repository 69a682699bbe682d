// The Engineer's three ability trees (ENGINEER_A, ENGINEER_B, ENGINEER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class EngineerTrees
{
	// A: the constructs (Junker's icon Engineer_A1, Blasto's A2), Master Builder beside Thumper (its ranks cheapen Blasto,
	// then Thumper), Twofer and Special Delivery (which change the next construct) after them; B: the junk-charged gear;
	// C: Bolty, his Rocket Elbow (icon Engineer_C2) and Strafe, then Shotblocker and Power Drain in the order Autoroboto's
	// ranks unlock them, Autoroboto last.
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			AbilityContent.Tree(AbilityTree.TreeName_Label.ENGINEER_A, "Constructs", "Robots built of junk that fight beside you for a few turns.",
				new Type[] { typeof(Ability_Summon_Junker) },
				new Type[] { typeof(Ability_Summon_Turret) },
				new Type[] { typeof(Ability_Summon_Launcher), typeof(Ability_MasterBuilder) },
				new Type[] { typeof(Ability_Summon_Charger), typeof(Ability_Twofer) },
				new Type[] { typeof(Ability_SpecialDelivery) }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.ENGINEER_B, "Gadgets", "Fists, guns and shields that junk powers up.",
				new Type[] { typeof(Ability_Overshield), typeof(Ability_PneumatoFist) },
				new Type[] { typeof(Ability_RumblePack), typeof(Ability_QwikStop) },
				new Type[] { typeof(Ability_Railgun), typeof(Ability_AdaptiveArmor) },
				new Type[] { typeof(Ability_Ornery) },
				new Type[] { typeof(Ability_Upgrade) }),
			AbilityContent.Tree(AbilityTree.TreeName_Label.ENGINEER_C, "Bolty", "Bolty, your personal tank, and the tricks he learns.",
				new Type[] { typeof(Ability_Summon_Bolty) },
				new Type[] { typeof(Ability_RocketElbow_Bolty), typeof(Ability_GunArm_Bolty) },
				new Type[] { typeof(Ability_Grapple_Bolty), typeof(Ability_BuiltRealGood) },
				new Type[] { typeof(Ability_PowerDrain_Bolty) },
				new Type[] { typeof(Ability_Autoroboto) }),
		};
		// The particles the abilities instantiate: Shotblocker's blocks, Strafe's bullets and its mark following the target,
		// Power Drain's beam following the target, the railgun's beam flown to the target, the rocket elbow's sweep, the
		// special delivery's blast.
		Ability_Grapple_Bolty shotblocker = SummonContent.Ability<Ability_Grapple_Bolty>(trees[2]);
		shotblocker.blockCenter = SummonContent.Particle("Bolty_Shotblocker_Center");
		shotblocker.blockSide = SummonContent.Particle("Bolty_Shotblocker_Side");
		Ability_GunArm_Bolty strafe = SummonContent.Ability<Ability_GunArm_Bolty>(trees[2]);
		strafe.bL = SummonContent.Particle("Bolty_Strafe_Left");
		strafe.bR = SummonContent.Particle("Bolty_Strafe_Right");
		strafe.ohB = SummonContent.Follower("Bolty_Strafe_Mark");
		Ability_PowerDrain_Bolty drain = SummonContent.Ability<Ability_PowerDrain_Bolty>(trees[2]);
		drain.particleAttack = SummonContent.Follower("Bolty_PowerDrain_Beam");
		drain.particleImpact = SummonContent.Particle("Bolty_PowerDrain_Impact");
		Ability_RocketElbow_Bolty elbow = SummonContent.Ability<Ability_RocketElbow_Bolty>(trees[2]);
		elbow.p_rokkit = SummonContent.Particle("Bolty_RocketElbow", typeof(Bolty_RocketElbow_Controller));
		elbow.p_impact = SummonContent.Particle("Bolty_RocketElbow_Impact");
		Ability_Railgun railgun = SummonContent.Ability<Ability_Railgun>(trees[1]);
		railgun.p_railgun = SummonContent.Flight("Engineer_Railgun_Beam");
		railgun.p_impact = SummonContent.Particle("Engineer_Railgun_Impact");
		railgun.p_impactEnviro = SummonContent.Particle("Engineer_Railgun_ImpactEnviro");
		SummonContent.Ability<Ability_SpecialDelivery>(trees[0]).p_explosion = SummonContent.Particle("Engineer_SpecialDelivery_Explosion");
		return trees;
	}

	// Made once a process, as assets on disk are.
	static Dictionary<string, GameObject> s_prefabs;

	// What the abilities load by path: the constructs they deploy and the turret's bolt.
	public static void Register()
	{
		if (s_prefabs == null) s_prefabs = Build();
		foreach (KeyValuePair<string, GameObject> p in s_prefabs) Resources.Register(p.Key, p.Value);
	}

	static Dictionary<string, GameObject> Build()
	{
		var prefabs = new Dictionary<string, GameObject>();
		// Blasto's bolts (its shots and the barrage's), flown to the target.
		GameObject bolt = SummonContent.Flight("Engineer_Turret_Bolt");
		prefabs["Prefabs/EFX/Effects/Abilities/Engineer/Engineer_Turret_Bolt"] = bolt;

		// Bolty: his punch flown to the target and back, its impact, and the effect Built Real Good fills.
		GameObject bolty = SummonContent.Fighter("Engineer_Bolty", "Bolty");
		bolty.AddComponent<AI_Engineer_Bolty>();
		NPCA_Shoot_Bolty punch = bolty.AddComponent<NPCA_Shoot_Bolty>();
		punch.attackParticle = SummonContent.Flight("Bolty_Punch", false);
		punch.impactParticle = SummonContent.Particle("Bolty_Punch_Impact");
		bolty.AddComponent<EFFECT_Bolty>();
		prefabs[SummonContent.Npcs + "Engineer_Bolty"] = bolty;

		// Junker: its corrosion cloud (blown left or right) and the taunt its explosion runs.
		GameObject junker = SummonContent.Fighter("Engineer_Junker", "Junker");
		junker.AddComponent<AI_Engineer_Construct>();
		NPCA_JunkerFart fart = junker.AddComponent<NPCA_JunkerFart>();
		fart.attackParticle_a = SummonContent.Particle("Junker_Attack_A");
		fart.attackParticle_b = SummonContent.Particle("Junker_Attack_B");
		fart.fartParticle = SummonContent.Particle("Junker_Corrosion");
		NPCA_JunkerTaunt taunt = junker.AddComponent<NPCA_JunkerTaunt>();
		taunt.explodeParticle = SummonContent.Particle("Junker_Explosion");
		prefabs[SummonContent.Npcs + "Engineer_Junker"] = junker;

		// Blasto, the turret, shooting bolts.
		GameObject turret = SummonContent.Fighter("Engineer_Turret", "Blasto");
		turret.AddComponent<AI_Engineer_Construct>();
		NPCA_Shoot_Turret shot = turret.AddComponent<NPCA_Shoot_Turret>();
		shot.particle_shot = bolt;
		shot.particle_impact = SummonContent.Particle("Engineer_Turret_Impact");
		prefabs[SummonContent.Npcs + "Engineer_Turret"] = turret;

		// Thumper, the launcher, lobbing shells.
		GameObject launcher = SummonContent.Fighter("Engineer_Launcher", "Thumper");
		launcher.AddComponent<AI_Engineer_Construct>();
		launcher.AddComponent<NPCA_Shoot_Launcher>().mortarParticle = SummonContent.Flight("Launcher_Mortar");
		prefabs[SummonContent.Npcs + "Engineer_Launcher"] = launcher;

		// The Sapper, the charger, whose shield (read off the fighter itself) holds the charges it drains.
		GameObject charger = SummonContent.Fighter("Engineer_Charger", "Sapper", true);
		charger.AddComponent<AI_Engineer_Construct>();
		NPCA_Charger_ShieldCharge charge = charger.AddComponent<NPCA_Charger_ShieldCharge>();
		charge.chargerParticle = SummonContent.Particle("Charger_Glow");
		charge.chargeParticle = SummonContent.Particle("Charger_Charge");
		charge.detonateParticle = SummonContent.Particle("Charger_Detonate");
		prefabs[SummonContent.Npcs + "Engineer_Charger"] = charger;
		return prefabs;
	}
}
