/*
 * Replaces itself with a prefab at spawn time. In Awake or Start, depending on activateOnAwake,
 * DoSpawn reseeds Unity's random generator from the mission seed and this position, may pick a
 * prefab from randomObject, rolls against SpawnChance and places the copy; the spawner is then
 * destroyed. TestSpawn and ClearTest show and remove a preview copy parented to the spawner.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;
[Serializable]
public class Spawner : MonoBehaviour
{
	public GameObject @object;
	public GameObject[] randomObject;
	public int SpawnChance = 100;
	public bool activateOnAwake = true;
	public bool inheritRotation = true;
	public bool scaleObjectToOne;
	public bool attachToRoom = true;
	protected GameObject helper;
	public GameObject indicator;

	public GameObject[] onSpawnDestroy;
	public virtual void Awake ()
	{
		if (activateOnAwake)
		{
			DoSpawn();
		}
	}

	public virtual void Start ()
	{
		if (!activateOnAwake)
		{
			DoSpawn();
		}
	}

	private UnityEngine.Random rando;
	public virtual void DoSpawn ()
	{
		rando = new UnityEngine.Random();
		if ((bool)Game.GetInstance() && (bool)Game.GetMission())
		{
			float seed = Game.GetMission().GetMissionSeed();
			Vector3 position = base.transform.position;
			// Adding the coordinates gives each spawner its own repeatable seed; for example, seed
			// 1000 at (3.5, 0, -1.2) gives 1002.3, which casts to 1002. Spawners whose coordinates
			// have the same sum share a sequence.
			seed += position.x + position.y + position.z;
			UnityEngine.Random.seed = (int)seed;
		}
		if ((bool)indicator)
		{
			UnityEngine.Object.Destroy(indicator);
		}
		if ((bool)helper)
		{
			UnityEngine.Object.Destroy(helper);
		}
		if (UnityScript.Lang.Extensions.get_length(randomObject) > 0)
		{
			// A non-empty randomObject replaces the assigned object field itself.
			@object = randomObject[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(randomObject))];
		}
		// Range(1, 100) with ints yields 1 to 99, so a SpawnChance of 99 or more always spawns and
		// 0 never does.
		if ((bool)@object && UnityEngine.Random.Range(1, 100) <= SpawnChance)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(@object, base.transform.position, Quaternion.identity);
			if ((bool)gameObject)
			{
				if (inheritRotation)
				{
					gameObject.transform.localEulerAngles = base.transform.localEulerAngles;
				}
				if (attachToRoom)
				{
					gameObject.transform.SetParent(base.transform.parent.transform);
				}
				if (scaleObjectToOne)
				{
					gameObject.transform.localScale = Vector3.one;
				}
				int i = 0;
				for (int length = onSpawnDestroy.Length; i < length; i++)
				{
					if ((bool)onSpawnDestroy[i])
					{
						UnityEngine.Object.Destroy(onSpawnDestroy[i]);
					}
				}
			}
		}
		// The spawner destroys itself whether or not anything was spawned.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public virtual void TestSpawn ()
	{
		if ((bool)helper)
		{
			UnityEngine.Object.DestroyImmediate(helper);
		}
		if ((bool)indicator)
		{
			indicator.SetActive(false);
		}
		if ((bool)@object)
		{
			helper = UnityEngine.Object.Instantiate(@object, base.transform.position, Quaternion.identity);
			if (inheritRotation)
			{
				helper.transform.localEulerAngles = base.transform.localEulerAngles;
			}
			helper.transform.SetParent(base.transform);
		}
	}

	public virtual void ClearTest ()
	{
		if ((bool)helper)
		{
			UnityEngine.Object.DestroyImmediate(helper);
		}
		if ((bool)indicator)
		{
			indicator.SetActive(true);
		}
	}
}
