using System;
using Boo.Lang.Runtime;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityScript.Lang;
using Tobii.Gaming;

/// <summary>
/// Clickable or gazeable prop that relays interactions, reach changes and room discovery to its
/// listeners by SendMessage; listeners include the prop itself after Awake.
/// </summary>
[Serializable]
public class InteractiveProp : MonoBehaviour
{
	public float InteractiveRange = 101;
	virtual public void SetPC(PlayerControl p) { pc = p; }
	private float TempRange = 151;//default
	public float RangeOverride = -1;//interactive range isn't supposed to be controlled here, but this is something i needed to do

	private List<NavNode> _nodesWithinReach = new List<NavNode>();
	private Room _room;
	private int _lastNodeFindRange = 0;

	public List<Component> _listeners = new List<Component>();
	public string customInteractMessage = string.Empty;
	public bool NotifyListenersWithinReach = false;	
	public bool NotifyListenerOnMouseOver = false; //will broadcast to listeners if the player is within reach when moused over

	private bool _notifiedReach = false;
	private bool _notifiedLeft = false;	
	private bool _validMouseDown = false;
	public float DelayInteraction = 0.0f;

//LIGHT PUSLING
	private float max = 0.07f; //Kept low-ish so we don't accidntally trigger a bloom pass from the brightness of the light

	//The speed of the pulsing
	private float pulseSpeed = 1.5f;
	private float init = 0.03f;

	private float index = 0.0f;
	private ContextualCursor context;

	public bool DEBUG_DrawInteractRange = false;

	public LootContainer lootContainer;
	public bool DestroyIfEmpty = false;
	public bool DestroyOnInteract = false;
	public bool DetachMarkerOnDiscovery = true;//if this prop has a marker, toggle its visibility from the marker manager. Only show discovered, for the most part
	private bool markerRevealed = false;
	public bool DestroyMapMarkerOnEmpty = true;
	public GameObject MapMarker;

	public GazeAware gazeAware;
	private bool isBeingLookedAt = false;
	public bool useEyeXIcon = true;
	private GameObject eyeXicon;
	public float eyeXOutDelay = 0.4f;
	public float eyeXContextHideDelay = 4f;
	private float outDelay;
	private float outContextTimer;

    private PlayerControl pc;

    /// <summary>
    /// Registration happens in the constructor, so it only occurs if the map object already exists
    /// when Unity builds the component.
    /// </summary>
    public InteractiveProp()
    {
		if(Game.GetMapFoo())
		{
			Game.GetMapFoo().RegisterComponent(this, "InteractiveProp");
		}
	}

	virtual public void Objective_Shutdown()
	{
		PlayerAccessConsole_Controller pac = gameObject.GetComponentInChildren<PlayerAccessConsole_Controller>();
		if (pac)
		{
			pac.SM_ShutdownScreen();
		}

		if (context != null)
		{
			context.Disable();
		}

		EventTrigger et = gameObject.GetComponent<EventTrigger>();
		if (et)
		{
			et.IsActive = false;
		}		

		DestroyMapMarker();
		enabled = false;
	}
		
	//subclasses call this to make any room searches
	virtual public Room GetRoom()
	{
		if (_room == null)
		{
			_room = FindRoom();
		}

		return _room;
	}

	//subclasses can call this to avoid recounting reachable nodes, or make thier own calculation
	virtual public List<NavNode> GetNodesWithinReach()
	{
		// The cached list is rebuilt when the range changes; the stored range is truncated to int,
		// so a fractional range such as 150.5 never matches and the list is rebuilt on every call.
		if (RuntimeServices.EqualityOperator(_nodesWithinReach, null) || _lastNodeFindRange != InteractiveRange)
		{
			_nodesWithinReach = FindNodesWithinReach();
		}

		return _nodesWithinReach;
	}

	virtual public NavNode GetPrimaryNode()
	{
		NavNode bestNode = null;
		List<NavNode> nodes = GetNodesWithinReach();
		if (nodes.Count > 0)
		{
			float closestDistance = float.PositiveInfinity;
			foreach(NavNode node in nodes)
			{
				if (node == null)
					continue;
				float curDistance = Vector3.Distance(transform.position, node.transform.position);
				if(curDistance < closestDistance)
				{
					closestDistance = curDistance;
					bestNode = node;
				}
			}
		}

		return bestNode;
	}

