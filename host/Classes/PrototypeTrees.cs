// The Prototype's three ability trees (PROTOTYPE_A, PROTOTYPE_B, PROTOTYPE_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;

public static class PrototypeTrees
{
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			// The built-in weapons and the memory of the enemies met, which grows from the first fight: the Arm Cannon and
			// Thunderclap first, as R.A.M, last, charges them instantly.
			AbilityContent.Tree(AbilityTree.TreeName_Label.PROTOTYPE_A, "Weapon Systems", "Built-in weapons: charged shots, target locks and a memory of every enemy met.<BRK>Spend points to learn them.",
				new Type[] { typeof(Ability_ArmCannon), typeof(Ability_Precision), typeof(Ability_HunterKiller) },
				new Type[] { typeof(Ability_Thunderclap), typeof(Ability_TargetAcquired) },
				new Type[] { typeof(Ability_KillCone) },
				new Type[] { typeof(Ability_Assault) },
				new Type[] { typeof(Ability_RAM) }),
			// Protection: Counterstrike and Demean where their icons put them (Prototype_B1, _B2), the Aegis Mode's cover
			// after, then what keeps the Prototype up.
			AbilityContent.Tree(AbilityTree.TreeName_Label.PROTOTYPE_B, "Guardian", "Protective routines: shield the team, draw the enemy's attacks, strike back and refuse to stay down.<BRK>Spend points to learn them.",
				new Type[] { typeof(Ability_Counterstrike), typeof(Ability_GetDown_Prototype) },
				new Type[] { typeof(Ability_Demean), typeof(Ability_Reason) },
				new Type[] { typeof(Ability_AegisMode), typeof(Ability_HaikuModule) },
				new Type[] { typeof(Ability_Relentless) },
				new Type[] { typeof(Ability_Termination) }),
			// Malfunctions: what raises the chance first, Thrash where its icon puts it (Prototype_C3), then what spends the
			// malfunctions, H.A.M last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.PROTOTYPE_C, "Malfunctions", "Faulty systems: push the error rate, then turn the breakdowns into power.<BRK>Spend points to learn them.",
				new Type[] { typeof(Ability_Chaotic), typeof(Ability_SafetyProtocols) },
				new Type[] { typeof(Ability_ChaosModel) },
				new Type[] { typeof(Ability_Thrash), typeof(Ability_CoreDump) },
				new Type[] { typeof(Ability_Mutexe) },
				new Type[] { typeof(Ability_HAM) }),
		};
		Particles(trees);
		return trees;
	}

	// The particles the abilities' own fields hold (set on the prefab, never by the code): blank, but the target lock's
	// mark, which follows its target.
	static void Particles(AbilityTree[] trees)
	{
		Ability_ArmCannon cannon = SummonContent.Ability<Ability_ArmCannon>(trees);
		cannon.armCannonIcon = SummonContent.Particle("ArmCannon_Icon_Particle");
		cannon.attackParticle = SummonContent.Particle("ArmCannon_Attack");
		Ability_Thunderclap thunder = SummonContent.Ability<Ability_Thunderclap>(trees);
		thunder.Thunderclap_Icon_Particle = SummonContent.Particle("Thunderclap_Icon_Particle");
		thunder.thunderParticle = SummonContent.Particle("Thunderclap_Attack");
		SummonContent.Ability<Ability_TargetAcquired>(trees).targetLockPrefab = SummonContent.Follower("TargetLock_Mark");
		SummonContent.Ability<Ability_Chaotic>(trees).chaoticParticle = SummonContent.Particle("Chaotic_Attack");
		SummonContent.Ability<Ability_ChaosModel>(trees).chaosParticle = SummonContent.Particle("ChaosModel_Attack");
		SummonContent.Ability<Ability_CoreDump>(trees).coreDumpAwesomer = SummonContent.Particle("CoreDump_Attack");
		SummonContent.Ability<Ability_AegisMode>(trees).aegisParticle = SummonContent.Particle("AegisMode_Mark");
	}

	// What the abilities load by path.
	public static void Register()
	{
	}
}
