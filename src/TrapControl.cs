/*
 * Coordinates one trap made of child Trap components, trigger nodes and a wall panel. Init, called
 * by the room, spawns props, gives each Trap a numbered name, adds trigger components to the
 * trigger nodes and places a panel at a randomly chosen panel node. Triggered, Reset, ShutDown and
 * AlertComponents then pass the call on to the child Traps. Serialize and LoadFrom save and
 * restore the disarmed and tripped flags plus per-Trap data matched by object name, so loading
 * depends on the names Init gives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityScript.Lang;

[System.Serializable]
public class TrapControl : MonoBehaviour
{
	// MASTER CONTROLLER FOR THIS TRAP
	public bool DEBUG_ignoreThisTrap;
	public bool isLive;
	public bool isTripped;
	public bool doUpdate;
	public bool isDisarmed;
	public GameObject[] myTrapTriggerNodes;
	public TrapTriggerControl myTrapTriggerControl; // userd if the whole trap needs to have a new trigger node activated AFTEr the ((rest of the)) trap has been deactivated
	public Trap[] myTrapComponents;	
	private EventTrigger trapEventTrigger;

	public List<EventOption_Class.ClassCategory> requiredPartyMembers;
	
	public Terminal myTerminalScript;
	
	public Room myRoom;
	public TrapPanel myPanel;
	
	public bool isUsed;
	private UnityEngine.Random rando = new UnityEngine.Random();

	public TrapControl()
	{
		doUpdate = true;
		requiredPartyMembers = new List<EventOption_Class.ClassCategory>();
	}

	//----------- SAVE / LOAD ----------------------------------------------//
	public virtual void LoadFrom(TrapControlData data)
	{
		// LoadFrom can run before Init has filled the array, so it collects Trap components,
		// inactive ones included.
		if (myTrapComponents == null) myTrapComponents = GetComponentsInChildren<Trap>(true);
		this.isDisarmed = data.isDisarmed;
		// A disarmed trap does not restore per-Trap data; ShutDown puts every component into its
		// shut-down state instead.
		if (this.isDisarmed) ShutDown();
		else
		{
			this.isTripped = data.isTripped;
			foreach (var i in myTrapComponents)
				if (i != null)
				{
					foreach (TrapData j in data.trapDatas)
					{
						// Saved entries are matched by object name, such as one ending in _ID_2.
						// The first match wins, and a Trap with no matching entry keeps its
						// current state.
						if (j != null && j.trapTag == i.gameObject.name)
						{
							i.LoadFrom(j);
							break;
						}
					}
				}
		}
	}

	public virtual object Serialize()
	{
		var saveData = new TrapControlData();
		saveData.isDisarmed = this.isDisarmed;
		saveData.isTripped  = this.isTripped;
		saveData.trapDatas = new List<object>();
		foreach (var i in myTrapComponents)
			if (i != null && i.ValidForSave()) saveData.trapDatas.Add(i.Serialize());
		return saveData;
	}

	public virtual void OnEnable()
	{
		// A trap not flagged live turns its object off as soon as it is enabled.
		if (!isLive) gameObject.SetActive(false);
	}

	public virtual void OnDestroy()
	{
		// Prop cleanup is skipped while leaving a mission or quitting the game.
		if (typeof(Game) != null)
			if (Game.IsLeavingMission == true || Game.IsQuitting == true)  return;

		TrapProp[] props = gameObject.GetComponentsInChildren<TrapProp>();
		foreach (TrapProp prop in props)
			if (prop) prop.CleanUp();
	}

	//----------- INIT ----------------------------------------------//
	// Called from Room, from the ROOMS PC GENERATED THINGS phase
	public virtual void Init(Room room)
	{
		// Seeding from the mission's original seed makes the random panel node choice below repeat
		// for the same mission.
		UnityEngine.Random.seed = (int)Game.GetMission().GetOriginalMissionSeed();

		myRoom = room;
		TrapProp[] props = this.GetComponentsInChildren<TrapProp>(true);
		
		foreach (TrapProp p in props)
			if (!p.DEBUG_ignoreThisTrap) p.SpawnTrap();
			
		myTrapComponents = GetComponentsInChildren<Trap>(true);
		int uniqueID = 0;
		foreach (Trap t in myTrapComponents)
		{
			if (t)
			{
				// The counter only rises for non-null Traps, so three Traps get names ending in
				// _ID_0, _ID_1 and _ID_2. Save data relies on these suffixes to match entries.
				t.gameObject.name += "_ID_" + uniqueID;
				uniqueID++;
				t.SetRoom(room);
				t.SM_Prep();
			}
		}
		
		trapEventTrigger = this.gameObject.GetComponentInChildren<EventTrigger>();
		
		if (myTrapTriggerNodes.Length > 0)
			foreach (GameObject i in myTrapTriggerNodes)
			{
				if (i != null)
				{
					TrapTrigger myTrigger = i.AddComponent<TrapTrigger>();
					myTrigger.TriggerOn_EnterNode = true; // a trigger node trips the trap when the player enters it (NavNode.EnterNode sends SM_TrapTrigger)
					if (trapEventTrigger)
					{
						myTrigger.eventTrigger = trapEventTrigger;
						// Each trigger gets a reference to the same list, so later changes to it
						// are seen by every trigger.
						myTrigger.requiredPartyMembers = requiredPartyMembers;
					}
					myTrigger.LinkToTrap(this);
				}
			}
		
		// TRAP PANEL  - - - - - - - - -        
		TrapPanel[] trapPanelsNodes = room.gameObject.GetComponentsInChildren<TrapPanel>(true);
		TrapPanel myPanelNode = null;
		// The integer Range excludes its upper bound, so with four nodes the index is 0 to 3.
		if (trapPanelsNodes.Length > 0) myPanelNode = trapPanelsNodes[UnityEngine.Random.Range(0, trapPanelsNodes.Length)];
		else Debug.Log("ERROR! Room (" + myRoom + ") has no TrapPanelNodes - FIX THIS! ");
		
		if (myPanelNode != null)
		{
			GameObject pP = Instantiate(Resources.Load("Prefabs/Traps/TrapPanel"), myPanelNode.transform.position, Quaternion.identity) as GameObject;
			myPanel = pP.GetComponent<TrapPanel>();
			// After parenting, the local transform is reset so the panel sits exactly on its node
			// with the node's rotation and scale.
			myPanel.transform.parent = myPanelNode.transform;
			myPanel.transform.localScale = new Vector3(1, 1, 1);
			myPanel.transform.localEulerAngles = new Vector3(0, 0, 0);
			myPanel.transform.localPosition = new Vector3(0, 0, 0);
			
			myPanel.Init(this);
		}
		
		isUsed = true;
	}
	
	//-------------- RESET ----------------------------------------------//	
	public virtual void Reset()
	{
		this.isTripped = false;
		// Unlike Init and LoadFrom, this lookup skips inactive children, so inactive Traps are not
		// reset and drop out of the array.
		myTrapComponents = GetComponentsInChildren<Trap>();
		
		// Each reset runs as a coroutine owned by this controller, so it stops if this object is
		// deactivated.
		foreach (Trap t in myTrapComponents) if (t) StartCoroutine(t.SM_Reset());
		if (myTrapTriggerControl) myTrapTriggerControl.Reset();
	}
	public virtual void Traps_DoUpdate(bool shouldUpdate)
	{
		if (myTrapComponents.Length > 0)
			foreach(Trap t in myTrapComponents) if (t != null) t.doUpdate = shouldUpdate;
	}
	
	//-------------- SHUTDOWN ----------------------------------------------//
	public virtual void ShutDown()
	{
		this.isDisarmed = true;
		if (myTerminalScript) myTerminalScript.Break();
		foreach(Trap t in myTrapComponents) if (t != null) t.SM_ShutDown();
		// The triggers Init put on the trigger nodes are disarmed as the trigger control disarms its own
		// (called, not messaged: the room may be inactive, as while the party hacks).
		foreach (GameObject i in myTrapTriggerNodes)
			if (i != null && i.GetComponent<TrapTrigger>()) i.GetComponent<TrapTrigger>().SM_Disarmed();
		// The separate trigger control is shut down only if it is live and not already disarmed,
		// so it is not shut down twice.
		if (myTrapTriggerControl)
			if (myTrapTriggerControl.isLive)
				if (!myTrapTriggerControl.isDisarmed) myTrapTriggerControl.ShutDown();
		this.isTripped = false;
	}

	//-------------- AlertComponents ----------------------------------------------//
	public virtual void AlertComponents()
	{
		foreach(Trap t in myTrapComponents) if (t != null) t.SM_Alert();
	}
	
	//-------------- TRAP  ----------------------------------------------//
	/********** triggered by TrapTrigger.cs on activation! ***************/
	public virtual void Triggered() { this.isTripped = true; TriggerTrap(); }
	/// <summary>
	/// This fires the components without setting isTripped, so only a call through Triggered
	/// records the trip for saving.
	/// </summary>
	public virtual void TriggerTrap() {
		foreach (Trap t in myTrapComponents) if (t) t.TriggerTrap();
	}
}
