// The VoidPsyker's three ability trees (VOIDPSYKER_A, VOIDPSYKER_B, VOIDPSYKER_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using UnityEngine;
using static GameObjects;
using static SummonContent;

public static class VoidPsykerTrees
{
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			// The bolts and storms that spend void energy, and the passives that gather and master it; Dark Majesty last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.VOIDPSYKER_A, "Void", "Raw void energy, gathered and hurled at the enemy.",
				new Type[] { typeof(Ability_VoidBolt) },
				new Type[] { typeof(Ability_Torrent), typeof(Ability_ChaoticGathering) },
				new Type[] { typeof(Ability_VP_Ignite), typeof(Ability_Ascendance) },
				new Type[] { typeof(Ability_Voidstorm) },
				new Type[] { typeof(Ability_PowerOverwhelming) }),
			// Terror and madness: the horror, the shadows and whispers, the misery and rifts their afflictions feed; the
			// tentacle and the cosmic horror last.
			AbilityContent.Tree(AbilityTree.TreeName_Label.VOIDPSYKER_B, "Madness", "Things from beyond that blind, corrupt and madden.",
				new Type[] { typeof(Ability_Horror) },
				new Type[] { typeof(Ability_Shadowcoil), typeof(Ability_Misery) },
				new Type[] { typeof(Ability_DarkWhispers), typeof(Ability_Rifts) },
				new Type[] { typeof(Ability_Summon_Tentacle) },
				new Type[] { typeof(Ability_CosmicHorror) }),
			// Draining shields, life and buffs from the enemy; the psi blade and void shell the hunger feeds.
			AbilityContent.Tree(AbilityTree.TreeName_Label.VOIDPSYKER_C, "Hunger", "Drain the enemy's shields, life and strength to feed the void.",
				new Type[] { typeof(Ability_Drain) },
				new Type[] { typeof(Ability_SiphonLife), typeof(Ability_PsiWeapons) },
				new Type[] { typeof(Ability_Backlash), typeof(Ability_Miasma) },
				new Type[] { typeof(Ability_Cannibalize) },
				new Type[] { typeof(Ability_VoidShell) }),
		};
		Particles(trees);
		return trees;
	}

	// The particles each ability's prefab holds, with what their abilities read of them.
	static void Particles(AbilityTree[] trees)
	{
		Ability<Ability_VoidBolt>(trees).p_bolt = Particle("VPsyker_Bolt", typeof(VPsyker_Bolt));
		Ability<Ability_Drain>(trees).p_beam = Particle("VPsyker_DrainBeam", typeof(VPsyker_BeamScript));
		Ability<Ability_Torrent>(trees).p_attack = Flight("Torrent_Bolt", true);
		Ability<Ability_Shadowcoil>(trees).p_attack = Flight("Shadowcoil_Shadow", false);
		Ability<Ability_Misery>(trees).p_misery = Flight("Misery_Particle", false);
		Ability<Ability_Voidstorm>(trees).p_attack = Cleaned("Voidstorm_Hands");
		// The cosmic horror's summoning and storm, cleaned up when done; its eyes, each an animated eye under a cleaned-up
		// holder; its tentacles, animated and cleaned up.
		Ability_CosmicHorror horror = Ability<Ability_CosmicHorror>(trees);
		horror.p_attack = Cleaned("CosmicHorror_Summon");
		horror.p_attackEnergy = Cleaned("CosmicHorror_Storm");
		horror.p_eyeball = Particle("CosmicHorror_Eye");
		horror.p_eyeball.AddComponent<ParticleCleaner>().enabled = false;
		Child(horror.p_eyeball, "Eye").AddComponent<Animator>();
		horror.p_tentacle = Cleaned("CosmicHorror_Tentacle");
		// The tentacle the invocation summons and the rifts' lingering Nasty Thing: one fighter.
		Ability<Ability_Summon_Tentacle>(trees).p_tentacle = Ability<Ability_Rifts>(trees).p_haunt_tentacle = Tentacle();
		Blanks(trees);
	}

	// The summoned tentacle: a construct whose AI counts its turns down and whose whip strikes the target it is locked on
	// (its ability sets both).
	static GameObject Tentacle()
	{
		return Construct("VoidPsyker_Tentacle", "Tentacle", typeof(AI_Engineer_Construct), typeof(NPCA_Attack_Tentacle));
	}

	// The void essence an overload may leave the psyker (ItemGenerator.GiveVoidEssence): an item found by its tag, named
	// after the psyker who bore it.
	static InventoryItem s_essence;

	public static void AddEssence(ItemGenerator generator)
	{
		if (s_essence == null)
		{
			s_essence = EngineHost.NewPrefab("VoidEssence").AddComponent<InventoryItem>();
			s_essence.BaseName = s_essence.DisplayName = "Void Essence";
			s_essence.Type = InventoryItem.ItemType.Junk;
			s_essence.Tags.Add("VOIDPSYKER_CRAFT_03");
		}
		generator.VoidEssence = s_essence;
	}

	// A particle its ability cleans up when done: its animator plays, its cleaner waits disabled until then.
	public static GameObject Cleaned(string name)
	{
		GameObject prefab = Particle(name, typeof(Animator));
		prefab.AddComponent<ParticleCleaner>().enabled = false;
		return prefab;
	}

	// What the abilities load by path: nothing beyond the fights' own particles (EffectContent: the void energy gained, the
	// horror); what they instantiate their prefabs hold (Particles).
	public static void Register()
	{
	}
}