	virtual public bool PlayerIsWithinReach()
	{
		// False when no PlayerControl exists, as in menus. Reach is a straight world distance, not
		// a count of nav nodes.
		bool isWithinReach = PlayerControl.GetInstance() && (Vector3.Distance(PlayerControl.GetInstance().transform.position, transform.position) <= InteractiveRange);

		return isWithinReach;
	}

	virtual public void AddListener(Component listener)
	{
		if (!_listeners.Contains(listener))
		{
			_listeners.Add(listener);
		}
	}

	virtual public void RemoveListener(Component listener)
	{
		if (_listeners.Contains(listener))
		{
			_listeners.Remove(listener);
		}
	}

	virtual public void Update()
	{
		if (!doUpdate)
			return;

		if(!isHub && pc != null)
		{
			if(NotifyListenersWithinReach)
			{
				// The two flags alternate so each entry and each exit is reported once, not every
				// frame while the state holds.
				if(!_notifiedReach)
				{
					if(PlayerIsWithinReach())
					{
						_notifiedLeft = false; //reset this, in case we wander out and wander back in, we need to notify BOTH ways
						_notifiedReach = true;				
						DoReachNotification(true);
					}
				}
				else
				{
					if(!_notifiedLeft && !PlayerIsWithinReach())
					{
						_notifiedReach = false;
						_notifiedLeft = true;
						DoReachNotification(false);				
					}
				}
			}
		}
		
		//EyeX recheck
		if (EyeXCheck.UsingEyeTracking() && gazeAware == null && PlayerPrefs.HasKey("PREF_EYEX_interact") && PlayerPrefs.GetInt("PREF_EYEX_interact") == 1 && gameObject.GetComponent<BoxCollider>())
		{
			this.gazeAware = gameObject.GetComponent<GazeAware>();
			if (!this.gazeAware)
				this.gazeAware = gameObject.AddComponent<GazeAware>();
		}
		
		//EyeX check. don't want it working too well, want it to be a bit of a previty to people without eyeXes
		if (gazeAware)
		{
			// While the player is locked the icon is hidden and the rest of the gaze handling is
			// skipped for this frame.
			if (pc && PlayerControl.IsLocked())
			{
				if (eyeXicon && eyeXicon.activeInHierarchy)
				{
					eyeXicon.SetActive(false);
				}
				return;
			}

			if (PlayerPrefs.HasKey("PREF_EYEX_interact") && PlayerPrefs.GetInt("PREF_EYEX_interact") != 1)
				return;

			// Gaze focus is treated as a mouse hover, so mouse and eye input share the same reach
			// and listener logic.
			if (this.gazeAware.HasGazeFocus == true)
			{
				this.outContextTimer = 0;
				
				OnMouseOver();
				if (context)
					context.OnMouseOver();				

				if (!isBeingLookedAt)
				{
					this.isBeingLookedAt = true;
					if (context)
						context.OnMouseEnter();
				}

				if (this.useEyeXIcon && PlayerIsWithinReach())
				{
					if (!eyeXicon)
					{
						// The icon is created once and then only toggled, so it is parented to the
						// prop and is destroyed in OnDestroy.
						eyeXicon = (GameObject)GameObject.Instantiate(Resources.Load("Prefabs/UI/Cursors/EyeXIconPrefab"), transform.position, Quaternion.identity);
						eyeXicon.transform.SetParent(gameObject.transform);
						eyeXicon.transform.localScale = Vector3.one;
						eyeXicon.transform.localPosition = Vector3.zero + gameObject.GetComponent<BoxCollider>().center;
					}
					else if (!eyeXicon.activeInHierarchy)
					{
						eyeXicon.SetActive(true);
					}
					
					outDelay = 0;
				}

				if (cInput.GetKeyDown("EyeX"))
				{
					// Key presses are ignored during an event so gazing cannot trigger a prop
					// behind an event screen.
					if (PlayerStatus.IsInEvent())
						return;
					this.OnMouseDown();
				}
				if (cInput.GetKeyUp("EyeX"))
				{					
					if (PlayerStatus.IsInEvent())
						return;
					StartCoroutine(this.OnEyeXUp());
				}
			}
			else
			{
				// Out of reach the icon hides at once; in reach it waits eyeXOutDelay seconds,
				// e.g. 0.4, before hiding.
				if (eyeXicon && !isHub && !PlayerIsWithinReach())
				{
					eyeXicon.SetActive(false);
				}				
				
				if (isBeingLookedAt)
				{
					this.isBeingLookedAt = false;
					OnMouseOut();
					// Starting at 0.1 rather than 0 arms the countdown; the context cursor exits
					// after eyeXContextHideDelay seconds, e.g. 4.
					this.outContextTimer = 0.1f;
				}
				else
				{
					if (context && this.outContextTimer > 0)
					{
						if (this.outContextTimer < this.eyeXContextHideDelay)
						{
							this.outContextTimer += Time.deltaTime;
						}
						else if (context)
						{
							this.outContextTimer = 0;
							context.OnMouseExit();
						}
					}
					
					if (eyeXicon && eyeXicon.activeInHierarchy)
					{
						if (this.outDelay < this.eyeXOutDelay)
						{
							this.outDelay += Time.deltaTime;
						}
						else
						{
							eyeXicon.SetActive(false);
							this.outDelay = 0;
						}
					}
				}
			}
		}		
	}

