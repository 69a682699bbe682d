using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Catalogue of room prefabs that a packed map is rebuilt from (the "MapAtlas" in the mission
/// scene; Main destroys it once the level is built). Each prefab carries a Room whose
/// PrefabGroupName says which packed rooms it may stand in for.
/// </summary>
[Serializable]
public class Atlas : MonoBehaviour
{
	public List<GameObject> roomPrefabs = new List<GameObject>();

	[NonSerialized] private System.Random rando = new System.Random(0);

	/// <summary>
	/// Restarts the variant picks, so the same map seed unpacks the same rooms.
	/// </summary>
	public virtual void SetAtlasSeed(float s)
	{
		rando = new System.Random((int)s);
	}

	/// <summary>
	/// A random prefab of the group, or null when the atlas has none.
	/// </summary>
	public virtual GameObject GetRoomVariant(string groupName)
	{
		List<GameObject> variants = new List<GameObject>();
		foreach (GameObject prefab in roomPrefabs)
		{
			if (!prefab) continue;
			Room room = prefab.GetComponent<Room>();
			if (room && room.PrefabGroupName == groupName)
				variants.Add(prefab);
		}
		if (variants.Count == 0) return null;
		return variants[rando.Next(variants.Count)];
	}

	/// <summary>
	/// The prefab of that name; a "(Clone)" suffix on the name is ignored.
	/// </summary>
	public virtual GameObject FindPrefabByName(string prefabName)
	{
		if (prefabName == null) return null;
		string name = prefabName.Replace("(Clone)", string.Empty).Trim();
		foreach (GameObject prefab in roomPrefabs)
		{
			if (prefab && prefab.name == name)
				return prefab;
		}
		return null;
	}

	[NonSerialized] private static Atlas _instance;

	public virtual void Awake()
	{
		_instance = this;
	}

	/// <summary>
	/// Found by scene search and cached; null when the scene has no atlas.
	/// </summary>
	public static Atlas GetInstance()
	{
		if (_instance == null)
			_instance = (Atlas)Object.FindObjectOfType(typeof(Atlas));
		return _instance;
	}
}
