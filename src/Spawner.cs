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
		var flag = !activateOnAwake;
		if (flag)
		{
			DoSpawn();
		}
	}

	private UnityEngine.Random rando;
	/// <summary>
	/// Seeding with mission seed plus position sum gives each spawner a repeatable pick per
	/// mission; positions differing only in fractions seed alike.
	/// </summary>
	public virtual void DoSpawn ()
	{
		rando = new UnityEngine.Random();
		var flag = (bool)Game.GetInstance() && (bool)Game.GetMission();
		if (flag)
		{
			float seed = Game.GetMission().GetMissionSeed();
			Vector3 position = base.transform.position;
			seed += position.x + position.y + position.z;
			UnityEngine.Random.seed = (int)seed;
		}
		var flag2 = (bool)indicator;
		if (flag2)
		{
			UnityEngine.Object.Destroy(indicator);
		}
		var flag3 = (bool)helper;
		if (flag3)
		{
			UnityEngine.Object.Destroy(helper);
		}
		var flag4 = UnityScript.Lang.Extensions.get_length(randomObject) > 0;
		if (flag4)
		{
			// A non-empty randomObject always replaces the assigned object.
			@object = randomObject[UnityEngine.Random.Range(0, UnityScript.Lang.Extensions.get_length(randomObject))];
		}
		// Range 1 to 100 excludes 100, giving rolls 1 to 99, so SpawnChance 99 or more always
		// spawns.
		var flag5 = (bool)@object && UnityEngine.Random.Range(1, 100) <= SpawnChance;
		if (flag5)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(@object, base.transform.position, Quaternion.identity);
			var flag6 = (bool)gameObject;
			if (flag6)
			{
				var flag7 = inheritRotation;
				if (flag7)
				{
					gameObject.transform.localEulerAngles = base.transform.localEulerAngles;
				}
				var flag8 = attachToRoom;
				if (flag8)
				{
					// attachToRoom needs a parent on the spawner.
					gameObject.transform.SetParent(base.transform.parent.transform);
				}
				var flag9 = scaleObjectToOne;
				if (flag9)
				{
					gameObject.transform.localScale = Vector3.one;
				}
				int num = 0;
				GameObject[] array = onSpawnDestroy;
				for (int length = array.Length; num < length; num++)
				{
					var flag10 = (bool)array[num];
					if (flag10)
					{
						UnityEngine.Object.Destroy(array[num]);
					}
				}
			}
		}
		// The spawner removes itself whether or not anything spawned.
		UnityEngine.Object.Destroy(base.gameObject);
	}

	/// <summary>
	/// Editor preview: a helper parented under the spawner, replaced on each call.
	/// </summary>
	public virtual void TestSpawn ()
	{
		var flag = (bool)helper;
		if (flag)
		{
			UnityEngine.Object.DestroyImmediate(helper);
		}
		var flag2 = (bool)indicator;
		if (flag2)
		{
			indicator.SetActive(false);
		}
		var flag3 = (bool)@object;
		if (flag3)
		{
			helper = UnityEngine.Object.Instantiate(@object, base.transform.position, Quaternion.identity);
			var flag4 = inheritRotation;
			if (flag4)
			{
				helper.transform.localEulerAngles = base.transform.localEulerAngles;
			}
			helper.transform.SetParent(base.transform);
		}
	}

	public virtual void ClearTest ()
	{
		var flag = (bool)helper;
		if (flag)
		{
			UnityEngine.Object.DestroyImmediate(helper);
		}
		var flag2 = (bool)indicator;
		if (flag2)
		{
			indicator.SetActive(true);
		}
	}
}
