using System;
using System.Collections.Generic;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;
using Mathf = UnityEngine.Mathf;
using STOP_MODE = FMOD.Studio.STOP_MODE;

[Serializable]
public class Room : MonoBehaviour
{
	public string PrefabGroupName;
	public bool isHallway;
	public RoomProperties Properties = new RoomProperties();
	public int _threatLevel = 1; // the difficulty rating of the room
	public GameObject EnableOnDiscover; // this object will be enabled when the minimap tiles for the room are displayed
	
	// component references
	private Map _map; // reference to the map we are a part of
	private int _roomId = -1; // the unique id of this room
	private List<NavNode> _navNodes = new List<NavNode>();
	private List<Room> _linkedRooms = new List<Room>();	//objective rooms only
	private List<Door> _doors = new List<Door>(); // a list of all doors to/from this room
	private bool _isDiscovered = false; // ture if camera has seen this room
	private List<GameObject> _discoverListeners = new List<GameObject>(); // any game objects that want to know if you discover this room
	private List<Enemy_AI_Explore> _mobListeners = new List<Enemy_AI_Explore>(); // any mobs that need to know if you discover this room
	private MeshCollider _meshCollider; // the mesh collider that spans the ground of this room
	public GameObject Blockers; // if the collider is enabled/disabled, enable/disable this too
	private bool _containsObjective = false;
	private string internalName = String.Empty; // the name of the Room asset this room was chosen from
    
    // variables to make our procedural generation more deterministic
    private Random rando = new Random();
    private float originalRoomSeed; // the value we seeded our random number generator with during initialization of the room
    private float roomSeed; // each subsequent random number is based on the previous number generated, allows values to be deterministic
    
    // ambience sound effect (FMOD)
    public string FMOD_ambience = String.Empty;
    public FMOD.Studio.EventInstance FMODevent;
    public FollowTransform ambienceLocator;
    private MusicPlayer MP;
    
    // flags to tell the generator which themes this room is cool with
    [HideInInspector]
	public List<MapTheme> Themes = new List<MapTheme>();
    
    // trap stuff
    private TrapControl[] _myTraps;
    private TrapTriggerControl[] _myTrapTriggers;
    public TrapControl myTrap = null;
    public TrapTriggerControl myTrigger = null;
    public bool _isTrapped = false;
    private bool trapDisarmed = false;
    private bool trapTriggered = false;
    
    // variable to control distribution of loot and lootchests
    private int nodeCount = 0;
    private bool hasLootChest = false;
    private bool _isEnabled = true; // make sure this always starts on
    
    // === functions to be overridden by subclasses ===
	
	public virtual float GetOriginalRoomSeed() { return originalRoomSeed; }
	public virtual bool IsExitRoom() {
		foreach (NavNode node in GetNavNodes()) {
			if (node && node.isExitDoor) { return true; }
		}
		return false;
	}
	
	public virtual void RescaleHelperGameObjects() {
		Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
		foreach (Transform transform in transforms) {
			if (transform.gameObject.name == "helper") { transform.localScale = Vector3.one; }
		}
	}
	
	public virtual void ToggleDrawNodes() {
		NavNode[] nodes = gameObject.GetComponentsInChildren<NavNode>(true);
		foreach (NavNode node in nodes) { node.ToggleDrawNode(); }
	}
	
	public virtual void ToggleDrawGrid() {
		NavNode[] nodes = gameObject.GetComponentsInChildren<NavNode>(true);
		foreach (NavNode node in nodes) { node.ToggleDrawGrid(); }
	}

	public virtual string GetInternalName() { return internalName; }
	
	//we want to make the generation procedurally generated but deterministic
	//to achieve this, we need to set Random.seed at the appropriate times.
    private void UseRoomSeed() {
        // Reseeds Unity's global generator from the room seed, then advances the seed by one, so
        // every call gives the next draw in a fixed sequence. The call order inside this room
        // decides every result, so adding, removing or reordering a UseRoomSeed call changes what
        // later draws pick.
        Random.seed = (int)roomSeed;
        roomSeed += 1;
    }
	
	public virtual bool ContainsPlayer() {
		if (_navNodes == null) { return false; }
		return (PlayerControl.GetInstance() && PlayerControl.GetCurrentNavNode() != null &&
		        _navNodes.Contains(PlayerControl.GetCurrentNavNode()));
	}

