/*
 * Map's queries over its rooms and nav nodes: unoccupied nodes, nodes within a radius, the nearest
 * node or room to a point, threat figures and the share of rooms discovered. It also registers
 * rooms, checks that a room layout can be packed, and builds a MapData save snapshot. Rooms come
 * from the `_rooms` field or `GetRooms()`, and nodes from each room or from `GetNavNodes()`. Every
 * loop walks the collection through the UnityScript runtime enumerator, coercing items that are
 * not already of the expected type. Serialize gathers many per-map lists into one MapData and then
 * hands it to MobPlacer before the final fields are filled in.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Map : MonoBehaviour
{
	/// <summary>
	/// Walks every room in `_rooms`, then every node that room reports, and keeps the nodes whose
	/// IsOccupied() is false. Results are in room order, then node order within each room. If there
	/// are no rooms, the result is an empty list.
	/// </summary>
	public virtual List<NavNode> GetUnoccupiedNavNodes()
	{
		List<NavNode> list = new List<NavNode>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_rooms);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			// Items that are already a Room pass straight through. Anything else goes through
			// RuntimeServices.Coerce before the cast. Every loop in this file uses this same
			// pattern.
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			IEnumerator nodeEnumerator = UnityRuntimeServices.GetEnumerator(room.GetNavNodes());
			// Hands the current item back to the runtime enumerator. Each loop in the file makes
			// this call after it has used an item.
			UnityRuntimeServices.Update(enumerator, room);
			while (nodeEnumerator.MoveNext())
			{
				object currentNode = nodeEnumerator.Current;
				NavNode navNode = (NavNode)(currentNode = ((!(currentNode is NavNode)) ? RuntimeServices.Coerce(currentNode, typeof(NavNode)) : currentNode));
				if (!navNode.IsOccupied())
				{
					list.Add(navNode);
					UnityRuntimeServices.Update(nodeEnumerator, navNode);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Returns a fraction from 0 to 1, not a percentage. Example: 10 rooms with 3 discovered gives
	/// 3 / 10 = 0.3. The room count is taken before filtering, so destroyed entries, which fail the
	/// `(bool)room` test, still count in the denominator. If the list is empty, the result is 0 /
	/// 0, which is NaN in float division.
	/// </summary>
	public virtual float PercentDiscovered()
	{
		List<Room> rooms = GetRooms();
		float roomCount = rooms.Count;
		float discoveredCount = 0f;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(rooms);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			if ((bool)room && room.IsDiscovered())
			{
				discoveredCount += 1f;
			}
		}
		float result = 0f;
		result = discoveredCount / roomCount;
		return result;
	}

	/// <summary>
	/// Creates the "Doors" GameObject the first time it is needed, parents it under the map and
	/// caches its transform in `_doorContainer`. Later calls return the cached transform. Unity's
	/// `== null` is also true for a destroyed object, so a destroyed container is created again.
	/// </summary>
	public virtual Transform GetDoorContainer()
	{
		if (_doorContainer == null)
		{
			UnityEngine.GameObject gameObject = new UnityEngine.GameObject("Doors");
			gameObject.transform.parent = base.transform;
			_doorContainer = gameObject.transform;
		}
		return _doorContainer;
	}

	/// <summary>
	/// Keeps the largest GetThreat() seen, starting from 0. Threats of 2, 5 and 3 give 5. If no
	/// room has a positive threat, or there are no rooms, the result stays 0.
	/// </summary>
	public virtual float GetMaxThreat()
	{
		float result = 0f;
		List<Room> rooms = GetRooms();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(rooms);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			// The test means "threat greater than the best so far". On a tie, the earlier value is
			// kept.
			if (!(room.GetThreat() <= result))
			{
				result = room.GetThreat();
				UnityRuntimeServices.Update(enumerator, room);
			}
		}
		return result;
	}

	/// <summary>
	/// Averages only rooms whose threat is above zero, then truncates the result to int. Example:
	/// threats 0, 3 and 4 count two rooms, and (3 + 4) / 2 = 3.5 becomes 3.
	/// </summary>
	public virtual int GetAverageThreat()
	{
		float roomCount = 0f;
		float threatSum = 0f;
		List<Room> rooms = GetRooms();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(rooms);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			if (!(room.GetThreat() <= 0f))
			{
				threatSum += room.GetThreat();
				UnityRuntimeServices.Update(enumerator, room);
				roomCount += 1f;
			}
		}
		if (!(threatSum >= 0f))
		{
			threatSum = 1f;
		}
		// With no positive-threat rooms, the count is forced to 1, so the division cannot be by
		// zero and the result is the sum, 0.
		if (!(roomCount > 0f))
		{
			roomCount = 1f;
		}
		return (int)(threatSum / roomCount);
	}

	public virtual List<NavNode> FindNodesInRadius(Vector3 position, float radius)
	{
		List<NavNode> list = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(navNodes);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
			// Unity's `==` comparison also treats destroyed nodes as null, so destroyed nodes are
			// skipped before their transform is read.
			if (!(navNode == null) && !(UnityEngine.Vector3.Distance(position, navNode.transform.position) > radius))
			{
				list.Add(navNode);
				UnityRuntimeServices.Update(enumerator, navNode);
			}
		}
		return list;
	}

	/// <summary>
	/// Same search as FindNodesInRadius, but it also requires the NavNode component to be enabled.
	/// </summary>
	public virtual List<NavNode> FindActiveNodesInRadius(Vector3 position, float radius)
	{
		List<NavNode> list = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(navNodes);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
			if (!(navNode == null) && navNode.enabled && !(UnityEngine.Vector3.Distance(position, navNode.transform.position) > radius))
			{
				list.Add(navNode);
				UnityRuntimeServices.Update(enumerator, navNode);
			}
		}
		return list;
	}

	/// <summary>
	/// Delegates to FindNearestNodeTo and returns that node's room. It returns null when no node
	/// was found.
	/// </summary>
	public virtual Room FindNearestRoomTo(Vector3 position)
	{
		NavNode navNode = FindNearestNodeTo(position);
		return (!navNode) ? null : navNode.GetRoom();
	}

	/// <summary>
	/// Linear scan for the closest live node. Distances are rounded to whole units before
	/// comparison, and the test is strict, so the first node in list order wins a rounded tie.
	/// Example: distances 2.4 and 1.6 both round to 2, so the first of the two is kept. Returns
	/// null when there are no live nodes.
	/// </summary>
	public virtual NavNode FindNearestNodeTo(Vector3 position)
	{
		NavNode result = null;
		float nearestDistance = float.PositiveInfinity;
		List<NavNode> navNodes = GetNavNodes();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(navNodes);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
			if (!navNode)
			{
				continue;
			}
			float distance = UnityEngine.Mathf.Round(UnityEngine.Vector3.Distance(position, navNode.transform.position));
			UnityRuntimeServices.Update(enumerator, navNode);
			// `result == null` makes the first live node the starting candidate, even though
			// `nearestDistance` starts at infinity anyway.
			if (distance < nearestDistance || result == null)
			{
				result = navNode;
				UnityRuntimeServices.Update(enumerator, navNode);
				nearestDistance = distance;
			}
		}
		return result;
	}

	/// <summary>
	/// Like FindNearestNodeTo, but it skips occupied nodes and compares exact, unrounded distances.
	/// `nearestDistance` starts at 0, so the `result == null` check is what lets the first
	/// unoccupied node in. Returns null when every node is occupied or none are live.
	/// </summary>
	public virtual NavNode FindNearestUnoccupiedNodeTo(Vector3 position)
	{
		NavNode result = null;
		float nearestDistance = default(float);
		List<NavNode> navNodes = GetNavNodes();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(navNodes);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
			if (!(navNode == null) && !navNode.IsOccupied())
			{
				float distance = UnityEngine.Vector3.Distance(position, navNode.transform.position);
				UnityRuntimeServices.Update(enumerator, navNode);
				if (distance < nearestDistance || result == null)
				{
					result = navNode;
					UnityRuntimeServices.Update(enumerator, navNode);
					nearestDistance = distance;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Resolves a GameObject to a room in three fallback steps, each tried only while no room has
	/// been found. First it looks for a Room component on the object or any of its ancestors. Next
	/// it uses the room of the closest node within half a NavNodeDimension. Last it takes the room
	/// whose transform position is nearest.
	/// </summary>
	public virtual Room GetRoomContaining(UnityEngine.GameObject gO)
	{
		Room room = null;
		UnityEngine.Transform transform;
		if (room == null)
		{
			transform = gO.transform;
			// The loop body is empty, and the update clause does the work. It reads the Room on
			// the current transform, starting with `gO` itself, then steps to the parent. The loop
			// stops once a Room is found or the root is passed.
			for (; room == null && transform != null; room = transform.GetComponent<Room>(), transform = transform.parent)
			{
			}
		}
		if (room == null)
		{
			// Only nodes within half of NavNode.NavNodeDimension of the object's position are
			// candidates.
			List<NavNode> nodes = FindNodesInRadius(gO.transform.position, NavNode.NavNodeDimension * 0.5f);
			NavNode navNode = null;
			float nearestDistance = float.PositiveInfinity;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(nodes);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				NavNode candidateNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
				float distance = UnityEngine.Vector3.Distance(gO.transform.position, candidateNode.transform.position);
				UnityRuntimeServices.Update(enumerator, candidateNode);
				// Strict less-than, so among equally distant nodes the first one in the list is
				// kept.
				if (!(distance >= nearestDistance))
				{
					navNode = candidateNode;
					UnityRuntimeServices.Update(enumerator, candidateNode);
					nearestDistance = distance;
				}
			}
			// A node may be found whose GetRoom() is null. In that case `room` stays null and the
			// room-distance fallback still runs.
			if (navNode != null)
			{
				room = navNode.GetRoom();
			}
		}
		if (room == null)
		{
			// Compares against each room's transform position, not against the room's extent. The
			// result is null only when there are no rooms at all.
			List<Room> rooms = GetRooms();
			float nearestDistance = float.PositiveInfinity;
			IEnumerator roomEnumerator = UnityRuntimeServices.GetEnumerator(rooms);
			while (roomEnumerator.MoveNext())
			{
				object currentRoom = roomEnumerator.Current;
				Room candidateRoom = (Room)(currentRoom = ((!(currentRoom is Room)) ? RuntimeServices.Coerce(currentRoom, typeof(Room)) : currentRoom));
				float distance = UnityEngine.Vector3.Distance(gO.transform.position, candidateRoom.transform.position);
				UnityRuntimeServices.Update(roomEnumerator, candidateRoom);
				if (!(distance >= nearestDistance))
				{
					nearestDistance = distance;
					room = candidateRoom;
					UnityRuntimeServices.Update(roomEnumerator, candidateRoom);
				}
			}
		}
		return room;
	}

	/// <summary>
	/// Checks a room set before packing. It requires at least one room. Every room must be a direct
	/// child of the map and have a non-empty PrefabGroupName. No direct child of the map may hold
	/// more than one Room. Every problem is logged rather than stopping at the first one, and the
	/// method returns false if any check failed.
	/// </summary>
	private bool CanPack(Room[] rooms)
	{
		bool result = true;
		// An empty array is logged and marked invalid, but the checks on the map's children below
		// still run.
		if (rooms.Length <= 0)
		{
			Debug.LogError("No rooms found!");
			result = false;
		}
		int i;
		int roomIndex = 0;
		for (int length = rooms.Length; roomIndex < length; roomIndex++)
		{
			if (rooms[roomIndex].transform.parent != base.transform)
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Found a nested Room component in ", rooms[roomIndex].gameObject.name), ", a child of "), rooms[roomIndex].transform.parent.gameObject.name), ". Please make sure there are no Room components on any of the Map's grandchildren gameobjects."));
				result = false;
			}
			// A PrefabGroupName that is empty and one that is null are both treated as missing.
			if (rooms[roomIndex].PrefabGroupName == string.Empty || rooms[roomIndex].PrefabGroupName == null)
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Found a Room component with no PrefabGroupName set in ", rooms[roomIndex].gameObject.name), ". Please make sure all Room components have an appropriate PrefabGroupName."));
				result = false;
			}
		}
		// Looks at the map's direct children, not at the `rooms` array, so a child with two Room
		// components is caught even if only one of them was passed in.
		for (i = 0; i < base.transform.childCount; i++)
		{
			if (base.transform.GetChild(i).GetComponents<Room>().Length > 1)
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Found multiple room components in ", base.transform.GetChild(i).gameObject.name), ". Please make sure there is no more than one Room component in each of the Map's child gameobjects."));
				result = false;
			}
		}
		return result;
	}

	/// <summary>
	/// Adds a room to a running map. The order of steps is: reparent the room under the map, call
	/// OnUnpack with this map, call FindLinks on each live node, then append the room to `_rooms`.
	/// Linking therefore happens before the room appears in `_rooms`. A room already in the list
	/// only produces a warning, and nothing changes.
	/// </summary>
	public virtual void AddSecretRoom(Room room)
	{
		if (!_rooms.Contains(room))
		{
			room.transform.SetParent(base.transform);
			room.OnUnpack(this, 9999);
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(room.GetNavNodes());
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
				if ((bool)navNode)
				{
					navNode.FindLinks();
					UnityRuntimeServices.Update(enumerator, navNode);
				}
			}
			_rooms.Add(room);
		}
		else
		{
			Debug.LogWarning(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Tried to add room ", room.gameObject.name), ", but this room is already part of the map!"));
		}
	}

	/// <summary>
	/// Only the list insertion with the duplicate guard. Unlike AddSecretRoom, it does no
	/// reparenting, unpacking or node linking.
	/// </summary>
	private void AddRoom(Room room)
	{
		if (!_rooms.Contains(room))
		{
			_rooms.Add(room);
		}
		else
		{
			Debug.LogWarning(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Tried to add room ", room.gameObject.name), ", but this room is already part of the map!"));
		}
	}

	/// <summary>
	/// Invokes the map's `envSettings` member and does nothing else.
	/// </summary>
	public virtual void ApplyDefaultRenderSettings()
	{
		this.envSettings();
	}

	/// <summary>
	/// Builds a MapData snapshot. It records the player camera's local X rotation and the player's
	/// local Y rotation. It then fills one list per saved category, each filtered to entries that
	/// are live or flagged as worth saving. MobPlacer then processes the snapshot, and the alarm
	/// and upside-down state are written onto the MapData it returns. The result is returned typed
	/// as object.
	/// </summary>
	public virtual object Serialize()
	{
		// `isTrue` is always true, so comparing a bool with it gives that same bool.
		bool isTrue = true;
		MapData mapData = new MapData();
		mapData.playerRotX = PlayerControl.PlayerCam.transform.localEulerAngles.x;
		mapData.playerRotY = PlayerControl.GetInstance().transform.localEulerAngles.y;
		mapData.Rooms = new List<object>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(GetRooms());
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			// The Unity bool conversion skips rooms that are destroyed or null.
			if ((bool)room)
			{
				mapData.Rooms.Add(room.Serialize());
				UnityRuntimeServices.Update(enumerator, room);
			}
		}
		mapData.LootContainers = new List<object>();
		IEnumerator lootContainerEnumerator = UnityRuntimeServices.GetEnumerator(map_LootContainer);
		while (lootContainerEnumerator.MoveNext())
		{
			object currentLootContainer = lootContainerEnumerator.Current;
			LootContainer lootContainer = (LootContainer)(currentLootContainer = ((!(currentLootContainer is LootContainer)) ? RuntimeServices.Coerce(currentLootContainer, typeof(LootContainer)) : currentLootContainer));
			// Only non-quest containers that are not set to ignoreLogging are saved, and only once
			// they have been opened or disabled. Untouched containers are left out of the
			// snapshot.
			if ((bool)lootContainer && !lootContainer.isQuestContainer && !lootContainer.ignoreLogging && (lootContainer.WasOpened == isTrue || lootContainer.WasDisabled == isTrue))
			{
				mapData.LootContainers.Add(lootContainer.Serialize());
				UnityRuntimeServices.Update(lootContainerEnumerator, lootContainer);
			}
		}
		mapData.MobSpawnNodes = new List<object>();
		IEnumerator mobSpawnNodeEnumerator = UnityRuntimeServices.GetEnumerator(map_NavNode_SpawnMob);
		while (mobSpawnNodeEnumerator.MoveNext())
		{
			object currentMobSpawnNode = mobSpawnNodeEnumerator.Current;
			NavNode_SpawnMob navNode_SpawnMob = (NavNode_SpawnMob)(currentMobSpawnNode = ((!(currentMobSpawnNode is NavNode_SpawnMob)) ? RuntimeServices.Coerce(currentMobSpawnNode, typeof(NavNode_SpawnMob)) : currentMobSpawnNode));
			// Whether a spawn node is saved is decided by its own ValidForSave().
			if ((bool)navNode_SpawnMob && navNode_SpawnMob.ValidForSave())
			{
				mapData.MobSpawnNodes.Add(navNode_SpawnMob.Serialize());
				UnityRuntimeServices.Update(mobSpawnNodeEnumerator, navNode_SpawnMob);
			}
		}
		mapData.MobSpawnEffects = new List<object>();
		IEnumerator mobSpawnEffectEnumerator = UnityRuntimeServices.GetEnumerator(map_EventEffect_SpawnEncounter);
		while (mobSpawnEffectEnumerator.MoveNext())
		{
			object currentMobSpawnEffect = mobSpawnEffectEnumerator.Current;
			EventEffect_SpawnEncounter eventEffect_SpawnEncounter = (EventEffect_SpawnEncounter)(currentMobSpawnEffect = ((!(currentMobSpawnEffect is EventEffect_SpawnEncounter)) ? RuntimeServices.Coerce(currentMobSpawnEffect, typeof(EventEffect_SpawnEncounter)) : currentMobSpawnEffect));
			if ((bool)eventEffect_SpawnEncounter && eventEffect_SpawnEncounter.ValidForSave())
			{
				mapData.MobSpawnEffects.Add(eventEffect_SpawnEncounter.Serialize());
				UnityRuntimeServices.Update(mobSpawnEffectEnumerator, eventEffect_SpawnEncounter);
			}
		}
		mapData.DoorDatas = new List<object>();
		IEnumerator doorEnumerator = UnityRuntimeServices.GetEnumerator(doors);
		while (doorEnumerator.MoveNext())
		{
			object currentDoor = doorEnumerator.Current;
			Door door = (Door)(currentDoor = ((!(currentDoor is Door)) ? RuntimeServices.Coerce(currentDoor, typeof(Door)) : currentDoor));
			// Every live door is saved, with no further filter.
			if ((bool)door)
			{
				mapData.DoorDatas.Add(door.Serialize());
				UnityRuntimeServices.Update(doorEnumerator, door);
			}
		}
		mapData.EventTriggers = new List<object>();
		IEnumerator eventTriggerEnumerator = UnityRuntimeServices.GetEnumerator(map_EventTrigger);
		while (eventTriggerEnumerator.MoveNext())
		{
			object currentEventTrigger = eventTriggerEnumerator.Current;
			EventTrigger eventTrigger = (EventTrigger)(currentEventTrigger = ((!(currentEventTrigger is EventTrigger)) ? RuntimeServices.Coerce(currentEventTrigger, typeof(EventTrigger)) : currentEventTrigger));
			// Only triggers whose `wasModified` flag is set are saved.
			if ((bool)eventTrigger && eventTrigger.wasModified)
			{
				mapData.EventTriggers.Add(eventTrigger.Serialize());
				UnityRuntimeServices.Update(eventTriggerEnumerator, eventTrigger);
			}
		}
		mapData.ButtonPresses = new List<object>();
		object buttonPress;
		IEnumerator buttonPressEnumerator = UnityRuntimeServices.GetEnumerator(loggedButtons);
		while (buttonPressEnumerator.MoveNext())
		{
			buttonPress = buttonPressEnumerator.Current;
			// The logged button entries are untyped objects and are stored as they are, not
			// serialized. Entries the runtime converts to false, such as null, are dropped. The
			// next three loops follow the same rule.
			if (RuntimeServices.ToBool(buttonPress))
			{
				mapData.ButtonPresses.Add(buttonPress);
				UnityRuntimeServices.Update(buttonPressEnumerator, buttonPress);
			}
		}
		mapData.ButtonPressesAlso = new List<object>();
		object buttonPressAlso;
		IEnumerator buttonPressAlsoEnumerator = UnityRuntimeServices.GetEnumerator(loggedButtonsAlso);
		while (buttonPressAlsoEnumerator.MoveNext())
		{
			buttonPressAlso = buttonPressAlsoEnumerator.Current;
			if (RuntimeServices.ToBool(buttonPressAlso))
			{
				mapData.ButtonPressesAlso.Add(buttonPressAlso);
				UnityRuntimeServices.Update(buttonPressAlsoEnumerator, buttonPressAlso);
			}
		}
		mapData.ButtonDestroys = new List<object>();
		object buttonDestroy;
		IEnumerator buttonDestroyEnumerator = UnityRuntimeServices.GetEnumerator(loggedButtonDestroys);
		while (buttonDestroyEnumerator.MoveNext())
		{
			buttonDestroy = buttonDestroyEnumerator.Current;
			if (RuntimeServices.ToBool(buttonDestroy))
			{
				mapData.ButtonDestroys.Add(buttonDestroy);
				UnityRuntimeServices.Update(buttonDestroyEnumerator, buttonDestroy);
			}
		}
		mapData.EventEffectTriggers = new List<object>();
		object loggedTrigger;
		IEnumerator loggedTriggerEnumerator = UnityRuntimeServices.GetEnumerator(loggedTriggers);
		while (loggedTriggerEnumerator.MoveNext())
		{
			loggedTrigger = loggedTriggerEnumerator.Current;
			if (RuntimeServices.ToBool(loggedTrigger))
			{
				mapData.EventEffectTriggers.Add(loggedTrigger);
				UnityRuntimeServices.Update(loggedTriggerEnumerator, loggedTrigger);
			}
		}
		// All three secret lists are created first, then filled by the three loops that follow,
		// one list per loop.
		mapData.SecretPanels = new List<object>();
		mapData.SecretButtons = new List<object>();
		mapData.SecretDoors = new List<object>();
		IEnumerator secretPanelEnumerator = UnityRuntimeServices.GetEnumerator(map_Secret_Panel);
		while (secretPanelEnumerator.MoveNext())
		{
			object currentSecretPanel = secretPanelEnumerator.Current;
			Secret_Panel secret_Panel = (Secret_Panel)(currentSecretPanel = ((!(currentSecretPanel is Secret_Panel)) ? RuntimeServices.Coerce(currentSecretPanel, typeof(Secret_Panel)) : currentSecretPanel));
			if ((bool)secret_Panel)
			{
				mapData.SecretPanels.Add(secret_Panel.Serialize());
				UnityRuntimeServices.Update(secretPanelEnumerator, secret_Panel);
			}
		}
		IEnumerator secretButtonEnumerator = UnityRuntimeServices.GetEnumerator(map_Secret_Button);
		while (secretButtonEnumerator.MoveNext())
		{
			object currentSecretButton = secretButtonEnumerator.Current;
			Secret_Button secret_Button = (Secret_Button)(currentSecretButton = ((!(currentSecretButton is Secret_Button)) ? RuntimeServices.Coerce(currentSecretButton, typeof(Secret_Button)) : currentSecretButton));
			if ((bool)secret_Button)
			{
				mapData.SecretButtons.Add(secret_Button.Serialize());
				UnityRuntimeServices.Update(secretButtonEnumerator, secret_Button);
			}
		}
		IEnumerator secretDoorEnumerator = UnityRuntimeServices.GetEnumerator(map_Secret_Door);
		while (secretDoorEnumerator.MoveNext())
		{
			object currentSecretDoor = secretDoorEnumerator.Current;
			Secret_Door secret_Door = (Secret_Door)(currentSecretDoor = ((!(currentSecretDoor is Secret_Door)) ? RuntimeServices.Coerce(currentSecretDoor, typeof(Secret_Door)) : currentSecretDoor));
			if ((bool)secret_Door)
			{
				mapData.SecretDoors.Add(secret_Door.Serialize());
				UnityRuntimeServices.Update(secretDoorEnumerator, secret_Door);
			}
		}
		mapData.LoggedDestructions = new List<object>();
		IEnumerator destructionEnumerator = UnityRuntimeServices.GetEnumerator(loggedDestructions);
		while (destructionEnumerator.MoveNext())
		{
			object currentDestruction = destructionEnumerator.Current;
			LoggedObject loggedObject = (LoggedObject)(currentDestruction = ((!(currentDestruction is LoggedObject)) ? RuntimeServices.Coerce(currentDestruction, typeof(LoggedObject)) : currentDestruction));
			// Logged destructions are stored as the LoggedObject instances themselves, with only a
			// plain null check. The event-option and elevator loops below work the same way.
			if (loggedObject != null)
			{
				mapData.LoggedDestructions.Add(loggedObject);
				UnityRuntimeServices.Update(destructionEnumerator, loggedObject);
			}
		}
		mapData.LoggedEventOptions = new List<object>();
		IEnumerator eventOptionEnumerator = UnityRuntimeServices.GetEnumerator(loggedEventOptions);
		while (eventOptionEnumerator.MoveNext())
		{
			object currentEventOption = eventOptionEnumerator.Current;
			LoggedObject loggedEventOption = (LoggedObject)(currentEventOption = ((!(currentEventOption is LoggedObject)) ? RuntimeServices.Coerce(currentEventOption, typeof(LoggedObject)) : currentEventOption));
			if (loggedEventOption != null)
			{
				mapData.LoggedEventOptions.Add(loggedEventOption);
				UnityRuntimeServices.Update(eventOptionEnumerator, loggedEventOption);
			}
		}
		mapData.Elevators = new List<object>();
		IEnumerator elevatorEnumerator = UnityRuntimeServices.GetEnumerator(map_Elevator);
		while (elevatorEnumerator.MoveNext())
		{
			object currentElevator = elevatorEnumerator.Current;
			ElevatorData elevatorData = (ElevatorData)(currentElevator = ((!(currentElevator is ElevatorData)) ? RuntimeServices.Coerce(currentElevator, typeof(ElevatorData)) : currentElevator));
			if (elevatorData != null)
			{
				mapData.Elevators.Add(elevatorData);
				UnityRuntimeServices.Update(elevatorEnumerator, elevatorData);
			}
		}
		mapData.Puzzles = new List<object>();
		IEnumerator puzzleEnumerator = UnityRuntimeServices.GetEnumerator(map_Puzzle_SewerWater);
		while (puzzleEnumerator.MoveNext())
		{
			object currentPuzzle = puzzleEnumerator.Current;
			Puzzle_SewerWater puzzle_SewerWater = (Puzzle_SewerWater)(currentPuzzle = ((!(currentPuzzle is Puzzle_SewerWater)) ? RuntimeServices.Coerce(currentPuzzle, typeof(Puzzle_SewerWater)) : currentPuzzle));
			if ((bool)puzzle_SewerWater)
			{
				mapData.Puzzles.Add(puzzle_SewerWater.Serialize());
				UnityRuntimeServices.Update(puzzleEnumerator, puzzle_SewerWater);
			}
		}
		// Logs the puzzle count only when at least one puzzle was saved.
		if (mapData.Puzzles.Count > 0)
		{
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Saved data for ", mapData.Puzzles.Count), " puzzles"));
		}
		mapData.NavNodeBlockers = new List<object>();
		IEnumerator blockerEnumerator = UnityRuntimeServices.GetEnumerator(map_NavNode_Blocker);
		while (blockerEnumerator.MoveNext())
		{
			object currentBlocker = blockerEnumerator.Current;
			NavNode_Blocker navNode_Blocker = (NavNode_Blocker)(currentBlocker = ((!(currentBlocker is NavNode_Blocker)) ? RuntimeServices.Coerce(currentBlocker, typeof(NavNode_Blocker)) : currentBlocker));
			// Only blockers with their `serialize` flag set are saved.
			if ((bool)navNode_Blocker && navNode_Blocker.serialize)
			{
				mapData.NavNodeBlockers.Add(navNode_Blocker.Serialize());
				UnityRuntimeServices.Update(blockerEnumerator, navNode_Blocker);
			}
		}
		if (mapData.NavNodeBlockers.Count > 0)
		{
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Saved data for ", mapData.NavNodeBlockers.Count), " navnodeblockers"));
		}
		// MobPlacer receives the partly built snapshot, and its return value, coerced back to
		// MapData, replaces `mapData`. The alarm, upside-down and player fields below are set on
		// that returned object.
		object placedMapData = MobPlacer.GetInstance().Serialize(mapData);
		mapData = (MapData)((!(placedMapData is MapData)) ? RuntimeServices.Coerce(placedMapData, typeof(MapData)) : placedMapData);
		// Gated on the `alarmControl` field, but the values are read from the
		// AlarmControl.GetInstance() singleton. Without `alarmControl`, both alarm fields are left
		// unset.
		if ((bool)alarmControl)
		{
			mapData.AlarmLevel = AlarmControl.GetInstance().GetAlarmLevelInternal();
			mapData.alarmIsCrashed = AlarmControl.GetInstance().alarmIsCrashed;
		}
		if ((bool)UIView_ExploreMode.GetInstance())
		{
			// Stores 1 or 0 from the upside-down button state. When there is no UIView_ExploreMode
			// instance, UpsideDownState is left unset.
			if (UIView_ExploreMode.GetInstance().GetIsUpsideDownButtonActive() == isTrue)
			{
				mapData.UpsideDownState = 1;
			}
			else
			{
				mapData.UpsideDownState = 0;
			}
		}
		// Copied whether or not the explore-mode view exists.
		mapData.playerIsUpsideDown = playerIsUpsideDown;
		return mapData;
	}
}
