// The fighters the classes' abilities summon into a fight (CombatManager.AddNpc takes them from Resources "Prefabs/Npcs/Combat/<name>")
// and the particles those abilities and their fighters' NPCA_* abilities instantiate, made of the game's own classes; art blank.
using System;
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
		GameObject prefab = EngineHost.NewPrefab(prefabName);
		Character fighter = prefab.AddComponent<Character>();
		fighter.DisplayName = displayName;
		fighter.isNpc = true;
		fighter.hP_max = fighter.hP_current = 100;
		Item_Weapon weapon = Gear<Item_Weapon>(Child(prefab, "Weapon"), InventoryItem.ItemType.Weapon);
		weapon.TUCost = 50;
		weapon.Accuracy = 100;
		Gear<Item_Shield>(shieldOnFighter ? prefab : Child(prefab, "Shield"), InventoryItem.ItemType.Shield);
		Gear<Item_Armor>(Child(prefab, "Plating"), InventoryItem.ItemType.Armor);
		Child(prefab, "Model").AddComponent<Animator>();
		Child(prefab, "Hit_FX");
		return prefab;
	}

	static T Gear<T>(GameObject holder, InventoryItem.ItemType type) where T : InventoryItem
	{
		T item = holder.AddComponent<T>();
		item.Type = type;
		item.BaseName = item.DisplayName = holder.name;
		return item;
	}

	// A particle that is only placed (an impact, a glow): blank.
	public static GameObject Particle(string name)
	{
		return EngineHost.NewPrefab(name);
	}

	// A shot or shell flown to its target, whose landing its listener hears; gone once landed unless the listener flies it on.
	public static GameObject Flight(string name, bool destroyOnComplete = true)
	{
		GameObject prefab = EngineHost.NewPrefab(name);
		SlerpControl flight = prefab.AddComponent<SlerpControl>();
		flight.debugLoop = false;
		flight.destroyOnComplete = destroyOnComplete;
		return prefab;
	}

	// A particle that follows its target.
	public static GameObject Follower(string name)
	{
		GameObject prefab = EngineHost.NewPrefab(name);
		prefab.AddComponent<FollowTransform>();
		return prefab;
	}

	// The tree's ability of the type, to set the particles it instantiates.
	public static T Ability<T>(AbilityTree tree) where T : Ability
	{
		return (T)tree.GetAllAbilities().Find(a => a is T);
	}
}
