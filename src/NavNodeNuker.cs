/*
 * At Start, calls Destruct on the map node nearest this object and then destroys its own
 * GameObject, so it acts only once.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NavNodeNuker : MonoBehaviour
{
	private NavNode nodeToNuke;

	public NavNodeNuker()
	{
	}

	public virtual void Start()
	{
		nodeToNuke = Game.GetMap().FindNearestNodeTo(transform.position);
		nodeToNuke.Destruct();
		UnityEngine.Object.Destroy(gameObject);
	}

	public virtual void Main()
	{
	}
}