	// called after we are instantiated
	public virtual void OnUnpack(Map map, int roomId) {
		internalName = gameObject.name;
		_map = map;
		_roomId = roomId;
		gameObject.name = gameObject.name.Replace("(Clone)", string.Empty);
		if (Application.isPlaying) {
			gameObject.name = "Room " + roomId + " (" + gameObject.name + ")";
			//need to set list of props. Annoying!
			//roomSeed randomly generated in the first place
			roomSeed = Game.GetMission().GetOriginalMissionSeed() + roomId;
			Random.seed = (int)roomSeed;
			// Records the starting value before any prop advances it, so GetOriginalRoomSeed still
			// returns the seed this room began with.
			originalRoomSeed = roomSeed;
			// LootProps are skipped here and are left to the loot logic. Each remaining unassigned
			// prop takes one seed step, so the number and order of child props shape every later
			// draw in this room.
			foreach(RandomProp prop in GetRandomProps()) {
				if (prop != null) {
					if (prop is LootProp) {
						continue;
					}
					if(!prop.assignedProp) {
						UseRoomSeed();
						prop.SetPropSeed(roomSeed);
						prop.PickAProp();
					}
				}
			}
			// This second pass repeats the first. Props still unassigned after the first pass
			// consume further seed steps, and those steps shift every later seeded choice, such as
			// traps.
			foreach(RandomProp prop in GetRandomProps()) {
				if (prop != null) {
					if (prop is LootProp) {
						continue;
					}
					if(!prop.assignedProp) {
						UseRoomSeed();
						prop.SetPropSeed(roomSeed);
						prop.PickAProp();
					}
				}
			}
		}
		
		// init navigation
		int nodeId = 0;
		// Node ids follow the order GetComponentsInChildren returns, inactive children included,
		// so they stay stable only while the hierarchy stays the same.
		NavNode[] nodes = gameObject.GetComponentsInChildren<NavNode>(true);
		foreach (NavNode node in nodes) {
			node.OnUnpack(this, nodeId);
			AddNavNode(node);
			nodeId++;
		}
		
		// A HallwayToRoom property always overrides the serialized isHallway flag.
		if (Properties.HallwayToRoom) { isHallway = false; }
	}
 
	public virtual void Awake() {
		if (!_meshCollider) {
			_meshCollider = gameObject.GetComponent<MeshCollider>();
		}
		// Both the collider and the blockers start off. Only Enable turns them on.
		if (_meshCollider) { _meshCollider.enabled = false; } // off by default
		if (Blockers) { Blockers.SetActive(false); } // rooms off by default
		CleanTrapPanels();		
	}

	// functions for objectives
	public virtual bool IsAppropriateFor(MissionObjective.PrimaryObjectiveType objectiveType) {
		return true;
	}

	// does this room contain a mission objective?
	public virtual void SetContainsObjective(bool containsObjective) { _containsObjective = containsObjective; }
	public virtual bool ContainsObjective() { return _containsObjective; }
	
	// returns true if an enemy is in the room
	public virtual bool ContainsMob() {
		Enemy_AI_Explore mob = null;
	    foreach (NavNode node in GetNavNodes()) {
			if (node) {
				mob = node.GetOccupyingAI();
				if (mob) {
					return true;
				}
			}
	    }
		return false;
	}

	public virtual void OnDrawGizmos() {
		if (Properties != null && Properties.OptionalChance > 0) {
			// This runs in the editor gizmo pass and changes Properties: any room with an optional
			// chance gets GoodForObjectives forced to false.
			Properties.GoodForObjectives = false;
			Gizmos.color = Color.yellow;
			Gizmos.DrawSphere(transform.position, 100);
		}

        if (ambienceLocator) {
            // draw ambience action spot location in magenta
            Gizmos.color = Color.magenta;
            Gizmos.DrawSphere(ambienceLocator.gameObject.transform.position 
                                                + new Vector3(0, 60, 0), 50);
        }	
			    
	}

	// returns a list of this room's navigation nodes
	public virtual List<NavNode> GetNavNodes() {
		NavNode[] nodes = gameObject.GetComponentsInChildren<NavNode>(true);
		List<NavNode> retList = new List<NavNode>();
		foreach (NavNode node in nodes)	{ retList.Add(node); }
		return retList;
	}

	// returns a room's player spawn(s)
	public virtual PlayerSpawn[] GetPlayerSpawns() {
		return GetComponentsInChildren<PlayerSpawn>();
	}

	// returns true if this room has the player spawn
	public virtual bool HasPlayerSpawn() {
		Map map = GetMap();
		if (map != null) {
			NavNode spawnNode = map.GetPlayerSpawnNode();
			if (spawnNode != null) { return (spawnNode.GetRoom() == this); }
		}
		return false;
	}
	
