/*
 * Added to a map node by NavNode_DoorLock. On SM_Enter it sets the door lock and optionally
 * destroys the lock object, then removes itself unless it is repeatable.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class NavNode_DoorLockListener : MonoBehaviour
{
	public Door door;

	public bool setLockTo;

	public bool isRepeatable;

	public bool mobCanTrigger;

	public bool destroyOnEnter;

	public GameObject lockObject;

	public NavNode_DoorLockListener()
	{
		mobCanTrigger = true;
	}

	public virtual void SM_Enter(NavNode n)
	{
		// Entry by a mob is ignored when mobCanTrigger is false.
		if (n.occupant == "mob" && !mobCanTrigger)
		{
			return;
		}
		if ((bool)door)
		{
			door.SetDoorLock(setLockTo);
		}
		if (destroyOnEnter && (bool)lockObject)
		{
			UnityEngine.Object.Destroy(lockObject);
		}
		if (!isRepeatable)
		{
			UnityEngine.Object.Destroy(this);
		}
	}

	public virtual void Main()
	{
	}
}
