// The classes' own ability trees: three a class (TreeName_Internal A, B, C), five tiers each, every ability the game's own
// ability class (it sets its name and stats itself when it is initialised); art blank. Each class's trees and the prefabs
// its abilities load stand in its own file, host/Classes/<Class>Trees.cs; the particles every fight loads are EffectContent's.
using System;
using UnityEngine;
using static GameObjects;

public static class AbilityContent
{
	// The particles and prefabs the abilities load.
	public static void Register()
	{
		EffectContent.Register();
		SoldierTrees.Register();
		HackerTrees.Register();
		EngineerTrees.Register();
		VoidPsykerTrees.Register();
		ForcePsykerTrees.Register();
		CyberninjaTrees.Register();
		SmugglerTrees.Register();
		PrototypeTrees.Register();
	}

	// The class's three trees.
	public static AbilityTree[] Trees(CharacterClass c)
	{
		switch (c.InternalName)
		{
			case CharacterClass.ClassName.Soldier: return SoldierTrees.Trees();
			case CharacterClass.ClassName.Hacker: return HackerTrees.Trees();
			case CharacterClass.ClassName.Engineer: return EngineerTrees.Trees();
			case CharacterClass.ClassName.VoidPsyker: return VoidPsykerTrees.Trees();
			case CharacterClass.ClassName.ForcePsyker: return ForcePsykerTrees.Trees();
			case CharacterClass.ClassName.Cyberninja: return CyberninjaTrees.Trees();
			case CharacterClass.ClassName.Smuggler: return SmugglerTrees.Trees();
			case CharacterClass.ClassName.Prototype: return PrototypeTrees.Trees();
			default: return new AbilityTree[3];
		}
	}

	// A tree: its label, name and description, and its tiers (up to five, the first learnt from the start), each the
	// game's ability classes it holds, made as children of the tree named as the class less its Ability_ prefix.
	public static AbilityTree Tree(AbilityTree.TreeName_Label label, string name, string description, params Type[][] tiers)
	{
		AbilityTree tree = EngineHost.NewPrefab("Tree_" + label).AddComponent<AbilityTree>();
		tree.TreeName_Internal = label;
		tree.TreeName = name;
		tree.TreeDescription = description;
		for (int i = 0; i < tree.Tiers.Length; i++)
		{
			tree.Tiers[i] = new AbilityTreeTier();
			if (i >= tiers.Length) continue;
			foreach (Type type in tiers[i])
				tree.Tiers[i].Abilities.Add((Ability)Child(tree.gameObject, type.Name.Replace("Ability_", "")).AddComponent(type));
		}
		return tree;
	}
}