	// returns a random node with a door attached
	public virtual NavNode GetRandomDoorNode() {
		bool hasDoor = true;
		List<NavNode> doorNodes = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		foreach (NavNode node in navNodes) {
			// The string comparison is used as it stands, because OccupancyCheck returns a string.
			// The lock check calls GetDoor, which is reached only after HasDoor matched true.
			if (node.OccupancyCheck() == "false" && node.HasDoor() == hasDoor
				&& !node.internalDoor && !node.GetDoor().GetIsLocked()) {
				doorNodes.Add(node);
			}
		}
		// This uses the global Random without UseRoomSeed, so the pick follows whatever state the
		// generator is in at the moment of the call.
		return (doorNodes.Count > 0) ? doorNodes[UnityEngine.Random.Range(0, doorNodes.Count)] : null;
	}
	
	public virtual List<ObjectiveProp> GetObjectiveProps() {
		return new List<ObjectiveProp>(GetComponentsInChildren<ObjectiveProp>(true));
	}

	public virtual List<LootProp> GetLootProps() {
		return new List<LootProp>(GetComponentsInChildren<LootProp>(true));
	}

	public virtual bool HasLootProps() {
		LootProp[] props = gameObject.GetComponentsInChildren<LootProp>(true);
		return (props.Length > 0 ? true : false);
	}

	// returns a random LootProp script in this room
	public virtual LootProp GetRandomLootProp() {
		LootProp[] props = gameObject.GetComponentsInChildren<LootProp>(true);
		LootProp retProp = null;
		if (props.Length > 0) {
			// Seeding first makes the chosen loot prop repeat for the same room and call order.
			UseRoomSeed();
			retProp = props[UnityEngine.Random.Range(0, props.Length)];
		}
		return retProp;
	}

	public virtual List<RandomProp> GetRandomProps() {
		return new List<RandomProp>(GetComponentsInChildren<RandomProp>(true));
	}

	public virtual int RoomId() { return _roomId; }
	
	public virtual Map GetMap() {
		if (_map == null) {
			// Walks up the parents until a Map is found. The result is cached, so later calls skip
			// the walk.
			for (Transform thisTransform = transform; _map == null && thisTransform != null; thisTransform = thisTransform.parent) {
				_map = thisTransform.GetComponent<Map>();
			}
		}
		return _map;
	}

	// adds doors to a room's list of doors when they are constructed
	public virtual void AddDoor(Door door) {
		if (!_doors.Contains(door)) {
			_doors.Add(door);
		}
	}

	// applies a lock/unlock to all doors in the room
	// includes the open physics door
	public virtual void SetAllDoorLocks(bool locked, bool includeInternal) {
		// Locking also snaps doors shut at once. Unlocking leaves them in their current state.
		const bool lockFlag = true;
		foreach (Door door in _doors) {
			if (!door.isInternal) {
				door.SetDoorLock(locked);
				if (locked == lockFlag) { door.InstantClose(); }
			}
			else if (door.isInternal) {
				if (includeInternal) {
					print("setting internal door " + door.gameObject + " to " + locked);
					door.SetDoorLock(locked);
					if (locked == lockFlag) { door.InstantClose(); }
				}
			}
		}
	}

	// returns all doors in this room
	public virtual List<Door> GetDoors() { return _doors; }
	public virtual List<Door> GetOpenDoors() { 
		List<Door> retList = new List<Door>();
		foreach (Door door in _doors) {
			if (door.IsOpen()) { retList.Add(door); }
		}
		return retList;
	}
	
	// returns the rooms connected to the open doors
	public virtual List<Room> GetVisibleLinkedRooms() {
		List<Room> retList = new List<Room>();
		// get open doors only
		List<Door> openDoors = GetOpenDoors();
		foreach (Door door in openDoors) {
			List<Room> rooms = door.GetRooms();
			foreach (Room room in rooms) {
				// A door lists both rooms it joins, so this room is filtered out, and duplicates
				// reached through several open doors are dropped.
				if (!retList.Contains(room) && room != this) {
					retList.Add(room);
				}
			}
		}
		return retList;
	}

	// return a list of props belonging to a specific category that are inside this room
	// excludes any prop where CanBeReplaced == false
	public virtual List<RandomProp> GetUnusedProps(RandomProp.PropCategory category) {
		List<RandomProp.PropCategory> categories = new List<RandomProp.PropCategory>();
		categories.Add(category);
		return GetUnusedProps(categories);
	}
	public virtual List<RandomProp> GetUnusedProps(List<RandomProp.PropCategory> categories) {
		List<RandomProp> retList = new List<RandomProp>();
		// Unlike GetRandomProps, this skips inactive children, so props on disabled objects are
		// never offered for reuse.
		RandomProp[] props = gameObject.GetComponentsInChildren<RandomProp>();
		foreach (RandomProp prop in props) {
			ObjectiveProp objectiveProp = prop as ObjectiveProp;	//do not move unused objective props (sanity check)
			if (!objectiveProp && prop.CanBeReplaced && categories.Contains(prop.Category)) {
				retList.Add(prop);
			}
		}
		return retList;
	}

