/*
 * Runs a bounty-hunt objective in which one unique encounter, chosen from the map theme, must be
 * beaten in combat. GenerateAdLibElements picks the encounter prefab. InitReward and
 * SpawnQuestElements both read that prefab, so they must run after it. SpawnQuestElements places
 * the encounter in a random eligible room, gives it a disabled minimap marker that follows it, and
 * raises threat in its room and in the linked rooms. Winning combat against that encounter
 * completes the objective, and losing to it fails the objective. Its position and state are saved
 * under BountyObjectiveData and restored onto the already spawned encounter.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class Objective_Assassinate : MissionObjective
{
	/* **********************************
	 * Target Related Variables
	 * ***********************************/
	protected Enemy_AI_Explore _targetEncounter;
	public Enemy_AI_ExploreData targetData;
	public QuestEncounter _targetEncounterPrefab;
	protected ObjectiveMarker _targetMarker;

	private int target_threat;

	private int adjacent_increase_min = 2;
    private int adjacent_increase_max = 3;

    private bool DEBUG_threatSpam = true;
	
	public string Target_NameLong = string.Empty;
	public string Target_BattleName = string.Empty;


	public override void InitReward(Mission m)
	{
		XpReward = 0.15f;
		CredReward = ItemGenerator.GetInstance().GetRetailCostForItem(m.GetEffectiveDifficulty());
		// Random.Range on ints excludes its maximum, so this adds a multiple of 5 from 0 up to 5
		// times rewardMultiplier; a multiplier of 2 adds 0, 5 or 10.
		CredReward += (5*Random.Range(0, _targetEncounterPrefab.rewardMultiplier+1));

		ModifyReward();
	}

	public override PrimaryObjectiveType GetObjectiveType()
	{
		return PrimaryObjectiveType.Assassinate;
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{
		// Seeding from objectiveSeed makes the same objective pick the same unique encounter on
		// every run.
		Random.seed = (int) objectiveSeed;
		_targetEncounterPrefab = AdLibber.GetUniqueEncounter(theme);
	}

	public override string ActionWord()
	{
		return "eliminate";
	}

	public override string SubjectWord()
	{
		return "target";
	}

	public override string ArticleWord()
	{
		return "the ";
	}

	public override string TypeWord()
	{
		return "bounty Hunt";
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string description = string.Empty;
		description += assigningFaction.Name + " asks that you " + ActionWord() + " " + ArticleWord() + SubjectWord() + ". ";
		description += targetFaction.Name + " has stationed them at " + map.DisplayName + ".";
		return description;
	}

	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
	{
		string debrief = string.Empty;
		float rando = Random.value;
		if (passed)
		{
			// Custom debriefing text, when set, replaces the stock faction line entirely.
			if (_debriefing_win!=string.Empty)
			{
				return _debriefing_win;
			}

			debrief += "<color=#72caee>" + assigningFaction.Name + ":</color> Much appreciated, crawler.";
		}
		else
		{
			if (_debriefing_fail!=string.Empty)
			{
				return _debriefing_fail;
			}

			debrief += "<color=#72caee>" + assigningFaction.Name + ":</color> If your failure doesn't keep you up at night, maybe our bounty hunters will.";			
		}
		return debrief;
	}

	public override MissionObjectiveData SerializeTypeSpecific(MissionObjectiveData data)
	{
		// targetData is only created in SpawnQuestElements, so nothing is written before the
		// target has been spawned.
		if (targetData != null)
		{
			Enemy_AI_ExploreData expData = new Enemy_AI_ExploreData();
			expData.MobTag = targetData.MobTag;
			
			// The Unity object test is false once the encounter has been destroyed, so a defeated
			// target is saved as not alive.
			if (_targetEncounter)
			{
				expData.IsAlive = true;
				expData.x = _targetEncounter.transform.position.x;
				expData.y = _targetEncounter.transform.position.y;
				expData.z = _targetEncounter.transform.position.z;
				expData.isPrimed = _targetEncounter.isPrimed;
				expData.isActive = _targetEncounter.isActive;
                expData.IsHiding = _targetEncounter.IsHiding;
            }
			else
				expData.IsAlive = false;
			
			data.BountyObjectiveData = expData;
		}
		return data;
	}

	public override void LoadFromTypeSpecific(MissionObjectiveData data)
	{
		if (targetData != null)
		{
			Enemy_AI_ExploreData obtData = data.BountyObjectiveData as Enemy_AI_ExploreData;
			if (obtData != null)
			{
				if (!obtData.IsAlive)
				{
					// _targetEncounter must already exist here, which means SpawnQuestElements has
					// to run before loading.
					_targetEncounter.Destruct();
					targetData.IsAlive = false;
				}//if
				else
				{
					_targetEncounter.LoadFrom(obtData);
				}
			}//if
		}//if
	}

	
	public override void SpawnQuestElements(Map map)
	{
		Random.seed = (int)objectiveSeed;
		
		Room server = map.GetServerRoom();
		
		List<Room> rooms = new List<Room>();
		
		Room currentRoom = map.GetPlayerSpawnNode().GetRoom();
		
		NavNode obtSpawnLoc = null;
		
		foreach (Room r in map.GetRooms())
		{
			// The target never spawns in the player's spawn room, the server room, a hallway or a
			// room not flagged as good for objectives.
			if (r && r!=currentRoom && r != server && !r.isHallway && r.Properties.GoodForObjectives == true)
			{
				rooms.Add(r);
			}//if
		}//for

		
		if (rooms.Count <= 0)
		{
			Debug.Log("Something broke and no valid rooms could be found");
			List<NavNode> objectiveNodes = Game.GetMap().GetGoodObjectivesNodesFor(GetObjectiveType());

			while (obtSpawnLoc == null && objectiveNodes.Count>0)
			{
				obtSpawnLoc = objectiveNodes[Random.Range(0, objectiveNodes.Count-1)];
				// The generator is reseeded from seed and seed is advanced on every attempt, so
				// each retry draws a different node.
				Random.seed = (int)seed;
				seed += 1;
				// Occupied nodes and nodes carrying a door prefab are dropped, and the loop
				// continues until a node is kept or the list runs out.
				if (obtSpawnLoc.IsOccupied() || obtSpawnLoc.DoorPrefab)
				{
					objectiveNodes.Remove(obtSpawnLoc);
					obtSpawnLoc = null;
				}
			}//while

			if (obtSpawnLoc == null)
				Debug.LogError("No empty Objective NavNodes found to place assassinate objective target!");
		}
		else
		{
			// Reseeding before both the room draw and the node draw makes each choice depend only
			// on objectiveSeed and the list sizes.
			Random.seed = (int)objectiveSeed;
			
			Room r = rooms[Random.Range(0, rooms.Count)];
			
			List<NavNode> spawnNodes = r.GetMobSpawnNodes();
			
			Random.seed = (int)objectiveSeed;
			
			obtSpawnLoc = spawnNodes[Random.Range(0, spawnNodes.Count)];
		}
		
		_targetEncounter = MobPlacer.SpawnEncounter(_targetEncounterPrefab.encounter, obtSpawnLoc, string.Empty, _targetEncounterPrefab.encounter.BattleroomOverride, _targetEncounterPrefab.encounter.BattleMusicOverride);
		_targetEncounter.CreateDiscoveryShout(Target_BattleName, Storyteller.GetInstance().GetBountyShout(_targetEncounterPrefab.gameObject));
		_targetEncounter.useMiniMapMarker = false;
		
		_targetEncounter.name = "Assassinate Target";

		_targetEncounter.transform.parent = this.transform;

        if (Target_BattleName!=string.Empty)
            _targetEncounter.SetNameOverride(Target_BattleName);

        targetData = new Enemy_AI_ExploreData();
		// The tag is built from the original mission seed, so seed 1234 gives
		// OBJECTIVE_BOUNTY_1234 on every run of that mission.
		targetData.MobTag = "OBJECTIVE_BOUNTY_" + _mission.GetOriginalMissionSeed();
		targetData.IsAlive = true;

		// The marker starts disabled and follows the target. OnExploreTurnOver or RevealMarkers
		// switches it to alerted, and a win switches it to achieved.
		_targetMarker = Object.Instantiate(Game.GetMiniMap().ObjectiveMarkerPrefab);
		_targetEncounter.SetMyMarker(_targetMarker.gameObject);
		FollowTransform ft = _targetMarker.gameObject.AddComponent<FollowTransform>();
		ft.targetTransform = _targetEncounter.transform;
		Game.GetMiniMap().AddTile(_targetMarker.gameObject);
		_targetMarker.SetDisabled();
		
		Room spawnNodeRoom = obtSpawnLoc.GetRoom();
		spawnNodeRoom.SetThreatLevel(target_threat);
		if (DEBUG_threatSpam)
			spawnNodeRoom.name += "_PRI_THREAT_ " + spawnNodeRoom.GetThreat();
		
		spawnNodeRoom.SetContainsObjective(true);

		foreach(Room adj in spawnNodeRoom.GetLinkedRooms())
		{
			// With the bounds 2 and 3 and an exclusive maximum, each linked room gains 2 or 3
			// threat; seed is then advanced so that the next room draws afresh.
			adj.AdjustThreatLevel(Random.Range(adjacent_increase_min, adjacent_increase_max+1));

			Random.seed = (int)seed;
			seed += 1;

			if (DEBUG_threatSpam)
				adj.name += "_ADJ_THREAT_ " + adj.GetThreat();
		}



	}

	public override void OnPlayerWinCombat(Enemy_AI_Explore mob)
	{
		// This is a reference comparison, so only the spawned target counts; other mobs beaten
		// during the mission are ignored.
		if (mob == _targetEncounter)
		{
			Complete();
			_targetMarker.SetAchieved();
		}
	}

	public override void OnPlayerLoseCombat(Enemy_AI_Explore mob)
	{
		if (mob == _targetEncounter)
		{
			Fail();
		}
	}

	public override void OnExploreTurnOver()
	{
		if (_targetEncounter != null)
		{
			_targetMarker.transform.position = _targetEncounter.transform.position;

			if (_targetMarker.GetState() == ObjectiveMarker.State.Disabled)
			{
				// The marker becomes alerted the first turn the player stands in the same room as
				// the target.
				if (PlayerControl.GetCurrentNavNode().GetRoom() == _targetEncounter.GetRoom())
				{
					_targetMarker.SetAlerted();
				}
			}
		}
	}

	public override void RevealMarkers()
	{
		if (_targetMarker)
		{
			_targetMarker.SetAlerted();
		}
	}

	public override bool IsComplete()
	{
		// A failed objective reports not complete and also clears _isComplete, so later calls stay
		// false.
		bool isComplete = false;

		if (!IsFailed())
		{
			if (_isComplete)
				isComplete = true;
		}

		_isComplete = isComplete;

		return isComplete;
	}

	public override string GetProgressText()
	{
		// Concatenating onto null gives an empty start in C#. The battle name is preferred over
		// the long name whenever it is set.
		string outStr = null;
		if (IsComplete())
		{
			if (Target_BattleName!=string.Empty)
				outStr += "<color=#76EE38>" + Target_BattleName + " defeated</color>";
			else
				outStr += "<color=#76EE38>" + TextFormatter.CapitalizeFirst(Target_NameLong) + " defeated</color>";
		}
		else
		{
			if (Target_BattleName != string.Empty)
				outStr += "Defeat " + Target_BattleName;
			else
				outStr += "Defeat the " + Target_NameLong;
		}
		return outStr;
	}

	public override void Log(MissionLogEntry logEntry)
	{
		if (IsComplete())
		{
			// Both branches log the same text and differ only in whether the milestone is a
			// success or a failure.
			logEntry.AddMilestone("Defeated " + _targetEncounterPrefab.DisplayName, MissionLogMilestone.MilestoneType.Success);
		}
		else
		{
			logEntry.AddMilestone("Defeated " + _targetEncounterPrefab.DisplayName, MissionLogMilestone.MilestoneType.Failure);
		}
	}

	public override void CleanUp()
	{
		if (_targetEncounter != null)
		{
			GameObject.Destroy(_targetEncounter.gameObject);
		}

		if (_targetMarker != null)
		{
			GameObject.Destroy(_targetMarker.gameObject);
		}

	}
}
