/*
 * Sets up a mission objective that requires defeating a random number of copies of one minor
 * encounter. GenerateAdLibElements picks the encounter and the count, InitReward prices the job
 * from that count, and SpawnQuestElements places each copy on a free objective node with its own
 * minimap marker, storing the pair in _targets. Combat wins remove the matching pair and raise
 * _numberExterminated, which IsComplete, GetProgressText and Log compare with the target count. At
 * each turn end, markers follow their encounters and light up when the player enters an
 * encounter's room.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Objective_Exterminate : MissionObjective
{
    /// <summary>
    /// Encounter and marker pairs still to be defeated; a pair leaves the list when its encounter
    /// is beaten.
    /// </summary>
    protected List< ExterminateTarget > _targets;
    public QuestEncounter _targetEncounterPrefab;
    public int _numberToExterminate;
    
    private int _numberExterminated;
    
    /// <summary>
    /// Bounds for the random target count; MAX also caps the random credit bonus in InitReward.
    /// </summary>
    private int MIN_TO_EXTERMINATE=3;
    private int MAX_TO_EXTERMINATE=6;
    
    private bool DEBUG_DoExterminateSpam=false;
    
    public string Target_NameLong="";
    public string Target_Name="";
    
    public Objective_Exterminate()     {
        _targets = new List< ExterminateTarget >();
    }
    
    public override void InitReward(Mission m)
    {
        // Experience grows by 0.005 per target: with 4 targets this is 0.15 + 0.02 = 0.17. If the
        // count is still 0, only the 0.15 base applies.
        XpReward = 0.15f + 1f*0.005f * _numberToExterminate;
        CredReward = ItemGenerator.GetInstance().GetRetailCostForItem (m.GetEffectiveDifficulty());
        // Integer Random.Range excludes its upper bound, so this adds 5 times a value from 0 to 6,
        // that is 0 to 30 credits.
        CredReward += 5*UnityEngine.Random.Range(0,MAX_TO_EXTERMINATE+1);
        
        ModifyReward();
    }

	public override PrimaryObjectiveType GetObjectiveType()
	{
		return (PrimaryObjectiveType.Exterminate);
	}
	
	public override void GenerateAdLibElements(MapTheme theme)
	{
		// Picks the encounter prefab to copy, then a count from Random.Range(3, 6), which as an
		// integer range yields 3, 4 or 5.
		_targetEncounterPrefab = AdLibber.GetMinorEncounter(theme);
        
        // Rando
        _numberToExterminate = UnityEngine.Random.Range(MIN_TO_EXTERMINATE,MAX_TO_EXTERMINATE);
	}
	
	// Display text
	public override string ActionWord(){        return ("eradicate");    }
    public override string SubjectWord(){        return ("baddies");    }
	public override string ArticleWord(){        return ("some");    }
	public override string TypeWord(){        return ("extermination");    }

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m){
		string desc="";
		float mod = UnityEngine.Random.value;
		
		desc += TextFormatter.CapitalizeFirst(map.DisplayName) + " is overrun with "+ArticleWord ()+SubjectWord()+".";
		
		desc += " "+assigningFaction.Name + " is losing productivity to these things, and suspects that " + targetFaction.Name + " might be attempting sabotage."; 
		
		desc += " "+TextFormatter.CapitalizeFirst(ActionWord ())+" them.";

		return(desc);
	}


	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m){
		string deb="";
		float mod = UnityEngine.Random.value;
		

		if (passed){
			// A preset debriefing text replaces the generated line for that outcome.
			if (_debriefing_win!=""){
				return (_debriefing_win);
			}
			deb += "<color=#72caee>"+assigningFaction.Name +":</color> We're glad to have those "+SubjectWord()+" gone, crawler.  Much appreciated.";
		}
		else{
			if (_debriefing_fail!=""){
				return (_debriefing_fail);
			}
			deb += "<color=#72caee>"+assigningFaction.Name +":</color> Couldn't handle a few "+SubjectWord()+", eh crawler?  We'll write that down.";
		}

		return(deb);
	}
	
	public override void SpawnQuestElements(Map map)
	    {
		// Each pass rebuilds the candidate list, so occupancy is checked again after earlier
		// copies have been placed.
		for (int spam = 0; spam<_numberToExterminate; spam++)
		{
			NavNode target_node = null;
	        List< NavNode > possible_nodes = Game.GetMap().GetGoodObjectivesNodesFor(GetObjectiveType());
	        
	        List<NavNode> possible_exterm_nodes = new List<NavNode>();	
	        
	        if (DEBUG_DoExterminateSpam) Debug.Log ("All Nodes: "+possible_nodes.Count);
	        // Occupied nodes and nodes that carry a door prefab are excluded from the candidates.
	        foreach (NavNode n in possible_nodes)
	        {
	            if (n.IsOccupied())
	            {
	                if (DEBUG_DoExterminateSpam) Debug.Log ("Discarding node: "+target_node+" - node is occupied");
	            }
	            else
	            if (n.DoorPrefab)
	            {
	                if (DEBUG_DoExterminateSpam) Debug.Log ("Discarding node: "+target_node+" - node is potential door");
	            }
	            else
	            {
	                possible_exterm_nodes.Add (n);
	            }
	        }
	       
	        if (possible_exterm_nodes.Count > 0)
	            target_node = possible_exterm_nodes[UnityEngine.Random.Range(0,possible_exterm_nodes.Count)];
	        else
	            Debug.LogError("No empty Objective NavNodes found to place extermination objective target!");
	            
	        ExterminateTarget forThisExterminate = new ExterminateTarget();
	        
			// Every copy is spawned from the same prefab encounter with its battle room and music
			// overrides, and both the copy and its marker are parented under this objective.
			forThisExterminate.Encounter = MobPlacer.SpawnEncounter(_targetEncounterPrefab.encounter, target_node,"",_targetEncounterPrefab.encounter.BattleroomOverride,_targetEncounterPrefab.encounter.BattleMusicOverride);
	        forThisExterminate.Encounter.gameObject.name = "Exterminate Target";
	        forThisExterminate.Encounter.transform.parent=transform;
	        
	        forThisExterminate.Marker = GameObject.Instantiate(Game.GetMiniMap().ObjectiveMarkerPrefab);
	        forThisExterminate.Marker.transform.parent=transform;
	        forThisExterminate.Marker.transform.position = forThisExterminate.Encounter.transform.position;
	        
	        // Fly it high
	        forThisExterminate.Marker.transform.position = new Vector3(forThisExterminate.Marker.transform.position.x,forThisExterminate.Marker.transform.position.y+3,forThisExterminate.Marker.transform.position.z);

			// The marker sits 3 units above the encounter in the disabled state until
			// OnExploreTurnOver finds the player in the encounter's room.
			forThisExterminate.Marker.SetDisabled();

	        _targets.Add (forThisExterminate);
	    	}
    }

	public override void OnPlayerWinCombat(Enemy_AI_Explore mob)
	{
		// Only the first pair whose encounter is this mob counts, and it is removed after the loop
		// because removing from a list inside its own foreach throws.
		ExterminateTarget remove=null;
		foreach (ExterminateTarget e in _targets)
		{
			if (mob==e.Encounter)
			{
				_numberExterminated++;
				e.Marker.SetAchieved();
				remove = e;
				break;
			}
		}

		if (remove!=null) _targets.Remove (remove);
	}

	public override void OnExploreTurnOver()
	{
		foreach( ExterminateTarget e in _targets)
		{
			// A destroyed Unity object compares equal to null, so encounters gone from the scene
			// are skipped.
			if (e.Encounter!=null)
			{
				// Re-syncing each turn keeps the marker over the encounter wherever it now stands.
				e.Marker.transform.position = e.Encounter.transform.position;

				if (e.Marker.GetState()==ObjectiveMarker.State.Disabled && PlayerControl.GetCurrentNavNode().GetRoom()==e.Encounter.GetRoom())
				{
					e.Marker.SetAlerted();
				}
			}
		}

	}

	public override bool IsComplete()
	{
		bool ret=false;
		// A failed objective never reports complete, even with enough kills; the result is cached
		// in _isComplete.
		if (!IsFailed())
		if (_numberExterminated>=_numberToExterminate) ret=true;
		
		_isComplete=ret;
		
        return ret;
	}
	
	public override string GetProgressText()
	{

		string text = "";
        // Example: 2 of 4 gives "- 2 / 4 baddies exterminated"; at 4 of 4 the same line is wrapped
        // in successColor and a closing tag.
        if (_numberExterminated >= _numberToExterminate)
            text += successColor;
        
        text += "- "+_numberExterminated+" / "+_numberToExterminate+" "+SubjectWord()+" exterminated";
		
		if (_numberExterminated>=_numberToExterminate) text+="</color>";

		return (text);
	}

	public override void Log(MissionLogEntry logEntry)
	{
		string msg = "Exterminated "+_numberExterminated+" / "+_numberToExterminate+" "+SubjectWord();
		// Records the kill tally as a success milestone if complete and as a failure milestone
		// otherwise.
		if (IsComplete()) logEntry.AddMilestone(msg, MissionLogMilestone.MilestoneType.Success);
		else logEntry.AddMilestone(msg, MissionLogMilestone.MilestoneType.Failure);
	}
		
	public override void CleanUp()
	{
		// Destroys the encounters and markers of the pairs still held in _targets.
		foreach (ExterminateTarget e in _targets)
		{
			if (e.Encounter!=null) {
				Destroy(e.Encounter.gameObject);
			}
			if (e.Marker!=null)
			{
				Destroy(e.Marker.gameObject);
			}
		}
	}
	
}

/// <summary>
/// Pairs one spawned encounter with the minimap marker that tracks it.
/// </summary>
[System.Serializable]
public class ExterminateTarget
{
	public Enemy_AI_Explore Encounter;
	
	public ObjectiveMarker Marker;
}