	// return navnode(s) w/n the specified distance of this world position inside the current room
	public virtual List<NavNode> FindNodesInRadius(Vector3 position, float radius) {
		List<NavNode> retList = new List<NavNode>();
		List<NavNode> nodes = GetNavNodes();
		foreach (NavNode node in nodes) {
			if (!node) { continue; }
			if (Vector3.Distance(position, node.transform.position) > radius) { continue; }
			retList.Add(node);
		}
		return retList;
	}

	// return active (ie, not disabled) navnode(s) w/n the specified distance of this world position inside the current room
	public virtual List<NavNode> FindActiveNodesInRadius(Vector3 position, float radius) {
		List<NavNode> retList = new List<NavNode>();
		List<NavNode> nodes = GetNavNodes();
		foreach (NavNode node in nodes) {
			if (node == null) { continue; }
			if (!node.enabled) { continue; }
			if (Vector3.Distance(position, node.transform.position) > radius) { continue; }
			retList.Add(node);
		}
		return retList;
	}

	// return the nearest navnode to a specified world position inside the current room
	public virtual NavNode FindNearestNodeTo(Vector3 position) {
		NavNode retNode = null;
		float distance = 0;
		List<NavNode> nodes = GetNavNodes();
		foreach (NavNode node in nodes) {
			if (node == null) { continue; }
			float curDistance = Vector3.Distance(position, node.transform.position);
			// Because retNode is null at the start, the first non-null node always wins and sets
			// the baseline distance. Returns null only when the room has no nodes.
			if (curDistance < distance || retNode == null) {
				retNode = node;
				distance = curDistance; 
			}
		}
		return retNode;
	}
	
	// How dangerous is this room?
	public virtual float GetThreat() {
		float threatToUse = _threatLevel;
		// The player spawn room always reports zero threat, whatever its level.
		if (HasPlayerSpawn()) { threatToUse = 0; }
		return threatToUse;
	}
	// what fraction of the max difficulty of a level is this room
	public virtual float GetRelativeThreat() { return GetThreat() / GetMap().GetMaxThreat(); }
	public virtual float GetNativeThreatMultiplier() { return _threatLevel; }
	
	public virtual void SetThreatLevel(float amount) {
		// Truncates toward zero and clamps at 0. Example: 2.9 becomes 2, and -1.5 becomes 0.
		_threatLevel = (int)amount;
		if (_threatLevel < 0) { _threatLevel = 0; }
	}
	public virtual void AdjustThreatLevel(float amount) {
		// NoMobSpawn rooms may lose threat but never gain it.
		if (Properties.NoMobSpawn && amount > 0) { return; }
		// The fraction is truncated after adding. Example: level 3 plus 0.6 stays 3, and 3 minus
		// 0.6 becomes 2.
		_threatLevel = (int)(_threatLevel + amount);
		if (_threatLevel < 0) { _threatLevel = 0; }
	}
	
	public virtual TrapTriggerControl GetTrapTriggerControl() {
		return myTrigger && !myTrigger.isDisarmed ? myTrigger : null;
	}
	
	public virtual TrapControl HasTrippedTrap() {
		return myTrap && myTrap.isTripped == true ? myTrap : null;
	}
	
	// returns an array of all active TrapTriggers in this room
	public virtual List<TrapTriggerControl> GetTrapTriggers() {
		List<TrapTriggerControl> myTraps = new List<TrapTriggerControl>();
		if (_myTrapTriggers != null && _myTrapTriggers.Length > 0) {
			foreach(TrapTriggerControl trigger in _myTrapTriggers) {
				if (trigger && trigger.isLive) { myTraps.Add(trigger); }
			}
		}
		return myTraps;
	}
	
	public virtual void TripTrap() {
        if (myTrap) {
            myTrap.Triggered();
        }
    }
    
    public virtual void Traps_DoUpdate(bool shouldUpdate) {
    	if (myTrap) { myTrap.Traps_DoUpdate(shouldUpdate); }
    	if (myTrigger) { myTrigger.Triggers_DoUpdate(shouldUpdate); }
    }
	
