/*
 * Runs an objective in which the player finds a hidden target on the explore map.
 * GenerateAdLibElements picks an event NPC for the map theme; InitReward and SpawnTargetFoundEvent
 * read that NPC, so it must run first. SpawnQuestElements places a HuntTarget on a free objective
 * nav node, zeroes that room's threat while raising the threat of linked rooms, and builds the
 * event shown when the target is found. On each explore turn, being in the target's room captures
 * it and fires that event. The captured state drives IsComplete, the progress text and the log
 * entry, and CleanUp destroys the target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Objective_Hunt : MissionObjective
{
	protected EventNPC _eventNPCPrefab;

	protected HuntTarget _target;

	protected EventClass _targetFoundEvent;

	public GameObject huntParticle;

	private int herring_increase_min;

	private int herring_increase_max;

	/// <summary>
	/// Threat added to each room linked to the target's room is a random integer from
	/// adjacent_increase_min to adjacent_increase_max, inclusive.
	/// </summary>
	private int adjacent_increase_min;

	private int adjacent_increase_max;

	private bool DEBUG_threatSpam;

	public Objective_Hunt()
	{
		herring_increase_min = 3;
		herring_increase_max = 5;
		adjacent_increase_min = 1;
		adjacent_increase_max = 2;
		DEBUG_threatSpam = true;
	}

	public override void InitReward(Mission m)
	{
		// XP is 0.15 times the event NPC's reward multiplier; credits are an item's retail cost at
		// the mission's effective difficulty, with no further adjustment.
		XpReward = 0.15f * _eventNPCPrefab.rewardMultiplier;
		CredReward = ItemGenerator.GetInstance().GetRetailCostForItem(m.GetEffectiveDifficulty());
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{
		_eventNPCPrefab = AdLibber.GetEventNPC(theme);
	}

	public override MissionObjective.PrimaryObjectiveType GetObjectiveType()
	{
		return MissionObjective.PrimaryObjectiveType.Hunt;
	}

	public override string ActionWord()
	{
		return "locate";
	}

	public override string SubjectWord()
	{
		return "agent";
	}

	public override string ArticleWord()
	{
		return "an ";
	}

	public override string TypeWord()
	{
		return "tracking";
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string text = string.Empty;
		// One random roll picks one of three phrasings by thirds: up to 0.33, up to 0.66, or above
		// that.
		float roll = UnityEngine.Random.value;
		if (roll <= 0.33f)
		{
			text += TextFormatter.CapitalizeFirst(ArticleWord() + SubjectWord()) + " is hiding out at " + map.DisplayName + ", under " + targetFaction.Name + "'s care. ";
			text += assigningFaction.Name + " needs a word with them, so bring 'em in.";
		}
		else if (roll <= 0.66f)
		{
			text += assigningFaction.Name + " would like you to " + ActionWord() + " " + ArticleWord() + SubjectWord() + ". ";
			text += targetFaction.Name + " has them stashed at " + map.DisplayName + ".  Go get them.";
		}
		else
		{
			text += assigningFaction.Name + " is really concerned about " + ArticleWord() + SubjectWord() + ". ";
			text += "They ran off to " + map.DisplayName + " with " + targetFaction.Name + " and we haven't heard back since. ";
			text += "Would you " + ActionWord() + " them? ";
		}
		return text;
	}

	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
	{
		string text = string.Empty;
		float roll = UnityEngine.Random.value;
		if (passed)
		{
			// A custom win text, when set, replaces the rolled line entirely; the fail branch
			// below works the same way with the fail text.
			if (_debriefing_win != string.Empty)
			{
				return _debriefing_win;
			}
			if (roll <= 0.33f)
			{
				text += "[72caee]" + assigningFaction.Name + ":[-] We're so glad to hear form " + ArticleWord() + SubjectWord() + ", crawler.  Many thanks.";
			}
			else if (roll <= 0.66f)
			{
				text += "[72caee]" + assigningFaction.Name + ":[-] Much appreciated, crawler.";
			}
			else
			{
				text += "[72caee]" + assigningFaction.Name + ":[-] Screaming?  No, no, " + ArticleWord() + SubjectWord() + " is just happy to be here, crawler.  Thanks again.";
				text += "\n[dddddd]~~Disconnected~~[-]";
			}
		}
		else
		{
			if (_debriefing_fail != string.Empty)
			{
				return _debriefing_fail;
			}
			if (roll <= 0.33f)
			{
				text += "[72caee]" + assigningFaction.Name + ":[-] " + TextFormatter.CapitalizeFirst(ArticleWord() + SubjectWord()) + " must feel so lost out there, crawler.";
			}
			else if (roll <= 0.66f)
			{
				text += "[72caee]" + assigningFaction.Name + ":[-] If your failure doesn't keep you up at night, maybe our bounty hunters will.";
			}
			else
			{
				text += "[72caee]" + assigningFaction.Name + ":[-] Ramen again tonight, eh?  You actually get money if you complete the job, you know.";
			}
		}
		return text;
	}

	public override void SpawnQuestElements(Map map)
	{
		SpawnHuntTarget();
		SpawnTargetFoundEvent();
	}

	protected virtual void SpawnHuntTarget()
	{
		// Finds the scene's minimap and instantiates its objective marker, which carries the hunt
		// target. If a hunt particle is set, it is placed one unit above the marker and turned 90
		// degrees on X.
		MiniMap miniMap = (MiniMap)UnityEngine.Object.FindObjectOfType(typeof(MiniMap));
		ObjectiveMarker objectiveMarker = UnityEngine.Object.Instantiate(miniMap.ObjectiveMarkerPrefab, Vector3.zero, Quaternion.identity);
		if ((bool)huntParticle)
		{
			GameObject gameObject = UnityEngine.Object.Instantiate(huntParticle, Vector3.zero, Quaternion.identity);
			gameObject.transform.parent = objectiveMarker.transform;
			gameObject.transform.localPosition = new Vector3(0f, 1f, 0f);
			gameObject.transform.localEulerAngles = new Vector3(90f, 0f, 0f);
		}
		_target = objectiveMarker.gameObject.AddComponent<HuntTarget>();
		_target.gameObject.name = "Hunt Target";
		_target.transform.parent = base.transform;
		NavNode navNode = null;
		List<NavNode> goodObjectivesNodesFor = Game.GetMap().GetGoodObjectivesNodesFor(GetObjectiveType());
		// Draws random objective nodes, discarding any that is occupied or has a door, until one
		// is free or the list is empty. With none left, it logs an error and returns without
		// changing any room.
		while (navNode == null && goodObjectivesNodesFor.Count > 0)
		{
			navNode = goodObjectivesNodesFor[UnityEngine.Random.Range(0, goodObjectivesNodesFor.Count - 1)];
			if (navNode.IsOccupied() || (bool)navNode.DoorPrefab)
			{
				goodObjectivesNodesFor.Remove(navNode);
				navNode = null;
			}
		}
		if (navNode == null)
		{
			UnityEngine.Debug.LogError("No empty Objective NavNodes found to place hunt objective target!");
			return;
		}
		else
		{
			_target.SetNode(navNode);
		}
		// The target's room gets zero threat and is flagged as holding the objective. Each linked
		// room gains 1 or 2 threat, because integer Random.Range excludes its upper bound, hence
		// the +1.
		Room room = navNode.GetRoom();
		room.SetThreatLevel(0f);
		room.SetContainsObjective(true);
		IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(room.GetLinkedRooms());
		while (enumerator.MoveNext())
		{
			object item = enumerator.Current;
			Room linkedRoom = (Room)RuntimeServices.Coerce(item, typeof(Room));
			linkedRoom.AdjustThreatLevel(UnityEngine.Random.Range(adjacent_increase_min, adjacent_increase_max + 1));
			UnityRuntimeServices.Update(enumerator, linkedRoom);
		}
	}

	protected virtual void SpawnTargetFoundEvent()
	{
		// Builds the found event at runtime as a child EventClass with a single option that exits
		// on selection, showing the event NPC as its left image.
		GameObject gameObject = new GameObject("Event_HuntTargetFound");
		gameObject.transform.parent = base.transform;
		_targetFoundEvent = gameObject.AddComponent<EventClass>();
		_targetFoundEvent.mainText = SubjectWord() + " was hiding out in this room.";
		GameObject exitOption = new GameObject("Option_Exit");
		exitOption.transform.parent = gameObject.transform;
		EventOption_Default eventOption_Default = exitOption.AddComponent<EventOption_Default>();
		eventOption_Default.mainText = "Head back to the ship.";
		eventOption_Default.exitOnSelect = true;
		_targetFoundEvent.options = new EventOption[1];
		_targetFoundEvent.options[0] = eventOption_Default;
		_targetFoundEvent.imageLeft = _eventNPCPrefab.gameObject;
	}

	public override bool IsComplete()
	{
		bool result = false;
		if (!IsFailed() && _target.IsCaptured())
		{
			result = true;
		}
		_isComplete = result;
		return result;
	}

	public override string GetProgressText()
	{
		string text = null;
		// text starts as null, which string concatenation treats as empty.
		return (!IsComplete()) ? (text + "Locate " + SubjectWord()) : (text + successColor + SubjectWord() + " located</color>");
	}

	public override void OnExploreTurnOver()
	{
		if ((bool)_target)
		{
			// The target is captured at the end of the first turn in which the player's room
			// matches the target's room; on every other turn, the target takes its own turn.
			if (!_target.IsCaptured() && PlayerControl.GetCurrentRoom() == _target.GetRoom())
			{
				_target.Capture();
				_targetFoundEvent.SM_Enter_Parent(null);
				Debug.Log("TARGET FOUND!");
			}
			else
			{
				_target.OnExploreTurnOver();
			}
		}
	}

	public override void OnPlayerEnterCombat(Enemy_AI_Explore mob)
	{
		// Starting combat alerts the target, and so does a trap alert below; both do nothing if
		// the target was never spawned or has been destroyed.
		if ((bool)_target)
		{
			_target.Alert();
		}
	}

	public override void OnTrapAlert()
	{
		if ((bool)_target)
		{
			_target.Alert();
		}
	}

	public override void Log(MissionLogEntry logEntry)
	{
		// Writes a single milestone with the same text, marked as success or failure by whether
		// the objective is complete when logged.
		string text = "Located " + SubjectWord();
		if (IsComplete())
		{
			logEntry.AddMilestone(text, MissionLogMilestone.MilestoneType.Success);
		}
		else
		{
			logEntry.AddMilestone(text, MissionLogMilestone.MilestoneType.Failure);
		}
	}

	public override void CleanUp()
	{
		if ((bool)_target)
		{
			// Destroying the marker object also removes the hunt particle parented under it.
			UnityEngine.Object.Destroy(_target.gameObject);
		}
	}
}
