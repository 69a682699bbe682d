/*
 * Fills a slot with one prefab from potentialProps. The pick uses UnityEngine.Random reseeded from
 * this prop's seed or the mission seed, so the same seed repeats the same choice. Start picks only
 * when no mission exists and nothing is assigned. Placing hides the existing children, keeps the
 * first as helper, and parents the new prop at the slot origin. FindUnusedProps lists replaceable
 * slots by category, and GetRoom finds the room once and caches it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class RandomProp : MonoBehaviour
{
	public GameObject[] potentialProps;
	public bool canBeObjective = true;
	public float chanceToBeEmpty = 0;
	Room _room;
	public PropCategory Category;
	UnityEngine.Random rando = new UnityEngine.Random();
	[HideInInspector]
	public GameObject helper;
	[HideInInspector]
	public bool CanBeReplaced = true;
	public GameObject assignedProp;
	/// <summary>
	/// A seed of 0 means unset, and PickAProp then takes the mission seed.
	/// </summary>
	protected float seed;

	public enum PropCategory
	{
		WallInset,
		WallMount,
		FloorCorner,
		FloorWall,
		FloorFreeStanding,
		LightRig,
		RoomSection,
		MinorProp,
		UserDefined
	}

	public virtual void Start()
	{
		// Don't try this if it's in the Randomizer tool or is handled by the Mission Director.
		if(!Game.GetMission())
			if(assignedProp == null)
				PickAProp();
	}

	public virtual Room GetRoom()
	{
		if(_room == null)
			_room = FindRoom();

		return _room;
	}

	public virtual void SetPropSeed(float s)
	{
		seed = s;
		// This reseeds the global generator right away, which affects every other use of
		// UnityEngine.Random.
		UnityEngine.Random.seed = (int)s;
	}

	public virtual void PickAProp()
	{
		if(assignedProp)
			return;

		if (Game.GetMission() && seed == 0)
			seed = Game.GetMission().GetOriginalMissionSeed();

		UnityEngine.Random.seed = (int)seed;

		// The roll lies in [0.1, 1], so a chance of 0.1 or less never leaves the slot empty, and
		// 0.5 leaves it empty about (0.5-0.1)/0.9 ≈ 44% of the time.
		if(UnityEngine.Random.Range(0.1f, 1f) >= chanceToBeEmpty)
			if(potentialProps.Length > 0)
			{
				// Reseeding makes the index the first draw from the seed, unaffected by the
				// emptiness roll.
				UnityEngine.Random.seed = (int)seed;
				GameObject prop = Instantiate (potentialProps[UnityEngine.Random.Range(0, potentialProps.Length)], transform.position, Quaternion.identity);
				PlaceProp(prop);
			}
			else
				Clear();
		else
		{
			Clear();
			return;
		}
	}

	public virtual void PlaceProp(GameObject prop)
	{
		// The prop is detached first so that Clear, which deactivates every child, does not hide
		// it when it is already a child.
		prop.transform.parent = null;

		Clear ();

		prop.transform.SetParent(transform);
		prop.transform.localRotation = Quaternion.identity;
		prop.transform.localPosition = Vector3.zero;
		prop.transform.localScale = Vector3.one;
		assignedProp = prop;
	}

	protected virtual void Clear()
	{
		// The helper is recorded once, as the first child at the first Clear.
		if(helper == null)
			if(transform.childCount > 0)
				helper = transform.GetChild(0).gameObject;

		// Children are deactivated, not destroyed, and this includes any previously assigned prop.
		for (int i = transform.childCount - 1; i >= 0; i--)
			transform.GetChild(i).gameObject.SetActive(false);
	}

	public static List<RandomProp> FindUnusedProps(RandomProp.PropCategory category, bool isForObjective) 
	{
		List<RandomProp.PropCategory> cats = new List<RandomProp.PropCategory>();
		cats.Add(category);
		return FindUnusedProps(cats, isForObjective);
	}

	public static List<RandomProp> FindUnusedProps(List<RandomProp.PropCategory> categories, bool isForObjective) 
	{
		print("find unused props");
		List<RandomProp> list = new List<RandomProp>();
		RandomProp[] allProps = FindObjectsOfType<RandomProp>();

		// Keeps props that are replaceable, that match a category and, when the search is for an
		// objective, that allow objectives; FindObjectsOfType returns only active objects.
		foreach(RandomProp r in allProps)
			if(r.CanBeReplaced)
				if(!isForObjective || r.canBeObjective)
					if(categories.Contains(r.Category))
						list.Add(r);

		return list;
	}

	Room FindRoom()
	{
		// The room is searched in three stages: the parent chain, then the nearest nav node within
		// half a node size, then the nearest room centre.
		Room room = null;

		if (room == null)	
		{
			Transform parent = transform;
			// The search starts at this object's own transform.
			while (room == null && parent != null)
			{
				room = parent.GetComponent<Room>();
				parent = parent.parent;
			}
		}

		if (room == null)	// If there's no direct room above us...
		{
			List<NavNode> nodes = Game.GetMap().FindNodesInRadius(transform.position, NavNode.NavNodeDimension * 0.5f);
			NavNode nodeClosest = null;
			float dist = float.PositiveInfinity;

			foreach(NavNode n in nodes)
			{
				float d = Vector3.Distance(transform.position, n.transform.position);
				// This reads as d < dist, so on equal distances the first node found is kept.
				if (!(d >= dist))
				{
					nodeClosest = n;
					if (!(d >= dist))
						dist = d;
				}
			}

			if (nodeClosest != null)
				room = nodeClosest.GetRoom();
		}

		// This stage leaves room null only when the map has no rooms.
		if (room == null)	// If there isn't a room or node above us or within our radius, find the closest room...
		{
			float dist = float.PositiveInfinity;
			List<Room> rooms = Game.GetMap().GetRooms();
			foreach (Room r in rooms)
			{
				float d = Vector3.Distance(transform.position, r.transform.position);
				if (!(d >= dist))
				{
					dist = d;
					room = r;
				}
				
			}
		}

		return room;
	}
}