	// For procedural trap generation
	public virtual int ActivateRandomTrap() {
		// Only one trap per room. Calling again after success returns 0 and draws no seed, so
		// later seeded choices are not shifted.
		if (_isTrapped == true) { return 0; }
		
		// do not resurrect invalidated traps
		_myTraps = GetComponentsInChildren<TrapControl>(true);
		
		// collect all non-ignored traps
		List<TrapControl> myTraps = new List<TrapControl>();
		foreach(TrapControl trap in _myTraps) { if (!trap.DEBUG_ignoreThisTrap) { myTraps.Add(trap); } }
		
		int retVal = 0;
		TrapControl activatedTrap = null;
		if (myTraps.Count > 0) {
			// The trap and its trigger each take one seed step, so trap choice repeats per
			// mission.
			UseRoomSeed();
            activatedTrap = myTraps[Random.Range(0, myTraps.Count)];
            retVal = 1;
            // Turns on the chosen trap, even if its prefab was inactive, and binds it to this room
            // before myTrap points at it.
            activatedTrap.isLive = true; // used for prefabs
			activatedTrap.gameObject.SetActive(true);
			activatedTrap.Init(this);
			myTrap = activatedTrap;
		}
		else { retVal = 0; }
		
		if (retVal == 1) {
			//try to find a TrapTriggerControl belonging to our trap
			_myTrapTriggers = activatedTrap.gameObject.GetComponentsInChildren<TrapTriggerControl>(true); 
			
			// did a trigger get found?
			if (_myTrapTriggers.Length == 0) {
				if (activatedTrap) { 
					Destroy(activatedTrap.gameObject);
					Debug.LogError("No TrapTriggerControl found on Trap " + activatedTrap.gameObject 
						+ " - no trap can be spawned without a trigger - deleting trap", gameObject);
					retVal = 0;
				}
			}
			else {
		        UseRoomSeed();
				TrapTriggerControl activatedTrigger = _myTrapTriggers[Random.Range(0, _myTrapTriggers.Length)];
				// myTrap must be set before SpawnTriggers, which receives it.
				myTrigger = activatedTrigger; // call activation after setting myTrap and myTrigger
				myTrigger.isLive = true; // as the trap above: a control not made live hides itself when enabled
				myTrigger.gameObject.SetActive(true);
				
				if (!myTrigger) {
					if (activatedTrap) { // Remove the trap if it exists
						Destroy(activatedTrap.gameObject);
					}
					Debug.LogError("No TrapTriggerControl found in room " + this 
							+ " - no random trap can be spawned without one - deleting trap");
					return 0;
				}
				
				// _isTrapped becomes true only once triggers actually spawn, so a failed attempt
				// can be retried.
				if (myTrigger.SpawnTriggers(myTrap)) { _isTrapped = true; }
				else {
					Debug.LogError("TrapTriggerControl (" + myTrigger + ") did not created any TrapTriggers "
							+ "- make sure it has TrapTriggerSpawners as chidren and they are set up correctly!");
					if (activatedTrap) Destroy(activatedTrap.gameObject); // Remove the trap if it exists
					return 0;
				}
			}
		}
		return retVal;
	}

	// delete ALL unused trap nodes (traps and their triggers) - DOES NOT alter myTrap/myTrigger!
	public virtual void ClearUnusedTraps() {
		// Runs after trap selection: anything not marked used is removed, while myTrap and
		// myTrigger stay as they are.
		_myTraps = GetComponentsInChildren<TrapControl>(true);   
		if (_myTraps.Length > 0) {
			foreach(TrapControl t in _myTraps) { if (t && !t.isUsed) { Destroy(t.gameObject); } }
		}
		TrapProp[] trapProps = GetComponentsInChildren<TrapProp>(true);
		foreach(TrapProp p in trapProps) { p.CleanUp(); }
		_myTrapTriggers = GetComponentsInChildren<TrapTriggerControl>(true);
		foreach (TrapTriggerControl c in _myTrapTriggers) {
			if (!c.isUsed) { c.CleanUp(); }
		}
	}
	
	public virtual bool HasTrap() {
		return GetComponentsInChildren<TrapControl>(true).Length > 0;
	}

	// a character has walked over the tripgateway near our room and avoided setting off the trap
	public virtual void TrapDisarmed() { trapDisarmed = true; }

	// handy function to add a NavNode
	private void AddNavNode(NavNode node) {
		if (node == null) { return; }
		if (_navNodes.Contains(node)) { return; }
		_navNodes.Add(node);
	}
	
	// Access to TrapTerminal is not presently synched, we will remove them all
	private void CleanTrapPanels() {
		// Only active panels are found here, because inactive children are not included.
		TrapPanel[] panels = gameObject.GetComponentsInChildren<TrapPanel>();
		foreach(TrapPanel panel in panels) { panel.Clear(); }
	}

