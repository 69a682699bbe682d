// The fighters the classes' abilities summon into a fight (CombatManager.AddNpc takes them from Resources "Prefabs/Npcs/Combat/<name>")
// and the particles those abilities and their fighters' NPCA_* abilities instantiate, made of the game's own classes; art blank.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using static GameObjects;

public static class SummonContent
{
	public const string Npcs = "Prefabs/Npcs/Combat/";

	// A summoned fighter: an NPC character (its summoner sets its health and its abilities' numbers), its natural weapon
	// (50 TU, never missing), a shield and plating, none to speak of (the shield on the fighter itself where its code reads
	// it there), its figure with an animator and the point that shots and marks aim at.
	public static GameObject Fighter(string prefabName, string displayName, bool shieldOnFighter = false)
	{
		Character fighter = Body(prefabName, displayName, "Weapon", shieldOnFighter);
		fighter.isNpc = true;
		fighter.hP_max = fighter.hP_current = 100;
		return fighter.gameObject;
	}

	// A fighter an ability summons to the party's side: its AI and attacks as given, its summoned mark, its figure's
	// animator and the point hits are placed at; its gear, none to speak of, as a mob's. Its ability sets its health.
	public static GameObject Construct(string prefabName, string displayName, params Type[] parts)
	{
		Character construct = Body(prefabName, displayName, displayName);
		construct.isNpc = true;
		construct.hP_max = construct.hP_current = 10;
		GameObject prefab = construct.gameObject;
		foreach (Type t in parts) prefab.AddComponent(t);
		prefab.AddComponent<EFFECT_Summoned>();
		prefab.AddComponent<MobCombatAnimController>();
		return prefab;
	}

	// A summoned fighter's body: its character of the name given, its gear as a mob's (its natural weapon named as given),
	// its figure with an animator and the point hits and marks are placed at.
	public static Character Body(string prefabName, string displayName, string weaponName, bool shieldOnFighter = false)
	{
		GameObject prefab = EngineHost.NewPrefab(prefabName);
		Character fighter = prefab.AddComponent<Character>();
		fighter.DisplayName = displayName;
		CombatContent.MobGear(prefab, weaponName, shieldOnFighter);
		Child(prefab, "Model").AddComponent<Animator>();
		Child(prefab, "Hit_FX");
		return fighter;
	}

	// A particle prefab: art blank, with the game's components its ability reads.
	public static GameObject Particle(string name, params Type[] parts)
	{
		GameObject prefab = EngineHost.NewPrefab(name);
		foreach (Type t in parts) prefab.AddComponent(t);
		return prefab;
	}

	// A shot or shell flown to its target, whose landing its listener hears; gone once landed unless the listener flies it on.
	public static GameObject Flight(string name, bool destroyOnComplete = true)
	{
		SlerpControl flight = Particle(name).AddComponent<SlerpControl>();
		flight.debugLoop = false;
		flight.destroyOnComplete = destroyOnComplete;
		return flight.gameObject;
	}

	// A particle that follows its target.
	public static GameObject Follower(string name)
	{
		return Particle(name, typeof(FollowTransform));
	}

	// Each particle an ability of the trees instantiates from a field of its own (a public GameObject its prefab held) and
	// still unset: a blank prefab named after the ability and the field, holding the game's component the ability reads
	// off it (parts: "Ability_X.field" to the component's type).
	public static void Blanks(AbilityTree[] trees, Dictionary<string, Type> parts = null)
	{
		foreach (AbilityTree tree in trees)
			foreach (Ability a in tree.GetAllAbilities())
				foreach (FieldInfo f in a.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					if (f.FieldType != typeof(GameObject) || f.GetValue(a) as GameObject != null) continue;
					GameObject particle = Particle(a.GetType().Name.Replace("Ability_", "") + "_" + f.Name);
					Type part;
					if (parts != null && parts.TryGetValue(a.GetType().Name + "." + f.Name, out part)) particle.AddComponent(part);
					f.SetValue(a, particle);
				}
	}

	// The trees' ability of the type, to set the particles it instantiates.
	public static T Ability<T>(params AbilityTree[] trees) where T : Ability
	{
		foreach (AbilityTree tree in trees)
		{
			Ability found = tree.GetAllAbilities().Find(a => a is T);
			if (found != null) return (T)found;
		}
		return null;
	}
}
