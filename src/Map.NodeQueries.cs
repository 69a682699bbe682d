using System.Collections;
using System.Collections.Generic;
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

public partial class Map : MonoBehaviour
{
	/// <summary>
	/// Collects every nav node that reports itself unoccupied, across all rooms in _rooms, in room
	/// order and then node order. A room with no nodes adds nothing, and the result is empty rather
	/// than null when nothing is free.
	/// </summary>
	public virtual List<NavNode> GetUnoccupiedNavNodes()
	{
		List<NavNode> list = new List<NavNode>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(_rooms);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			// An element that is not already a Room is converted through the Boo runtime rather
			// than cast directly. The same pattern is repeated in every loop in this class.
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(room.GetNavNodes());
			UnityRuntimeServices.Update(enumerator, room);
			while (enumerator2.MoveNext())
			{
				object current2 = enumerator2.Current;
				NavNode navNode = (NavNode)(current2 = ((!(current2 is NavNode)) ? RuntimeServices.Coerce(current2, typeof(NavNode)) : current2));
				if (!navNode.IsOccupied())
				{
					list.Add(navNode);
					UnityRuntimeServices.Update(enumerator2, navNode);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Returns a fraction from 0 to 1, not a percentage. For example, 3 discovered rooms out of 12
	/// gives 0.25. Destroyed or null entries still count in the denominator but never in the
	/// numerator.
	/// </summary>
	public virtual float PercentDiscovered()
	{
		List<Room> rooms = GetRooms();
		float num = rooms.Count;
		float num2 = 0f;
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(rooms);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			// The bool conversion uses Unity's object check, so rooms whose GameObjects have been
			// destroyed are skipped here.
			if ((bool)room && room.IsDiscovered())
			{
				num2 += 1f;
			}
		}
		float result = 0f;
		result = num2 / num;
		return result;
	}

	/// <summary>
	/// Creates the "Doors" container lazily, the first time it is needed, under the map's
	/// transform, so doors are grouped beneath the map. Later calls return the same transform
	/// unless Unity has destroyed it, in which case a new one is made.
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
	/// The result starts at 0, so it is never negative: if every room has zero or negative threat,
	/// or there are no rooms, this returns 0. On ties, the first room with the highest value wins.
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
			if (!(room.GetThreat() <= result))
			{
				result = room.GetThreat();
				UnityRuntimeServices.Update(enumerator, room);
			}
		}
		return result;
	}