	public virtual void LinkRoom(Room room) {
		if (!_linkedRooms.Contains(room)) { _linkedRooms.Add(room); }
	}

	public virtual List<Room> GetLinkedRooms() {
		// Returns a copy, so callers cannot change the room's own list.
		return new List<Room>(_linkedRooms);
	}

	public virtual bool GetHasLootChest() { return hasLootChest; }
	public virtual void SetHasLootChest(bool hasChest) { hasLootChest = hasChest; }
	
	// we need to know how many unoccupied nodes are in the room. This is for loot chest assignment
	public virtual List<NavNode> GetUnoccupiedNodes() {
		List<NavNode> retList = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		foreach (NavNode node in navNodes) {
			if (node != null && !node.IsOccupied()) {
				retList.Add(node);
			}
		}
		return retList;
	}
	
	public virtual NavNode GetUnoccupiedNode() {
		List<NavNode> retList = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		foreach (NavNode node in navNodes) {
			if (node != null && !node.IsOccupied()) {
				retList.Add(node);
			}
		}
		// Unseeded random pick. Returns null when every node is occupied.
		return retList.Count > 0 ? retList[UnityEngine.Random.Range(0, retList.Count)] : null;
	}

	
	// needed for the mobspawner, empty nodes where we are allowed to spawn mobs
	public virtual List<NavNode> GetMobSpawnNodes() {
		List<NavNode> retList = new List<NavNode>();
		List<NavNode> navNodes = GetNavNodes();
		foreach (NavNode node in navNodes) {
			// Door nodes and nodes flagged to block mobs are excluded from spawning.
			if (node != null && !node.IsOccupied() && !node.DoorPrefab && !node.FLAG_blockMobEnter) {
				retList.Add(node);
			}
		}
		return retList;
	}
	
	// returns a string version of Vector3
	public virtual string GetDirectionString(Vector3 vector) {
		string dirStr = "null";
		// Axes are checked in order x then z, and only exact unit values match. Example: (1,0,1)
		// gives "x+", and (0.5,0,0) stays "null".
		if (vector == new Vector3(0.0f,0.0f,0.0f)) { dirStr = "null"; }
		else if (Mathf.Approximately(vector.x, 1.0f)) { dirStr = "x+"; }
		else if (Mathf.Approximately(vector.x, -1.0f)) { dirStr = "x-"; }
		else if (Mathf.Approximately(vector.z, 1.0f)) { dirStr = "z+"; }
		else if (Mathf.Approximately(vector.z, -1.0f)) { dirStr = "z-"; }
		return dirStr;
	}
	
	//functions for darkness
	public virtual bool GetIsEnabled() { return _isEnabled; }
	public virtual void EnableLights() {
		Transform lights = transform.Find("Lights");
		if (lights) {	lights.gameObject.SetActive(true); }
	}
	
	public virtual void CollectLights () {
		Transform lights = transform.Find("Lights");
		// Lights tagged RoomLight are gathered under the "Lights" child, so Disable and
		// EnableLights can toggle them together.
		if (lights) { //occurs after roomgen is done and mpb lights are added to the root node.
			Light[] roomLights = gameObject.GetComponentsInChildren<Light>(true);
			foreach (Light l in roomLights) {
				if (l && !string.IsNullOrEmpty (l.tag) && l.gameObject.CompareTag ("RoomLight")) { l.gameObject.transform.SetParent (lights); }
			}
		}
	}

	/// <summary>
	/// <para>Moves ambience locator to player if standing in this room. </para>
	/// Moves to this room's node closest to player otherwise. Called AFTER camera is finished repositioning.
	/// </summary>
	public virtual void UpdatePlayerMovedEnd() {
		UpdateAmbiencePosition();
	}

	/// <summary>
	/// <para>Moves ambience locator to player if standing in this room. </para>
	/// Moves to this room's node closest to player otherwise. Called WHILE camera is REPOSITIONING.
	/// </summary>
	public virtual void PlayerIsMoving() {
		UpdateAmbiencePosition();
	}

    /// <summary>
    /// Replaces FMOD_ambience program with another. Set to string.Empty to clear ambience altoghether. 
    /// Silences all FMOD_ambience FMOD, then initializes replacement sound. 
    /// </summary>
    public virtual void SetFMODAmbience(string s) {
        FMOD_ambience = s;
        // Only an exact empty string stops the ambience. Any other value restarts it through
        // EnableAmbience.
        if (s == String.Empty) DisableAmbience();
        else EnableAmbience();
    }
    
    /// <summary>
    /// Clears any ambience assigned to this room. 
    /// </summary>
    public virtual void ClearFMODAmbience () {
        SetFMODAmbience(String.Empty);
    }
    
