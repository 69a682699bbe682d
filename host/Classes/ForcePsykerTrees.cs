// The ForcePsyker's three ability trees (FORCEPSYKER_A, FORCEPSYKER_B, FORCEPSYKER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;
using static GameObjects;
using static SummonContent;

public static class ForcePsykerTrees
{
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			// The prisms (the Steadfast Prism second, as its icon ForcePsyker_A2 says), the prison, the balance that cleanses
			// and the spirit armor that shields allies; the guardian spirit last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.FORCEPSYKER_A, "Prisms", "Psychic constructs that absorb harm meant for allies.",
				new Type[] { typeof(Ability_Prism_Mirror) },
				new Type[] { typeof(Ability_Prism_Steadfast), typeof(Ability_InnerBalance) },
				new Type[] { typeof(Ability_PurifyingPrism), typeof(Ability_SpiritArmor) },
				new Type[] { typeof(Ability_BarrierPrison) },
				new Type[] { typeof(Ability_ManifestSpirit) }),
			// Blows that raise barriers on allies and the passives that strengthen them; Manifest Destiny last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.FORCEPSYKER_B, "Warden", "Strike to shield allies with barriers.",
				new Type[] { typeof(Ability_WardingBlow) },
				new Type[] { typeof(Ability_AegisStrike), typeof(Ability_SpiritLink) },
				new Type[] { typeof(Ability_EmpathicStrike), typeof(Ability_InnerPeace) },
				new Type[] { typeof(Ability_WardensWrath), typeof(Ability_Condemn) },
				new Type[] { typeof(Ability_ManifestDestiny) }),
			// Force turned to damage: the hammer, fists and bullets, crits and rage; Manifest Rage last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.FORCEPSYKER_C, "Fury", "Force Energy unleashed as crushing blows.",
				new Type[] { typeof(Ability_ForceHammer) },
				new Type[] { typeof(Ability_FistsOfFury), typeof(Ability_InnerTurmoil) },
				new Type[] { typeof(Ability_ShatteringBlow), typeof(Ability_SpiritOnslaught) },
				new Type[] { typeof(Ability_MindBullets) },
				new Type[] { typeof(Ability_ManifestRage) }),
		};
		Particles(trees);
		return trees;
	}

	// The particles and constructs each ability's prefab holds, with what their abilities read of them.
	static void Particles(AbilityTree[] trees)
	{
		// The psychic bolts the strikes throw: each flies to its target once.
		Ability_AegisStrike aegis = Ability<Ability_AegisStrike>(trees);
		aegis.p_strike = Particle("Aegis_Shield", typeof(VPsyker_Bolt));
		aegis.p_bounce = Particle("Aegis_Bounce", typeof(VPsyker_Bolt));
		Ability<Ability_BarrierPrison>(trees).p_smash = Particle("BarrierPrison_Smash", typeof(VPsyker_Bolt));
		Ability<Ability_WardingBlow>(trees).p_smash = Particle("WardingBlow_Smash", typeof(VPsyker_Bolt));
		Ability<Ability_EmpathicStrike>(trees).p_bolt = Particle("EmpathicStrike_Bolt", typeof(VPsyker_Bolt));
		Ability<Ability_MindBullets>(trees).p_bullet = Flight("MindBullets_Bullet", true);
		Ability<Ability_ForceHammer>(trees).p_hammerTime = Particle("ForceHammer_Hammer", typeof(ForceHammerController));
		// Blows that follow their target's hit point; the fists' animated.
		Ability<Ability_ShatteringBlow>(trees).p_fist = Particle("ShatteringBlow_Fist", typeof(FollowTransform));
		GameObject fists = Particle("FistsOfFury_Blow", typeof(FollowTransform));
		Child(fists, "Fists").AddComponent<Animator>();
		Ability<Ability_FistsOfFury>(trees).p_FOF = fists;
		// The condemned's chains, each stretched to the target.
		GameObject chains = Particle("Condemn_Chains");
		Child(Child(chains, "Chain_01"), "chainA").AddComponent<LookAtScale>();
		Child(Child(chains, "Chain_02"), "chainB").AddComponent<LookAtScale>();
		Ability<Ability_Condemn>(trees).p_condemn = chains;
		// The prisms: constructs that shatter on their turn; the mirror prism's shield shows while it absorbs.
		GameObject mirror = Construct("ForcePsyker_MirrorPrism", "Mirror Prism", typeof(AI_Prism_Mirror), typeof(NPCA_Prism_Mirror),
			typeof(EFFECT_Prism_Mirror));
		mirror.GetComponent<EFFECT_Prism_Mirror>().p_shield = Particle("MirrorPrism_Shield");
		Ability<Ability_Prism_Mirror>(trees).npc_prism = mirror;
		Ability<Ability_PurifyingPrism>(trees).npc_prism = Construct("ForcePsyker_PurityPrism", "Purity Prism",
			typeof(AI_Prism_Mirror));
		Ability<Ability_Prism_Steadfast>(trees).npcObject = Construct("ForcePsyker_SteadfastPrism", "Steadfast Prism",
			typeof(AI_Prism_Mirror), typeof(EFFECT_Prism_Steadfast));
		// The manifestations: the guardian spirit smites, the rage waits to explode; both count their turns down.
		GameObject spirit = Construct("ForcePsyker_GuardianSpirit", "Guardian Spirit", typeof(AI_Engineer_Construct),
			typeof(NPCA_Smite_Spirit));
		NPCA_Smite_Spirit smite = spirit.GetComponent<NPCA_Smite_Spirit>();
		smite.p_smite = Particle("GuardianSpirit_Smite", typeof(VPsyker_Bolt));
		smite.p_impact = Particle("GuardianSpirit_Impact");
		Ability<Ability_ManifestSpirit>(trees).npc_spirit = spirit;
		Ability<Ability_ManifestRage>(trees).npc_spirit = Construct("ForcePsyker_Rage", "Rage",
			typeof(AI_Engineer_Construct));
		Blanks(trees);
	}

	// What the abilities load by path: nothing beyond the fights' own particles (EffectContent); what they instantiate
	// their prefabs hold (Particles).
	public static void Register()
	{
	}
}