	/// <summary>
	/// Only rooms with threat above zero are averaged, so quiet rooms do not pull the figure down.
	/// For example, threats 0, 4 and 7 give (4 + 7) / 2 = 5.5, which is truncated to 5.
	/// </summary>
	public virtual int GetAverageThreat()
	{
		float num = 0f;
		float num2 = 0f;
		List<Room> rooms = GetRooms();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(rooms);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			if (!(room.GetThreat() <= 0f))
			{
				num2 += room.GetThreat();
				UnityRuntimeServices.Update(enumerator, room);
				num += 1f;
			}
		}
		if (!(num2 >= 0f))
		{
			num2 = 1f;
		}
		// With no threatening rooms the count is forced to 1, so the division below cannot be by
		// zero and the sum is returned as is.
		if (!(num > 0f))
		{
			num = 1f;
		}
		// The cast truncates toward zero rather than rounding.
		return (int)(num2 / num);
	}

	/// <summary>
	/// Finds nodes whose distance is at most radius; a node exactly on the boundary is included.
	/// Destroyed nodes are skipped. The result follows the order of GetNavNodes, not distance.
	/// </summary>
	public virtual List<NavNode> FindNodesInRadius(Vector3 position, float radius)
	{
		List<NavNode> list = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(navNodes);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
			if (!(navNode == null) && !(UnityEngine.Vector3.Distance(position, navNode.transform.position) > radius))
			{
				list.Add(navNode);
				UnityRuntimeServices.Update(enumerator, navNode);
			}
		}
		return list;
	}

	public virtual List<NavNode> FindActiveNodesInRadius(Vector3 position, float radius)
	{
		List<NavNode> list = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(navNodes);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
			// Same as FindNodesInRadius, except that nodes whose component is disabled are also
			// excluded.
			if (!(navNode == null) && navNode.enabled && !(UnityEngine.Vector3.Distance(position, navNode.transform.position) > radius))
			{
				list.Add(navNode);
				UnityRuntimeServices.Update(enumerator, navNode);
			}
		}
		return list;
	}

	/// <summary>
	/// The room is taken from the nearest nav node, not from room geometry. This returns null when
	/// the map has no live nodes.
	/// </summary>
	public virtual Room FindNearestRoomTo(Vector3 position)
	{
		NavNode navNode = FindNearestNodeTo(position);
		return (!navNode) ? null : navNode.GetRoom();
	}

	/// <summary>
	/// Returns null only when there are no live nodes at all.
	/// </summary>
	public virtual NavNode FindNearestNodeTo(Vector3 position)
	{
		NavNode result = null;
		float num = float.PositiveInfinity;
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
			// Distances are rounded to whole units before comparing. Together with the strict
			// less-than test, this means nodes within the same rounded distance keep the one found
			// first. For example, nodes at 2.4 and 1.6 both round to 2, so the earlier one stays.
			float num2 = UnityEngine.Mathf.Round(UnityEngine.Vector3.Distance(position, navNode.transform.position));
			UnityRuntimeServices.Update(enumerator, navNode);
			// The null check lets the first live node be accepted whatever its distance.
			if (num2 < num || result == null)
			{
				result = navNode;
				UnityRuntimeServices.Update(enumerator, navNode);
				num = num2;
			}
		}
		return result;
	}

	/// <summary>
	/// Unlike FindNearestNodeTo, distances here are not rounded.
	/// </summary>
	public virtual NavNode FindNearestUnoccupiedNodeTo(Vector3 position)
	{
		NavNode result = null;
		// The starting value of 0 never rejects a candidate, because the result == null check
		// accepts the first unoccupied node regardless of distance.
		float num = default(float);
		List<NavNode> navNodes = GetNavNodes();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(navNodes);
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			NavNode navNode = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
			if (!(navNode == null) && !navNode.IsOccupied())
			{
				float num2 = UnityEngine.Vector3.Distance(position, navNode.transform.position);
				UnityRuntimeServices.Update(enumerator, navNode);
				if (num2 < num || result == null)
				{
					result = navNode;
					UnityRuntimeServices.Update(enumerator, navNode);
					num = num2;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// Resolves the room in three stages, each tried only if the previous one failed. First, a Room
	/// on the object itself or on any ancestor. Second, the room of the closest nav node within
	/// half a node dimension of the object's position. Third, the room whose transform origin is
	/// closest. This returns null only when all three fail, for example when the map has no rooms.
	/// </summary>
	public virtual Room GetRoomContaining(UnityEngine.GameObject gO)
	{
		Room room = null;
		UnityEngine.Transform transform;
		if (room == null)
		{
			transform = gO.transform;
			// The walk checks the object itself before its parents, and it stops at the first Room
			// found or at the scene root.
			for (; room == null && transform != null; room = transform.GetComponent<Room>(), transform = transform.parent)
			{
			}
		}
		if (room == null)
		{
			// Using half a node dimension limits this stage to nodes the object is effectively
			// standing on.
			List<NavNode> nodes = FindNodesInRadius(gO.transform.position, NavNode.NavNodeDimension * 0.5f);
			NavNode navNode = null;
			float num = float.PositiveInfinity;
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(nodes);
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
				NavNode navNode2 = (NavNode)(current = ((!(current is NavNode)) ? RuntimeServices.Coerce(current, typeof(NavNode)) : current));
				float num2 = UnityEngine.Vector3.Distance(gO.transform.position, navNode2.transform.position);
				UnityRuntimeServices.Update(enumerator, navNode2);
				if (!(num2 >= num))
				{
					navNode = navNode2;
					UnityRuntimeServices.Update(enumerator, navNode2);
					num = num2;
				}
			}
			if (navNode != null)
			{
				room = navNode.GetRoom();
			}
		}
		if (room == null)
		{
			List<Room> rooms = GetRooms();
			float num = float.PositiveInfinity;
			IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(rooms);
			while (enumerator2.MoveNext())
			{
				object current2 = enumerator2.Current;
				Room room2 = (Room)(current2 = ((!(current2 is Room)) ? RuntimeServices.Coerce(current2, typeof(Room)) : current2));
				// Distance is measured to the room's pivot, not to its bounds, so a large room can
				// lose to a smaller room whose pivot is nearer.
				float num2 = UnityEngine.Vector3.Distance(gO.transform.position, room2.transform.position);
				UnityRuntimeServices.Update(enumerator2, room2);
				if (!(num2 >= num))
				{
					num = num2;
					room = room2;
					UnityRuntimeServices.Update(enumerator2, room2);
				}
			}
		}
		return room;
	}

	/// <summary>
	/// Runs every check and logs every problem before returning, rather than stopping at the first
	/// failure, so one pass reports all layout errors. The rules checked are: at least one room;
	/// each Room must be a direct child of the map; each Room needs a non-empty PrefabGroupName;
	/// and each child of the map holds at most one Room.
	/// </summary>
	private bool CanPack(Room[] rooms)
	{
		bool result = true;
		if (rooms.Length <= 0)
		{
			Debug.LogError("No rooms found!");
			result = false;
		}
		int i;
		int num = 0;
		Room[] array = rooms;
		for (int length = array.Length; num < length; num++)
		{
			// A Room on a grandchild or deeper has a parent other than the map, and it is reported
			// as nested.
			if (array[num].transform.parent != base.transform)
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Found a nested Room component in ", array[num].gameObject.name), ", a child of "), array[num].transform.parent.gameObject.name), ". Please make sure there are no Room components on any of the Map's grandchildren gameobjects."));
				result = false;
			}
			if (array[num].PrefabGroupName == string.Empty || array[num].PrefabGroupName == null)
			{
				Debug.LogError(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Found a Room component with no PrefabGroupName set in ", array[num].gameObject.name), ". Please make sure all Room components have an appropriate PrefabGroupName."));
				result = false;
			}
		}
		// This loop looks only at the map's direct children. Multiple Rooms further down are
		// caught by the parent check above instead.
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
	/// Adds a room after the map has been set up. The order matters. The room is reparented under
	/// the map first, then unpacked with this map, then its nodes link to their neighbours, and
	/// only then is it added to _rooms. A room already in the list is left untouched apart from a
	/// warning.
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
				// Destroyed node entries are skipped so that FindLinks is called only on live
				// nodes.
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
	/// Registers a room without reparenting, unpacking or linking it. Duplicates are refused with a
	/// warning.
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

	public virtual void ApplyDefaultRenderSettings()
	{
		this.envSettings();
	}

	/// <summary>
	/// Builds the save data for the level. Each collection is filtered so that only live objects,
	/// or those the filters mark as changed, are stored.
	/// </summary>
	public virtual object Serialize()
	{
		// This flag is always true. The comparisons with it below are plain true tests.
		bool flag = true;
		MapData mapData = new MapData();
		mapData.playerRotX = PlayerControl.PlayerCam.transform.localEulerAngles.x;
		mapData.playerRotY = PlayerControl.GetInstance().transform.localEulerAngles.y;
		mapData.Rooms = new List<object>();
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(GetRooms());
		while (enumerator.MoveNext())
		{
			object current = enumerator.Current;
			Room room = (Room)(current = ((!(current is Room)) ? RuntimeServices.Coerce(current, typeof(Room)) : current));
			if ((bool)room)
			{
				mapData.Rooms.Add(room.Serialize());
				UnityRuntimeServices.Update(enumerator, room);
			}
		}
		mapData.LootContainers = new List<object>();
		IEnumerator enumerator2 = UnityRuntimeServices.GetEnumerator(map_LootContainer);
		while (enumerator2.MoveNext())
		{
			object current2 = enumerator2.Current;
			LootContainer lootContainer = (LootContainer)(current2 = ((!(current2 is LootContainer)) ? RuntimeServices.Coerce(current2, typeof(LootContainer)) : current2));
			// Quest containers and containers marked to ignore logging are never saved. The others
			// are saved only once they have been opened or disabled, so untouched containers keep
			// their default state.
			if ((bool)lootContainer && !lootContainer.isQuestContainer && !lootContainer.ignoreLogging && (lootContainer.WasOpened == flag || lootContainer.WasDisabled == flag))
			{
				mapData.LootContainers.Add(lootContainer.Serialize());
				UnityRuntimeServices.Update(enumerator2, lootContainer);
			}
		}
		mapData.MobSpawnNodes = new List<object>();
		IEnumerator enumerator3 = UnityRuntimeServices.GetEnumerator(map_NavNode_SpawnMob);
		while (enumerator3.MoveNext())
		{
			object current3 = enumerator3.Current;
			NavNode_SpawnMob navNode_SpawnMob = (NavNode_SpawnMob)(current3 = ((!(current3 is NavNode_SpawnMob)) ? RuntimeServices.Coerce(current3, typeof(NavNode_SpawnMob)) : current3));
			if ((bool)navNode_SpawnMob && navNode_SpawnMob.ValidForSave())
			{
				mapData.MobSpawnNodes.Add(navNode_SpawnMob.Serialize());
				UnityRuntimeServices.Update(enumerator3, navNode_SpawnMob);
			}
		}
		mapData.MobSpawnEffects = new List<object>();
		IEnumerator enumerator4 = UnityRuntimeServices.GetEnumerator(map_EventEffect_SpawnEncounter);
		while (enumerator4.MoveNext())
		{
			object current4 = enumerator4.Current;
			EventEffect_SpawnEncounter eventEffect_SpawnEncounter = (EventEffect_SpawnEncounter)(current4 = ((!(current4 is EventEffect_SpawnEncounter)) ? RuntimeServices.Coerce(current4, typeof(EventEffect_SpawnEncounter)) : current4));
			if ((bool)eventEffect_SpawnEncounter && eventEffect_SpawnEncounter.ValidForSave())
			{
				mapData.MobSpawnEffects.Add(eventEffect_SpawnEncounter.Serialize());
				UnityRuntimeServices.Update(enumerator4, eventEffect_SpawnEncounter);
			}
		}
		mapData.DoorDatas = new List<object>();
		IEnumerator enumerator5 = UnityRuntimeServices.GetEnumerator(doors);
		while (enumerator5.MoveNext())
		{
			object current5 = enumerator5.Current;
			Door door = (Door)(current5 = ((!(current5 is Door)) ? RuntimeServices.Coerce(current5, typeof(Door)) : current5));
			if ((bool)door)
			{
				mapData.DoorDatas.Add(door.Serialize());
				UnityRuntimeServices.Update(enumerator5, door);
			}
		}
		mapData.EventTriggers = new List<object>();
		IEnumerator enumerator6 = UnityRuntimeServices.GetEnumerator(map_EventTrigger);
		while (enumerator6.MoveNext())
		{
			object current6 = enumerator6.Current;
			EventTrigger eventTrigger = (EventTrigger)(current6 = ((!(current6 is EventTrigger)) ? RuntimeServices.Coerce(current6, typeof(EventTrigger)) : current6));
			// Only triggers whose state has changed are written.
			if ((bool)eventTrigger && eventTrigger.wasModified)
			{
				mapData.EventTriggers.Add(eventTrigger.Serialize());
				UnityRuntimeServices.Update(enumerator6, eventTrigger);
			}
		}
		mapData.ButtonPresses = new List<object>();
		object current7;
		IEnumerator enumerator7 = UnityRuntimeServices.GetEnumerator(loggedButtons);
		while (enumerator7.MoveNext())
		{
			current7 = enumerator7.Current;
			// Logged entries are stored as they are, skipping entries that convert to false, such
			// as null.
			if (RuntimeServices.ToBool(current7))
			{
				mapData.ButtonPresses.Add(current7);
				UnityRuntimeServices.Update(enumerator7, current7);
			}
		}
		mapData.ButtonPressesAlso = new List<object>();
		object current8;
		IEnumerator enumerator8 = UnityRuntimeServices.GetEnumerator(loggedButtonsAlso);
		while (enumerator8.MoveNext())
		{
			current8 = enumerator8.Current;
			if (RuntimeServices.ToBool(current8))
			{
				mapData.ButtonPressesAlso.Add(current8);
				UnityRuntimeServices.Update(enumerator8, current8);
			}
		}
		mapData.ButtonDestroys = new List<object>();
		object current9;
		IEnumerator enumerator9 = UnityRuntimeServices.GetEnumerator(loggedButtonDestroys);
		while (enumerator9.MoveNext())
		{
			current9 = enumerator9.Current;
			if (RuntimeServices.ToBool(current9))
			{
				mapData.ButtonDestroys.Add(current9);
				UnityRuntimeServices.Update(enumerator9, current9);
			}
		}
		mapData.EventEffectTriggers = new List<object>();
		object current10;
		IEnumerator enumerator10 = UnityRuntimeServices.GetEnumerator(loggedTriggers);
		while (enumerator10.MoveNext())
		{
			current10 = enumerator10.Current;
			if (RuntimeServices.ToBool(current10))
			{
				mapData.EventEffectTriggers.Add(current10);
				UnityRuntimeServices.Update(enumerator10, current10);
			}
		}
		mapData.SecretPanels = new List<object>();
		mapData.SecretButtons = new List<object>();
		mapData.SecretDoors = new List<object>();
		IEnumerator enumerator11 = UnityRuntimeServices.GetEnumerator(map_Secret_Panel);
		while (enumerator11.MoveNext())
		{
			object current11 = enumerator11.Current;
			Secret_Panel secret_Panel = (Secret_Panel)(current11 = ((!(current11 is Secret_Panel)) ? RuntimeServices.Coerce(current11, typeof(Secret_Panel)) : current11));
			if ((bool)secret_Panel)
			{
				mapData.SecretPanels.Add(secret_Panel.Serialize());
				UnityRuntimeServices.Update(enumerator11, secret_Panel);
			}
		}
		IEnumerator enumerator12 = UnityRuntimeServices.GetEnumerator(map_Secret_Button);
		while (enumerator12.MoveNext())
		{
			object current12 = enumerator12.Current;
			Secret_Button secret_Button = (Secret_Button)(current12 = ((!(current12 is Secret_Button)) ? RuntimeServices.Coerce(current12, typeof(Secret_Button)) : current12));
			if ((bool)secret_Button)
			{
				mapData.SecretButtons.Add(secret_Button.Serialize());
				UnityRuntimeServices.Update(enumerator12, secret_Button);
			}
		}
		IEnumerator enumerator13 = UnityRuntimeServices.GetEnumerator(map_Secret_Door);
		while (enumerator13.MoveNext())
		{
			object current13 = enumerator13.Current;
			Secret_Door secret_Door = (Secret_Door)(current13 = ((!(current13 is Secret_Door)) ? RuntimeServices.Coerce(current13, typeof(Secret_Door)) : current13));
			if ((bool)secret_Door)
			{
				mapData.SecretDoors.Add(secret_Door.Serialize());
				UnityRuntimeServices.Update(enumerator13, secret_Door);
			}
		}
		mapData.LoggedDestructions = new List<object>();
		IEnumerator enumerator14 = UnityRuntimeServices.GetEnumerator(loggedDestructions);
		while (enumerator14.MoveNext())
		{
			object current14 = enumerator14.Current;
			LoggedObject loggedObject = (LoggedObject)(current14 = ((!(current14 is LoggedObject)) ? RuntimeServices.Coerce(current14, typeof(LoggedObject)) : current14));
			// These entries are plain objects, so this is a reference null check rather than
			// Unity's destroyed-object check.
			if (loggedObject != null)
			{
				mapData.LoggedDestructions.Add(loggedObject);
				UnityRuntimeServices.Update(enumerator14, loggedObject);
			}
		}
		mapData.LoggedEventOptions = new List<object>();
		IEnumerator enumerator15 = UnityRuntimeServices.GetEnumerator(loggedEventOptions);
		while (enumerator15.MoveNext())
		{
			object current15 = enumerator15.Current;
			LoggedObject loggedObject2 = (LoggedObject)(current15 = ((!(current15 is LoggedObject)) ? RuntimeServices.Coerce(current15, typeof(LoggedObject)) : current15));
			if (loggedObject2 != null)
			{
				mapData.LoggedEventOptions.Add(loggedObject2);
				UnityRuntimeServices.Update(enumerator15, loggedObject2);
			}
		}
		mapData.Elevators = new List<object>();
		IEnumerator enumerator16 = UnityRuntimeServices.GetEnumerator(map_Elevator);
		while (enumerator16.MoveNext())
		{
			object current16 = enumerator16.Current;
			ElevatorData elevatorData = (ElevatorData)(current16 = ((!(current16 is ElevatorData)) ? RuntimeServices.Coerce(current16, typeof(ElevatorData)) : current16));
			if (elevatorData != null)
			{
				mapData.Elevators.Add(elevatorData);
				UnityRuntimeServices.Update(enumerator16, elevatorData);
			}
		}
		mapData.Puzzles = new List<object>();
		IEnumerator enumerator17 = UnityRuntimeServices.GetEnumerator(map_Puzzle_SewerWater);
		while (enumerator17.MoveNext())
		{
			object current17 = enumerator17.Current;
			Puzzle_SewerWater puzzle_SewerWater = (Puzzle_SewerWater)(current17 = ((!(current17 is Puzzle_SewerWater)) ? RuntimeServices.Coerce(current17, typeof(Puzzle_SewerWater)) : current17));
			if ((bool)puzzle_SewerWater)
			{
				mapData.Puzzles.Add(puzzle_SewerWater.Serialize());
				UnityRuntimeServices.Update(enumerator17, puzzle_SewerWater);
			}
		}
		if (mapData.Puzzles.Count > 0)
		{
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Saved data for ", mapData.Puzzles.Count), " puzzles"));
		}
		mapData.NavNodeBlockers = new List<object>();
		IEnumerator enumerator18 = UnityRuntimeServices.GetEnumerator(map_NavNode_Blocker);
		while (enumerator18.MoveNext())
		{
			object current18 = enumerator18.Current;
			NavNode_Blocker navNode_Blocker = (NavNode_Blocker)(current18 = ((!(current18 is NavNode_Blocker)) ? RuntimeServices.Coerce(current18, typeof(NavNode_Blocker)) : current18));
			if ((bool)navNode_Blocker && navNode_Blocker.serialize)
			{
				mapData.NavNodeBlockers.Add(navNode_Blocker.Serialize());
				UnityRuntimeServices.Update(enumerator18, navNode_Blocker);
			}
		}
		if (mapData.NavNodeBlockers.Count > 0)
		{
			Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("Saved data for ", mapData.NavNodeBlockers.Count), " navnodeblockers"));
		}
		// MobPlacer receives the partly filled data and its returned object replaces mapData. The
		// alarm and upside-down fields are therefore set afterwards, so they end up in the
		// returned object.
		object obj = MobPlacer.GetInstance().Serialize(mapData);
		mapData = (MapData)((!(obj is MapData)) ? RuntimeServices.Coerce(obj, typeof(MapData)) : obj);
		// Alarm fields are written only when this map has an alarm control. Otherwise they keep
		// their MapData defaults.
		if ((bool)alarmControl)
		{
			mapData.AlarmLevel = AlarmControl.GetInstance().GetAlarmLevelInternal();
			mapData.alarmIsCrashed = AlarmControl.GetInstance().alarmIsCrashed;
		}
		// UpsideDownState is written only when the explore UI exists. Otherwise it keeps its
		// MapData default.
		if ((bool)UIView_ExploreMode.GetInstance())
		{
			if (UIView_ExploreMode.GetInstance().GetIsUpsideDownButtonActive() == flag)
			{
				mapData.UpsideDownState = 1;
			}
			else
			{
				mapData.UpsideDownState = 0;
			}
		}
		mapData.playerIsUpsideDown = playerIsUpsideDown;
		return mapData;
	}
}
