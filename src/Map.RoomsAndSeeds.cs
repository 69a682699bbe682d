/*
 * Switches the map between a packed and an unpacked form and drives its seeded randomness. Pack
 * turns each child Room into a PackedRoom record that holds the prefab group name, properties,
 * themes, local position and rotation, and then destroys the room objects. Unpack instantiates one
 * prefab per record, puts it back at the stored pose and registers it through AddRoom, dropping
 * optional rooms by a seeded roll. SetMapSeed resets a shared seed that UseMapSeed moves on by one
 * before each seeded draw, so the same start seed and the same call order give the same rolls. The
 * remaining queries collect rooms, nav nodes and objective props, mostly from the _rooms list that
 * Unpack or GetRooms fills.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Boo.Lang.Runtime;
using UnityScript.Lang;
public partial class Map : MonoBehaviour
{
	/// <summary>
	/// Rebuilds eventLocations on every call from all child EventHelper_EventLocation components,
	/// inactive ones included. When FLAG_noWorldEvents is set, the method returns the fresh empty
	/// list, so no world events can be placed.
	/// </summary>
	public virtual List<EventHelper_EventLocation> GetEventLocations ()
	{
		eventLocations = new List<EventHelper_EventLocation> ();
		EventHelper_EventLocation[] data = gameObject.GetComponentsInChildren<EventHelper_EventLocation> (true);
		if (FLAG_noWorldEvents) return eventLocations;
		if (data.Length == 0 && Game.GetMission ().AllowRandomEvents && !FLAG_noWorldEvents) Debug.Log ("Map " + gameObject.name + " has no EventHelper_EventLocation placed - no random events can be spawned");
		var data_enumerator = UnityRuntimeServices.GetEnumerator (data);
		while (data_enumerator.MoveNext ()) {
			EventHelper_EventLocation location = (EventHelper_EventLocation)data_enumerator.Current;
			eventLocations.Add (location);
		}
		return eventLocations;
	}
	public virtual string GetDisplayName ()
	{
		return DisplayName;
	}
	public virtual void Set_MapName (string name)
	{
		DisplayName = name;
	}
	/// <summary>
	/// Maps a variable name to one of two theme strings. Any other name logs an error and returns
	/// null, so callers must handle null.
	/// </summary>
	public virtual string GetThemeText (string name)
	{
		switch (name) {
		case "Map_SM_deckName":
			return Map_SM_deckName;
		case "Map_shipName":
			return Map_shipName;
		}
		Debug.LogError ("Could not find map variable of name: " + name);
		return null;
	}
	public virtual void SetDefaultBattleroom (GameObject room)
	{
		// Through Unity's implicit bool, a null or destroyed room leaves the current default in
		// place.
		if (room) _defaultBattleroom = room;
	}
	public virtual void SetOverrideMapTrack (MusicPlayer.SongName i)
	{
		overrideMapTrack = i;
	}
	public virtual MusicPlayer.SongName GetMapTrack ()
	{
		// An override set through SetOverrideMapTrack wins, and SongName.Null counts as no
		// override.
		if (overrideMapTrack != MusicPlayer.SongName.Null) return overrideMapTrack;
		// default(SongName) is what comes back when MapTracks is empty.
		var song = default(MusicPlayer.SongName);
		if (MapTracks.Count > 0) {
			// The shared seed advances before the draw, so the track pick is repeatable for a
			// given map seed and call order. The int Range excludes its upper bound, so the index
			// stays within 0..Count-1.
			UseMapSeed ();
			song = MapTracks [UnityEngine.Random.Range (0, MapTracks.Count)];
		} else
			Debug.Log ("Map has no music tracks defined - no music will play");
		return song;
	}
	public virtual string GetAmbientTrack ()
	{
		return ambientTrack;
	}
	/// <summary>
	/// Replaces the live Room objects with serialisable PackedRoom records so the map can be saved
	/// as a prefab; Unpack reverses this.
	/// </summary>
	public virtual void Pack ()
	{
		var p = this;
		// In the editor, a map already marked packed is left alone, so packing twice does not
		// rebuild the records from a map whose rooms are gone.
		if (Application.isEditor && packed) return;
		var foundRooms = gameObject.GetComponentsInChildren<Room> (true);
		if (p.CanPack (foundRooms)) {
			// Both lists start empty; Unpack warns if a packed map still carries entries in
			// _rooms.
			_packedRooms.Clear ();
			_rooms.Clear ();
			var packedRoomCount = 0;
			var packedHallwayCount = 0;
			var room_enumerator = UnityRuntimeServices.GetEnumerator (foundRooms);
			while (room_enumerator.MoveNext ()) {
				Room room = (Room)room_enumerator.Current;
				var packedRoom = new PackedRoom (room.PrefabGroupName, room.Properties, room.Themes, room.transform.localPosition, room.transform.localRotation);
				_packedRooms.Add (packedRoom);
			}
			var count_enumerator = UnityRuntimeServices.GetEnumerator (foundRooms);
			while (count_enumerator.MoveNext ()) {
				Room room = (Room)count_enumerator.Current;
				if (room) {
					// The counts only feed the log line, because hallways and rooms are packed the
					// same way.
					if (room.isHallway) packedHallwayCount += 1; else packedRoomCount += 1;
				}
			}
			// Rooms are destroyed only after every record has read its transform. DestroyImmediate
			// removes them at once, so the saved prefab holds no room objects.
			var i = foundRooms.Length - 1;
			while (i >= 0) {
				DestroyImmediate (foundRooms [i].gameObject, false);
				i--;
			}
			Debug.Log ("The map - " + gameObject.name + " - is packed (" + packedRoomCount + " rooms + " + packedHallwayCount + " hallways = " + _packedRooms.Count + " total) and ready to be saved as a prefab!");
			packed = true;
		} else {
			Debug.LogError ("PACK CANCELED!");
		}
	}
	/// <summary>
	/// With true, pins each room to the prefab whose name matches its GameObject name, so Unpack
	/// instantiates that exact variant instead of asking the Atlas. With false, clears the pin so
	/// Unpack picks from the prefab group again.
	/// </summary>
	public virtual void LockRoomSelection (bool b)
	{
		var rooms = gameObject.GetComponentsInChildren<Room> (true);
		if (b) {
			var room_enumerator = UnityRuntimeServices.GetEnumerator (rooms);
			while (room_enumerator.MoveNext ()) {
				Room room = (Room)room_enumerator.Current;
				if (room) room.Properties.UseSpecificRoomVariant = Atlas.GetInstance ().FindPrefabByName (room.gameObject.name);
			}
		} else {
			var room_enumerator = UnityRuntimeServices.GetEnumerator (rooms);
			while (room_enumerator.MoveNext ()) {
				Room room = (Room)room_enumerator.Current;
				if (room) room.Properties.UseSpecificRoomVariant = null;
			}
		}
	}
	/// <summary>
	/// Resets all seeded state: the Atlas seed, the stored original seed, the running seed, Unity's
	/// global random seed and the call counter. Example: SetMapSeed(42.7f) sets Random.seed to 42
	/// because the cast truncates, and the first UseMapSeed then reseeds with 43.
	/// </summary>
	public virtual void SetMapSeed (float s)
	{
		Atlas.GetInstance ().SetAtlasSeed (s);
		OriginalSeed = s;
		seed = s;
		UnityEngine.Random.seed = (int)s;
		mapSeedCalls = 0;
	}
	/// <summary>
	/// Static, so seed and mapSeedCalls are shared by every map. Each call moves the seed on by one
	/// and reseeds Unity's generator, so each later Random draw depends only on the start seed and
	/// the number of calls before it. One extra or missing call shifts every result after it.
	/// </summary>
	public static float UseMapSeed ()
	{
		seed += 1;
		UnityEngine.Random.seed = (int)seed;
		mapSeedCalls++;
		return seed;
	}
	public virtual float GetOriginalSeed ()
	{
		return OriginalSeed;
	}
	/// <summary>
	/// Text for debugging, e.g. "Rando.seed is using: 45 ( 3 calls to use )" after three calls from
	/// a seed of 42.
	/// </summary>
	public virtual string GetCurrentSeed ()
	{
		return "Rando.seed is using: " + seed + " ( " + mapSeedCalls + " calls to use )";
	}
	/// <summary>
	/// Caches every component of these types under the map, inactive ones included, in the map_
	/// lists. Unpack calls this in play mode before it instantiates any packed room, so the lists
	/// hold only objects already under the map at that moment.
	/// </summary>
	void InitialComponentGet ()
	{
		map_EventEffect = gameObject.GetComponentsInChildren<EventEffect> (true).ToList ();
		map_EventOption = gameObject.GetComponentsInChildren<EventOption> (true).ToList ();
		map_LootContainer = gameObject.GetComponentsInChildren<LootContainer> (true).ToList ();
		map_Secret_Button = gameObject.GetComponentsInChildren<Secret_Button> (true).ToList ();
		map_Secret_Door = gameObject.GetComponentsInChildren<Secret_Door> (true).ToList ();
		map_Secret_Panel = gameObject.GetComponentsInChildren<Secret_Panel> (true).ToList ();
		map_EventTrigger = gameObject.GetComponentsInChildren<EventTrigger> (true).ToList ();
		map_NavNode_SpawnMob = gameObject.GetComponentsInChildren<NavNode_SpawnMob> (true).ToList ();
		map_EventEffect_SpawnEncounter = gameObject.GetComponentsInChildren<EventEffect_SpawnEncounter> (true).ToList ();
		map_InteractiveProp = gameObject.GetComponentsInChildren<InteractiveProp> (true).ToList ();
		map_FactionLootItem = gameObject.GetComponentsInChildren<FactionLootItem> (true).ToList ();
		map_NavNode_DoorLock = gameObject.GetComponentsInChildren<NavNode_DoorLock> (true).ToList ();
		map_NavNode_Blocker = gameObject.GetComponentsInChildren<NavNode_Blocker> (true).ToList ();
		map_NavNode_MobBlocker = gameObject.GetComponentsInChildren<NavNode_MobBlocker> (true).ToList ();
		map_SecurityDoor = gameObject.GetComponentsInChildren<SecurityDoor> (true).ToList ();
		map_JammedDoor = gameObject.GetComponentsInChildren<JammedDoor> (true).ToList ();
		map_Trap = gameObject.GetComponentsInChildren<Trap> (true).ToList ();
		map_OnMouseDownSendMessage = gameObject.GetComponentsInChildren<OnMouseDownSendMessage> (true).ToList ();
		map_OnMouseUpAsButton_DestroyObjects = gameObject.GetComponentsInChildren<OnMouseUpAsButton_DestroyObjects> (true).ToList ();
		map_ShoutOut_Trigger = gameObject.GetComponentsInChildren<ShoutOut_Trigger> (true).ToList ();
		map_OnMouseUpAsButton_SendMessage = gameObject.GetComponentsInChildren<OnMouseUpAsButton_SendMessage> (true).ToList ();
		map_Cutscene = gameObject.GetComponentsInChildren<Cutscene> (true).ToList ();
		map_Elevators = gameObject.GetComponentsInChildren<Elevator> (true).ToList ();
	}
	public virtual void Unpack ()
	{
		var p = this;
		// Room prefabs come from the Atlas, so without one nothing can be spawned.
		if (!(Atlas.GetInstance ())) {
			Debug.LogWarning ("No MapAtlas in scene - cannot unpack map");
			return;
		}
		// Outside play mode, Game.MapFoo is cleared, and an editor map that is not packed is left
		// as it is so its live rooms are not doubled. In play mode, the map registers itself in
		// Game.MapFoo and caches its components first.
		if (!Application.isPlaying) {
			Game.MapFoo = null;
			if (Application.isEditor && !packed) return;
		} else {
			Game.MapFoo = this;
			p.InitialComponentGet ();
		}
		packed = false;
		var spawnedRoomCount = 0;
		if (UseThisFaction) UseThisFaction.InitFactionCustomization ();
		p.envSettings ();
		// Stale entries would otherwise be mixed with the rooms spawned below.
		if (_rooms.Count > 0) {
			Debug.LogWarning ("The loaded map - " + gameObject.name + " - had some unpacked rooms stored.  This shouldn't happen if it's packed properly..");
			_rooms.Clear ();
		}
		var packedRoom_enumerator = UnityRuntimeServices.GetEnumerator (_packedRooms);
		while (packedRoom_enumerator.MoveNext ()) {
			PackedRoom packedRoom = (PackedRoom)packedRoom_enumerator.Current;
			if (packedRoom != null) {
				var spawnedRoom = (GameObject)null;
				// In play mode, an optional room is marked unfit for objectives and is dropped
				// when a seeded roll of 1 to 99 is at most OptionalChance. Example: OptionalChance
				// 30 drops the room on rolls 1..30, about 30 times in 99, and a chance of 99 or
				// more always drops it. In the editor, every optional room is spawned.
				if (Application.isPlaying && packedRoom.Properties.OptionalChance > 0) {
					packedRoom.Properties.GoodForObjectives = false;
					UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
					UseMapSeed ();
					var i = UnityEngine.Random.Range (1, 100);
					if (i <= packedRoom.Properties.OptionalChance) {
						continue;
					}
				}
				// A variant pinned by LockRoomSelection takes precedence over a lookup by prefab
				// group.
				if (packedRoom.Properties.UseSpecificRoomVariant) {
					spawnedRoom = Instantiate (packedRoom.Properties.UseSpecificRoomVariant);
					UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
				} else {
					// When no variant is found the error is logged and the room is skipped.
					if (Atlas.GetInstance ().GetRoomVariant (packedRoom.PrefabGroupName) == null) {
						Debug.Log ("ERROR! No room variant found for: " + packedRoom.PrefabGroupName);
						UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
						continue;
					}
					spawnedRoom = Instantiate (Atlas.GetInstance ().GetRoomVariant (packedRoom.PrefabGroupName));
					UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
				}
				// The room is parented with its world position kept, and then the local pose is
				// overwritten with the packed values. This puts it exactly where Pack recorded it
				// relative to the map, with scale reset to one.
				spawnedRoom.transform.SetParent (transform, true);
				spawnedRoom.transform.localPosition = packedRoom.LocalPosition;
				UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
				spawnedRoom.transform.localRotation = packedRoom.LocalRotation;
				UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
				spawnedRoom.transform.localScale = Vector3.one;
				var spawnedR = spawnedRoom.GetComponent<Room> ();
				spawnedR.Properties = packedRoom.Properties;
				UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
				// The room gets a new list holding the packed themes, so adding to or removing
				// from the room's list leaves the record's list unchanged.
				spawnedR.Themes = new List<MapTheme> (packedRoom.Themes);
				UnityRuntimeServices.Update (packedRoom_enumerator, packedRoom);
				if (spawnedR != null) {
					// spawnedRoomCount counts only rooms actually spawned, so skipped optional
					// rooms or rooms with no variant leave no gaps in the indices.
					spawnedR.OnUnpack (this, spawnedRoomCount);
					p.AddRoom (spawnedR);
					spawnedRoomCount++;
				} else
					Debug.LogError ("Map unpacked a room prefab with no room component!  It was called: " + spawnedRoom.name + ".  Add a room component to this prefab!");
			}
		}
		// This error also fires when every packed room was skipped by its roll or had no variant.
		if (_rooms.Count <= 0) Debug.LogError ("The map was unpacked, but it had no packed rooms!  Make sure it has at least one room, and that the map is packed before the prefab is saved!");
		if (DEBUG_ShowNavNodes) {
			var navNodes = GetNavNodes ();
			var navNode_enumerator = UnityRuntimeServices.GetEnumerator (navNodes);
			while (navNode_enumerator.MoveNext ()) {
				NavNode navNode = (NavNode)navNode_enumerator.Current;
				navNode.ShowMesh ();
				UnityRuntimeServices.Update (navNode_enumerator, navNode);
			}
		}
		// Once all rooms exist, every MapHelper_AttachToRoom in the scene is reparented to the
		// room or the door of its nearest nav node.
		if (Application.isPlaying) {
			var attachToRoomObjects = UnityEngine.Object.FindObjectsOfType<MapHelper_AttachToRoom> ();
			var i = 0;
			while (i < attachToRoomObjects.Length) {
				if (attachToRoomObjects [i]) {
					if (attachToRoomObjects [i].attachToDoor) AttachToNearestDoor (attachToRoomObjects [i].gameObject); else AttachToRoom (attachToRoomObjects [i].gameObject);
				}
				i++;
			}
		}
	}
	/// <summary>
	/// Acts only when the clearPlayerSpawnRoom field is true, and then removes each
	/// FactionItemLocator object under the spawn node's room. GetComponentsInChildren is called
	/// without true here, so inactive locators are not found.
	/// </summary>
	public virtual void ClearPlayerSpawnRoom ()
	{
		var clearSpawnRoom = true;
		if (clearPlayerSpawnRoom == clearSpawnRoom && GetPlayerSpawnNode ()) {
			var r = GetPlayerSpawnNode ().GetRoom ();
			if (r) {
				var itemLocators = r.gameObject.GetComponentsInChildren<FactionItemLocator> ();
				var i = 0;
				while (i < itemLocators.Length) {
					UnityEngine.Object.Destroy (itemLocators [i].gameObject);
					i++;
				}
			}
		}
	}
	/// <summary>
	/// Uses the room of the nearest nav node and keeps g's world position. Returns null when g, the
	/// node or its room is missing.
	/// </summary>
	public virtual Room AttachToRoom (GameObject g)
	{
		if (g) {
			var r = FindNearestNodeTo (g.transform.position);
			if (r && r.GetRoom ()) {
				g.transform.SetParent (r.GetRoom ().transform, true);
				return r.GetRoom ();
			}
		}
		return null;
	}
	/// <summary>
	/// Prefers the nearest node's door and falls back to its room. The one-argument SetParent keeps
	/// the world position as well.
	/// </summary>
	public virtual void AttachToNearestDoor (GameObject g)
	{
		if (g) {
			var r = FindNearestNodeTo (g.transform.position);
			if (r) {
				if (r.GetDoor ()) g.transform.SetParent (r.GetDoor ().transform); else if (r.GetRoom ()) g.transform.SetParent (r.GetRoom ().transform);
			}
		}
	}
	public virtual void ApplyThemeSettings ()
	{
	}
	/// <summary>
	/// An unpacked map checks its live rooms. A map with empty _rooms checks each packed record's
	/// AppropriateObjectives instead, so the method can be asked before Unpack.
	/// </summary>
	public virtual bool IsAppropriateFor (MissionObjective.PrimaryObjectiveType objectiveType)
	{
		if (_rooms.Count > 0) {
			var room_enumerator = UnityRuntimeServices.GetEnumerator (_rooms);
			while (room_enumerator.MoveNext ()) {
				Room room = (Room)room_enumerator.Current;
				if (room.IsAppropriateFor (objectiveType)) return true;
			}
		} else {
			var packedRoom_enumerator = UnityRuntimeServices.GetEnumerator (_packedRooms);
			while (packedRoom_enumerator.MoveNext ()) {
				PackedRoom room = (PackedRoom)packedRoom_enumerator.Current;
				if (room.Properties.AppropriateObjectives.Contains (objectiveType)) return true;
			}
		}
		return false;
	}
	public virtual void AddBaseFactions ()
	{
	}
	public virtual void RevealShipTerminals ()
	{
		var room_enumerator = UnityRuntimeServices.GetEnumerator (shipTerminals);
		while (room_enumerator.MoveNext ()) {
			ShipSystemTerminal terminal = (ShipSystemTerminal)room_enumerator.Current;
			if (terminal) {
				terminal.Highlight ();
				UnityRuntimeServices.Update (room_enumerator, terminal);
			}
		}
	}
	/// <summary>
	/// GetRooms rescans the hierarchy, so this sees the rooms present now. The first server room in
	/// child order wins.
	/// </summary>
	public virtual Room GetServerRoom ()
	{
		var room_enumerator = UnityRuntimeServices.GetEnumerator (GetRooms ());
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			if (room && room.Properties.IsServerRoom) return room;
		}
		return null;
	}
	public virtual List<Room> GetRoomsWithExits ()
	{
		var exitRooms = new List<Room> ();
		var room_enumerator = UnityRuntimeServices.GetEnumerator (GetRooms ());
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			if (room && room.IsExitRoom ()) {
				exitRooms.Add (room);
				UnityRuntimeServices.Update (room_enumerator, room);
			}
		}
		return exitRooms;
	}
	/// <summary>
	/// Replaces _rooms with a fresh scan of all child Room components, inactive ones included, and
	/// returns a copy so callers cannot change _rooms.
	/// </summary>
	public virtual List<Room> GetRooms ()
	{
		var foundRooms = gameObject.GetComponentsInChildren<Room> (true);
		_rooms = new List<Room> (foundRooms);
		return new List<Room> (_rooms);
	}
	/// <summary>
	/// Cached after the first lookup. It is the node of an active PlayerSpawn under the map if one
	/// exists, otherwise the unoccupied node nearest Vector3.zero.
	/// </summary>
	public virtual NavNode GetPlayerSpawnNode ()
	{
		if (_playerSpawnNode == null) {
			var playerSpawn = GetComponentInChildren<PlayerSpawn> ();
			if (playerSpawn != null)
				_playerSpawnNode = playerSpawn.GetNode ();
			else
				_playerSpawnNode = FindNearestUnoccupiedNodeTo (Vector3.zero);
		}
		return _playerSpawnNode;
	}
	/// <summary>
	/// Reads _rooms, so the result is empty until Unpack or GetRooms fills that list.
	/// </summary>
	public virtual List<RandomProp> GetRandomProps ()
	{
		var props = new List<RandomProp> ();
		var room_enumerator = UnityRuntimeServices.GetEnumerator (_rooms);
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			props.AddRange (room.GetRandomProps ());
			UnityRuntimeServices.Update (room_enumerator, room);
		}
		return props;
	}
	/// <summary>
	/// Scans the whole hierarchy instead of _rooms, so props outside rooms count too. Props already
	/// used and props of other categories are skipped.
	/// </summary>
	public virtual List<ObjectiveProp> GetUnusedObjectivePropsOfType (ObjectiveProp.ObjectivePropCategories t)
	{
		var props = new List<ObjectiveProp> ();
		var objectiveProps = gameObject.GetComponentsInChildren<ObjectiveProp> (true);
		var objectiveProp_enumerator = UnityRuntimeServices.GetEnumerator (objectiveProps);
		while (objectiveProp_enumerator.MoveNext ()) {
			ObjectiveProp prop = (ObjectiveProp)objectiveProp_enumerator.Current;
			if (prop && !prop.isUsed && prop.ObjectiveCategory == t) props.Add (prop);
		}
		return props;
	}
	/// <summary>
	/// Takes props only from rooms flagged GoodForObjectives that have an OptionalChance of zero.
	/// </summary>
	public virtual List<ObjectiveProp> GetObjectiveProps ()
	{
		bool goodForObjectives = true;
		var props = new List<ObjectiveProp> ();
		var room_enumerator = UnityRuntimeServices.GetEnumerator (_rooms);
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			if (room && room.Properties.GoodForObjectives == goodForObjectives && room.Properties.OptionalChance == 0) {
				props.AddRange (room.GetObjectiveProps ());
				UnityRuntimeServices.Update (room_enumerator, room);
			}
		}
		return props;
	}
	/// <summary>
	/// The same walk with no filter: the objective props of every room, optional rooms included.
	/// </summary>
	public virtual List<ObjectiveProp> GetAllObjectiveProps ()
	{
		var props = new List<ObjectiveProp> ();
		var room_enumerator = UnityRuntimeServices.GetEnumerator (_rooms);
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			if (room) {
				props.AddRange (room.GetObjectiveProps ());
				UnityRuntimeServices.Update (room_enumerator, room);
			}
		}
		return props;
	}
	public virtual List<ObjectiveProp> GetObjectivePropsFor (MissionObjective.PrimaryObjectiveType objectiveType)
	{
		var props = new List<ObjectiveProp> ();
		var room_enumerator = UnityRuntimeServices.GetEnumerator (_rooms);
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			if (room) {
				// Optional rooms are skipped whatever their fit for the objective.
				if (room.Properties.OptionalChance > 0) {
					continue;
				}
				if (room.IsAppropriateFor (objectiveType)) {
					props.AddRange (room.GetObjectiveProps ());
					UnityRuntimeServices.Update (room_enumerator, room);
				}
			}
		}
		return props;
	}
	public virtual List<NavNode> GetGoodObjectiveNodes ()
	{
		return GetNavNodes (true);
	}
	/// <summary>
	/// Collects only unoccupied nodes, from suitable rooms that do not hold the player spawn.
	/// </summary>
	public virtual List<NavNode> GetGoodObjectivesNodesFor (MissionObjective.PrimaryObjectiveType objectiveType)
	{
		var nodes = new List<NavNode> ();
		var room_enumerator = UnityRuntimeServices.GetEnumerator (_rooms);
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			if (room.IsAppropriateFor (objectiveType) && !room.HasPlayerSpawn ()) {
				nodes.AddRange (room.GetUnoccupiedNodes ());
				UnityRuntimeServices.Update (room_enumerator, room);
			}
		}
		return nodes;
	}
	/// <summary>
	/// Walks the pathfinder's node path and keeps each room once, in the order the path first
	/// enters it.
	/// </summary>
	public virtual List<Room> GetRoomsBetween (NavNode node1, NavNode node2)
	{
		var rooms = new List<Room> ();
		var path = new Pathfinder ().FindPath (node1, node2, GetNavNodes ());
		var path_enumerator = UnityRuntimeServices.GetEnumerator (path);
		while (path_enumerator.MoveNext ()) {
			NavNode node = (NavNode)path_enumerator.Current;
			if (!rooms.Contains (node.GetRoom ())) {
				rooms.Add (node.GetRoom ());
				UnityRuntimeServices.Update (path_enumerator, node);
			}
		}
		return rooms;
	}
	public virtual List<Room> GetRoomsBetween (Room room1, Room room2)
	{
		// Each room's first nav node stands in for the room, so a room with no nav nodes makes the
		// index throw.
		return GetRoomsBetween (room1.GetNavNodes () [0], room2.GetNavNodes () [0]);
	}
	public virtual List<NavNode> GetNavNodes ()
	{
		return GetNavNodes (false);
	}
	public virtual List<NavNode> GetNavNodes (bool goodForObjectivesOnly)
	{
		var foundNodes = new List<NavNode> ();
		var room_enumerator = UnityRuntimeServices.GetEnumerator (_rooms);
		while (room_enumerator.MoveNext ()) {
			Room room = (Room)room_enumerator.Current;
			// && binds tighter than ||, so with the filter off every room is taken. With the
			// filter on, only GoodForObjectives rooms other than the player spawn room are taken,
			// and GetPlayerSpawnNode runs for each room.
			if (!goodForObjectivesOnly || room.Properties.GoodForObjectives && room != GetPlayerSpawnNode ().GetRoom ()) {
				var nodes = room.GetNavNodes ();
				UnityRuntimeServices.Update (room_enumerator, room);
				var node_enumerator = UnityRuntimeServices.GetEnumerator (nodes);
				while (node_enumerator.MoveNext ()) {
					NavNode node = (NavNode)node_enumerator.Current;
					foundNodes.Add (node);
					UnityRuntimeServices.Update (node_enumerator, node);
				}
			}
		}
		return foundNodes;
	}
}
