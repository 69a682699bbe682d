/*
 * Represents one grid cell of a room's navigation graph as a Unity component. Each node keeps up
 * to four neighbour links indexed by axis direction, per-direction movement blocks, occupancy
 * state, event triggers and an optional Door shared with a node across a room boundary. OnUnpack
 * binds the node to its Room and spawns a hidden minimap tile in play mode. FindLinks then fills
 * the links by distance and, for door-capable nodes, creates a Door between facing nodes and links
 * their rooms. At runtime EnterNode and ExitNode track occupancy and notify the door, while
 * GetAdjacentNodes, DoorIsClearTo and DistanceTo answer movement queries.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NavNode : MonoBehaviour 
{
	/// <summary>
	/// When assigned, this node can hold a door: CanHaveDoor and FindLinks test it, and MakeDoor
	/// instantiates it, possibly after adopting the other node's prefab.
	/// </summary>
	public Door DoorPrefab = null;
	public List<EventTrigger> EventTriggers = new List<EventTrigger>();

	/// <summary>
	/// Stays -1 until OnUnpack assigns the id used in the node's name.
	/// </summary>
	private int _nodeId = -1;
	private Room _room = null;
	/// <summary>
	/// The same Door instance is stored on both nodes it joins, which is how GetDoorTo recognises a
	/// shared door.
	/// </summary>
	private Door _door = null;

	/// <summary>
	/// Two door nodes in the same room are linked as plain neighbours only when neither is
	/// internal; otherwise they go through the door-axis test in FindLinks and may get a door
	/// between them.
	/// </summary>
	public bool internalDoor = false;
	public bool isExitDoor = false;

	public bool useMiniMapTile = true;

	private MiniMapMarker _miniMapTile = null;

	private ambientChange envScript = null;

	private bool DEBUG_drawLinks = false;

	[System.NonSerialized]
	public static float NavNodeDimension = 100f;
	private bool DEBUG_drawNode = false;
	private bool DEBUG_DrawGrid = true;
	private bool DEBUG_LogOverlap = true;
	private string direction = "";

	public string doorDirection;

	/// <summary>
	/// Binds the node to its room and id, strips render and collider components, and in play mode
	/// turns off debug drawing and creates the node's minimap tile. Outside play mode it instead
	/// scans sibling nodes for duplicate positions.
	/// </summary>
	public virtual void OnUnpack(Room room, int nodeId)
	{
		_room = room;
		_nodeId = nodeId;

		this.gameObject.name = "Node " + room.RoomId() + ", " + nodeId;

		HideMesh();

		if (this.gameObject.GetComponent<Collider>() != null)
			Object.DestroyImmediate(this.gameObject.GetComponent<Collider>());
		
		// A Collider removed above may leave a further SphereCollider on the object, which this
		// second check removes.
		if (this.gameObject.GetComponent<SphereCollider>() != null)
			Object.DestroyImmediate(this.gameObject.GetComponent<SphereCollider>());

		// Turning the debug flags off here means the overlap scan further down only runs outside
		// play mode.
		if (Application.isPlaying)
		{
			DEBUG_LogOverlap = false;
			DEBUG_drawLinks = false;
			DEBUG_drawNode = false;
			DEBUG_DrawGrid = false;
			
			if (useMiniMapTile && this != null)
			{
				// The tile is created inactive at the end of this block; EnableMiniMapTile shows
				// it later.
				if (_miniMapTile == null)
				{
					GameObject t = Object.Instantiate(Game.GetMiniMap().TilePrefab, transform.position, transform.rotation);
					_miniMapTile = t.GetComponent<MiniMapMarker>();
					
					if (_miniMapTile == null)
					{
						Debug.LogWarning("Unable to spawn mini map tile!  Make sure the MiniMap has a tile prefab assigned!");
					}
					else
					{
						_miniMapTile.transform.parent = Game.GetMiniMap().TileContainer.transform;
						_miniMapTile.transform.position = this.gameObject.transform.position;
						_miniMapTile.transform.localScale = Vector3.one;
					}
				}
				else
				{
					Debug.LogError(this + " was just created but already has a minimap tile - wtf");
				}
				
				if (_miniMapTile)
					_miniMapTile.gameObject.SetActive(false);
			}
		}

		if (DEBUG_LogOverlap)
		{
			// The scan includes inactive nodes, and matches only exactly equal positions.
			NavNode[] nodes = _room.gameObject.GetComponentsInChildren<NavNode>(true);
			foreach (NavNode n in nodes)
			{
				if (n && n != this && n.transform.position == this.transform.position)
				{
					Debug.LogError("Hey! " + this.gameObject.name + " shares the same position as " + n.gameObject.name + " in " + _room.gameObject.name + "! Check for node overlap", n.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Destroys the renderer and mesh filter immediately so the node is invisible in both edit and
	/// play mode; ShowMesh re-adds empty components.
	/// </summary>
	public virtual void HideMesh()
	{
		if (this.gameObject.GetComponent<Renderer>() != null)
			Object.DestroyImmediate(this.gameObject.GetComponent<Renderer>());

		MeshFilter meshFilter = GetComponent<MeshFilter>();

		if (meshFilter != null)
			Object.DestroyImmediate(meshFilter);
	}

	public virtual void ShowMesh()
	{
		if (this.gameObject.GetComponent<MeshRenderer>() == null)
			this.gameObject.AddComponent<MeshRenderer>();

		if (this.GetComponent<MeshFilter>() == null)
			this.gameObject.AddComponent<MeshFilter>();
	}

	/// <summary>
	/// Walks up the parent chain to the first Room and caches it, so later calls skip the search;
	/// it returns null if no ancestor has a Room.
	/// </summary>
	public virtual Room GetRoom()
	{
		if (_room == null)
		{
			Transform t = transform;
			while (_room == null && t != null)
			{
				_room = t.GetComponent<Room>();
				t = t.parent;
			}
		}

		return _room;
	}

	public virtual Map GetMap()
	{
		return GetRoom().GetMap();
	}

	/// <summary>
	/// Reads the cached field directly, so it depends on OnUnpack or GetRoom having set it first.
	/// </summary>
	public virtual int GetRoomId()
	{
		return _room.RoomId();
	}

	/// <summary>
	/// Slot index is the direction from this node to the neighbour: 0 = +x, 1 = -x, 2 = +z, 3 = -z.
	/// Empty slots are null.
	/// </summary>
	public NavNode[] links = new NavNode[4];

	/// <summary>
	/// Clears only the first slot holding the given node; a zero-length array is first replaced by
	/// four empty slots.
	/// </summary>
	public virtual void ClearLinkTo(NavNode n)
	{
		if (links.Length == 0)
			links = new NavNode[4];

		for (int i = 0; i < links.Length; i++)
		{
			if (links[i] && links[i] == n)
			{
				links[i] = null;
				break;
			}
		}
	}


	/// <summary>
	/// Hand-assigned neighbours; FindLinks links these in both directions before any automatic
	/// linking.
	/// </summary>
	public NavNode[] presetLinks = new NavNode[4];
	public bool FLAG_NoAutoLink = false;
	/// <summary>
	/// Builds this node's links. Door nodes first derive doorDirection from their first child, then
	/// every node links to nodes at most 102 units away, which admits the four orthogonal
	/// neighbours at 100 units but not diagonals at about 141. Door nodes scan every node from
	/// Cartographer and may create a Door to a node along their door axis; plain nodes scan only
	/// their own room.
	/// </summary>
	public virtual void FindLinks()
	{
		NavNode t = this;
		NavNode n = null;
		Vector3 linkDir = new Vector3(0, 0, 0);

		if (DoorPrefab)
		{
			if (_door == null)
			{
				// The first child marks where the door faces; this must run before a door exists
				// because SetDoor deletes all children.
				if (this.gameObject.transform.childCount >= 1)
				{
					Vector3 direc = new Vector3(0, 0, 0);
					// Taking absolute values and keeping the larger axis reduces the offset to an
					// axis only, so doorDirection becomes "x+" or "z+", never a negative string.
					// Example: offset (-100, 0, 20) becomes (100, 0, 0) and then "x+". A zero
					// offset makes DirectionToString log an error and return null.
					direc = (gameObject.transform.position - gameObject.transform.GetChild(0).position);
					direc.x = Mathf.Abs(direc.x);
					direc.z = Mathf.Abs(direc.z);
					direc.y = 0;
					
					if (direc.x > direc.z)
					{
						direc.z = 0;
					} 
					else
					{
						direc.x = 0;
					}

					direc.Normalize();
					doorDirection = t.DirectionToString(direc);

				}
			}
		}


		foreach (NavNode link in presetLinks)
		{
			n = link;

			// Skip if n is null
			if (!n)
				continue;

			// Hey dude, we're the same node
			if (n == this)
				continue;

			// Example: this node at (100,0,0) and n at (0,0,0) give linkDir (1,0,0), so n's +x
			// slot gets this node and this node's -x slot gets n.
			linkDir = Vector3.Normalize(transform.position - n.transform.position);
			linkDir.y = 0;

			linkDir.z = Mathf.Round(linkDir.z);
			linkDir.x = Mathf.Round(linkDir.x);

			AddMe(n, -linkDir);
			n.AddMe(this, (linkDir));
		}

		// Preset links are kept, but no distance-based links are added.
		if (FLAG_NoAutoLink)
			return;
		
		float distance = 0.0f;
		if (DoorPrefab)
		{
			NavNode[] nodes = Cartographer.GetNavNodesArray();
			
			foreach (NavNode node in nodes)
			{
				n = node;

				// Skip if n is null
				if (n == this || n == null)
					continue;

				if (n.DoorPrefab)
				{
					// Both nodes are non-internal door nodes in the same room, so they are linked
					// both ways like ordinary neighbours and no door is considered.
					if (n.GetRoom() == _room && !n.internalDoor && !internalDoor)
					{
						distance = Vector3.Distance(transform.position, n.transform.position);
						
						if (distance > 102)
							continue;
						
						linkDir = Vector3.Normalize(transform.position - n.transform.position);
						linkDir.y = 0;
					
						linkDir.z = Mathf.Round(linkDir.z);
						linkDir.x = Mathf.Round(linkDir.x);


						n.AddMe(this, (linkDir));
						AddMe(n, -linkDir);

						continue;
					}

					// Reached for door nodes in other rooms, or internal door nodes in this room.
					distance = Vector3.Distance(transform.position, n.transform.position);
						
					if (distance > 102)
						continue;

					Vector3 nodeDir = new Vector3(0, 0, 0);
					// The same absolute-value axis reduction as above, so only the axis of the
					// offset is compared with doorDirection, not its sign.
					nodeDir = (transform.position - n.transform.position);
					nodeDir.x = Mathf.Abs(nodeDir.x);
					nodeDir.z = Mathf.Abs(nodeDir.z);
					nodeDir.y = 0;

					if (nodeDir.x > nodeDir.z)
					{
						nodeDir.z = 0;
					}
					else
					{
						nodeDir.x = 0;
					}

					nodeDir.Normalize();
					string nodeDirString = t.DirectionToString(nodeDir);

					if (nodeDirString == doorDirection)
					{
						linkDir = Vector3.Normalize(transform.position - n.transform.position);
						linkDir.y = 0;

						linkDir.z = Mathf.Round(linkDir.z);
						linkDir.x = Mathf.Round(linkDir.x);

						// Only this node's slot is written here.
						AddMe(n, -linkDir);

						// The first qualifying neighbour gets the door; MakeDoor stores it on both
						// nodes, so later candidates skip this block, and both rooms are linked
						// and told about the door.
						if (!_door)
						{
							Door newDoor = MakeDoor(n);
							LinkRoom(n.GetRoom());
							n.LinkRoom(GetRoom());
							n.doorDirection = doorDirection;
							GetRoom().AddDoor(newDoor);
							n.GetRoom().AddDoor(newDoor);
						}
					}
				}

				// A door node also links one way to plain nodes of its own room within range.
				if (n.GetRoom() == _room && !n.DoorPrefab)
				{
					distance = Vector3.Distance(transform.position, n.transform.position);

					if (distance > 102)
						continue;

					linkDir = Vector3.Normalize(transform.position - n.transform.position);
					linkDir.y = 0;

					linkDir.z = Mathf.Round(linkDir.z);
					linkDir.x = Mathf.Round(linkDir.x);

					AddMe(n, -linkDir);
				}
			}
		}
		else
		{
			// Plain nodes link both ways to every nearby node of their own room, door nodes
			// included.
			List<NavNode> allNodes = _room.GetNavNodes();
		
			foreach (NavNode node in allNodes)
			{
				n = node;

				// Skip if n is null
				if (n == this || n == null)
					continue;

				distance = Vector3.Distance(transform.position, n.transform.position);

				if (distance > 102)
					continue;

				linkDir = Vector3.Normalize(transform.position - n.transform.position);
				linkDir.y = 0;

				linkDir.z = Mathf.Round(linkDir.z);
				linkDir.x = Mathf.Round(linkDir.x);
				

				n.AddMe(this, linkDir);
				AddMe(n, -linkDir);
			}
		}
		
	}

	// Converts a vector3 to a direction string
	private string DirectionToString(Vector3 dir)
	{
		string temp = "";

		Vector3 direc = dir;

		if (direc == new Vector3(1.0f, 0.0f, 0.0f))
		{
			temp = "x+";
		}
		else if (direc == new Vector3(-1.0f, 0.0f, 0.0f))
		{
			temp = "x-";
		}
		else if (direc == new Vector3(0.0f, 0.0f, 1.0f))
		{
			temp = "z+";
		}
		else if (direc == new Vector3(0.0f, 0.0f, -1.0f))
		{
			temp = "z-";
		}
		else
		{
			Debug.LogError("ERORR: No direction string matches a direction of: " + dir + " on " + this.gameObject + " in " + _room.gameObject, this.gameObject);
			return null;
		}

		return temp;
	}

	/// <summary>
	/// Stores node in the slot matching an axis unit vector. Example: (0,0,-1) writes slot 3. Any
	/// other vector leaves dirIndex at 0 and writes the +x slot.
	/// </summary>
	public virtual void AddMe(NavNode node, Vector3 direction)
	{
		if (links.Length == 0)
			links = new NavNode[4];
		
		int dirIndex = 0;
		
		Vector3 dir = direction;
		if (dir == new Vector3(1.0f, 0.0f, 0.0f))
		{
			dirIndex = 0;
		}
		else if (dir == new Vector3(-1.0f, 0.0f, 0.0f))
		{
			dirIndex = 1;
		}
		else if (dir == new Vector3(0.0f, 0.0f, 1.0f))
		{
			dirIndex = 2;
		}
		else if (dir == new Vector3(0.0f, 0.0f, -1.0f))
		{
			dirIndex = 3;
		}
		
		links[dirIndex] = node;
	}
	
	public virtual void ClearLinks()
	{
		links = new NavNode[4];
	}

	/// <summary>
	/// Counts a node as adjacent to itself, so staying in place passes this check.
	/// </summary>
	public virtual bool IsAdjacentTo(NavNode node)
	{
		// Starting assumption
		bool isAdjacent = false;
		
		// Are we an adjacent node to this one?
		foreach (NavNode n in links)
		{
			if (n == node)
			{
				isAdjacent = true;
				break;
			}
		}
		
		// Can we stay in the same node?
		// We are adjacent to ourselves
		if (node == this)
		{
			isAdjacent = true;
		}
		
		
		return isAdjacent;
	}

	/// <summary>
	/// Returns linked neighbours whose direction is not blocked by this node's own Block_Move
	/// flags; doors and occupancy are not checked here.
	/// </summary>
	public virtual List<NavNode> GetAdjacentNodes()
	{
		List<NavNode> retList = new List<NavNode>();
		
		for (int i = 0; i < links.Length; i++)
		{
			if (links[i] != null)
			{
				Vector3 dirStr = new Vector3();
				
				switch(i)
				{
				case 0:
					dirStr = new Vector3(1.0f, 0.0f, 0.0f);
					break;
				case 1:
					dirStr = new Vector3(-1.0f, 0.0f, 0.0f);
					break;
				case 2:
					dirStr = new Vector3(0.0f, 0.0f, 1.0f);
					break;
				case 3:
					dirStr = new Vector3(0.0f, 0.0f, -1.0f);
					break;
				}
				
				if (!CheckBlockedMovement_Enter(dirStr))
					retList.Add(links[i]);
			}
		}
		
		return retList;
	}

	/// <summary>
	/// Returns linked neighbours that are not occupied; block flags and doors are not checked.
	/// </summary>
	public virtual List<NavNode> GetUnoccupiedAdjacentNodes()
	{
		List<NavNode> occupiedNodes = new List<NavNode>();
		
		foreach (NavNode node in links)
		{
			if (node != null && !node.IsOccupied())
				occupiedNodes.Add(node);
		}
		
		return occupiedNodes;
	}

	/// <summary>
	/// Shows this node's tile and door tile, then places a wall piece half a cell (50 units) out on
	/// every side with no link or whose neighbour does not use a minimap tile. MiniMapEnables are
	/// activated even when useMiniMapTile is false.
	/// </summary>
	public virtual void EnableMiniMapTile()
	{
		if (useMiniMapTile && this != null)
		{
			if (_miniMapTile)
				_miniMapTile.gameObject.SetActive(true);

			if (_door != null)
				_door.EnableMiniMapTile();

			Vector3 dir = new Vector3();
			GameObject temp = null;


			if (links.Length > 0)
			{
				if (!links[0] || !links[0].useMiniMapTile)
				{
					temp = Object.Instantiate(Game.GetMiniMap().WallPrefab, this.transform.position, Quaternion.identity);
					dir = new Vector3(1.0f, 0.0f, 0.0f);

					temp.transform.parent = Game.GetMiniMap().TileContainer.transform;

					temp.transform.position = this.transform.position + dir * 50.0f;

					// Walls on the x sides are turned 90 degrees about y so they run along z;
					// z-side walls keep the prefab's rotation.
					float rot = temp.transform.localEulerAngles.y + 90;
					Vector3 localRot = temp.transform.localEulerAngles;
					localRot.y = rot;
					temp.transform.localEulerAngles = localRot;
				}

				if (!links[1] || !links[1].useMiniMapTile)
				{
					temp = Object.Instantiate(Game.GetMiniMap().WallPrefab, this.transform.position, Quaternion.identity);
					dir = new Vector3(-1.0f, 0.0f, 0.0f);

					temp.transform.parent = Game.GetMiniMap().TileContainer.transform;
					temp.transform.position = this.transform.position + dir * 50.0f;
					float rot = temp.transform.localEulerAngles.y + 90;
					Vector3 localRot = temp.transform.localEulerAngles;
					localRot.y = rot;
					temp.transform.localEulerAngles = localRot;
				}

				if (!links[2] || !links[2].useMiniMapTile)
				{
					temp = Object.Instantiate(Game.GetMiniMap().WallPrefab, this.transform.position, Quaternion.identity);
					dir = new Vector3(0.0f, 0.0f, 1.0f);

					temp.transform.parent = Game.GetMiniMap().TileContainer.transform;
					temp.transform.position = this.transform.position + dir * 50.0f;
				}

				if (!links[3] || !links[3].useMiniMapTile)
				{
					temp = Object.Instantiate(Game.GetMiniMap().WallPrefab, this.transform.position, Quaternion.identity);
					dir = new Vector3(0.0f, 0.0f, -1.0f);

					temp.transform.parent = Game.GetMiniMap().TileContainer.transform;
					temp.transform.position = this.transform.position + dir * 50.0f;
				}
			}
		}

		foreach (GameObject miniMapObject in MiniMapEnables)
		{
			
			if (miniMapObject)
			{
				miniMapObject.SetActive(true);
			}
		}
	}

	public virtual MiniMapMarker GetMiniMapTile()
	{
		return _miniMapTile;
	}

	/// <summary>
	/// Only the tile and door tile are hidden; walls and MiniMapEnables objects stay active.
	/// </summary>
	public virtual void DisableMiniMapTile()
	{
		if (_miniMapTile != null)
			_miniMapTile.gameObject.SetActive(false);

		if (_door != null)
			_door.DisableMiniMapTile();
	}

	/// <summary>
	/// Draws the cell outline in the node's local right/forward axes, so each edge shows the
	/// matching local Block_Move flag in red when set.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		NavNode t = this;

		if (!Application.isEditor)
			return;

		if (DEBUG_DrawGrid)
		{
			Vector3 lineStart = new Vector3();
			Vector3 lineEnd = new Vector3();
			
			// With a dimension of 100 this is 49.5, keeping neighbouring cells' outlines from
			// overlapping.
			float spacing = NavNodeDimension / 2 - 0.5f;
			Vector3 anchor = transform.position + new Vector3(0, 20, 0);
			lineStart = anchor + transform.right * spacing + transform.forward * spacing;
			lineEnd = anchor + -1.0f * transform.right * spacing + transform.forward * spacing;
			DrawGizmoLine(lineStart, lineEnd, Block_Move_Zpos);

			lineStart = anchor + transform.right * spacing + -1.0f * transform.forward * spacing;
			lineEnd = anchor + -1.0f * transform.right * spacing + -1.0f * transform.forward * spacing;
			DrawGizmoLine(lineStart, lineEnd, Block_Move_Zneg);

			lineStart = anchor + transform.right * spacing + -1.0f * transform.forward * spacing;
			lineEnd = anchor + transform.right * spacing + transform.forward * spacing;
			DrawGizmoLine(lineStart, lineEnd, Block_Move_Xpos);

			lineStart = anchor + -1.0f * transform.right * spacing + -1.0f * transform.forward * spacing;
			lineEnd = anchor + -1.0f * transform.right * spacing + transform.forward * spacing;
			DrawGizmoLine(lineStart, lineEnd, Block_Move_Xneg);



			t.DrawPresetConnections();
			t.DrawDoorCheck();
			// Done drawing grid
		}
		
		if (DEBUG_drawLinks)
		{
			Vector3 direction = new Vector3();
			foreach (NavNode n in links)
			{
				if (n)
				{
					direction = (n.transform.position - transform.position);
					direction.y = 0;
					direction.Normalize();

					// Green links are enterable from this node, red links are blocked by its own
					// flags.
					if (!CheckBlockedMovement_Enter(direction))
					{
						Gizmos.color = Color.green;
						
						Gizmos.DrawLine(transform.position + new Vector3(0, 10, 0), n.transform.position);
					}
					else
					{
						Gizmos.color = Color.red;
						
						Gizmos.DrawLine(transform.position + new Vector3(0, 10, 0), n.transform.position);
					}
				}
			}
		}
		
		if (DEBUG_drawNode)
		{
			Gizmos.color = Color.white;

			if (!useMiniMapTile)
				Gizmos.color = Color.yellow;

			Gizmos.DrawSphere(transform.position, 10);
		}
	}

	public virtual void ToggleLinkDraw() 
	{
		DEBUG_drawLinks = !DEBUG_drawLinks;
	}

	public virtual void SetLinkDraw(bool f)
	{
		DEBUG_drawLinks = f;
	}

	public virtual void ToggleDrawNode()
	{
		DEBUG_drawNode = !DEBUG_drawNode;
	}

	public virtual void ToggleDrawGrid()
	{
		DEBUG_DrawGrid = !DEBUG_DrawGrid;
	}

	// Used for drawing Gizmo Lines
	private void DrawGizmoLine(Vector3 lineStart, Vector3 lineEnd, bool isBlocked)
	{
		if (isBlocked)
			Gizmos.color = Color.red;
		else
		{
			Gizmos.color = Color.cyan;
			Color tempColour = Gizmos.color;
			float tempFloat = 0.6f;
			tempColour.a = tempFloat;
			Gizmos.color = tempColour;
		}
		
		Gizmos.DrawLine(lineStart, lineEnd);
	}

	private void DrawPresetConnections()
	{
		if (presetLinks.Length > 0)
		{
			foreach (NavNode n in presetLinks)
			{
				if (n != null)
				{
					Gizmos.color = Color.green;
					Gizmos.DrawLine(transform.position, n.transform.position);
				}
			}
		}
	}

	/// <summary>
	/// Marks door-capable nodes: a small green sphere when internal, a larger one otherwise.
	/// </summary>
	private void DrawDoorCheck()
	{
		bool isInternal = true;

		if (CanHaveDoor())
		{
			Gizmos.color = Color.green;
			if (internalDoor == isInternal)
				Gizmos.DrawSphere(transform.position, 6);
			else
				Gizmos.DrawSphere(transform.position, 12);
		}
	}





	//////////////////////////////////////////// Events ////////////////////////////////////////
	public virtual void AddEventTrigger(EventTrigger trigger)
	{
		// Duplicates are ignored, so each trigger is held once.
		if (!EventTriggers.Contains(trigger))
			EventTriggers.Add(trigger);
	}

	public virtual void RemoveEventTrigger(EventTrigger trigger)
	{
		if (EventTriggers.Contains(trigger))
			EventTriggers.Remove(trigger);
	}

	public virtual bool IsEventNode()
	{
		return EventTriggers.Count > 0;
	}

	/// <summary>
	/// Calls Trigger on every trigger without stopping early, so all of them run; the result is
	/// true if any fired.
	/// </summary>
	public virtual bool EventCheck()
	{
		bool willTrigger = false;
		foreach (EventTrigger e in EventTriggers)
		{
			if (e && e.Trigger())
				willTrigger = true;
		}

		return willTrigger;
	}






	





	//////////////////////////////////////////// Door stuff ////////////////////////////////////////
	public bool MapCompleted = false;
	public List<GameObject> MiniMapEnables = new List<GameObject>();

	public bool destroyNodeIfUnusedDoor = false;
	public bool preserveChildrenOnDestroy = true;

	public GameObject[] ifDoorEnablesThese;

	public bool FLAG_blockMobEnter = false;
	public bool FLAG_blockPlayerEnter = false;

	public bool Block_Move_Xpos = false;
	public bool Block_Move_Xneg = false;
	public bool Block_Move_Zpos = false;
	public bool Block_Move_Zneg = false;

	private Main MainScript = null;

	public virtual bool CanHaveDoor()
	{
		return (DoorPrefab != null);
	}
	
	public virtual bool HasDoor()
	{
		return (_door != null);
	}
	
	public virtual Door GetDoor()
	{
		return _door;
	}
	
	/// <summary>
	/// Creates one Door midway between this node and otherNode, stores it on both, and returns it;
	/// returns null with a warning if either node has no DoorPrefab.
	/// </summary>
	public virtual Door MakeDoor(NavNode otherNode)
	{
		if (!CanHaveDoor() || !otherNode.CanHaveDoor())
		{
			Debug.LogWarning("Tried to create a door between nodes [" + this + "] and [" + otherNode + "] but one or both of them cannot have doors!");
			return null;
		}
		
		// Swaperoo our door prefabs!
		if (DoorPrefab != otherNode.DoorPrefab)
		{
			if (otherNode.DoorPrefab.name == "Server_Door")
				DoorPrefab = otherNode.DoorPrefab;
			else if (otherNode.DoorPrefab.name == "Office_Door_Executive")
				DoorPrefab = otherNode.DoorPrefab;
			else if (otherNode.DoorPrefab.name == "LC_Door_Aurora")
				DoorPrefab = otherNode.DoorPrefab;
		}
		
		Door d = Object.Instantiate(DoorPrefab, transform.position, transform.rotation);
		Vector3 linkDir = (otherNode.transform.position - transform.position).normalized;
		// Example: nodes 100 units apart put the door 50 units along linkDir, at the shared cell
		// edge.
		d.transform.position = transform.position + linkDir * (Vector3.Distance(otherNode.transform.position, this.transform.position) / 2);
		// Turns the door towards this node at the door's own height, so it stays level.
		d.transform.LookAt(new Vector3(this.transform.position.x, d.transform.position.y, this.transform.position.z));
		
		this.SetDoor(d);
		otherNode.SetDoor(d);
		
		
		d.Init(this, otherNode);
		
		return d;
	}
	
	/// <summary>
	/// Keeps an existing different door unchanged. Otherwise stores the door, activates
	/// ifDoorEnablesThese, and destroys all children, including the direction marker FindLinks
	/// read.
	/// </summary>
	public virtual void SetDoor(Door door)
	{
		if (_door != null && _door != door)
			return;
		
		_door = door;

		foreach (GameObject x in ifDoorEnablesThese)
		{
			if (x != null)
			{
				x.SetActive(true);
			}
		}
		
		DeleteChild();
	}
	
	/// <summary>
	/// Returns the door only when both nodes hold the same non-null Door; a node paired with itself
	/// yields null.
	/// </summary>
	public virtual Door GetDoorTo(NavNode other)
	{
		Door retDoor = null;
		
		if (this == other)
			return retDoor;
		
		
		Door myDoor = GetDoor();
		Door otherDoor = other.GetDoor();
		
		if (myDoor == otherDoor && myDoor != null && otherDoor != null)
			retDoor = myDoor;
		
		return retDoor;
	}
	
	/// <summary>
	/// Passable when no door is shared between the two nodes or the shared door is open.
	/// </summary>
	public virtual bool DoorIsClearTo(NavNode other)
	{
		Door d = GetDoorTo(other);
		return (d == null || d.IsOpen());
	}

	// Determines if our movement is blocked in a certain direction
	public virtual bool CheckBlockedMovement_Enter(Vector3 worldDirection)
	{
		// Initial assumption
		bool blockFlag = false;
		
		// What direction is this in respect to our node?
		Vector3 localDir = this.transform.InverseTransformDirection(worldDirection);
		
		// Dropping y lets a slightly tilted direction still match an axis; Unity's Vector3
		// equality tolerates tiny float error.
		localDir.y = 0;
		
		Vector3 direc = localDir;
		if (direc == new Vector3(1.0f, 0.0f, 0.0f))
		{
			blockFlag = Block_Move_Xpos;
		}
		else if (direc == new Vector3(-1.0f, 0.0f, 0.0f))
		{
			blockFlag = Block_Move_Xneg;
		}
		else if (direc == new Vector3(0.0f, 0.0f, 1.0f))
		{
			blockFlag = Block_Move_Zpos;
		}
		else if (direc == new Vector3(0.0f, 0.0f, -1.0f))
		{
			blockFlag = Block_Move_Zneg;
		}
		
		return blockFlag;
	}

	// Flags or unflags a node to block a certain direction of movement
	public virtual void SetBlockedMovement_Enter(Vector3 worldDirection, bool blocked)
	{
		// What direction is this in respect to our node?
		Vector3 localDir = transform.InverseTransformDirection(worldDirection);
		
		Vector3 direc = localDir;
		if (direc == new Vector3(1.0f, 0.0f, 0.0f))
		{
			Block_Move_Xpos = blocked;
		}
		else if (direc == new Vector3(-1.0f, 0.0f, 0.0f))
		{
			Block_Move_Xneg = blocked;
		}
		else if (direc == new Vector3(0.0f, 0.0f, 1.0f))
		{
			Block_Move_Zpos = blocked;
		}
		else if (direc == new Vector3(0.0f, 0.0f, -1.0f))
		{
			Block_Move_Zneg = blocked;
		}
	}

	// Returns local direction, to be used for hints
	public virtual Vector3 GetBlockedMovement_Enter(Vector3 worldDirection)
	{
		return this.transform.InverseTransformDirection(worldDirection);
	}

	// Called on node when we move onto it
	public virtual void EnterNode(Character c)
	{
		EnterNode(c, false);
	}

	/// <summary>
	/// Marks the node occupied and records the character type. A null character marks it "blocked",
	/// and stalker mobs leave it unoccupied. Player characters also trigger traps, discover the
	/// room and update the minimap tile.
	/// </summary>
	public virtual void EnterNode(Character c, bool force)
	{
		isOccupied = true;

		if (c)
		{
			occupant = c.GetCharacterType();

			// Stalkers don't count
			if (c.MobIsStalker)
			{
				occupant = "null";
				isOccupied = false;
			}
		}
		else 
			occupant = "blocked";
			
		
		// Only an active door is told about the entry.
		if (HasDoor() && _door.gameObject.activeInHierarchy)
			_door.CharacterEnteredNode(c);
		
		if (c)
		{
			if (!c.GetIsMob())
			{
				this.gameObject.SendMessage("SM_TrapTrigger", SendMessageOptions.DontRequireReceiver);
				GetRoom().Discover();
				
				if (useMiniMapTile)
				{
					if (_miniMapTile)
						_miniMapTile.OnEnter();
				}
			}

			this.gameObject.SendMessage("SM_Enter", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	private Enemy_AI_Explore _occupyingAI = null;
	public virtual void SetOccupyingAI(Enemy_AI_Explore ai)
	{
		_occupyingAI = ai;
	}

	public virtual Enemy_AI_Explore GetOccupyingAI()
	{
		return _occupyingAI;
	}

	// We're exiting this node
	public virtual void ExitNode(Character c)
	{
		isOccupied = false;
		occupant = "null";
		
		if (c && HasDoor())
			_door.CharacterExitedNode(c);

		this.gameObject.SendMessage("SM_Exit", SendMessageOptions.DontRequireReceiver);
	}
	///////////////////////////////////////////////////////////////////////////////////////////////
	
	///////////////////////////////////////// Spawning ////////////////////////////////////////////
	public bool spawnMob = false;
	
	public virtual bool GetSpawnMob()
	{
		return spawnMob;
	}
	
	public virtual void SetSpawnMob(bool value)
	{
		spawnMob = value;
	}
	///////////////////////////////////////////////////////////////////////////////////////////////
	public virtual void BlockMob(bool block)
	{
		FLAG_blockMobEnter = block;
	}
	
	public bool isOccupied = false;
	public string occupant = "null";
	
	// Checks for what type of character is occupying the node
	public virtual string OccupancyCheck()
	{
		return (isOccupied ? occupant : "false");
	}
	
	public virtual bool IsOccupied()
	{
		return isOccupied;
	}
	
	public int linksCount = 0;
	
	public virtual NavNode[] GetLinks()
	{
		return links;
	}

	public virtual int GetLinkCount()
	{
		return linksCount;
	}
	
	public virtual Vector3 GetLocation()
	{
		return transform.position;
	}

	// Direction note: 0 = +x, 1 = -x, 2= +z, 3 = -z

	// Takes in a direction string and spits back the associated rotation for a wall
	public virtual float WallRotation(string direc)
	{
		float retFloat = 0;

		switch(direc)
		{
		
			case "x+":
				retFloat = -90;
				break;
			
			case "x-":
				retFloat = 90;
				break;
			
			case "z+":
				retFloat = -180;
				break;
			
			case "z-":
				retFloat = 0;
				break;
		
			case "null":
				Debug.Log("ERROR! A reverse direction was requested, but null was passed!");
				break;
		}

		return retFloat;
	}

	// Used to get the reverse direction of some direction passed
	public virtual Vector3 GetReverseString(string direction)
	{
		Vector3 retString = new Vector3();

		switch (direction)
		{
		
		case "x+":
			retString = new Vector3(-1.0f, 0.0f, 0.0f);
			break;
			
		case "x-":
			retString = new Vector3(1.0f, 0.0f, 0.0f);
			break;

		case "z+":
			retString = new Vector3(0.0f, 0.0f, -1.0f);
			break;

		case "z-":
			retString = new Vector3(0.0f, 0.0f, 1.0f);
			break;

		case "null":
			Debug.Log("ERROR! A reverse direction was requested, but null was passed!");
			break;
		}

		return retString;
	}

	// Takes in a direction string and converts it to a vector
	public virtual Vector3 ConvertStringDirectionToVector(string direction)
	{
		Vector3 retDir = new Vector3(0, 0, 0);
		
		switch (direction)
		{
			
		case "x+":
			retDir = new Vector3(1.0f, 0.0f, 0.0f);
			break;
			
		case "x-":
			retDir = new Vector3(-1.0f, 0.0f, 0.0f);
			break;
			
		case "z+":
			retDir = new Vector3(0.0f, 0.0f, 1.0f);
			break;
			
		case "z-":
			retDir = new Vector3(0.0f, 0.0f, -1.0f);
			break;
			
		case "null":
			Debug.Log("ERROR! A door was requested for node " + this + " but no door direc was found.");
			break;
		}

		return retDir;
	}
	
	/// <summary>
	/// Unless preserveChildrenOnDestroy is false, children are moved into the room first so they
	/// outlive the node.
	/// </summary>
	public virtual void Destruct()
	{
		if (preserveChildrenOnDestroy)
			DetachChild();
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Reparents every child under the room's "Nodes", "NavNodes" or "Geometry" child, tried in
	/// that order, or under the room itself. SetParent takes effect at once, so the loop ends.
	/// </summary>
	public virtual void DetachChild()
	{
		Transform trans = _room.transform.Find("Nodes");
		if (!trans)
			trans = _room.transform.Find("NavNodes");
		if (!trans)
			trans = _room.transform.Find("Geometry");

		if (this.transform.childCount > 0)
		{
			while (this.transform.childCount > 0)
			{
				if (trans)
					this.transform.GetChild(0).SetParent(trans);
				else this.transform.GetChild(0).SetParent(_room.transform);
			}
		}
	}
	
	/// <summary>
	/// Destroy is deferred until the end of the frame, so each child is also unparented at once;
	/// otherwise childCount would never drop and the loop would not end.
	/// </summary>
	public virtual void DeleteChild()
	{
		if (this.transform.childCount > 0)
		{
			while (this.transform.childCount > 0)
			{
				Destroy(this.transform.GetChild(0).gameObject);
				this.transform.GetChild(0).parent = null;
			}
		}
	}
	
	/// <summary>
	/// Uses the cached room, so OnUnpack or GetRoom must have set it.
	/// </summary>
	public virtual void LinkRoom(Room room)
	{
		_room.LinkRoom(room);
	}
	
	/// <summary>
	/// Grid distance in whole cells along x and z. Example: an offset of (250, 0, 100) gives 350 /
	/// 100 = 3.5, truncated to 3.
	/// </summary>
	public virtual int DistanceTo(NavNode other)
	{
		return (int)((Mathf.Abs(other.transform.position.x - transform.position.x)
		             + Mathf.Abs(other.transform.position.z - transform.position.z)) / NavNodeDimension);
	}
}
