/*
 * Runs a hacking-only mission objective whose behaviour branches on the ObjectiveSubtype string:
 * CRASH, UPLOAD, DOWNLOAD, BREACH or HUNT. InitReward sets a credit reward from the mission's
 * effective difficulty and scales it per subtype. ModifyReward then adjusts that reward by the
 * mission's DifficultyMod and rounds it down to a multiple of ten. For BREACH, InitReward also
 * sets breachAmount, which MissionStart later uses to decide how many security nodes must be
 * breached. MissionStart picks the target node on HackMap.instance for the subtype, then sets
 * questElementsSpawned; IsComplete cannot return true before that, and RevealMarkers and
 * GetProgressText read the same state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using Boo.Lang.Runtime.DynamicDispatching;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class Objective_HackingOnly : MissionObjective
{
	protected Enemy_AI_Explore _targetEncounter;

	public Enemy_AI_ExploreData targetData;

	public QuestEncounter _targetEncounterPrefab;

	protected ObjectiveMarker _targetMarker;

	/// <summary>
	/// Set only at the end of MissionStart; until then IsComplete returns false whatever
	/// _isComplete holds.
	/// </summary>
	private bool questElementsSpawned;

	/// <summary>
	/// Uncleared security nodes collected when a BREACH starts; RevealMarkers marks whichever of
	/// them are still uncleared.
	/// </summary>
	public List<HackNode> BREACH_nodes;

	/// <summary>
	/// Fraction of uncleared security nodes a BREACH needs; it starts at 1, and InitReward puts it
	/// between 0.2 and 1.
	/// </summary>
	private float breachAmount;

	/// <summary>
	/// Chosen in MissionStart for UPLOAD, DOWNLOAD and HUNT; nothing here assigns it for CRASH or
	/// BREACH.
	/// </summary>
	private HackNode targetNode;

	public string Target_NameLong;

	public string Target_BattleName;

	public Objective_HackingOnly()
	{
		BREACH_nodes = new List<HackNode>();
		breachAmount = 1f;
		Target_NameLong = string.Empty;
		Target_BattleName = string.Empty;
	}

	public virtual HackNode GetTargetHackNode()
	{
		return targetNode;
	}

	public override void InitReward(Mission m)
	{
		XpReward = 0;
		// Base credits are the retail cost of an item at the mission's effective difficulty, then
		// each subtype scales them; a subtype not listed keeps the base.
		CredReward = ItemGenerator.GetInstance().GetRetailCostForItem(m.GetEffectiveDifficulty());
		string subtype = ObjectiveSubtype;
		switch (subtype)
		{
		case "CRASH":
			CredReward = (int)(CredReward * UnityEngine.Random.Range(2.5f, 3.5f));
			break;
		case "UPLOAD":
			CredReward = (int)(CredReward * UnityEngine.Random.Range(0.9f, 1.1f));
			break;
		case "DOWNLOAD":
			CredReward = (int)(CredReward * UnityEngine.Random.Range(0.9f, 1.1f));
			break;
		case "BREACH":
			// The breach fraction grows by 0.2 per difficulty step: a mod of 3 gives 0.6, so the
			// reward becomes base times 1.6 and 60% of the security nodes must be breached. A mod
			// of 5 or more clamps to 1, and a mod of zero or below uses 0.2.
			if (m.GetDifficultyMod() <= 0)
			{
				breachAmount = 0.2f;
			}
			else
			{
				breachAmount = 0.2f * m.GetDifficultyMod();
			}
			breachAmount = Mathf.Clamp(breachAmount, 0.2f, 1f);
			CredReward = (int)(CredReward + CredReward * breachAmount);
			break;
		case "HUNT":
			CredReward = (int)(CredReward * UnityEngine.Random.Range(1.5f, 2f));
			break;
		}
		ModifyReward();
	}

	protected override void ModifyReward()
	{
		// Falls back to the current game mission when _mission is unset, because Unity's implicit
		// bool check on a missing object is false.
		if (!_mission)
		{
			_mission = Game.GetMission();
		}
		int difficultyMod = _mission.DifficultyMod;
		// Difficulty mods from -2 to 4 scale the reward from -30% to +30%, and any other value
		// leaves it unchanged; for example, 1000 at mod 0 becomes 850.
		switch (difficultyMod)
		{
		case -2:
			CredReward = (int)(CredReward + CredReward * -0.3f);
			break;
		case -1:
			CredReward = (int)(CredReward + CredReward * -0.2f);
			break;
		case 0:
			CredReward = (int)(CredReward + CredReward * -0.15f);
			break;
		case 1:
			CredReward = (int)(CredReward + CredReward * -0.1f);
			break;
		case 2:
			CredReward = (int)(CredReward + CredReward * 0.05f);
			break;
		case 3:
			CredReward = (int)(CredReward + CredReward * 0.15f);
			break;
		case 4:
			CredReward = (int)(CredReward + CredReward * 0.3f);
			break;
		}
		// Integer division rounds the reward down to a multiple of ten, so 857 becomes 850; a
		// negative result is then clamped to zero.
		CredReward = CredReward / 10 * 10;
		XpReward = 0;
		if (CredReward < 0)
		{
			CredReward = 0;
		}
	}

	public override MissionObjective.PrimaryObjectiveType GetObjectiveType()
	{
		return MissionObjective.PrimaryObjectiveType.HackingOnly;
	}

	public override void GenerateAdLibElements(MapTheme theme)
	{
		// Seeds Unity's shared random generator from the objective seed, so later Random calls
		// repeat their sequence for the same seed.
		UnityEngine.Random.seed = (int)objectiveSeed;
	}

	public override string ActionWord()
	{
		string subtype = ObjectiveSubtype;
		return subtype switch
		{
			"CRASH" => "Crash", 
			"UPLOAD" => "Upload", 
			"DOWNLOAD" => "Download", 
			"BREACH" => "Breach", 
			"HUNT" => "Hunt", 
			_ => "Hack", 
		};
	}

	/// <summary>
	/// Returns the fragment that Description places between "The client" and "a network owned by".
	/// </summary>
	public virtual string ActionPhrase()
	{
		string subtype = ObjectiveSubtype;
		return subtype switch
		{
			"CRASH" => "wants to crash the Network Core in", 
			"UPLOAD" => "needs a file uploaded to a Control Node in", 
			"DOWNLOAD" => "is after a certain file stored in a Data Node in", 
			"BREACH" => "wants somone to hack the Security Nodes of", 
			"HUNT" => "is seeking the destruction of a particular AI system in", 
			_ => "needs a hack on ", 
		};
	}

	public override string SubjectWord()
	{
		string subtype = ObjectiveSubtype;
		return subtype switch
		{
			"CRASH" => "Core", 
			"UPLOAD" => "File", 
			"DOWNLOAD" => string.Empty, 
			"BREACH" => "Security Nodes", 
			"HUNT" => " AI", 
			_ => "Hack", 
		};
	}

	public override string ArticleWord()
	{
		string subtype = ObjectiveSubtype;
		return subtype switch
		{
			"CRASH" => "the ", 
			"UPLOAD" => string.Empty, 
			"DOWNLOAD" => string.Empty, 
			"BREACH" => string.Empty, 
			"HUNT" => "an ", 
			_ => "Hack", 
		};
	}

	public override string TypeWord()
	{
		string subtype = ObjectiveSubtype;
		return subtype switch
		{
			"CRASH" => "Core Crash", 
			"UPLOAD" => "File Upload", 
			"DOWNLOAD" => "Data Download", 
			"BREACH" => "Security Breach", 
			"HUNT" => "AI Hunt", 
			_ => "Hack", 
		};
	}

	public override string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string text = string.Empty;
		text += "The client " + ActionPhrase() + " a network owned by " + targetFaction.GetDisplayName() + ".";
		return text;
	}

	public virtual string Description(Faction assigningFaction, Faction targetFaction, Map map)
	{
		string result = string.Empty;
		result = "You gotta hack it, bro!";
		return result;
	}

	public override string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
	{
		// Adds the mission's hack-assigning faction's reaction only when an assigning faction is
		// passed in. If the mission exists, it then notes when the target faction unmasked the
		// hacker and appends any extra debriefing text.
		bool expected = true;
		string text = string.Empty;
		if (passed)
		{
			if ((bool)assigningFaction)
			{
				text += m.HackAssigningFaction + " is pleased with your success.\n\n";
			}
		}
		else if ((bool)assigningFaction)
		{
			text += m.HackAssigningFaction + " is displeased by your failure.\n\n";
		}
		if ((bool)m)
		{
			if (m.HackWasUnMasked == expected && m.GetTargetFaction() != null)
			{
				text += m.GetTargetFaction().GetDisplayName() + " identified you as the hacker!\n\n";
			}
			if (m.AppendDebriefing != string.Empty)
			{
				text += m.AppendDebriefing;
			}
		}
		return text;
	}

	public override MissionObjectiveData SerializeTypeSpecific(MissionObjectiveData data)
	{
		return data;
	}

	public override void LoadFromTypeSpecific(MissionObjectiveData data)
	{
	}

	public override void SpawnQuestElements(Map map)
	{
	}

	public override IEnumerator MissionStart()
	{
		// The whole body runs as soon as the method is called, since it is not an iterator; it
		// hands back an empty enumerator. UPLOAD and DOWNLOAD take the map's mission node of type
		// Control or Data.
		if (ObjectiveSubtype == "UPLOAD")
		{
			targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Control);
			Debug.Log(targetNode + " is the objective node", targetNode.gameObject);
		}
		else if (ObjectiveSubtype == "DOWNLOAD")
		{
			targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Data);
			Debug.Log(targetNode + " is the objective node", targetNode.gameObject);
		}
		else if (ObjectiveSubtype == "BREACH")
		{
			// BREACH resets both counters, then counts every non-null, uncleared security node as
			// one to breach.
			BREACH_nodes = new List<HackNode>();
			ObjectiveAmount = 0;
			ObjectiveAmountNeeded = 0;
			if (HackMap.instance != null)
			{
				IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(HackMap.instance.Nodes_Security);
				while (enumerator.MoveNext())
				{
					object item = enumerator.Current;
					HackNode hackNode = (HackNode)RuntimeServices.Coerce(item, typeof(HackNode));
					if (hackNode != null && !hackNode.cleared)
					{
						BREACH_nodes.Add(hackNode);
						UnityRuntimeServices.Update(enumerator, hackNode);
						ObjectiveAmountNeeded++;
					}
				}
			}
			else
			{
				Debug.Log("Hackmap instance is null - cannot complete objective :o");
			}
			// With two or more candidates, the number needed is the candidate count times
			// breachAmount, truncated and raised to at least 2; for example, 7 nodes at 0.2 gives
			// 1.4, so 1, which is raised to 2. With fewer than two candidates, the objective
			// completes immediately.
			if (ObjectiveAmountNeeded >= 2)
			{
				ObjectiveAmountNeeded = (int)(ObjectiveAmountNeeded * breachAmount);
				if (ObjectiveAmountNeeded < 2)
				{
					ObjectiveAmountNeeded = 2;
				}
			}
			else
			{
				Debug.Log("No Security nodes found for BREACH - auto-completing... ");
				Complete();
			}
		}
		else if (ObjectiveSubtype == "HUNT")
		{
			// HUNT picks the node type from the map theme, using Security when the theme matches
			// no case. It then gives that node a unique hack mob for the theme as its defender.
			switch (HackMap.instance.hackTheme)
			{
			case HackingControl.HackMapTheme.Security:
				targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Security);
				break;
			case HackingControl.HackMapTheme.Corruption:
				targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Control);
				break;
			case HackingControl.HackMapTheme.Deception:
				targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Data);
				break;
			case HackingControl.HackMapTheme.SecurityCorruption:
				targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Control);
				break;
			case HackingControl.HackMapTheme.SecurityDeception:
				targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Data);
				break;
			case HackingControl.HackMapTheme.CorruptionDeception:
				targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Security);
				break;
			default:
				targetNode = HackMap.instance.GetMissionNode(HackNode.HackNodeType.Security);
				break;
			}
			targetNode.SetDefender(HackingControl.GetInstance().GetUniqueHackMob(HackMap.instance.hackTheme));
		}
		// Lets IsComplete report success from now on, then asks the mission to refresh its status.
		questElementsSpawned = true;
		Game.GetMission().UpdateStatus();
		return UnityRuntimeServices.EmptyEnumerator;
	}

	public override void OnPlayerWinCombat(Enemy_AI_Explore mob)
	{
	}

	public override void OnPlayerLoseCombat(Enemy_AI_Explore mob)
	{
	}

	public override void OnExploreTurnOver()
	{
	}

	public override void RevealMarkers()
	{
		bool expected = true;
		// Clears every mark first, so a completed objective leaves the map unmarked. Otherwise it
		// marks the core for CRASH, the target node for UPLOAD or DOWNLOAD, each still-uncleared
		// BREACH node, or the HUNT node if it is not yet cleared.
		HackMap.instance.ClearMarks();
		if (IsComplete() == expected)
		{
			return;
		}
		switch (ObjectiveSubtype)
		{
		case "CRASH":
			HackMap.instance.MarkNode(HackMap.instance.Node_CPU);
			break;
		case "UPLOAD":
			HackMap.instance.MarkNode(GetTargetHackNode());
			break;
		case "DOWNLOAD":
			HackMap.instance.MarkNode(GetTargetHackNode());
			break;
		case "BREACH":
		{
			IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(BREACH_nodes);
			while (enumerator.MoveNext())
			{
				object item = enumerator.Current;
				HackNode hackNode = (HackNode)RuntimeServices.Coerce(item, typeof(HackNode));
				if (hackNode != null && !hackNode.cleared)
				{
					HackMap.instance.MarkNode(hackNode);
					UnityRuntimeServices.Update(enumerator, hackNode);
				}
			}
			break;
		}
		case "HUNT":
			if (!GetTargetHackNode().cleared)
			{
				HackMap.instance.MarkNode(GetTargetHackNode());
			}
			break;
		}
	}

	public override bool IsComplete()
	{
		if (!questElementsSpawned)
		{
			return false;
		}
		// For subtypes other than BREACH, the objective counts as complete once other code has set
		// _isComplete and it has not failed. BREACH ignores that flag and compares the breached
		// count to the number needed, so 2 of 2 is complete. Either way, the result is written
		// back to _isComplete.
		bool result = false;
		if (!IsFailed() && _isComplete)
		{
			result = true;
		}
		if (ObjectiveSubtype == "BREACH")
		{
			result = ((ObjectiveAmount < ObjectiveAmountNeeded) ? false : true);
		}
		_isComplete = result;
		return result;
	}

	public override string GetProgressText()
	{
		string text = string.Empty;
		if (IsComplete())
		{
		}
		// BREACH shows counted progress, wrapped in successColor and a closing colour tag once the
		// target is met; the other subtypes show a "1 / 1" line when complete and a hint
		// otherwise.
		if (ObjectiveSubtype == "BREACH")
		{
			if (ObjectiveAmount >= ObjectiveAmountNeeded)
			{
				text += successColor;
			}
			text += ObjectiveAmount + " / " + ObjectiveAmountNeeded + " Security Nodes breached";
			if (ObjectiveAmount >= ObjectiveAmountNeeded)
			{
				text += "</color>";
			}
		}
		else if (ObjectiveSubtype == "CRASH")
		{
			if (IsComplete())
			{
				text += successColor + "1 / 1 Network Core crashed</color>";
			}
			else
			{
				text += "Find the Network Core";
			}
		}
		else if (ObjectiveSubtype == "UPLOAD")
		{
			if (IsComplete())
			{
				text += successColor + "1 / 1 file uploaded</color>";
			}
			else
			{
				text += "Scan Control Nodes to find the target";
			}
		}
		else if (ObjectiveSubtype == "DOWNLOAD")
		{
			if (IsComplete())
			{
				text += successColor + "1 / 1 file downloaded</color>";
			}
			else
			{
				text += "Scan Data Nodes to find the target";
			}
		}
		else if (ObjectiveSubtype == "HUNT")
		{
			if (IsComplete())
			{
				text += successColor + "1 / 1 target AI defeated</color>";
			}
			else
			{
				text += "Hunt for the target AI";
			}
		}
		return text;
	}

	public override void Log(MissionLogEntry logEntry)
	{
		if (IsComplete())
		{
		}
	}

	public override void CleanUp()
	{
	}
}
