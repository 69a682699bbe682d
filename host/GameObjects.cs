// The plain game objects the content builders make: a child under a parent, a scene root kept inactive until the scene is built.
using System.Collections.Generic;
using UnityEngine;

public static class GameObjects
{
	public static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent.transform, false);
		return go;
	}

	public static GameObject Child(GameObject parent, string name, bool active)
	{
		GameObject go = Child(parent, name);
		go.SetActive(active);
		return go;
	}

	public static GameObject Root(List<GameObject> roots, string name)
	{
		var go = new GameObject(name);
		go.SetActive(false);
		roots.Add(go);
		return go;
	}
}