	public bool isHub = false;
	virtual public IEnumerator OnEyeXUp()
	{
		if (!enabled)
			yield break;

		// An interaction needs a press that began on this prop, the player in reach and not
		// locked; OnMouseUp clears the press flag.
		if(_validMouseDown && PlayerIsWithinReach() && !PlayerControl.IsLocked())
        {
			if(DelayInteraction > 0)
			{
				// Reach and lock are checked before the delay and not again after it.
				yield return new WaitForSeconds(DelayInteraction);
			}

			foreach(Component listener in _listeners)
			{
				if (listener != null)
				{
					// A custom message replaces the default OnInteractWithProp; it is not sent in
					// addition.
					if (customInteractMessage != string.Empty)
					{
						listener.SendMessage(customInteractMessage, this,SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						listener.SendMessage("OnInteractWithProp", this, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			
			if(DestroyOnInteract)
			{
				DestroyThis();
			}
        }
	}
	virtual public IEnumerator OnMouseUpAsButton()
	{
		if (!enabled)
			yield break;
		
		if(_validMouseDown && PlayerIsWithinReach() && !PlayerControl.IsLocked())
		{
			if(DelayInteraction > 0)
			{
				yield return new WaitForSeconds(DelayInteraction);
			}

			if (FMOD_onInteract != string.Empty)
			{
				if (!MP)
					MP = MusicPlayer.GetInstance();
				if (MP)
					MP.PlayAmbientEffect(FMOD_onInteract, gameObject);
			}

			foreach (Component listener in _listeners)
			{
				if (listener)
				{
					if (customInteractMessage != string.Empty)
					{
						listener.SendMessage(customInteractMessage, this, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						listener.SendMessage("OnInteractWithProp", this, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			
			if(DestroyOnInteract)
			{
				DestroyThis();
			}
		}
	}
	
	private void DestroyThis()
	{
		// The static cursor and context text are cleared even without a ContextualCursor on this
		// object, since they are global.
		ContextualCursor cc = this.gameObject.GetComponent<ContextualCursor>();
		if(cc) ContextualCursor.ClearCursorImmediate();
		ContextualCursor.ClearContextTextImmediate();
		ContextualCursor.ClearCursorImmediate();

		Collider col = this.gameObject.GetComponent<Collider>();
		// The collider goes too, so the object can no longer be clicked or gazed once the script
		// is removed.
		if(col) Destroy(col);
		
		Destroy(this);
	}

	virtual public void OnMouseUp()
	{
		_validMouseDown = false;
	}

	virtual public void OnMouseOver()
	{
		if(NotifyListenerOnMouseOver && !_notifiedReach && PlayerIsWithinReach())
		{
			_notifiedLeft = false; //reset this, in case we wander out and wander back in, we need to notify BOTH ways
			_notifiedReach = true;
			
			DoReachNotification(true);				
		}
	}
	
	virtual public void OnMouseOut()
	{
		if(NotifyListenerOnMouseOver && !_notifiedLeft && !PlayerIsWithinReach())
		{
			_notifiedReach = false;
			_notifiedLeft = true;
			
			DoReachNotification(false);
		}
	}

	virtual public void OnMouseDown()
	{
		// Unity can deliver mouse down to disabled components, so the flag is kept false here.
		if (!enabled) //Compensates for Unity calling mouse down events on disabled objects. wat
			return;

		if(PlayerControl.GetInstance()) //Used to check PlayerIsWithinReach - but Unity does not like that due to the PlayerControl not existing in Menus. Changed to here to avoid errors spamming the console
		{
			if(!PlayerControl.IsLocked())
			{
				_validMouseDown = true;
			}
		}
		else
		{
			_validMouseDown = true;
		}
	}

	virtual public void SM_RoomDiscovered()
	{
		RevealMarker();

		foreach(Component listener in _listeners)
		{
			if(listener)
			{
				listener.SendMessage("OnDiscoveredProp", this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	//Reveals the map can by make it visible and moving it to the persist tiles root.
	//actually, for now, we'll be toggling the visibility off and on, since we can't be sure of wwhere the object will be parented to
	virtual public void RevealMarker()
	{	
		if (markerRevealed)
			return;

		markerRevealed = true;

		// The flag is cleared after the first reveal, so the marker is added to the minimap at
		// most once.
		if(DetachMarkerOnDiscovery)
		{
			DetachMarkerOnDiscovery = false;
			if(MapMarker != null)
			{
				MapMarker.SetActive(true);
				MiniMap.GetInstance().AddTile(MapMarker);
			}
		}
	}

	virtual public void DestroyMapMarker()
	{
		if(MapMarker != null)
		{
			Destroy(MapMarker);
		}
	}

	virtual public void Awake()
	{
		// Props with an EventOption skip all setup and Update; range, listeners and context are
		// left unset.
		if (gameObject.GetComponent<EventOption>())
		{
			doUpdate = false;
			return;
		}
		
		if (!pc)
			pc = PlayerControl.GetInstance();

		// Any serialized InteractiveRange is overwritten with 151, unless RangeOverride differs
		// from the -1 sentinel.
		InteractiveRange = TempRange;
		if (RangeOverride != -1)
			InteractiveRange = RangeOverride;

		AddListener(this);

		if (!context)
		{
			context = gameObject.GetComponent<ContextualCursor>();
		}

		if (!lootContainer)
		{
			lootContainer = gameObject.GetComponent<LootContainer>();
		}
	}
	
	virtual public void  Start (){		

		GetNodesWithinReach(); // to fill the list					
	}

	virtual public void SM_LootContainer_Close()
	{
		// An emptied container can remove both the whole prop and its map marker, each controlled
		// by its own flag.
		if (lootContainer && lootContainer.IsEmpty())
		{	
			if (DestroyIfEmpty)
			{
				CursorManager.SetCursor(null);
				Destroy(gameObject);
			}

			if (MapMarker && DestroyMapMarkerOnEmpty)
				Destroy(MapMarker);
		}
	}

	public bool doUpdate = true; //cancel doing update for cpu - temporary hack []
	public bool ignoreDestructionLog = false;
	virtual public void  OnDestroy (){
		// Destruction caused by quitting or a mission change is not logged and leaves markers
		// alone.
		if(Game.IsQuitting) return;
		if(typeof(Game) == null) return;
		if(Game.IsLeavingMission || Game.IsLoadingMission) return;

		if(!ignoreDestructionLog && typeof(Game) != null && Game.GetMap())
		{
			Game.GetMap().LogDestruction(gameObject, this);	
		}				

		if(MapMarker && DestroyMapMarkerOnEmpty)
			Destroy(MapMarker);

		if (eyeXicon)
			Destroy(eyeXicon);
		
		ContextualCursor cc = this.gameObject.GetComponent<ContextualCursor>();
		if(cc) ContextualCursor.ClearCursorImmediate();
		ContextualCursor.ClearContextTextImmediate();
		ContextualCursor.ClearCursorImmediate();
		
		if(UIView_ExploreMode.GetInstance())
			UIView_ExploreMode.GetInstance().FreeLook_Out();
	}

	virtual public void  OnDrawGizmos (){
		
		if(!Application.isEditor) return;

		if(DEBUG_DrawInteractRange)
		{
			Gizmos.color = Color.green; 
			float alpha = 0.2f;
			Color DEBUG_DrawColor = Gizmos.color;
			Color colobj;
			colobj = DEBUG_DrawColor;

			// store it in the temporary variable
			colobj.a = alpha;

			// assign that to the original color
			DEBUG_DrawColor = colobj;

			// assign that ot the gizmo
			Gizmos.color = DEBUG_DrawColor;
			// The gizmo shows the default 151, not RangeOverride.
			Gizmos.DrawSphere(transform.position, TempRange); //Use default temp range for now
		}
	}
		
	private void DoReachNotification(bool inRange)
	{
		if(inRange)
		{
			foreach(Component listener in _listeners)
			{
				if(listener)
				{
					listener.SendMessage("SM_PlayerWithinReach", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
		else
		{
			foreach(Component listener in _listeners)
			{
				if(listener)
				{
					listener.SendMessage("SM_PlayerLeftReach", SendMessageOptions.DontRequireReceiver);
				}
			}
		}
	}

	private List<NavNode> FindNodesWithinReach()
	{
		List<NavNode> myList = new List<NavNode>();
		Room r = GetRoom();
		if(r)
		{
			NavNode nearestNode = r.FindNearestNodeTo(transform.position);

			if(nearestNode)
			{

				Vector3 pos = new Vector3(transform.position.x, nearestNode.transform.position.y, transform.position.z); //Adding some extra height
				// Gathers a square of nodes: a radius padded by 0.45 node, then filtered per axis
				// with 0.025 node slack for rounding.
				List<NavNode> adjNodesList = r.FindNodesInRadius(pos,NavNode.NavNodeDimension * (RuntimeServices.UnboxSingle(InteractiveRange) + 0.45f));//adding some more for centering
				foreach(NavNode potentialNode in adjNodesList)
				{
					if(Mathf.Abs(potentialNode.transform.position.x - transform.position.x) <= NavNode.NavNodeDimension * (RuntimeServices.UnboxSingle(InteractiveRange) + 0.025f)) //adding a lil bloom (some floats weren't worling cus of rounding
						if(Mathf.Abs(potentialNode.transform.position.z - transform.position.z) <= NavNode.NavNodeDimension * (RuntimeServices.UnboxSingle(InteractiveRange) + 0.025f)) //adding a lil bloom
						{
							myList.Add(potentialNode);			
						}
				}			
			}

			// When nothing is in range, the nearest node is used so the list is never empty; it
			// can still hold null if the room has no nearest node.
			if (myList.Count < 1)
			{
				myList.Add(nearestNode);
			}

			// The cache key is only updated when a room was found, so without a room the search
			// runs again next call.
			_lastNodeFindRange = (int)InteractiveRange;
		}

		return myList;
	}

	private Room FindRoom()
	{
		Room r = null;
		
		if(r == null)
		{
			Transform t = transform;
			// Search order: parent Room first, then the room of the nav node within half a node,
			// then the room with the closest origin.
			while(r == null && t != null)
			{
				r = t.GetComponent("Room") as Room;
				t = t.parent;
			}
		}

		if (Game.GetMap())
		{
			if(r == null)
			{
				List<NavNode> adjNodesList = Game.GetMap().FindNodesInRadius(transform.position, NavNode.NavNodeDimension * 0.5f);

				NavNode closestNode = null;
				float curDist = float.PositiveInfinity;
				foreach(NavNode node in adjNodesList)
				{
					float dist = Vector3.Distance(transform.position, node.transform.position);
					if(dist < curDist)
					{
						closestNode = node;
						curDist = dist;
					}
				}

				if(closestNode != null)
				{
					r = closestNode.GetRoom();
				}
			}
			
			if(r == null)
			{
				List<Room> rooms = Game.GetMap().GetRooms();
	
				float curDist = float.PositiveInfinity;
				foreach(Room room in rooms)
				{
					float dist = Vector3.Distance(transform.position, room.transform.position);
					if(dist < curDist)
					{
						curDist = dist;
						r = room;
					}
				}	
			}
		}

		return r;
	}
	
	private MusicPlayer MP;
	public string FMOD_onInteract = string.Empty; //FMOD sound/event to play when this prop is interacted with
}
