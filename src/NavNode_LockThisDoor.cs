/*
 * One frame after start, locks the door of the map node nearest this object, if it has one, then
 * destroys this object either way.
 */
using System;
using System.Collections;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using UnityEngine;

[Serializable]
public class NavNode_LockThisDoor : MonoBehaviour
{
	public NavNode_LockThisDoor()
	{
	}

	public virtual IEnumerator Start()
	{
		yield return null;
		NavNode node = Game.GetMap().FindNearestNodeTo(transform.position);
		Door door = node.GetDoor();
		if ((bool)door)
		{
			door.SetDoorLock(true);
		}
		UnityEngine.Object.Destroy(gameObject);
		yield break;
	}

	public virtual void Main()
	{
	}
}
