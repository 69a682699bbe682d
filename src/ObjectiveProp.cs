/*
 * A RandomProp whose automatic Start and PickAProp do nothing, so a prop appears here only when
 * PickAnObjectiveProp or PlaceObjectiveProp is called. Placing caches the loot, quest and
 * interactive components found in the spawned prop and marks the slot as used and not replaceable.
 */
using System;
using UnityEngine;

[Serializable]
public class ObjectiveProp : RandomProp
{
	public ObjectivePropCategories ObjectiveCategory;

	public LootContainer lootContainer;
	public QuestProp questProp;
	public InteractiveProp interactiveProp;
	public bool isUsed;
	UnityEngine.Random rando = new UnityEngine.Random();

	public enum ObjectivePropCategories
	{
		Container,
		Terminal,
		Null
	}

	public virtual Room GetRoom(Map m) 
	{
		return m.FindNearestNodeTo(transform.position).GetRoom();
	}

	public override void Start()
	{
	}

	public override void PickAProp()
	{
	}

	public virtual void PickAnObjectiveProp()
	{
		assignedProp = null;

		if(potentialProps.Length > 0)
		{
			// Reseeding from the mission seed on every call means the same mission and array
			// length always give the same index.
			if(Game.GetMission())
				UnityEngine.Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();

			GameObject prop = Instantiate (potentialProps[UnityEngine.Random.Range(0, potentialProps.Length)], transform.position, Quaternion.identity);
			PlaceObjectiveProp(prop);
		}
	}

	public virtual void PlaceObjectiveProp(GameObject prop)
	{
		lootContainer = prop.GetComponentInChildren<LootContainer>();

		interactiveProp = prop.GetComponentInChildren<InteractiveProp>();
		questProp = prop.GetComponentInChildren<QuestProp>();
		isUsed = true;
		CanBeReplaced = false;

		assignedProp = prop;

		// The first child is taken as the placeholder helper. It is detached before Destroy
		// because Destroy only takes effect at the end of the frame, and detaching removes it from
		// this slot at once.
		if(transform.childCount == 0)
			Debug.LogError((gameObject + " has no helper child object - this will cause an error - FIX THIS!"));
		else
		{
			GameObject child = transform.GetChild(0).gameObject;
			child.transform.parent = null;
			Destroy(child);
		}

		// The prop is snapped to the slot's origin with unit scale.
		prop.transform.parent = transform;
		prop.transform.localRotation = Quaternion.identity;
		prop.transform.localPosition = Vector3.zero;
		prop.transform.localScale = Vector3.one;
	}
}
