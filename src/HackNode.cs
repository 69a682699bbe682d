/*
 * Models one node of the hacking map: a node type, a security level clamped to 0..5, an optional
 * defender, and a list of routes to other nodes. HackingControl moves the hacker between nodes;
 * entering a node reveals it, marks it cleared and fires an interaction event that is built once
 * per node. Revealing discovers the neighbours and refreshes each route. A route first makes the
 * link mutual, then draws an L-shaped line (vertical, then horizontal) only if the other end is
 * not already drawing it. Seeded Unity random rolls set the security variance and the clear roll.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;

[System.Serializable]
public class HackNode : MonoBehaviour
{
	/// <summary>
	/// Percent chance, compared against a 1..100 roll in ClearCheck; zero or less means the node
	/// can never be cleared that way.
	/// </summary>
	public int		clearChance;
	public int 		securityMod;

	/// <summary>
	/// discovered only makes the node visible as hidden or coloured; revealed also means its routes
	/// are drawn and its event exists.
	/// </summary>
	public bool discovered = false;
	public bool revealed = false;

	/// <summary>
	/// Set on the first EnterNode; GetAdjacentNodes only returns neighbours that are cleared, plus
	/// the requested target.
	/// </summary>
	public bool cleared = false;

	public EncounterGroup	defender;

	public Image		hiddenIcon;
	public Image		myBase;
	public Image		myIcon;

	public int 			securityLevel;

	public HackNodeType	NodeType = HackNodeType.Generic;

	[System.Serializable]
	public enum HackNodeType
	{
		Generic,
		Core,
		Port,
		Security,
		Data,
		Control
	}

	public EventTrigger_HackNode 	eventOverride;
	public string 					nameOverride = string.Empty;
	/// <summary>
	/// Holds either eventOverride or a per-type instance made in CreateInteractEvent; stays null
	/// for Generic nodes with no override.
	/// </summary>
	EventTrigger_HackNode 			myEvent;
	
	GameObject	myMarker;
	public GameObject	clearMarker;

	public List<HackNodeRoute> 		myConnections = new List<HackNodeRoute>();

	/// <summary>
	/// Guard so CreateInteractEvent builds the event at most once, even when it produced nothing.
	/// </summary>
	bool eventCreated = false;

	TrapTriggerControl myTrap;
	DataJack	myDataJack;
	SecurityDoor	mySecurityDoor;

	Room	serverRoom;

	public bool DEBUG_ColorCheckConnections = false;

	/// <summary>
	/// Reused buffer for the vertical offset in OnDrawGizmos.
	/// </summary>
	Vector3	editorYdraw = new Vector3(0,0,0);

	/// <summary>
	/// Ports holding a data jack and Security nodes holding a door or trap always refuse.
	/// Otherwise, with clearChance 30, a roll of 1..30 (30 of 100 values) destroys this node's
	/// GameObject and returns true.
	/// </summary>
	public virtual bool ClearCheck(float s)
	{
		if (clearChance > 0)
		{
			switch (NodeType)
			{
				case HackNodeType.Port:
				if (myDataJack != null) 
					return false;
				break;
				case HackNodeType.Security:
				if (GetSecurityDoor() != null) 
					return false;
				if (GetTrap() != null) 
					return false;
				break;
				case HackNodeType.Data:
				break;
				case HackNodeType.Control:
				break;
			}

			// Reseeding makes the roll repeat for the same seed.
			Random.seed = (int)s;	//use same seed spent scanning the node
			
			int c = Random.Range(1,101); //+ 1 cuz it's not inclusive on the max...

			if (c <= clearChance)
			{
				Destroy(gameObject);
				return true;
			}
		}

		return false;
	}

	public virtual void InitPortNode() 
	{

	}

	/// <summary>
	/// Base level by type, plus securityMod, plus a seeded roll, then clamped. A Core (3) with
	/// securityMod 1 and mod 2 rolls 0..2; a roll of 2 gives 6, clamped to 5.
	/// </summary>
	public virtual void InitSecurityLevel(float seed, int mod)
	{
		Random.seed = (int)seed;	//use same seed spent scanning the node

		//First assign base value for security node
		securityLevel = 1;
		switch (NodeType)
		{
			case HackNodeType.Generic:
			securityLevel = 0;
			break;

			case HackNodeType.Port:
			securityLevel = 0;
			break;

			case HackNodeType.Core:
			securityLevel = 3;
			break;

			case HackNodeType.Security:
			securityLevel = 2;
			break;

			case HackNodeType.Data:
			securityLevel = 1;
			break;

			case HackNodeType.Control:
			securityLevel = 1;
			break;
		}

		//Apply generic & individual security mods
		securityLevel += securityMod;

		//Then random variance in node security level
		if (mod > 0) securityLevel += Random.Range(0, mod+1);
		else if (mod < 0) securityLevel += Random.Range(mod, 1);

		securityLevel = Mathf.Clamp(securityLevel, 0, 5);

		SetSecurityColor();
	}

	public virtual void SetSecurityLevel(int lvl)
	{
		securityLevel = Mathf.Clamp(lvl, 0, 5);
		SetSecurityColor();
	}

	public virtual int GetSecurityLevel()
	{
		return securityLevel;
	}

	public virtual EncounterGroup GetDefender()
	{
		return defender;
	}

	/// <summary>
	/// The HUNT check runs before defender is nulled. Clearing the target node's defender completes
	/// the primary objective.
	/// </summary>
	public virtual void ClearDefender()
	{
		if (Game.GetMission().GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly
			&& Game.GetMission().GetPrimaryObjective().GetObjectiveSubtype() == "HUNT")
		{
			if ((Game.GetMission().GetPrimaryObjective() as Objective_HackingOnly).GetTargetHackNode() == this)
			{
				Debug.Log("Target hack node was cleared of the target AI!");
				Game.GetMission().CompletePrimaryObjective(true);
			}
		}

		defender = null;

		if (clearMarker != null)
			clearMarker.SetActive(true);
	}

	public virtual void SetDefender(EncounterGroup e)
	{
		defender = e;
	}

	/// <summary>
	/// Same fallback names as GetEventTitle, but uppercased and without the level line.
	/// </summary>
	public virtual string GetNodeTitle()
	{
		string n = nameOverride;
		if (n == string.Empty)
		{
			switch(NodeType)
			{
				case HackNodeType.Generic:
				n = "Route Node";
				break;

				case HackNodeType.Core:
				n = "Network Core";
				break;

				case HackNodeType.Port:
				n = "Port Node";
				break;

				case HackNodeType.Security:
				n = "Security Node";
				break;

				case HackNodeType.Data:
				n = "Data Node";
				break;

				case HackNodeType.Control:
				n = "Control Node";
				break;

				default:
				n = "Network Node";
				break;
			}
		}
		return n.ToUpper();
	}

	public virtual string GetSecurityText()
	{
		// Cleared nodes report no security whatever their level.
		if (cleared == true) return "No Security Detected";

		if (securityLevel > 0)
		{
			return "[ Level " + securityLevel + " Security ]";
		}
		else
		{
			return "No Security Detected";
		}
	}

	/// <summary>
	/// Not uppercased; adds a second line with the level only when it is above zero.
	/// </summary>
	public virtual string GetEventTitle()
	{
		string n = nameOverride;
		if (n == string.Empty)
		{
			switch(NodeType)
			{
				case HackNodeType.Generic:
				n = "Route Node";
				break;

				case HackNodeType.Core:
				n = "Network Core";
				break;

				case HackNodeType.Port:
				n = "Port Node";
				break;

				case HackNodeType.Security:
				n = "Security Node";
				break;

				case HackNodeType.Data:
				n = "Data Node";
				break;

				case HackNodeType.Control:
				n = "Control Node";
				break;

				default:
				n = "Network Node";
				break;
			}
		}

		if (securityLevel > 0)
		{
			n += "\nLevel " + securityLevel;
		}

		return n;
	}

	/// <summary>
	/// Reparents the marker onto this node and keeps it hidden until Reveal turns it on.
	/// </summary>
	public virtual void SetMarker(GameObject g)
	{
		g.transform.SetParent(transform);
		g.transform.localPosition = Vector3.zero;
		g.transform.localScale = Vector3.one;
		g.SetActive( false );
		myMarker = g;
	}

	public virtual void SetSprite(Sprite i)
	{
		myIcon.sprite = i;
		SetSecurityColor();
	}

	public virtual void AdjustSecurityLevel(int i)
	{
		securityLevel += i;
		securityLevel = Mathf.Clamp(securityLevel, 0, 5);
		SetSecurityColor();
	}

	public virtual void TravelTo()
	{
		HackMap.instance.PlaySound("clickHud");
		HackingControl._instance.TravelTo(this);
	}

	/// <summary>
	/// For a BREACH hacking objective, each uncleared Security node adds 1 to the objective amount.
	/// cleared is set right after, so a node only counts once.
	/// </summary>
	public virtual void EnterNode()
	{
		if (revealed == false)
			Reveal();
		
		HackingControl.EnteringNode = false;

		if (cleared == false && NodeType == HackNodeType.Security
			&& Game.GetMission().GetPrimaryObjective().GetObjectiveType() == MissionObjective.PrimaryObjectiveType.HackingOnly
			&& Game.GetMission().GetPrimaryObjective().GetObjectiveSubtype() == "BREACH")
		{
			Game.GetMission().GetPrimaryObjective().AdjustObjectiveAmount(1);
			Game.GetMission().UpdateStatus();
		}

		cleared = true;

		// myEvent is null until Reveal has run CreateInteractEvent, so this check also covers
		// Generic nodes, which get no event.
		if (myEvent)
		{
			myEvent.gameObject.SetActive( true );
			myEvent.Trigger();
		}
	}

	public virtual void ExitNode()
	{
		if (myEvent)
			myEvent.gameObject.SetActive( false );
	}

	public virtual void TraceRoute()
	{
		HackMap.instance.PlaySound("roll");
		HackingControl._instance.TraceRoute(this);
	}

	public virtual void HighlightRouteTo(HackNode t)
	{
		foreach(HackNodeRoute r in myConnections)
		{
			if (r != null && r.connection == t)
			{
				r.HighlightRoute();
				break;
			}
		}
	}

	public virtual void ClearRoute()
	{
		HackMap.instance.PlaySound("back");
		HackingControl._instance.ClearRoute();
	}


	public virtual void HideRouteHighlight()
	{
		foreach(HackNodeRoute r in myConnections)
		{
			if (r != null)
			{
				r.HideRouteHighlight();
			}
		}
	}

	/// <summary>
	/// Returns only neighbours that are cleared, plus target itself even when it is not cleared.
	/// </summary>
	public virtual List<HackNode> GetAdjacentNodes(HackNode target)
	{
		List<HackNode> adj = new List<HackNode>();

		foreach(HackNodeRoute r in myConnections)
		{
			if (r != null && r.connection)
			{
				if (r.connection.cleared == true || r.connection == target)
				{
					adj.Add(r.connection);
				}
			}
		}

		return adj;
	}

	/// <summary>
	/// The first call activates the GameObject; later calls do nothing.
	/// </summary>
	public virtual void Discover()
	{
		if (discovered == false)
		{
			discovered = true;
			gameObject.SetActive(true);
			SetSecurityColor();
		}
	}

	/// <summary>
	/// Neighbours are only discovered, not revealed, so their own routes are not drawn until they
	/// are revealed.
	/// </summary>
	public virtual void Reveal()
	{
		revealed = true;
		Discover();

		SetSecurityColor();

		//This is where we reveal our adjacent nodes, specifically the ones that
		//have routes with this one.

		foreach(HackNodeRoute r in myConnections)
		{
			if (r != null && r.connection)
			{
				if (r.connection.revealed == false)
				{
					r.connection.Discover();
				}
			}
		}

		if (myMarker)
			myMarker.SetActive(true);
		
		RefreshRoutes();

		CreateInteractEvent();
	}

	public virtual void CreateInteractEvent()
	{
		// The flag is set before any event is made, so a node that gets no event is never retried.
		if (eventCreated == true) return;

		eventCreated = true;

		if (eventOverride != null)
			myEvent = eventOverride;
		else
		{
			//using the more reliable, if resource intensive, instantiation approach
			switch (NodeType)
			{
				case HackNodeType.Core:
				myEvent = Instantiate(HackingControl._instance.HackingEvent_Core);
				break;

				case HackNodeType.Data:
				myEvent = Instantiate(HackingControl._instance.HackingEvent_Data);
				break;

				case HackNodeType.Port:
				myEvent = Instantiate(HackingControl._instance.HackingEvent_Port);
				break;

				// The Security event is instantiated from a shared template, and its disarm and
				// door effects are then aimed at this node's own trap and door.
				case HackNodeType.Security:
				myEvent = Instantiate(HackingControl._instance.HackingEvent_Security);
				//Point the event effects at this node's trap and security door after creation

				EventEffect_DisarmTraps disarmFX = myEvent.gameObject.GetComponentInChildren<EventEffect_DisarmTraps>();
				if (disarmFX) 
					disarmFX.disarmThisTrap = GetTrap();

				EventEffect_MessageDoor mdoorFX = myEvent.gameObject.GetComponentInChildren<EventEffect_MessageDoor>();
				if (mdoorFX)
					mdoorFX.messageThisDoor = mySecurityDoor;
				break;

				case HackNodeType.Control:
				myEvent = Instantiate(HackingControl._instance.HackingEvent_Control);
				break;
			}
		}

		// The event is parented at this node's origin at unit scale, then linked back to this
		// node.
		if (myEvent != null)
		{
			myEvent.transform.SetParent(gameObject.transform);
			myEvent.transform.localPosition = Vector3.zero;
			myEvent.transform.localScale = Vector3.one;

			myEvent.ConnectHackNode(this);
		}
	}

	/// <summary>
	/// Undiscovered nodes show the hidden icon and are tinted with the level-0 colour instead of
	/// their real level.
	/// </summary>
	public virtual void SetSecurityColor()
	{
		if (discovered == false)
		{
			hiddenIcon.enabled = true;
			myIcon.enabled = false;

			myIcon.color = HackingControl.GetSecurityColor(0);
			myBase.color = myIcon.color;
		}
		else
		{
			hiddenIcon.enabled = false;
			myIcon.enabled = true;

			myIcon.color = HackingControl.GetSecurityColor(securityLevel);
			myBase.color = myIcon.color;
		}


	}

	/// <summary>
	/// Does nothing before Reveal. Each RefreshRoute call may also add a reverse route on the
	/// neighbour.
	/// </summary>
	public virtual void RefreshRoutes()
	{
		if (revealed == true)
		{
			foreach (HackNodeRoute r in myConnections)
			{
				if (r != null)
				{
					r.RefreshRoute(this);
				}
			}
		}
	}

	public virtual bool IsConnectedTo(HackNode target)
	{
		if (target == null)
		{
			return false;
		}

		foreach (HackNodeRoute r in myConnections)
		{
			if (r != null && r.connection == target)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Adds any missing reverse route on each neighbour so that every link is mutual.
	/// </summary>
	public virtual void DEBUG_AutoConnect()
	{
		foreach (HackNodeRoute r in myConnections) 
		{
			//Couldn't get a reliance on equality check here,
			//probably because of system.object type stuff
			if (r != null && r.connection != null)
			{
				if (r.connection.IsConnectedTo(this) == false)
				{
					Debug.Log(gameObject + " found that " + r.connection.gameObject + " was not connected - auto connecting");
					r.connection.ConnectTo(this);
				}
			}
		}
	}

	/// <summary>
	/// Skips null targets and duplicates. The new route has no images yet; RefreshRoute creates
	/// them when this node is revealed.
	/// </summary>
	public virtual void ConnectTo(HackNode target)
	{
		if (target == null)
		{
			return;
		}

		foreach (HackNodeRoute r in myConnections)
		{
			if (r != null && r.connection == target)
			{
				return;
			}
		}

		HackNodeRoute r2 = new HackNodeRoute();
		myConnections.Add(r2);
		r2.connection = target;
	}

	/// <summary>
	/// True when this node's route to target already has line images and at least one is enabled.
	/// </summary>
	public virtual bool DrawingRouteTo(HackNode target)
	{
		if (target == null)
		{
			return false;
		}

		foreach(HackNodeRoute r in myConnections)
		{
			if (r != null && r.connection == target)
			{
				return r.DrawingRouteTo(this, target);
			}
		}
		return false;
	}

	public virtual TrapTriggerControl GetTrap()
	{
		return myTrap;
	}

	public virtual void AddTrap(TrapTriggerControl t)
	{
		myTrap = t;
	}

	public virtual void AddDataJack(DataJack t)
	{
		myDataJack = t;
		myDataJack.Init(this);
	}

	public virtual SecurityDoor	GetSecurityDoor()
	{
		return mySecurityDoor;
	}

	public virtual void AddSecurityDoor(SecurityDoor d)
	{
		mySecurityDoor = d;
	}

	public virtual void AddCore(Room c)
	{
		serverRoom = c;
	}

	public virtual void UI_SOUND(string s)
	{
		HackingControl._instance.UI_SOUND(s);
	}

	//For debugging to help determine issues existing routes are causing
	public virtual void DEBUG_DestroyRoute()
	{
		foreach(HackNodeRoute r in myConnections)
		{
			if (r != null)
			{
				if (r.routeY)
				{
					UnityEngine.Object.Destroy (r.routeY.gameObject);
				}

				if (r.routeX)
				{
					UnityEngine.Object.Destroy (r.routeX.gameObject);
				}
			}
		}
	}

	//Debug Quick Hack to break route line renderers that are causing errors
	public virtual void DEBUG_BreakAllConnections()
	{
		//Prevents hack abilities
		clearChance = 0;
		securityMod = 0;

		//Prevents route equality checks of exploded magnitude
		myConnections = new List<HackNodeRoute>(1);

		//Makes you able to see the center of the node
		myIcon.enabled = true;
	}

	/// <summary>
	/// Draws the same vertical-then-horizontal path the routes use. With the debug flag on, a link
	/// missing its reverse route is drawn red.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		Gizmos.color = Color.green;

		//Draw lines to connections
		foreach (HackNodeRoute r in myConnections)
		{
			if (r != null && r.connection)
			{
				if (DEBUG_ColorCheckConnections == true)
				{
					if (r.connection.IsConnectedTo(this) == false)
						Gizmos.color = Color.red;
					else
						Gizmos.color = Color.green;
				}

				// Vertical offset from this node to the connection, so the first line runs
				// straight up or down and the second runs across.
				editorYdraw.y = r.connection.transform.localPosition.y - transform.localPosition.y;
				editorYdraw.x = 0;
				editorYdraw.z = 0;
				Gizmos.DrawLine (transform.localPosition, transform.localPosition + editorYdraw);
				Gizmos.DrawLine (transform.localPosition + editorYdraw, r.connection.transform.localPosition);
			}
		}

		//Draw world indicator for nodes that can be cleared
		if (clearChance > 0)
		{
			Gizmos.color = Color.yellow;
			Gizmos.DrawWireCube(transform.position, new Vector3(37,37,37));
		}
	}
}


/// <summary>
/// One directed link from its owning node to connection, with two optional UI images: a vertical
/// segment (routeY) and a horizontal segment (routeX).
/// </summary>
[System.Serializable]
public class HackNodeRoute
{
	public HackNode	connection;
	public Image routeY;
	public Image routeX;

	public virtual void HideRouteHighlight()
	{
		if (routeY != null)
			routeY.color = Color.grey;
		if (routeX != null)
			routeX.color = Color.grey;
	}

	public virtual void HighlightRoute()
	{
		if (routeY != null)
			routeY.color = Color.cyan;
		if (routeX != null)
			routeX.color = Color.cyan;
	}

	/// <summary>
	/// from and target are not used. The result is true when both images exist and at least one is
	/// enabled.
	/// </summary>
	public virtual bool DrawingRouteTo(HackNode from, HackNode target)
	{
		bool enabledState = true;

		return (routeY != null && routeX != null
			&& (routeY.enabled == enabledState || routeX.enabled == enabledState));
	}

	/// <summary>
	/// Ensures the link is mutual, then either hides these images or lays out an L-shaped line from
	/// thisNode to connection.
	/// </summary>
	public virtual void RefreshRoute(HackNode thisNode)
	{
		if (connection == null)
		{
			return;
		}

		// Adding the reverse route first lets the check below ask the other node about its own
		// drawing.
		connection.ConnectTo(thisNode);

		if (connection.DrawingRouteTo(thisNode))
		{
			//both have seen each other, destroy our representation of the route as the other node
			//is tasked with creating it now
			if (routeY != null)
				routeY.enabled = false;
			if (routeX != null)
				routeX.enabled = false;
		}
		else
		{
			//One or both nodes haven't been scanned by the hacker, this will be a one-way route
			if (routeY == null)
			{
				routeY = HackMap.instance.GetRouteObject();
				routeY.transform.SetParent(HackMap.instance.GetRouteContainer());
				routeY.transform.localScale = Vector3.one;
				routeY.name = "RouteY";
			}
			if (routeX == null)
			{
				routeX = HackMap.instance.GetRouteObject();
				routeX.transform.SetParent(HackMap.instance.GetRouteContainer());
				routeX.transform.localScale = Vector3.one;
				routeX.name = "RouteX";
			}

			// Example: thisNode at (0,0) and connection at (100,50). routeY ends up at (0,25) with
			// size 6 by 50, and routeX at (50,50) with size 100 by 6.
			routeY.transform.localPosition = thisNode.transform.localPosition;

			float ydiff = connection.transform.localPosition.y - thisNode.transform.localPosition.y;

			routeY.transform.localPosition = new Vector3(routeY.transform.localPosition.x, ydiff, routeY.transform.localPosition.z);

			// A zero-height vertical leg, where both nodes share a y, is hidden instead of being
			// drawn with no length.
			if (Mathf.Approximately(routeY.transform.localPosition.y, 0))
			{
				routeY.enabled = false;
			}
			else
			{
				// The image is centred on its segment, so it sits halfway between the two y
				// values.
				float ymove = thisNode.transform.localPosition.y + (routeY.transform.localPosition.y / 2);
				routeY.transform.localPosition = new Vector3(routeY.transform.localPosition.x, ymove, routeY.transform.localPosition.z);
					
				routeY.enabled = true;
				routeY.rectTransform.sizeDelta = new Vector2(6, Mathf.Abs(connection.transform.localPosition.y - thisNode.transform.localPosition.y));				
			}

			// The horizontal leg always runs at the connection's height, starting where the
			// vertical leg ends.
			float yfinal = connection.transform.localPosition.y;
			routeX.transform.localPosition = new Vector3(routeX.transform.localPosition.x, yfinal, routeX.transform.localPosition.z);

			float xdiff = connection.transform.localPosition.x - thisNode.transform.localPosition.x;
			routeX.transform.localPosition = new Vector3(xdiff, routeX.transform.localPosition.y, routeX.transform.localPosition.z);
			
			// A zero-width horizontal leg, where both nodes share an x, is hidden.
			if (Mathf.Approximately(routeX.transform.localPosition.x, 0))
			{
				routeX.enabled = false;
			}
			else
			{
				float xmove = thisNode.transform.localPosition.x + (routeX.transform.localPosition.x / 2);

				routeX.transform.localPosition = new Vector3(xmove, routeX.transform.localPosition.y, routeX.transform.localPosition.z);
					
				routeX.enabled = true;
				routeX.rectTransform.sizeDelta = new Vector2(Mathf.Abs(connection.transform.localPosition.x - thisNode.transform.localPosition.x), 6);				
			}
		}
	}
}
