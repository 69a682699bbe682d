/*
 * On Start, attaches this object to the nearest door or to a room. It can then deactivate itself
 * and register with the room for discovery. SM_RoomDiscovered reactivates it and enables the
 * listed objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapHelper_AttachToRoom : MonoBehaviour
{
	public bool attachToDoor;
	public bool disableAfterAttach;
	public bool AddAsDiscoverListener;
	public List<GameObject> EnableOnDiscover;
	private Room room;

	public MapHelper_AttachToRoom()
	{
		EnableOnDiscover = new List<GameObject>();
	}

	public virtual void Start()
	{
		if (attachToDoor)
		{
			Game.GetMap().AttachToNearestDoor(gameObject);
		}
		else
		{
			room = Game.GetMap().AttachToRoom(gameObject);
		}
		if (disableAfterAttach)
		{
			gameObject.SetActive(false);
		}
		// The room is only set on the room path, so objects attached to a door never register.
		if (AddAsDiscoverListener && (bool)room)
		{
			room.AddDiscoverListener(gameObject);
		}
	}

	public virtual void SM_RoomDiscovered()
	{
		if (AddAsDiscoverListener)
		{
			gameObject.SetActive(true);
		}
		foreach (GameObject item in EnableOnDiscover)
		{
			if ((bool)item)
			{
				item.SetActive(true);
			}
		}
	}

	public virtual void Main()
	{
	}
}
