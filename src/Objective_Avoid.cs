/*
 * Runs an avoidance objective in which the player must interact with one quest prop without
 * entering combat with any of several minor encounters. GenerateAdLibElements picks the prop, the
 * encounter prefab and the encounter count. SpawnQuestElements places the prop first, because
 * SpawnEncounters reads the prop's room to keep encounters out of it. The prop reports back
 * through AddListener into OnInteractWithProp, which completes the objective. Entering combat with
 * a tracked encounter before that interaction fails it. Each encounter carries a minimap marker
 * that OnExploreTurnOver moves to follow it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Objective_Avoid : MissionObjective
{
	
	/* **********************************
	 * Target Related Variables
	 * ***********************************/
	
	protected List<AvoidEncounter> _targets;
	protected QuestEncounter _targetEncounterPrefab;

	protected int _numberOfAvoidEncounters = 0;
	
	protected QuestProp _targetInteractivePrefab;
	protected InteractiveProp _targetInteractive;
	protected ObjectiveMarker _interactiveMarker;
	protected bool _interactComplete = false;

	private int MIN_TO_AVOID = 3;
	private int MAX_TO_AVOID = 5;
	
	public Objective_Avoid()
	{
		_targets = new List<AvoidEncounter>();
	}
	
	public override void InitReward(Mission m)
	{
		XpReward = 0.1f;
		CredReward = 100;
	}
	
	public override PrimaryObjectiveType GetObjectiveType()
	{
		return PrimaryObjectiveType.Avoid;
	}
	
	public override void GenerateAdLibElements(MapTheme theme)
	{
		_targetEncounterPrefab = AdLibber.GetMinorEncounter(theme);
		// Random.Range on ints excludes its maximum, so with bounds 3 and 5 this yields 3 or 4
		// encounters.
		_numberOfAvoidEncounters = Random.Range(MIN_TO_AVOID, MAX_TO_AVOID);
		
		_targetInteractivePrefab = AdLibber.GetInteractive(theme);
	}
	
	
	public override string ActionWord()
	{
		return "evade";
	}
	
	public override string SubjectWord()
	{
		return "Grus";
	}

	public override string ArticleWord()
	{
		return string.Empty;
	}

	public override string TypeWord()
	{
		return "avoidance";
	}
	
	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string description = string.Empty;

		float rando = Random.value;
		// Random.value selects one of three templates: up to 0.33 gives the first, up to 0.66 the
		// second, and above that the third, so 0.5 gives the second.
		if (rando <= 0.33f)
		{
			description += "Get to the doodads " + map.DisplayName + " without getting caught by the " + SubjectWord() + " " + targetFaction.Name + " put there.";
			description += " " + assigningFaction.Name + " will pay handsomely.";
		}
		else if (rando <= 0.66f)
		{
			// This reads _targetInteractivePrefab, so GenerateAdLibElements must have run before
			// the description is built.
			description += "Somewhere on " + map.DisplayName + " is a doodad that " + assigningFaction.Name + " needs you to " + _targetInteractivePrefab.InteractionWord +"."; 
			description += " " + targetFaction.Name + " has stationed " + SubjectWord() + " there to stop you." + "  Don't let them.";
		}
		else
		{
			description += "spank the doodad on " + map.DisplayName + " for " + targetFaction.Name + ".";
			description += " Don't let " + targetFaction.Name + "'s " + SubjectWord() + " catch you doing it.";
		}
		return description;
	}

	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
	{
		string debrief = string.Empty;

		float rando = Random.value;
		if (passed)
		{
			// These lines use bracketed colour tags closed by [-], and the same three-way split on
			// rando as in the description.
			if (rando <= 0.33f)
				debrief += "[72caee]" + assigningFaction.Name + ":[-] That could have gone badly, crawler, but we're glad you made it.  For our sake.";
			else if (rando <= 0.66f)
				debrief += "[72caee]" + assigningFaction.Name + ":[-] Not a single one of those " + SubjectWord() + " got at you, eh?  Well done, crawler.";
			else
				debrief += "[72caee]" + assigningFaction.Name + ":[-] Nice job, crawler.  You can expect to hear from us soon.";
		}
		else
		{
			if (rando <= 0.33f)
				debrief += "[72caee]" + assigningFaction.Name + ":[-] What hurts more, crawler?  Getting beat by a few " + SubjectWord() + ", or not getting a paycheck?";
			else if (rando <= 0.66f)
			{
				debrief += "[72caee]" + assigningFaction.Name + ":[-] ...";
				debrief += "\n[dddddd]~~Disconnected~~[-]";
			}
			else
			{
				debrief += "[72caee]" + assigningFaction.Name + ":[-] These things are difficult, crawler.  We understand...";
				debrief += "\n[72caee]" + assigningFaction.Name + ":[-] ...";
				debrief += "\n[72caee]" + assigningFaction.Name + ":[-] Don't call.";
				debrief += "\n[feaf35]" + targetFaction.Name + ":[-] Us neither.";
			}
		}
		return debrief;
	}

	public override void SpawnQuestElements(Map map)
	{
		SpawnInteractive(map);		
		SpawnEncounters(map);
	}
	
	private void SpawnInteractive(Map map)
	{
		QuestProp questProp = Object.Instantiate(_targetInteractivePrefab);
		InteractiveProp prop = questProp.GetComponent<InteractiveProp>();
		if (prop != null)
		{
			// Registering as listener routes interactions with the prop to OnInteractWithProp;
			// _targetInteractive is only set when the prop has an InteractiveProp component.
			prop.AddListener(this);
			_targetInteractive = prop;
		}
		
		List<ObjectiveProp> possibleObjectivePlaceholders = map.GetObjectivePropsFor(GetObjectiveType());
		
		
		List<ObjectiveProp> candidateClosets = new List<ObjectiveProp>();
		
		foreach (ObjectiveProp closet in possibleObjectivePlaceholders)
		{
			// Only placeholders that the prop reports it can sit on are kept as candidates.
			if (_targetInteractivePrefab.CanBePlacedOn(closet))
			{
				candidateClosets.Add(closet);
			}
		}
		
		if (candidateClosets.Count < 1)
		{
			Debug.LogError("Avoid Objective [" + this + "] couldn't find a valid ObjectiveProp to place its quest interactive prop on!");
		}
		else
		{
			int index = Random.Range(0, candidateClosets.Count);
			candidateClosets[index].PlaceProp(questProp.gameObject);
			// The chosen placeholder is flagged as not replaceable after the prop is placed on it.
			candidateClosets[index].CanBeReplaced = false;
			candidateClosets.RemoveAt(index);
		}		
		
		// The prop's marker sits 3 units above the prop and is alerted at once, so the goal is
		// visible from the start.
		ObjectiveMarker mapTile = Object.Instantiate(Game.GetMiniMap().ObjectiveMarkerPrefab);
		mapTile.transform.position = _targetInteractive.transform.position;
		Vector3 tilePosition = mapTile.transform.position;
		tilePosition.y = tilePosition.y + 3;
		mapTile.transform.position = tilePosition;
		mapTile.transform.parent = this.transform;
		mapTile.SetAlerted();
		_interactiveMarker = mapTile;
		
		// Every room on the route from the player's spawn room to the prop's room gains 1 threat.
		List<Room> crawl = map.GetRoomsBetween(map.GetPlayerSpawnNode().GetRoom(), prop.GetRoom());
		float apply = 0.5f;
		foreach (Room room in crawl)
		{
			room.AdjustThreatLevel(1);
			apply += 0.5f;
		}
	}
	
	private void SpawnEncounters(Map map)
	{
		for (int i = 0; i < _numberOfAvoidEncounters; i++)
		{
			NavNode targetNode = null;
			
			// The node list is fetched anew for each encounter, so a node rejected for one
			// encounter is still a candidate for the next.
			List<NavNode> objectiveNodes = Game.GetMap().GetGoodObjectivesNodesFor(GetObjectiveType());
			
			while (targetNode == null && objectiveNodes.Count > 0)
			{
				targetNode = objectiveNodes[Random.Range(0, objectiveNodes.Count-1)];
				
				// Nodes in the prop's room are discarded, which keeps every encounter out of the
				// goal room.
				if (targetNode.GetRoom() == _targetInteractive.GetRoom())
				{
					objectiveNodes.Remove(targetNode);
					targetNode = null;
				}
			}//while
			
			if (targetNode == null)
				Debug.LogError("No empty Objective NavNodes found to place avoidance objective target!");
			
			
			AvoidEncounter encounter = new AvoidEncounter();
			encounter.Encounter = MobPlacer.SpawnEncounter(_targetEncounterPrefab.encounter, targetNode, string.Empty, _targetEncounterPrefab.encounter.BattleroomOverride, _targetEncounterPrefab.encounter.BattleMusicOverride);
			encounter.Encounter.name = "Avoid Encounter";
			encounter.Encounter.transform.parent = this.transform;
			
			encounter.Marker = Object.Instantiate(Game.GetMiniMap().ObjectiveMarkerPrefab);
			encounter.Marker.transform.parent = this.transform;
			encounter.Marker.transform.position = encounter.Encounter.transform.position;
			Vector3 markerPosition = encounter.Marker.transform.position;
			markerPosition.y = markerPosition.y + 3;
			encounter.Marker.transform.position = markerPosition;
			// Encounter markers start as located instead of alerted, which sets them apart from
			// the goal marker.
			encounter.Marker.SetLocated();
			
			_targets.Add(encounter);
		}
	}
	
	public override void OnPlayerEnterCombat(Enemy_AI_Explore mob)
	{
		// Only entering combat, not losing it, triggers failure, and only before the prop is used
		// and while the objective has not failed; UpdateStatus passes the change on to the
		// mission.
		if (!_interactComplete && !IsFailed())
		{
			foreach (AvoidEncounter encounter in _targets)
			{
				if (mob == encounter.Encounter)
				{
					Fail();
					Game.GetMission().UpdateStatus();
					break;
				}
			}//foreach
		}
	}
	
	public override void OnInteractWithProp(InteractiveProp prop)
	{
		if (!_interactComplete && !IsFailed())
		{
			// A reference check ensures that interacting with any other prop does not count.
			if (_targetInteractive == prop)
			{
				_interactComplete = true;
				_interactiveMarker.SetAchieved();
				Game.GetMission().UpdateStatus();
			}
		}
	}
	
	public override void OnExploreTurnOver()
	{
		foreach (AvoidEncounter e in _targets)
		{
			// A destroyed encounter tests as null, so its marker stays where it was last placed.
			if (e.Encounter != null)
			{
				e.Marker.transform.position = e.Encounter.transform.position;
				Vector3 markerPosition = e.Marker.transform.position;
				markerPosition.y = markerPosition.y + 3;
				e.Marker.transform.position = markerPosition;
			}
		}
	}
	
	public override bool IsComplete()
	{
		bool isComplete = false;
		
		// Failure takes priority: once failed, this reports false and clears _isComplete even if
		// the prop was used.
		if (!IsFailed())
		{
			if (_interactComplete)
				isComplete = true;
		}
		
		_isComplete = isComplete;
		
		return isComplete;
	}
	
	public override string GetProgressText()
	{
		string outStr = null;
		if (IsComplete())
		{
			// Green marks a completed objective and red a failed one; an objective still in
			// progress gets no colour prefix.
			outStr += "[76EE38]";
		}
		else if (IsFailed())
		{
			outStr += "[EE3636]";
		}
		
		outStr += "- spanked the doodad";
		outStr += "\n- " + TextFormatter.CapitalizeFirst(ActionWord()) + " " + SubjectWord();
		if (IsComplete())
			outStr += "[-]";
		
		return outStr;
	}
	
	public override void CleanUp()
	{
		foreach (AvoidEncounter encounter in _targets)
		{
			if (encounter.Encounter != null)
			{
				GameObject.Destroy(encounter.Encounter.gameObject);
			}
			
			if (encounter.Marker != null)
			{
				GameObject.Destroy(encounter.Marker.gameObject);
			}
		}
		
		if (_targetInteractive != null)
		{
			GameObject.Destroy(_targetInteractive.gameObject);
		}
		
		// Make sure the map tile is deleted!
		if (_interactiveMarker != null)
		{
			GameObject.Destroy(_interactiveMarker.gameObject);
		}
	}
}

[System.Serializable]
public class AvoidEncounter
{
	public Enemy_AI_Explore Encounter;
	public ObjectiveMarker Marker;
}
