/*
 * Swaps a placeholder child for one prop drawn from potentialProps with a seeded draw, so the same
 * seed gives the same prop, and then locks the slot. PickAProp makes the choice and hands the new
 * instance to PlaceProp, which reparents it, flags any loot container inside it and destroys the
 * listed objects.
 */
using System;
using UnityEngine;

using Random = UnityEngine.Random;

[System.Serializable]
public class LootProp : RandomProp
{
	public LootContainer lootContainer;
	public bool isUsed = false;
	public GameObject[] destroyTheseOnUse;

	public override void Start ()
	{
	}

	public override void PickAProp ()
	{
		assignedProp = null;
		if (potentialProps.Length > 0)
		{
			// A zero seed is filled from the mission's original seed, so the pick depends on the
			// mission seed rather than on the current state of Random.
			if (Game.GetMission() != null && this.seed == 0)
			{
				this.seed = Game.GetMission().GetOriginalMissionSeed();
			}
			Random.seed = (int)this.seed;
			GameObject newProp = Instantiate(potentialProps[Random.Range(0, potentialProps.Length)], transform.position, Quaternion.identity);
			PlaceProp(newProp);
		}
	}

	public override void PlaceProp(GameObject prop)
	{
		lootContainer = prop.GetComponentInChildren<LootContainer>();
		
		GameObject child;
		if (transform.childCount > 0)
		{
			// The first existing child is destroyed before the new prop is parented, so the new
			// prop never removes itself.
			child = transform.GetChild(0).gameObject;
			Destroy(child);
		}
		else 
			Debug.Log(gameObject.name + "is childless");
		prop.transform.parent = transform;
		prop.transform.localRotation = Quaternion.identity;
		prop.transform.localPosition = Vector3.zero;
		prop.transform.localScale = Vector3.one;
		if (lootContainer)
		{
			lootContainer.NoCrap = true;
		}

		assignedProp = prop;
		this.isUsed = true;
		
		// We cant just go and move props anymore or the world will be fucked up depending on when
		// the mission is loaded.
		this.CanBeReplaced = false;
		
		foreach (GameObject ui in destroyTheseOnUse)
		{
			Destroy(ui);
		}
	}
}
