/*
 * Holds a save's story state: string-keyed integer flags, the static missions on offer, the names
 * of finished static missions, and story arcs with each arc's recorded results.
 * UpdateCompletedMissions uses the finished names to prune the offered list, and
 * GetStaticMissions, Complete and Deserialize all run it. NewStoryArcResult appends a result and
 * marks the arc in progress or finished, while SpawnEvents picks from in-progress and newly drawn
 * arcs to spawn events on a mission's map. Serialize and Deserialize turn this state into
 * StoryProgressionData by names and titles and back, and LoadFrom builds a fresh component from
 * such data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class StoryProgression : MonoBehaviour
{
	[Serializable]
	public class StoryFlag
	{
		public string Key;

		public int Value;

		public StoryFlag()
		{
			Key = string.Empty;
		}
	}

	/// <summary>
	/// Upper limit on arcs in progress in SpawnEvents, and also the divisor in both of its continue
	/// chances.
	/// </summary>
	[NonSerialized]
	private static int MAX_ARCS_IN_PROGRESS = 5;

	public bool DEBUG_EnableTestChamber = true;

	public Mission testChamber;

	public bool DEBUG_EnableStoryProgression = true;

	public bool DEBUG_PrintKeyLogic = false;

	/// <summary>
	/// Searched in order; null entries are skipped, and with duplicate keys only the first entry is
	/// read or changed.
	/// </summary>
	public List<StoryFlag> StoryFlags = new List<StoryFlag>();

	private List<StoryArc> _inProgressStoryArcs = new List<StoryArc>();

	private List<StoryArc> _completedStoryArcs = new List<StoryArc>();

	/// <summary>
	/// Maps an arc title to its results, in the order NewStoryArcResult received them.
	/// </summary>
	private Dictionary<string, int[]> _progress = new Dictionary<string, int[]>();

	public List<Mission> DEBUG_StoryMissions = new List<Mission>();

	/// <summary>
	/// MakeAvailable sets this, and it stays true until SetMissionRefresh(false) is called;
	/// removing a mission never sets it.
	/// </summary>
	private bool requireMissionRefresh;

	public int MissionsComplete;

	public List<Mission> StaticMissions = new List<Mission>();

	/// <summary>
	/// Internal names of finished static missions; UpdateCompletedMissions removes missions with
	/// these names from StaticMissions.
	/// </summary>
	public List<string> _completedMissionNames = new List<string>();

	public virtual void SetMissionsComplete(int i)
	{
		MissionsComplete = i;
	}

	public virtual int GetMissionsComplete()
	{
		return MissionsComplete;
	}

	public virtual bool CheckMissionRefresh()
	{
		return requireMissionRefresh;
	}

	public virtual void SetMissionRefresh(bool f)
	{
		requireMissionRefresh = f;
	}

	/// <summary>
	/// Only flags with the three listed keys, or with LORE_ in the key, survive into the new game.
	/// They are copied out before the list is replaced, then added back through SetKey, so
	/// duplicates of one key merge into a single flag holding the last value.
	/// </summary>
	public virtual void NewGamePlusStoryFlags()
	{
		List<StoryFlag> list = new List<StoryFlag>();
		foreach (StoryFlag storyFlag in StoryFlags)
		{
			if (storyFlag == null)
			{
				continue;
			}
			if (storyFlag.Key == "CURR_EON_CUBE" || storyFlag.Key == "LNY_COIN" || storyFlag.Key == "HAL_CANDY" || storyFlag.Key.Contains("LORE_"))
			{
				Debug.Log("Preserving key " + storyFlag.Key + " with value " + storyFlag.Value);
				StoryFlag keptFlag= new StoryFlag();
				keptFlag.Key = storyFlag.Key;
				keptFlag.Value = storyFlag.Value;
				list.Add(keptFlag);
			}
		}
		ClearStoryFlags();
		foreach (StoryFlag item in list)
		{
			if (item != null)
			{
				SetKey(item.Key, item.Value);
			}
		}
	}

	/// <summary>
	/// Replaces the list rather than emptying it, so a reference taken earlier still holds the old
	/// flags.
	/// </summary>
	public virtual void ClearStoryFlags()
	{
		StoryFlags = new List<StoryFlag>();
	}

	public virtual bool HasKey(string k)
	{
		foreach (StoryFlag storyFlag in StoryFlags)
		{
			if (storyFlag != null && storyFlag.Key == k)
			{
				if (DEBUG_PrintKeyLogic)
				{
					Debug.Log("Progression found key : " + k, gameObject);
				}
				return true;
			}
		}
		if (DEBUG_PrintKeyLogic)
		{
			Debug.Log("Progression DID NOT find key : " + k, gameObject);
		}
		return false;
	}

	/// <summary>
	/// A missing key returns 0, the same as a stored 0; use HasKey to tell the two apart.
	/// </summary>
	public virtual int GetKey(string k)
	{
		foreach (StoryFlag storyFlag in StoryFlags)
		{
			if (storyFlag != null && storyFlag.Key == k)
			{
				if (DEBUG_PrintKeyLogic)
				{
					Debug.Log("Progression found key : " + k + " with value " + storyFlag.Value, gameObject);
				}
				return storyFlag.Value;
			}
		}
		if (DEBUG_PrintKeyLogic)
		{
			Debug.Log("Progression DID NOT find key value for key : " + k, gameObject);
		}
		return 0;
	}

	/// <summary>
	/// Removes only the first matching flag, so a duplicate key can still be read afterwards.
	/// </summary>
	public virtual void RemoveKey(string k)
	{
		if (!HasKey(k))
		{
			return;
		}
		for (int i = 0; i < StoryFlags.Count; i++)
		{
			if (StoryFlags[i] != null && StoryFlags[i].Key == k)
			{
				StoryFlags.RemoveAt(i);
				Debug.Log("REMOVED key : " + k + "!", gameObject);
				break;
			}
		}
	}

	/// <summary>
	/// Adds to the current value and treats a missing key as 0: on a missing key, AdjustKey(k, 3)
	/// followed by AdjustKey(k, -1) leaves 2.
	/// </summary>
	public virtual void AdjustKey(string k, int v)
	{
		foreach (StoryFlag storyFlag in StoryFlags)
		{
			if (storyFlag != null && storyFlag.Key == k)
			{
				storyFlag.Value += v;
				if (DEBUG_PrintKeyLogic)
				{
					Debug.Log("Progression adjusted key : " + k + " by " + v, gameObject);
				}
				return;
			}
		}
		StoryFlag item = new StoryFlag
		{
			Key = k,
			Value = v
		};
		StoryFlags.Add(item);
		if (DEBUG_PrintKeyLogic)
		{
			Debug.Log("Progression DID NOT find key : " + k + " > new entry created with value of " + v, gameObject);
		}
	}

	public virtual void SetKey(string k, int v)
	{
		foreach (StoryFlag storyFlag in StoryFlags)
		{
			if (storyFlag != null && storyFlag.Key == k)
			{
				storyFlag.Value = v;
				if (DEBUG_PrintKeyLogic)
				{
					Debug.Log("Progression SET value of key : " + k + " to " + v, gameObject);
				}
				return;
			}
		}
		StoryFlag item = new StoryFlag
		{
			Key = k,
			Value = v
		};
		StoryFlags.Add(item);
		if (DEBUG_PrintKeyLogic)
		{
			Debug.Log("Progression DID NOT find key : " + k + " > new entry created with value of " + v, gameObject);
		}
	}

	/// <summary>
	/// With story progression off, missions set on the component are dropped, but the test chamber
	/// is still added if it is enabled and assigned.
	/// </summary>
	public virtual void Awake()
	{
		if (!DEBUG_EnableStoryProgression)
		{
			StaticMissions = new List<Mission>();
		}
		if (DEBUG_EnableTestChamber && (bool)testChamber)
		{
			MakeAvailable(testChamber);
		}
	}

	public virtual void ClearStoryMissons()
	{
		// Iterates a copy because MakeUnavailable removes from StaticMissions; GetStaticMissions
		// also prunes completed missions first.
		List<Mission> list = new List<Mission>(GetStaticMissions());
		foreach (Mission item in list)
		{
			if ((bool)item)
			{
				MakeUnavailable(item);
			}
		}
	}

	public virtual void DEBUG_AddAllStoryMissions()
	{
		foreach (Mission storyMission in DEBUG_StoryMissions)
		{
			if ((bool)storyMission && !StaticMissions.Contains(storyMission))
			{
				MakeAvailable(storyMission);
			}
		}
	}

	public virtual void DEBUG_AddStoryMission(string n)
	{
		// Loads every mission under this Resources path and makes the first one whose InternalName
		// matches available; if none matches, nothing happens.
		Mission[] missions = Resources.LoadAll<Mission>("Prefabs/StaticMissions/");
		foreach (Mission mission in missions)
		{
			if ((bool)mission && mission.InternalName == n)
			{
				MakeAvailable(mission);
				break;
			}
		}
	}

	public virtual void SpawnEvents(Mission mission)
	{
		if (!mission.AllowRandomEvents)
		{
			return;
		}
		// Works on a copy, so arcs drawn here are not added to _inProgressStoryArcs; they only
		// become in progress once NewStoryArcResult records a result for them.
		List<StoryArc> inProgressArcs = new List<StoryArc>();
		inProgressArcs.AddRange(_inProgressStoryArcs);
		// usedArcs holds completed plus in-progress arcs so the distributor can skip arcs already
		// used.
		List<StoryArc> usedArcs = new List<StoryArc>(_completedStoryArcs);
		usedArcs.AddRange(inProgressArcs);
		StoryArc storyArc;
		// Draws new arcs while below the cap, continuing with chance 1 - count/5: with 2 in
		// progress, another arc is drawn 60% of the time. A null from the distributor stops the
		// drawing.
		while (inProgressArcs.Count < MAX_ARCS_IN_PROGRESS && UnityEngine.Random.value < 1f - (float)inProgressArcs.Count / MAX_ARCS_IN_PROGRESS)
		{
			storyArc = StoryArcDistributor.GetNewArc(mission, usedArcs);
			if (storyArc == null)
			{
				break;
			}
			inProgressArcs.Add(storyArc);
			usedArcs.Add(storyArc);
		}
		List<StoryArc> chosenArcs = new List<StoryArc>();
		// Picks arcs at random without repeats, continuing with chance 1 - chosen/5. The first
		// pick is near certain when any arc is available, and a second follows 80% of the time.
		while ((UnityEngine.Random.value < 1f - (float)chosenArcs.Count / MAX_ARCS_IN_PROGRESS) && inProgressArcs.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, inProgressArcs.Count);
			chosenArcs.Add(inProgressArcs[index]);
			inProgressArcs.RemoveAt(index);
		}
		foreach (StoryArc item in chosenArcs)
		{
			// Each chosen arc spawns its next event from its recorded results, on this mission's
			// map.
			item.SpawnNextEvent(GetStoryArcResults(item.Title), mission.GetMap());
		}
	}

	public virtual void NewStoryArcResult(string storyArcTitle, int result)
	{
		if (!_progress.ContainsKey(storyArcTitle))
		{
			_progress.Add(storyArcTitle, new int[0]);
		}
		// Copies the history into an array one longer and puts the new result last: [1, 0] plus 2
		// gives [1, 0, 2].
		int[] history = new int[_progress[storyArcTitle].Length + 1];
		for (int i = 0; i < _progress[storyArcTitle].Length; i++)
		{
			history[i] = _progress[storyArcTitle][i];
		}
		history[history.Length - 1] = result;
		_progress[storyArcTitle] = history;
		StoryArc storyArc = StoryArcDistributor.GetStoryArc(storyArcTitle);
		// No next event means the arc is done. A repeatable arc loses its history so it can start
		// over; any other arc is recorded as completed and keeps its history. In both cases it
		// leaves the in-progress list.
		if (storyArc.NextEvent(new List<int>(history)) == null)
		{
			if (storyArc.IsRepeatable)
			{
				_progress.Remove(storyArcTitle);
			}
			else
			{
				_completedStoryArcs.Add(storyArc);
			}
			if (_inProgressStoryArcs.Contains(storyArc))
			{
				_inProgressStoryArcs.Remove(storyArc);
			}
		}
		else if (!_inProgressStoryArcs.Contains(storyArc))
		{
			_inProgressStoryArcs.Add(storyArc);
		}
	}

	public virtual int[] GetStoryArcResults(string storyArcTitle)
	{
		// Returns the stored array itself rather than a copy, or a new empty array for an unknown
		// title.
		return (!_progress.ContainsKey(storyArcTitle)) ? new int[0] : _progress[storyArcTitle];
	}

	public virtual List<Mission> GetStaticMissions()
	{
		UpdateCompletedMissions();
		return StaticMissions;
	}

	/// <summary>
	/// Only clears the names; missions already pruned are not put back into StaticMissions.
	/// </summary>
	public virtual void WipeCompletedMissions()
	{
		_completedMissionNames = new List<string>();
	}

	public virtual void Complete(Mission mission)
	{
		// Only static missions count. DEBUG_alwaysAvailable missions are never recorded as
		// completed, and calling this again adds no duplicate name.
		bool requireStatic = true;
		if ((bool)mission && mission.StaticMission == requireStatic)
		{
			if (!_completedMissionNames.Contains(mission.InternalName) && !mission.DEBUG_alwaysAvailable)
			{
				_completedMissionNames.Add(mission.InternalName);
			}
			UpdateCompletedMissions();
		}
	}

	public virtual void MakeAvailable(Mission mission)
	{
		if (!StaticMissions.Contains(mission))
		{
			StaticMissions.Add(mission);
			SetMissionRefresh(true);
		}
	}

	public virtual void MakeUnavailable(Mission mission)
	{
		if (StaticMissions.Contains(mission))
		{
			StaticMissions.Remove(mission);
		}
	}

	/// <summary>
	/// Removes only the first matching name, and does not put the mission back into StaticMissions.
	/// </summary>
	public virtual void RemoveFromCompletedMissions(string s)
	{
		for (int i = 0; i < _completedMissionNames.Count; i++)
		{
			if (_completedMissionNames[i] != null && _completedMissionNames[i] == s)
			{
				_completedMissionNames.RemoveAt(i);
				Debug.Log("Cleared mission " + s + " from compleed static missions list");
				break;
			}
		}
	}

	public virtual void UpdateCompletedMissions()
	{
		// Collects the missions first and removes them afterwards, since removing from
		// StaticMissions inside its own foreach would throw. Missions with an empty InternalName,
		// or with DEBUG_alwaysAvailable set, are never pruned.
		List<Mission> list = new List<Mission>();
		foreach (Mission staticMission in StaticMissions)
		{
			if ((bool)staticMission && staticMission.InternalName != string.Empty && _completedMissionNames.Contains(staticMission.InternalName) && !list.Contains(staticMission) && !staticMission.DEBUG_alwaysAvailable)
			{
				list.Add(staticMission);
			}
		}
		foreach (Mission item in list)
		{
			if ((bool)item)
			{
				StaticMissions.Remove(item);
			}
		}
	}

	public virtual List<Mission> GetCompletedMissions()
	{
		List<Mission> list = new List<Mission>();
		// Built from every mission asset under the path, so a completed mission appears here
		// whether or not it is in StaticMissions.
		Mission[] missions = Resources.LoadAll<Mission>("Prefabs/StaticMissions");
		foreach (Mission staticMission in missions)
		{
			if (_completedMissionNames.Contains(staticMission.InternalName))
			{
				list.Add(staticMission);
			}
		}
		return list;
	}

	public virtual object Serialize()
	{
		StoryProgressionData storyProgressionData = new StoryProgressionData();
		storyProgressionData.AvailableMissionNames = new List<string>();
		foreach (Mission staticMission in StaticMissions)
		{
			if (staticMission != null)
			{
				storyProgressionData.AvailableMissionNames.Add(staticMission.InternalName);
			}
		}
		storyProgressionData.CompletedMissionNames = new List<string>();
		foreach (string completedMissionName in _completedMissionNames)
		{
			if (!string.IsNullOrEmpty(completedMissionName))
			{
				storyProgressionData.CompletedMissionNames.Add(completedMissionName);
			}
		}
		storyProgressionData.InProgressStoryArcs = new List<string>();
		foreach (StoryArc inProgressStoryArc in _inProgressStoryArcs)
		{
			storyProgressionData.InProgressStoryArcs.Add(inProgressStoryArc.Title);
		}
		storyProgressionData.CompletedStoryArcs = new List<string>();
		foreach (StoryArc completedStoryArc in _completedStoryArcs)
		{
			storyProgressionData.CompletedStoryArcs.Add(completedStoryArc.Title);
		}
		// Written as two parallel lists in dictionary order; Deserialize pairs them back up by
		// index.
		storyProgressionData.ProgressTitles = new List<string>();
		storyProgressionData.ProgressResults = new List<int[]>();
		foreach (string key in _progress.Keys)
		{
			storyProgressionData.ProgressTitles.Add(key);
			storyProgressionData.ProgressResults.Add(_progress[key]);
		}
		// With no flags, the key and value lists are left unset, and Deserialize then keeps the
		// flags already on the component.
		if (StoryFlags.Count > 0)
		{
			storyProgressionData.StoryFlags_Keys = new List<string>();
			storyProgressionData.StoryFlags_Values = new List<int>();
			foreach (StoryFlag storyFlag in StoryFlags)
			{
				if (storyFlag != null)
				{
					storyProgressionData.StoryFlags_Keys.Add(storyFlag.Key);
					storyProgressionData.StoryFlags_Values.Add(storyFlag.Value);
				}
			}
		}
		storyProgressionData.MissionsComplete = MissionsComplete;
		return storyProgressionData;
	}

	public virtual void Deserialize(object dataObject)
	{
		StoryProgressionData storyProgressionData = dataObject as StoryProgressionData;
		Mission[] missions = Resources.LoadAll<Mission>("Prefabs/StaticMissions");
		// Appends to StaticMissions without clearing it first, adding every loaded mission whose
		// InternalName matches a saved name.
		foreach (string availableMissionName in storyProgressionData.AvailableMissionNames)
		{
			foreach (Mission mission in missions)
			{
				if (mission.InternalName == availableMissionName)
				{
					StaticMissions.Add(mission);
				}
			}
		}
		_completedMissionNames = new List<string>();
		foreach (string completedMissionName in storyProgressionData.CompletedMissionNames)
		{
			if (!string.IsNullOrEmpty(completedMissionName))
			{
				_completedMissionNames.Add(completedMissionName);
			}
		}
		// Runs only after both mission lists are restored, so finished missions are pruned from
		// the offered ones.
		UpdateCompletedMissions();
		MissionsComplete = storyProgressionData.MissionsComplete;
		_inProgressStoryArcs = new List<StoryArc>();
		// Arcs are looked up by title through StoryArcDistributor, for both the in-progress and
		// the completed lists.
		foreach (string inProgressStoryArc in storyProgressionData.InProgressStoryArcs)
		{
			_inProgressStoryArcs.Add(StoryArcDistributor.GetStoryArc(inProgressStoryArc));
		}
		_completedStoryArcs = new List<StoryArc>();
		foreach (string completedStoryArc in storyProgressionData.CompletedStoryArcs)
		{
			_completedStoryArcs.Add(StoryArcDistributor.GetStoryArc(completedStoryArc));
		}
		_progress = new Dictionary<string, int[]>();
		for (int j = 0; j < storyProgressionData.ProgressTitles.Count; j++)
		{
			_progress.Add(storyProgressionData.ProgressTitles[j], storyProgressionData.ProgressResults[j]);
		}
		if (storyProgressionData.StoryFlags_Keys != null)
		{
			StoryFlags = new List<StoryFlag>();
			for (int k = 0; k < storyProgressionData.StoryFlags_Keys.Count; k++)
			{
				if (!string.IsNullOrEmpty(storyProgressionData.StoryFlags_Keys[k]))
				{
					StoryFlag item = new StoryFlag
					{
						Key = storyProgressionData.StoryFlags_Keys[k],
						Value = storyProgressionData.StoryFlags_Values[k]
					};
					StoryFlags.Add(item);
				}
			}
		}
	}

	public static StoryProgression LoadFrom(object dataObject, GameObject pI)
	{
		// AddComponent runs Awake at once on an active object, so the test chamber may already be
		// on offer before the saved missions are appended.
		StoryProgression storyProgression = pI.AddComponent<StoryProgression>();
		pI.AddComponent<DEBUG_StoryProgression>();
		storyProgression.Deserialize(dataObject);
		return storyProgression;
	}
}