    /// <summary>
    /// Creates ambience FMOD event if needed. Initializes it if not initialized.
    /// </summary>
    public virtual void EnableAmbience () {
        
        // A non-empty override in Properties always replaces the assigned ambience.
        if (Properties != null && Properties.FMOD_AmbienceOverride != String.Empty)
            FMOD_ambience = Properties.FMOD_AmbienceOverride;
        if (FMOD_ambience != String.Empty) {
            if (!MP) MP = MusicPlayer.GetInstance();
            if (MP) {
                //we make sure ambienceLocator exists
                //it does not exist before the first call of UpdatePlayerMoved
                if (!ambienceLocator) {        
                    // The locator is made a child at local origin with a 60-unit height offset,
                    // which matches the offset used when it is moved.
                    ambienceLocator = new GameObject(gameObject.name + "_ambienceLocator").
                            AddComponent<FollowTransform>();
                    ambienceLocator.Y = true;
                    ambienceLocator.offset = new Vector3(0,60,0);
                    ambienceLocator.gameObject.transform.SetParent(transform);
                    ambienceLocator.gameObject.transform.localScale = Vector3.one;
                    ambienceLocator.gameObject.transform.localPosition = Vector3.zero;
                }
                
                if (ambienceLocator) {
                    // turns off all ambiences
                    DisableAmbience();

                    FMODevent = FMODUnity.RuntimeManager.CreateInstance(FMOD_ambience);
                    if (FMODevent != null) {
                        UpdateAmbiencePosition();
                        FMODevent.start(); 
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Silences any FMOD event coming from this room. 
    /// </summary>
    void DisableAmbience() {
        // Don't do things if the game is quitting
        if (Game.IsQuitting) return;
        // The handle is released but left as it is, and OnDestroy calls stop and release on it
        // again.
        if (FMODevent != null) {
            FMODevent.stop(STOP_MODE.ALLOWFADEOUT);
        	FMODevent.release();
        }
    }

    public virtual void OnDestroy() {
    	if (FMODevent != null) {
            FMODevent.stop(STOP_MODE.ALLOWFADEOUT);
        	FMODevent.release();
        }
    }
    
    /// <summary>
    /// Moves ambience locator to player if standing in this room. 
    /// Moves to this room's node closest to player otherwise. 
    /// Provides smooth ambience transition.
    /// </summary>
    void UpdateAmbiencePosition () {
        // Does nothing until EnableAmbience has created both the event and the locator.
        if (FMODevent != null && ambienceLocator) {
            if (ContainsPlayer()) {
                
                //attach to player
                ambienceLocator.targetTransform = PlayerControl.GetInstance().transform;
                //player will handle movement of transform
                //we disable instead of destroying to save us garbage collection
                ambienceLocator.enabled = true;
                
                //this prevents relative movement of ambienceLocator while attached
                //not strictly necessary, just makes it possible to see in the heirarchy
                ambienceLocator.gameObject.transform.position = 
                            PlayerControl.GetInstance().transform.position + new Vector3(0,60,0);

                //can use this to drive music, or other sounds like wind or fire and whatnot, or whatever
                FMODevent.setParameterValue ("inside", 1); //inside value = 1
            } else {
                //but when player leaves, the ambience probably shouldn't follow the player into whatever
                //new room she is going into.
                //so we attach ambienceLocator to the node of this room closest to player
                NavNode playerNode = PlayerControl.GetCurrentNavNode();
                NavNode node = playerNode ? FindNearestNodeTo(playerNode.transform.position) : null;
                if (node) //shouldn't be null, but just in case
                    ambienceLocator.transform.position = node.transform.position + new Vector3(0,60,0);
                ambienceLocator.enabled = false;
                
                //can use this to drive music, or other sounds like wind or fire and whatnot, or whatever
                FMODevent.setParameterValue ("inside", 0); //inside value = 0
            }
            
            //move existing sound to new position
            FMODevent.set3DAttributes(FMODUnity.RuntimeUtils.To3DAttributes(ambienceLocator.transform));
            //set ambient volume to option
            FMODevent.setVolume(MP.GetAmbientVolume());
        }
    }

	public virtual void Enable() {

		// The collider and blockers are turned on on every call, even when the room is already
		// enabled.
		if (_meshCollider) { _meshCollider.enabled = true; }
		if (Blockers) { Blockers.SetActive(true); }
		if (!_isEnabled) {
            for (var i = 0; i < transform.childCount; i++) { transform.GetChild(i).gameObject.SetActive(true); }
            // EnableAmbience itself does not read _isEnabled. The flag is set first so it is
            // already true while the ambience starts.
            _isEnabled = true; // set this before calling enable ambience
            EnableAmbience();
		}
		foreach(Door door in _doors) { door.gameObject.SetActive(true); }
		// notify any mobs waiting to be scripted
		foreach(Enemy_AI_Explore mob in _mobListeners) { if (mob) { mob.Prime(); } }
		// Mobs are primed once. The list is then replaced, so the next Enable does not prime them
		// again.
		if (_mobListeners.Count > 0) { _mobListeners = new List<Enemy_AI_Explore>(); }
	}

	public virtual void Disable() {

		// Returns before any change, so a room with an open door stays fully enabled, collider
		// included.
		if (GetOpenDoors().Count > 0) { return; } // don't disable rooms with open doors
		if (_meshCollider) { _meshCollider.enabled = false; }
		if (Blockers) { Blockers.SetActive(false); }

		if (_isEnabled) {
			DisableAmbience();
            // Every direct child is hidden, the "Lights" child among them. Doors are handled
            // separately below.
            for (var i = 0; i < transform.childCount; i++) { transform.GetChild(i).gameObject.SetActive(false); }
      		_isEnabled = false;
      		// This re-checks the collider and blockers that were already turned off above.
      		if (_meshCollider && _meshCollider.enabled) { _meshCollider.enabled = false; }
      		if (Blockers && Blockers.activeInHierarchy) { Blockers.SetActive(false); }
   		}

		Transform lights = transform.Find("Lights");
		if (lights) {	lights.gameObject.SetActive(false); }

		foreach(Door door in _doors) {
			// The door is closed before its object is deactivated, so no particle effects keep
			// running.
			door.InstantClose(); // cut particle fx
			door.gameObject.SetActive(false);
		}
	}

	// called when the player enters a room
	public virtual void Discover() {
		// Runs once. The trap trip, the listener messages and the minimap reveal never repeat.
		if (!_isDiscovered) {
			_isDiscovered = true;

			// if we're a room with a mine, trip it
			if (Properties.TripTrapOnDiscovery && myTrap) { myTrap.Triggered(); }

			// notify any animators that the player has discovered the room
			foreach (GameObject gObject in _discoverListeners) {
				if (gObject) {
					// DontRequireReceiver lets listeners without an SM_RoomDiscovered handler be
					// skipped without an error.
					gObject.SendMessage("SM_RoomDiscovered", SendMessageOptions.DontRequireReceiver);
				}
			}
			DisplayMiniMapTiles();
		}
	}

	// called when the player views a room
	public virtual void DisplayMiniMapTiles() {
		// Hidden rooms reveal neither their tiles nor EnableOnDiscover, even once discovered.
		if (Properties.HideOnMiniMap) { return; }
		List<NavNode> nodes = GetNavNodes();
		foreach (NavNode node in nodes) { if (node) { node.EnableMiniMapTile(); } }
		if (EnableOnDiscover) { EnableOnDiscover.SetActive(true); MiniMap.GetInstance().AddTile(EnableOnDiscover); }
	}

	public virtual bool IsDiscovered() { return _isDiscovered; }
	/// <summary>
	/// Duplicates are not checked, so a target added twice gets the message twice.
	/// </summary>
	public virtual void AddDiscoverListener(GameObject target) { _discoverListeners.Add(target); }
	public virtual void AddMobListener(Enemy_AI_Explore target) { _mobListeners.Add(target); }

	// FileIO function
	public virtual object Serialize() {
		RoomData roomData = new RoomData();
		// Saves the renamed object name, "Room id (name)", set in OnUnpack, not the internal name.
		roomData.roomName = gameObject.name;
		roomData._isDiscovered = IsDiscovered();
		if (myTrap) { roomData.trapControlData = myTrap.Serialize(); }
		if (myTrigger) { roomData.trapTriggerControlData = myTrigger.Serialize(); }
		return roomData;
	}

	// LoadIO function
	public virtual void LoadFrom(RoomData data) {
		// Restores the flag directly without calling Discover, so loading never trips traps or
		// notifies listeners again.
		_isDiscovered = data._isDiscovered;
		if (_isDiscovered) { DisplayMiniMapTiles(); }
		if (data.trapControlData != null) {
			if (myTrap) { myTrap.LoadFrom(data.trapControlData as TrapControlData); }
		} else if (myTrap) { myTrap.ShutDown(); }
		if (data.trapTriggerControlData != null) {
			if (myTrigger) { myTrigger.LoadFrom(data.trapTriggerControlData as TrapTriggerControlData); }
		} else if (myTrigger) { myTrigger.ShutDown(); }
	}
}
