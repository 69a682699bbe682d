// The Cyberninja's three ability trees (CYBERNINJA_A, CYBERNINJA_B, CYBERNINJA_C) of its own abilities, and the prefabs and particles they load; art blank.
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class CyberninjaTrees
{
	public static AbilityTree[] Trees()
	{
		AbilityTree[] trees =
		{
			// Combo: the Strike special (Kougeki, the default attack's ninja special) and the blows that build Combo Points,
			// then those that make them count and the takedown that spends them all.
			AbilityContent.Tree(AbilityTree.TreeName_Label.CYBERNINJA_A, "Combo", "Build Combo Points with every blow, then spend them all at once.",
				new Type[] { typeof(Ability_TwinStrikes), typeof(Ability_ComboStrike) },
				new Type[] { typeof(Ability_Flipkick), typeof(Ability_DeadlyFocus) },
				new Type[] { typeof(Ability_ExposeWeakness) },
				new Type[] { typeof(Ability_PurgingBlow) },
				new Type[] { typeof(Ability_Takedown) }),
			// Shadow: stealth, poison and dodges, Death Notes laid and doubled, and the assassination they charge.
			AbilityContent.Tree(AbilityTree.TreeName_Label.CYBERNINJA_B, "Shadow", "Strike from stealth, poison and mark foes for death.",
				new Type[] { typeof(Ability_Vanish), typeof(Ability_NaniteToxin) },
				new Type[] { typeof(Ability_ConcealingMists), typeof(Ability_Ambush) },
				new Type[] { typeof(Ability_Flurry), typeof(Ability_MarkedForDeath) },
				new Type[] { typeof(Ability_Shadowfall) },
				new Type[] { typeof(Ability_Assassinate) }),
			// Storm: the weather-named blows (Rising Wind, Rolling Thunder, Cyclone Kick, Eye of the Storm, Falling Rain) with
			// the shocking bounce and dash, ending in the rain that soaks the shocked.
			AbilityContent.Tree(AbilityTree.TreeName_Label.CYBERNINJA_C, "Storm", "Sweep through foes and the timeline with shocking speed.",
				new Type[] { typeof(Ability_Whirlwind), typeof(Ability_Ricochet) },
				new Type[] { typeof(Ability_RollingThunder), typeof(Ability_Dash) },
				new Type[] { typeof(Ability_CycloneKick) },
				new Type[] { typeof(Ability_EyeOfTheStorm) },
				new Type[] { typeof(Ability_FallingRain) }),
		};
		SummonContent.Blanks(trees, s_parts);
		return trees;
	}

	// The component each blow's particle carries that its ability reads (its sweep, its poses, the point it follows).
	static readonly Dictionary<string, Type> s_parts = Parts(
		(typeof(Ninja_ComboStrikeScript), new[] { "ComboStrike.particleMale", "ComboStrike.particleFemale", "Ambush.particleMale", "Ambush.particleFemale",
			"MarkedForDeath.particleMale", "MarkedForDeath.particleFemale", "Shadowfall.particleMale", "Shadowfall.particleFemale",
			"TwinStrikes.p_strikeMale", "TwinStrikes.p_strikeFemale" }),
		(typeof(Ninja_QuickStrikeScript), new[] { "EyeOfTheStorm.particleMale", "EyeOfTheStorm.particleFemale", "Dash.particleMale", "Dash.particleFemale" }),
		(typeof(FlipkickController), new[] { "Flipkick.particleMale", "Flipkick.particleFemale" }),
		(typeof(NinjaFlurryController), new[] { "Flurry.particleMale", "Flurry.particleFemale", "PurgingBlow.particleMale", "PurgingBlow.particleFemale",
			"Takedown.particleMale", "Takedown.particleFemale" }),
		(typeof(Ninja_ExposeWeaknessAttack), new[] { "ExposeWeakness.attackParticle" }),
		(typeof(FollowTransform), new[] { "NaniteToxin.particleHit", "NaniteToxin.particleMiss", "Ricochet.particleMale", "Ricochet.particleFemale" }),
		(typeof(Animator), new[] { "FallingRain.fog" }));

	static Dictionary<string, Type> Parts(params (Type part, string[] fields)[] entries)
	{
		var parts = new Dictionary<string, Type>();
		foreach (var e in entries)
			foreach (string field in e.fields) parts["Ability_" + field] = e.part;
		return parts;
	}

	static GameObject s_comboHolder;

	// What the abilities load by path: the row of five combo point orbs a target's Combo Points light (EFFECT_ComboPoint).
	public static void Register()
	{
		if (s_comboHolder == null)
		{
			s_comboHolder = EngineHost.NewPrefab("ComboPointHolder");
			ComboPointHolderController holder = s_comboHolder.AddComponent<ComboPointHolderController>();
			holder.comboArray = new ComboPointController[5];
			for (int i = 0; i < holder.comboArray.Length; i++)
			{
				ComboPointController point = Child(s_comboHolder, "ComboPoint" + (i + 1)).AddComponent<ComboPointController>();
				point.comboId = i + 1;
				point.comboOrb = Child(point.gameObject, "Orb", false);
				holder.comboArray[i] = point;
			}
		}
		Resources.Register("Prefabs/EFX/Effects/Abilities/Ninja/ComboPoint/ComboPointHolder", s_comboHolder);
	}
}
