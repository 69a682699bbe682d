/*
 * Runs a mission objective that requires hacking a number of terminal props on a map.
 * GenerateAdLibElements picks the target count from the objective seed. SpawnQuestElements then
 * chooses that many terminal ObjectiveProps outside the player spawn room, registers them, gives
 * each a minimap marker and raises threat in their rooms and the rooms linked to them.
 * Interactions, or TargetInteractionComplete when an event prefab is set, move props into the
 * activated list, and IsComplete compares that list's size to the target count.
 * _targetInteractives is null until SpawnQuestElements runs, so RevealMarkers, loading and
 * interaction handling depend on spawning first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Boo.Lang.Runtime;
using UnityScript.Lang;
using Random = UnityEngine.Random;

[Serializable]
public class Objective_Interact : MissionObjective
{
	/// <summary>
	/// Targets picked by SpawnQuestElements; a chosen ObjectiveProp with no InteractiveProp adds
	/// nothing, so this can hold fewer entries than _numberToInteractWith.
	/// </summary>
	protected List<InteractiveProp>				_targetInteractives;
	/// <summary>
	/// Targets already completed; its Count against _numberToInteractWith decides completion and
	/// progress text, and only these props are saved.
	/// </summary>
	protected List<InteractiveProp>				_activatedTargetInteractives;
	protected QuestProp							_targetInteractivePrefab;
	/// <summary>
	/// One marker per target, indexed directly by the completion and discovery handlers, so a prop
	/// missing here throws KeyNotFoundException.
	/// </summary>
	protected Dictionary<InteractiveProp, ObjectiveMarker>	_targetMarkers;

	/// <summary>
	/// Zero means unset, which is the only case SetNumberToInteractWith will overwrite.
	/// </summary>
	public int		_numberToInteractWith;
	/// <summary>
	/// Random.Range on ints excludes its maximum, so GenerateAdLibElements yields 1 or 2 with these
	/// defaults, while InitReward adds one to MAX_INTERACTIONS to allow up to 3 steps.
	/// </summary>
	protected int	MIN_INTERACTIONS = 1;
	protected int	MAX_INTERACTIONS = 3;

	private bool DEBUG_TerminalSpam		= false;
	/// <summary>
	/// Threat bump ranges for target rooms and their neighbours, made inclusive by adding one at
	/// use; SpawnQuestElements raises them to 3-5 and 1-2 when there is a single target.
	/// </summary>
	protected int	target_increase_min	= 2;
	protected int	target_increase_max	= 3;
	protected int	adjacent_increase_min;
	protected int	adjacent_increase_max = 1;
	protected bool DEBUG_threatSpam = true;

	public string InteractObject_Name			= string.Empty;
	public string InteractObject_NamePlural		= string.Empty;
	public string InteractObject_Action			= string.Empty;
	public string InteractObject_ActionLong		= string.Empty;

	/// <summary>
	/// When set, SpawnQuestElements copies this prefab onto every target and sets the override
	/// flag, after which plain interactions are ignored.
	/// </summary>
	public GameObject					InteractObject_Event;
	private bool						InteractObject_EventOverride		= false;
	public List<EventTrigger>			InteractEvent_Triggers				= new List<EventTrigger>();



	public Objective_Interact()
	{
		_activatedTargetInteractives = new List<InteractiveProp>();
		_targetMarkers = new Dictionary<InteractiveProp, ObjectiveMarker>();
	}



	//---------------------------------------------------VIRTUALS
	public override string GetInteractObject_Name()			{ return ((!string.IsNullOrEmpty(InteractObject_Name) && InteractObject_Name != string.Empty) ? InteractObject_Name.ToLower() : base.GetInteractObject_Name()); }
	public override string GetInteractObject_ActionLong()	{ return ((!string.IsNullOrEmpty(InteractObject_ActionLong) && InteractObject_ActionLong != string.Empty) ? InteractObject_ActionLong.ToLower() : base.GetInteractObject_ActionLong()); }
	public override string GetInteractObject_Action()		{ return ((!string.IsNullOrEmpty(InteractObject_Action) && InteractObject_Action != string.Empty) ? InteractObject_Action.ToLower() : base.GetInteractObject_Action()); }

	
	
	/// <summary>
	/// Example: 2 targets give 0.15 + 2 × 0.005 = 0.16 XP, and the credit bonus is 5 times 0 to 3,
	/// so 0, 5, 10 or 15 on top of the difficulty-based cost.
	/// </summary>
	public override void InitReward( Mission m )
	{        
		// Interact should reward more the more of them are required
		XpReward = 0.15f + (_numberToInteractWith * 0.005f);
		CredReward = ItemGenerator.GetInstance().GetRetailCostForItem(m.GetEffectiveDifficulty());		
		// Enrich credit pool by adding another small random chunk
		CredReward = CredReward + ( 5 * Random.Range( 0, MAX_INTERACTIONS + 1 ) );

		// Runs last so any adjustment sees both the XP and credit values set above.
		ModifyReward();				// always a value provider if no other way to alter the reward.
	}
	
	//Artficial overload to make subObjectives easier
	public override void RevealMarkers()
	{
		foreach (InteractiveProp prop in _targetInteractives)
		{
			// Unity's overloaded bool check skips destroyed props as well as null entries.
			if (prop)
			{
				prop.RevealMarker();
			}
		}
	}

	public override PrimaryObjectiveType GetObjectiveType()  { return PrimaryObjectiveType.Interact; }

	
	
	//======================================================AD LIB
	public virtual void SetNumberToInteractWith( int number ) 
	{ 
		// The boxed null comparison cannot match an int, so in effect only a zero count is
		// replaced and a preset count survives ad lib generation.
		if ( RuntimeServices.EqualityOperator(_numberToInteractWith, 0) || RuntimeServices.EqualityOperator(_numberToInteractWith, null) )
			_numberToInteractWith = number; 
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{
		// Reseeding from the objective seed makes the chosen count repeatable for the same
		// objective.
		Random.seed = (int)objectiveSeed;
		SetNumberToInteractWith(Random.Range(MIN_INTERACTIONS, MAX_INTERACTIONS));
	}

	public override string ActionWord()		{ return "hack";					}
	/// <summary>
	/// Only counts above one pluralise, so 0 and 1 both give the singular.
	/// </summary>
	public override string SubjectWord()	{ string subject = "terminal";		if (_numberToInteractWith > 1) subject += "s";	return subject; }
	/// <summary>
	/// Plural counts drop the article, so the description reads "hack 2 terminals" rather than
	/// carrying an article.
	/// </summary>
	public override string ArticleWord()	{ return (_numberToInteractWith == 1 ? base.ArticleWord() : string.Empty); }
	public override string TypeWord()		{ return "operation"; }

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string descripiton = string.Empty;
		float dart = Random.value;
			
		// The article from ArticleWord is joined straight onto the subject with no space added
		// here.
		descripiton += assigningFaction.Name + " is looking for someone to hack " + _numberToInteractWith + " " + ArticleWord() + SubjectWord() + ".";
		descripiton += " You'll head to " + map.DisplayName + ", where " + targetFaction.Name + " is waiting to stop you.";
		
		return descripiton;
	}

	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
	{
		string debriefing = string.Empty;
		float dart = Random.value;

		// A preset win or fail debriefing replaces the random lines; otherwise dart picks one of
		// three lines: up to 0.33, up to 0.66, or above. The bracketed colour tags mark which
		// faction is speaking.
		if (passed)
		{
			if(_debriefing_win != string.Empty)
				return _debriefing_win;

			if (dart <= 0.33f )
			{
				debriefing += "[72caee]" + assigningFaction.Name + ":[-] Well done, crawler.  Don't lose our number.";
			} 
			else if ( dart <= 0.66f )
			{
				debriefing += "[feaf35]" + targetFaction.Name + ":[-] This does not bode well for our future relations, crawler.\n";
				debriefing += "[72caee]" + assigningFaction.Name + ":[-] Who needs them?  We pay more.";
			}
			else
			{
				debriefing += "[72caee]" + assigningFaction.Name + ":[-] Very professional, crawler.  Thank you.";
			}
		}
		else
		{
			if(_debriefing_fail != string.Empty)
				return _debriefing_fail;

			if (dart <= 0.33f )
			{
				debriefing += "[feaf35]" + targetFaction.Name + ":[-] Hey, thanks for screwing this one up, crawler!  Almost wish WE had paid you for it.\n";
				debriefing += "[72caee]" + assigningFaction.Name + ":[-] Don't expect anything from us.";
			}
			else if ( dart <= 0.66f )
			{
				debriefing += "[feaf35]" + targetFaction.Name + ":[-] We're glad you failed, but an incompetent jerk is still a jerk, jerk.\n";
				debriefing += "[72caee]" + assigningFaction.Name + ":[-] Ugh..";
			}
			else
			{
				debriefing += "[72caee]" + assigningFaction.Name + ":[-] We're not paying you for this waste of time.  In fact, if our legal team can find a way to bill you, we will.";
			}
		}

		return debriefing;
	}



	//-----------------------------------------------------------SAVE
	public override MissionObjectiveData SerializeTypeSpecific( MissionObjectiveData data )
	{
		// Each activated prop is recorded by GameObject name and world position, which
		// LoadFromTypeSpecific later matches against the respawned targets.
		data.InteractObjects = new List<object>();
		
		foreach (InteractiveProp prop in _activatedTargetInteractives)
		{
			if (prop)
			{
				LoggedObject logObject = new LoggedObject();
				data.InteractObjects.Add(logObject);

				logObject.objectName = prop.gameObject.name;

				logObject.x = prop.gameObject.transform.position.x;
				logObject.y = prop.gameObject.transform.position.y;
				logObject.z = prop.gameObject.transform.position.z;
			}
		}

		return data;
	}



	//-----------------------------------------------------------LOAD
	public override void LoadFromTypeSpecific( MissionObjectiveData data )
	{
		// Matching needs the targets to have been spawned again with the same names and positions,
		// since nothing else links saved entries to props.
		base.LoadFromTypeSpecific(data);
				
		foreach (InteractiveProp prop in _targetInteractives)
		{
			if (prop)
			{
				foreach (LoggedObject logObject in data.InteractObjects)
				{
					if (logObject != null && logObject.objectName == prop.gameObject.name)
					{
						if (Mathf.Approximately(prop.gameObject.transform.position.x, logObject.x))
						{
							if (Mathf.Approximately(prop.gameObject.transform.position.y, logObject.y))
							{
								if (Mathf.Approximately(prop.gameObject.transform.position.z, logObject.z))
								{
									//this is the same InteractiveProp logged before.  Make it complete
									TargetInteractionComplete(prop);
									prop.DestroyMapMarker();
									// Removing from the list being enumerated would fail on the
									// next step of the inner foreach, so the break must follow
									// immediately; the removal also keeps one saved entry from
									// completing two props.
									data.InteractObjects.Remove(logObject);
									break;	//inner loop
								}
							}
						}
					}
				}
			}
		}
	}


	//--------------------------------------------------------SPAWNS
	public override void SpawnQuestElements( Map map )
	{
		// Reseeding here repeats the same terminal choices for the same objective, which the save
		// matching by name and position depends on.
		Random.seed = (int)objectiveSeed;
		_targetInteractives = new List<InteractiveProp>();
		List<ObjectiveProp> map_spawned_objectiveProps = map.GetObjectiveProps();
		List<ObjectiveProp> available_TERMINAL_objectiveProps = new List<ObjectiveProp>();

		Room spawn_room = map.GetPlayerSpawnNode().GetRoom();

		//Should find all ObjectiveProps of the desired category and put them into available_TERMINAL_objectiveProps
		foreach (ObjectiveProp objProp in map_spawned_objectiveProps)
		{
			if ( objProp.ObjectiveCategory == ObjectiveProp.ObjectivePropCategories.Terminal )
			{
				//make sure they aren't spawning in the player spawn room
				if (objProp.GetRoom() != spawn_room)
				{
					available_TERMINAL_objectiveProps.Add(objProp);
				}
				else { if (DEBUG_TerminalSpam) { Debug.Log("Skipping ObjectiveProps inside spawn room: " + spawn_room.gameObject.name); } }
			}
		}

		// A lone target gets larger threat bumps for its room and neighbours than multiple targets
		// do.
		if (_numberToInteractWith == 1)
		{
			target_increase_min = 3;
			target_increase_max = 5;
			adjacent_increase_min = 1;
			adjacent_increase_max = 2;
		}

		
		// Example: 3 needed but 2 terminals found sets the count to 2, so IsComplete can still be
		// reached.
		if (available_TERMINAL_objectiveProps.Count < _numberToInteractWith)
		{		
			Debug.LogError ("Interact Objective [" + this + "] ran out of valid ObjectiveProps to place quest interactive props on!  "
									+ "It only found [" + available_TERMINAL_objectiveProps.Count + "] out of [" + _numberToInteractWith + "] needed.");
			Debug.LogError ("Forcing numberToCollect to match valid props count");
			_numberToInteractWith = available_TERMINAL_objectiveProps.Count;
		}



		List<Room> _TERMINAL_rooms = new List<Room>();		//This list will populate with the rooms each plant is spawned in.

		// Select ObjectiveProps from within the group we just created to be the spawn positions

		for (int i = 0; i < _numberToInteractWith; i++)
		{
			//pick a random objectiveProp we haven't already used from within the category of objectiveProps we need for the # plants
			int randomIndex = Random.Range(0, available_TERMINAL_objectiveProps.Count);

			
			// After each pick the generator is reseeded from the incrementing seed, so the next
			// index and the later threat rolls follow from that sequence.
			Random.seed = (int)seed;	seed += 1;

			if (DEBUG_TerminalSpam) Debug.Log("Chose random " + available_TERMINAL_objectiveProps[randomIndex] + ": index of " + randomIndex + " of " + available_TERMINAL_objectiveProps.Count);
			available_TERMINAL_objectiveProps[randomIndex].PickAnObjectiveProp();
			// This name is what save and load use to recognise the terminal.
			available_TERMINAL_objectiveProps[randomIndex].gameObject.name = "OBJECTIVE_TERMINAL_" + i;


			//get its InteractiveProp property:
			InteractiveProp prop = available_TERMINAL_objectiveProps[randomIndex].interactiveProp;
			
			// The ObjectiveProp is still removed below when it has no InteractiveProp, so that
			// slot is consumed without adding a target.
			if (prop)
			{
				Room propsRoom = prop.GetRoom();
				if (DEBUG_TerminalSpam) Debug.Log("Found interactive prop: " + prop);
				_targetInteractives.Add(prop);

				//update the befuddle field for all containing AccessConsole components
				PlayerAccessConsole_Controller[] accessConsoles = prop.gameObject.GetComponentsInChildren< PlayerAccessConsole_Controller >(true);
				foreach (PlayerAccessConsole_Controller ui in accessConsoles)
					ui.isQuestPAC = true;

				_TERMINAL_rooms.Add(propsRoom);

				//attach our override:
				prop.AddListener(this);

				propsRoom.AddDiscoverListener(prop.gameObject);

				propsRoom.SetContainsObjective(true);
				
				
				
				//and add it to the Used Props list so that we don't potentially pick the same ObjectiveProp more than once:
				available_TERMINAL_objectiveProps[randomIndex].isUsed = true;
				available_TERMINAL_objectiveProps[randomIndex].CanBeReplaced = false;
				
				//fill out the QuestProp data if there is one:
				QuestProp questProp = prop.GetComponent<QuestProp>();
				if (questProp)
				{
					// Only non-empty overrides are written, with the first letter capitalised.
					if(InteractObject_Action != string.Empty)
						questProp.InteractionWord = TextFormatter.CapitalizeFirst(InteractObject_Action);

					if(InteractObject_Name != string.Empty)
						questProp.ObjectName = TextFormatter.CapitalizeFirst(InteractObject_Name);
				}
			}
			else
			{
				if (DEBUG_TerminalSpam) Debug.LogError("Chose terminal: " + available_TERMINAL_objectiveProps[randomIndex].gameObject.name + " but it has no InteractiveProp component!");
			}

			//get rid of the already chosen ObjectiveProp
			available_TERMINAL_objectiveProps.RemoveAt(randomIndex);
		}

		//attach target triggering event if any
		if (InteractObject_Event)
		{
			AttachInteractEvent(InteractObject_Event);
			InteractObject_EventOverride = true;
		}

		//Spawn markers for targets
		foreach (InteractiveProp prop in _targetInteractives)
		{
			// Markers start disabled; discovery switches them to alerted and completion to
			// achieved.
			ObjectiveMarker marker = Object.Instantiate(Game.GetMiniMap().ObjectiveMarkerPrefab);
			marker.SetNode(prop.GetPrimaryNode());
			marker.SetDisabled();

			_targetMarkers.Add(prop, marker);
		}


		List<Room> _PLANT_fridge_adjacented = new List<Room>();

		//marked nodes around all plant containing Rooms now need to raise their threat values, if the adjacent Node is also marked, they can't raise their threat values
		foreach (Room _PLANT_room in _TERMINAL_rooms)
		{
			// Example: default bounds roll 2 or 3 for each target room, the single-target bounds 3
			// to 5; the roll happens before the reseed on the next line.
			_PLANT_room.AdjustThreatLevel(Random.Range(target_increase_min, target_increase_max + 1));
			Random.seed = (int)seed;	seed += 1;

			List<Room> linkedRooms = _PLANT_room.GetLinkedRooms();

			foreach (Room link in linkedRooms)
			{
				// Each neighbour is collected once and target rooms are excluded, so a room next
				// to two targets is raised only once.
				if ( !_PLANT_fridge_adjacented.Contains(link) && !_TERMINAL_rooms.Contains(link) )
				{
					_PLANT_fridge_adjacented.Add(link);
				}
			}

			if (DEBUG_threatSpam)
			{
				// DEBUG_threatSpam defaults to true, so room names get the threat suffix unless it
				// is turned off.
				_PLANT_room.name += "_PRI_THREAT_ " + _PLANT_room.GetThreat();
			}
		}
		
		foreach (Room adjacentRoom in _PLANT_fridge_adjacented)
		{
			Room fridged_room = adjacentRoom;
			foreach (Room _plant_room in _TERMINAL_rooms)
			{
				//Guarantee it wasn't added by our primaryActive search
				if (fridged_room == _plant_room)
				{
					fridged_room = null;
					break;
				}
			}
			
			//...but can only bump it up a little
			if (fridged_room)
			{
				// Default bounds give 0 or 1 extra threat to each neighbour, single-target bounds
				// 1 or 2.
				fridged_room.AdjustThreatLevel(Random.Range(adjacent_increase_min, adjacent_increase_max + 1));
				Random.seed = (int)seed;	seed += 1;

				if (DEBUG_threatSpam)
				{
					fridged_room.name += "_ADJ_THREAT_ " + fridged_room.GetThreat();
				}
			}
		}

		if (DEBUG_TerminalSpam) MonoBehaviour.print("Completed spawning Interact Quest Elements");
	}

	public virtual void AttachInteractEvent(GameObject @event)
	{
		// Each call replaces the trigger list rather than appending to it.
		InteractEvent_Triggers = new List<EventTrigger>();
		
		foreach (InteractiveProp terminal in _targetInteractives)
		{
			GameObject eventGO = Object.Instantiate(@event);
			eventGO.transform.parent = terminal.transform;
			eventGO.transform.localPosition = Vector3.zero;
			
			// The prefab must carry an EventTrigger; its events are copied onto a repeatable click
			// trigger on the terminal and the original is destroyed, so clicking the terminal is
			// what fires them.
			EventTrigger trigger = eventGO.GetComponent<EventTrigger>();
			EventTrigger_OnClick trigger_down = terminal.gameObject.AddComponent<EventTrigger_OnClick>();
			trigger_down.TriggeredEvent_Alt = trigger.TriggeredEvent_Alt;
			trigger_down.TriggeredEvent = trigger.TriggeredEvent;
			trigger_down.CanRepeat = true;
			InteractEvent_Triggers.Add(trigger_down);
			Object.Destroy(trigger);
			
			// Effects in the spawned event receive this objective and their own terminal.
			EventEffect_Objective_Interact[] effects = eventGO.GetComponentsInChildren<EventEffect_Objective_Interact>(true);
			foreach (EventEffect_Objective_Interact ui in effects)
			{
				ui.objective = this;
				ui.prop = terminal;
			}
		}
	}

	public virtual void OnDiscoveredProp(InteractiveProp prop)
	{
		// Only targets not yet completed switch their marker to alerted.
		if (_targetInteractives.Contains(prop) && !_activatedTargetInteractives.Contains(prop))
		{
			_targetMarkers[prop].SetAlerted();
		}
	}

	public override void OnInteractWithProp(InteractiveProp prop)
	{
		if (InteractObject_EventOverride) return;		//ignore all interact in favor of IEvent customInteractEvent target
		// Both checks stop non-targets and repeat interactions from counting twice.
		if (_targetInteractives.Contains(prop) && !_activatedTargetInteractives.Contains(prop))
		{
			_activatedTargetInteractives.Add(prop);
			_targetMarkers[prop].SetAchieved();
			Game.GetMission().UpdateStatus();
			prop.Objective_Shutdown();
		}
	}
	/// <summary>
	/// Unlike OnInteractWithProp there is no membership or repeat check, so every call adds to the
	/// activated count and the prop must already have a marker.
	/// </summary>
	public virtual void TargetInteractionComplete(InteractiveProp prop)
	{
		
		_activatedTargetInteractives.Add(prop);
		_targetMarkers[prop].SetAchieved();
		Game.GetMission().UpdateStatus();
		prop.Objective_Shutdown();
	}
	/// <summary>
	/// Complete once not failed and activated count reaches the target; a count clamped to 0 is
	/// complete at once. The result is cached in _isComplete.
	/// </summary>
	public override bool IsComplete() 
	{
		bool isComplete = false;
		
		if (!IsFailed())
		{
			if (_numberToInteractWith <= _activatedTargetInteractives.Count)
				isComplete = true;
		}
		_isComplete = isComplete;
		return isComplete; 
	}
	public override string GetProgressText()
	{
		string progressText = null;
		if (IsComplete())
			progressText += successColor;

		// Example: "1 / 2 terminals hacked", wrapped in the success colour once complete;
		// appending to the null start is allowed in C#.
		progressText += _activatedTargetInteractives.Count + " / " + _numberToInteractWith + " " + SubjectWord() + " " + ActionWord() + "ed";
		
		if (IsComplete())
			progressText += "</color>";
		
		return progressText;
	}

	public override void Log(MissionLogEntry logEntry)
	{
		// Example: "hacked 1 / 2 terminals", logged as a success only when complete.
		string ending = ActionWord() + "ed " + _activatedTargetInteractives.Count + " / " + _numberToInteractWith + " " + SubjectWord();
		if (IsComplete())
		{
			logEntry.AddMilestone(ending, MissionLogMilestone.MilestoneType.Success);
		}
		else
		{
			logEntry.AddMilestone(ending, MissionLogMilestone.MilestoneType.Failure);
		}
	}
	
	/// <summary>
	/// Destroys every surviving target object, then any ObjectiveMarker under this objective's
	/// GameObject.
	/// </summary>
	public override void CleanUp()
	{
		foreach (InteractiveProp terminal in _targetInteractives)
		{
			if (terminal)
			{
				Destroy(terminal.gameObject);
			}
		}

		//just to be sure...
		ObjectiveMarker[] markers = gameObject.GetComponentsInChildren<ObjectiveMarker>();
		foreach (ObjectiveMarker ui in markers)
			Destroy(ui.gameObject);
	}
}
