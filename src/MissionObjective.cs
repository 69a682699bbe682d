/*
 * Defines a base mission-objective component. Subclasses override its virtual hooks for text,
 * rewards, combat and map events, and mostly inherit the rest. Progress flows one way: amounts
 * grow through AdjustObjectiveAmount, and once they reach the target, Complete sets the completion
 * flag. Complete then chains to other objectives by key and asks the mission to refresh its
 * status; Fail also ends in a status refresh. Serialize and LoadFrom copy the same set of fields
 * in both directions, with a per-type hook at the end of each.
 */
#pragma warning disable 168
#pragma warning disable 219
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Boo.Lang.Runtime;
using UnityScript.Lang;
[Serializable]
public class MissionObjective : MonoBehaviour
{
	[Serializable]
	public enum PrimaryObjectiveType
	{
		Retrieve,
		Collect,
		Hunt,
		Assassinate,
		Interact,
		Escort,
		Exterminate,
		Avoid,
		Defend_Location,
		Defend_NPC,
		Null,
		HackingOnly,
		Hacking
	}

	/// <summary>
	/// Returned by GetObjectiveSubtype; LoadFrom overwrites it only when the saved value is
	/// non-null.
	/// </summary>
	public string ObjectiveSubtype = string.Empty;

	public bool ActiveAtMissionStart = true;

	public bool isActive = true;

	/// <summary>
	/// Set by Complete and cleared by Fail; IsComplete also checks _isFailed, so read completion
	/// through IsComplete rather than this field.
	/// </summary>
	public bool _isComplete;

	public bool _isFailed;

	/// <summary>
	/// Fetched lazily from Game.GetMission() by ModifyReward, Complete and Fail when it has not
	/// been set through SetMission.
	/// </summary>
	protected Mission _mission;

	public string _debriefing_win;

	public string _debriefing_fail;

	/// <summary>
	/// Rich-text colour tag that GetProgressText puts in front of the completed text; the string
	/// supplies its own closing tag.
	/// </summary>
	protected string successColor = "<color=#76DC0F>";

	protected string failColor = "<color=red>";

	public float XpReward;

	public int CredReward;

	public bool isBonus;

	public bool isAlternative;

	/// <summary>
	/// Key that the mission uses to find this objective; NewPrimaryObjective sets it to
	/// "PRIMARY_OBJECTIVE".
	/// </summary>
	public string ObjectiveKey = string.Empty;

	/// <summary>
	/// Key of another objective that Complete reveals and completes, but only when every objective
	/// listed in IfAlsoCompleted is complete.
	/// </summary>
	public string OnComplete_AlsoComplete = string.Empty;

	public List<string> IfAlsoCompleted = new List<string>();

	public List<string> OnComplete_Deactivate = new List<string>();

	public List<string> OnComplete_Activate = new List<string>();

	public bool CompleteShown;

	public bool NewObjective = true;

	public global::UnityEngine.Random rando = new global::UnityEngine.Random();

	public float objectiveSeed;

	protected float seed;

	public int ObjectiveAmount;

	/// <summary>
	/// A value of -1 means there is no numeric target, so AdjustObjectiveAmount never
	/// auto-completes.
	/// </summary>
	public int ObjectiveAmountNeeded = -1;

	protected MusicPlayer mp;

	/// <summary>
	/// When true, Debriefing leaves out the line about the target faction being angered.
	/// </summary>
	public bool TargetRepLossNegated;

	/// <summary>
	/// Also reseeds UnityEngine.Random globally, which affects every later caller of that
	/// generator; the cast truncates, so 3.7 becomes seed 3.
	/// </summary>
	public virtual void SetObjectiveSeed(float s)
	{
		objectiveSeed = s;
		seed = s;
		global::UnityEngine.Random.seed = (int)s;
	}

	/// <summary>
	/// Raises the target by one, for example from 2 to 3; starting from -1 it becomes 0, which
	/// turns auto-completion on.
	/// </summary>
	public virtual void StackObjectiveAmount()
	{
		ObjectiveAmountNeeded++;
	}

	public virtual void ReduceObjectiveAmount()
	{
		ObjectiveAmountNeeded--;
	}

	public virtual string GetInteractObject_Name()
	{
		return "terminal";
	}

	public virtual string GetInteractObject_Action()
	{
		return "activate";
	}

	public virtual string GetInteractObject_ActionLong()
	{
		return "activate";
	}

	public virtual string GetBonusRepText()
	{
		return string.Empty;
	}

	public virtual void Commit_Complete()
	{
	}

	public virtual void Commit_Failed()
	{
	}

	/// <summary>
	/// Caches the MusicPlayer on first use and plays the sound only if an instance was found.
	/// </summary>
	protected virtual void MP(string s)
	{
		if (!mp)
		{
			mp = MusicPlayer.GetInstance();
		}
		if ((bool)mp)
		{
			mp.PlayUiSound(s);
		}
	}

	/// <summary>
	/// Adds to the running count, and may complete the objective once the target is reached; a
	/// single step of exactly 1 plays no sound.
	/// </summary>
	public virtual void AdjustObjectiveAmount(int a)
	{
		ObjectiveAmount += a;
		if (a > 1)
		{
			MP("event:/ui/gameplay_objectivecomplete");
		}
		// With a target of 3 and a current count of 2, adding 1 gives 3 >= 3, so Complete runs;
		// further calls are harmless because Complete returns early once it is done.
		if (ObjectiveAmountNeeded > -1 && ObjectiveAmount >= ObjectiveAmountNeeded)
		{
			Complete();
		}
	}

	public virtual int GetObjectiveAmount()
	{
		return ObjectiveAmount;
	}

	public virtual int GetObjectiveAmountNeeded()
	{
		return ObjectiveAmountNeeded;
	}

	public virtual void SetObjectiveAmount(int a)
	{
		ObjectiveAmount = a;
	}

	public virtual void InitReward(Mission m)
	{
	}

	/// <summary>
	/// Scales both rewards by the mission's difficulty, doubles XP, rounds credits down to a
	/// multiple of ten, and clamps both at zero.
	/// </summary>
	protected virtual void ModifyReward()
	{
		if (!_mission)
		{
			_mission = Game.GetMission();
		}
		int difficultyMod = _mission.DifficultyMod;
		float originalXp = XpReward;
		// Only DifficultyMod values -2, -1, 1, 2, 3 and 4 change the base rewards; any other
		// value, including 0, leaves them as they are before the doubling and rounding.
		switch (difficultyMod)
		{
		case -2:
			XpReward += XpReward * -0.2f;
			CredReward = (int)(CredReward + CredReward * -0.1f);
			break;
		case -1:
			XpReward += XpReward * -0.1f;
			CredReward = (int)(CredReward + CredReward * -0.05f);
			break;
		default:
			switch (difficultyMod)
			{
			case 1:
				XpReward += XpReward * 0.05f;
				CredReward = (int)(CredReward + CredReward * 0.05f);
				break;
			case 2:
				XpReward += XpReward * 0.1f;
				CredReward = (int)(CredReward + CredReward * 0.1f);
				break;
			case 3:
				XpReward += XpReward * 0.15f;
				CredReward = (int)(CredReward + CredReward * 0.15f);
				break;
			case 4:
				XpReward += XpReward * 0.25f;
				CredReward = (int)(CredReward + CredReward * 0.25f);
				break;
			}
			break;
		}
		// Example at DifficultyMod 3: XP 100 becomes 115 and then 230; credits 137 become
		// (int)157.55 = 157 and then 150.
		XpReward *= 2f;
		CredReward = CredReward / 10 * 10;
		// Written as a negated comparison so that a NaN reward is also reset to zero.
		if (!(XpReward >= 0f))
		{
			XpReward = 0f;
		}
		if (CredReward < 0)
		{
			CredReward = 0;
		}
	}

	public virtual GameObject GetCombatNpc()
	{
		return null;
	}

	public virtual IEnumerator SetCombatNpc(Character c)
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// The base class returns the enum's first member, Retrieve, because that is the default value.
	/// </summary>
	public virtual PrimaryObjectiveType GetObjectiveType()
	{
		PrimaryObjectiveType result = default(PrimaryObjectiveType);
		return result;
	}

	public virtual string GetObjectiveSubtype()
	{
		return ObjectiveSubtype;
	}

	public virtual bool IsDefensive()
	{
		return false;
	}

	/// <summary>
	/// In the base class the theme is ignored, and only the threat adjustment runs.
	/// </summary>
	public virtual void GenerateAdLibElements(MapTheme theme)
	{
		AdjustThreat();
	}

	public virtual void AdjustThreat()
	{
	}

	public virtual string ActionWord()
	{
		return "complete";
	}

	/// <summary>
	/// Chooses "an " when SubjectWord starts with a vowel in either case, for example "an
	/// objective"; an empty subject word gets "a ".
	/// </summary>
	public virtual string ArticleWord()
	{
		string text = "a ";
		string subject = SubjectWord();
		if (subject.StartsWith("a") || subject.StartsWith("e") || subject.StartsWith("i") || subject.StartsWith("o") || subject.StartsWith("u") || subject.StartsWith("A") || subject.StartsWith("E") || subject.StartsWith("I") || subject.StartsWith("O") || subject.StartsWith("U"))
		{
			text = "an ";
		}
		return text;
	}

	public virtual string SubjectWord()
	{
		return "objective";
	}

	public virtual string TypeWord()
	{
		return "general";
	}

	/// <summary>
	/// Builds a sentence such as "&lt;assigner&gt; would like you to complete objective at
	/// &lt;map&gt;. &lt;target&gt; probably won't be thrilled about it."; the mission argument is
	/// not used here.
	/// </summary>
	public virtual string Description(Faction assigningFaction, Faction targetFaction, Map map, Mission m)
	{
		string text = string.Empty;
		text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(assigningFaction.Name, " would like you to "), ActionWord()), " "), SubjectWord()), " at "), map.DisplayName), ". "), targetFaction.Name), " probably won't be thrilled about it."));
		return text;
	}

	/// <summary>
	/// Assembles the debrief text in order: a line on the assigning faction's reaction to success
	/// or failure, then the target-faction line, then any text the mission appends.
	/// </summary>
	public virtual string Debriefing(Faction assigningFaction, Faction targetFaction, Map map, bool passed, Mission m)
	{
		string text = string.Empty;
		if (passed)
		{
			if ((bool)assigningFaction)
			{
				text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", assigningFaction.GetDisplayName()), "</color> is pleased with your success.\n\n"));
			}
		}
		else if ((bool)assigningFaction)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>", assigningFaction.GetDisplayName()), "</color> is displeased by your failure.\n\n"));
		}
		// The target line is added only when the penalty is not negated, a target faction exists,
		// and it differs from the assigning faction.
		if (!TargetRepLossNegated && (bool)targetFaction && targetFaction != assigningFaction)
		{
			text = RuntimeServices.op_Addition(text, RuntimeServices.op_Addition(RuntimeServices.op_Addition("<color=#72caee>• ", targetFaction.GetDisplayName()), "</color> was angered by your actions.\n\n"));
		}
		if ((bool)m && m.AppendDebriefing != string.Empty)
		{
			text = RuntimeServices.op_Addition(text, m.AppendDebriefing);
		}
		return text;
	}

	/// <summary>
	/// Adds the component that matches the requested type to the given GameObject and marks it as
	/// the primary objective.
	/// </summary>
	public static MissionObjective NewPrimaryObjective(PrimaryObjectiveType objectiveType, GameObject go)
	{
		MissionObjective missionObjective = null;
		PrimaryObjectiveType primaryObjectiveType = objectiveType;
		if (primaryObjectiveType == PrimaryObjectiveType.Retrieve)
		{
			missionObjective = go.AddComponent<Objective_Retrieve>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Collect)
		{
			missionObjective = go.AddComponent<Objective_Collect>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Hunt)
		{
			missionObjective = go.AddComponent<Objective_Hunt>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Assassinate)
		{
			missionObjective = go.AddComponent<Objective_Assassinate>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Interact)
		{
			missionObjective = go.AddComponent<Objective_Interact>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Escort)
		{
			missionObjective = go.AddComponent<Objective_Escort>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Exterminate)
		{
			missionObjective = go.AddComponent<Objective_Exterminate>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Avoid)
		{
			missionObjective = go.AddComponent<Objective_Avoid>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Defend_Location)
		{
			missionObjective = go.AddComponent<Objective_DefendLocation>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Defend_NPC)
		{
			missionObjective = go.AddComponent<Objective_DefendNPC>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.Hacking)
		{
			missionObjective = go.AddComponent<Objective_Hacking>();
		}
		else if (primaryObjectiveType == PrimaryObjectiveType.HackingOnly)
		{
			missionObjective = go.AddComponent<Objective_HackingOnly>();
		}
		missionObjective.ObjectiveKey = "PRIMARY_OBJECTIVE";
		return missionObjective;
	}

	/// <summary>
	/// Hacking and HackingOnly have no icon case and return an empty string; so does Null.
	/// </summary>
	public static string GizmoIconFor(PrimaryObjectiveType objectiveType)
	{
		string result = string.Empty;
		PrimaryObjectiveType primaryObjectiveType = objectiveType;
		switch (primaryObjectiveType)
		{
		case PrimaryObjectiveType.Retrieve:
			result = "Icon_Objective_Retrieve.psd";
			break;
		case PrimaryObjectiveType.Collect:
			result = "Icon_Objective_Collect.psd";
			break;
		case PrimaryObjectiveType.Hunt:
			result = "Icon_Objective_Hunt.psd";
			break;
		case PrimaryObjectiveType.Assassinate:
			result = "Icon_Objective_Assassinate.psd";
			break;
		case PrimaryObjectiveType.Interact:
			result = "Icon_Objective_Interact.psd";
			break;
		case PrimaryObjectiveType.Escort:
			result = "Icon_Objective_Escort.psd";
			break;
		case PrimaryObjectiveType.Exterminate:
			result = "Icon_Objective_Exterminate.psd";
			break;
		case PrimaryObjectiveType.Avoid:
			result = "Icon_Objective_Avoid.psd";
			break;
		case PrimaryObjectiveType.Defend_Location:
			result = "Icon_Objective_DefendLocation.psd";
			break;
		case PrimaryObjectiveType.Defend_NPC:
			result = "Icon_Objective_DefendNPC.psd";
			break;
		}
		return result;
	}

	public virtual void SetMission(Mission mission)
	{
		_mission = mission;
	}

	public virtual void SpawnQuestElements(Map map)
	{
	}

	/// <summary>
	/// Also searches inactive children of the map, and registers this objective as a listener on
	/// each exit door that carries an InteractiveProp.
	/// </summary>
	protected virtual void ListenToExitDoors()
	{
		ExitDoor[] componentsInChildren = Game.GetMap().gameObject.GetComponentsInChildren<ExitDoor>(true);
		int i = 0;
		InteractiveProp interactiveProp = default(InteractiveProp);
		for (int length = componentsInChildren.Length; i < length; i++)
		{
			interactiveProp = componentsInChildren[i].GetComponent<InteractiveProp>();
			if (interactiveProp != null)
			{
				interactiveProp.AddListener(this);
			}
		}
	}

	protected virtual void DisableExitDoorEventTriggers()
	{
	}

	public virtual void DestroyQuestProgress()
	{
	}

	public virtual IEnumerator MissionStart()
	{
		return UnityRuntimeServices.EmptyEnumerator;
	}

	/// <summary>
	/// Runs the completion chain once: it reveals or completes a linked objective, deactivates and
	/// activates listed objectives, and then refreshes the mission status.
	/// </summary>
	public virtual void Complete()
	{
		if (!_mission)
		{
			_mission = Game.GetMission();
		}
		// The flag is set before any chained calls, so any path that leads back into this method
		// finds it already set and does nothing.
		if (!_isComplete)
		{
			CompleteShown = false;
			_isComplete = true;
			if (OnComplete_AlsoComplete != string.Empty)
			{
				bool allCompleted = true;
				// Keys that are empty or unknown to the mission are skipped; only a present,
				// incomplete objective blocks the chain. An empty list lets it proceed.
				if (IfAlsoCompleted.Count > 0)
				{
					string text = default(string);
					foreach (string item in IfAlsoCompleted)
					{
						text = item;
						if (!string.IsNullOrEmpty(text) && _mission.HasObjective(text) && !_mission.GetObjective(text).IsComplete())
						{
							allCompleted = false;
						}
					}
				}
				if (allCompleted)
				{
					_mission.RevealObjective(OnComplete_AlsoComplete);
					_mission.CompleteObjective(OnComplete_AlsoComplete, true);
				}
			}
			if (OnComplete_Deactivate.Count > 0)
			{
				string text = default(string);
				foreach (string item in OnComplete_Deactivate)
				{
					text = item;
					// Only objectives that the mission actually holds are switched off.
					if (!string.IsNullOrEmpty(text) && _mission.HasObjective(text))
					{
						_mission.GetObjective(text).isActive = false;
					}
				}
			}
			if (OnComplete_Activate.Count > 0)
			{
				string text = default(string);
				foreach (string item in OnComplete_Activate)
				{
					text = item;
					// Unlike the deactivate loop, these keys go to the mission without a
					// HasObjective check.
					if (!string.IsNullOrEmpty(text))
					{
						_mission.ActivateObjective(text);
					}
				}
			}
			_mission.UpdateStatus();
		}
	}

	/// <summary>
	/// An objective that was completed and then failed reports false here.
	/// </summary>
	public virtual bool IsComplete()
	{
		return _isComplete && !_isFailed;
	}

	/// <summary>
	/// Failing clears completion, so a completed objective can still be turned into a failure;
	/// unlike Complete, this has no guard and refreshes the status on every call.
	/// </summary>
	public virtual void Fail()
	{
		if (!_mission)
		{
			_mission = Game.GetMission();
		}
		_isFailed = true;
		_isComplete = false;
		_mission.UpdateStatus();
	}

	public virtual bool IsFailed()
	{
		return _isFailed;
	}

	/// <summary>
	/// Reports only two states, so a failed objective also shows "- In Progress".
	/// </summary>
	public virtual string GetProgressText()
	{
		string result = null;
		if (IsComplete())
		{
			result = RuntimeServices.op_Addition(successColor, "- Complete</color>");
		}
		else
		{
			result = "- In Progress";
		}
		return result;
	}

	public virtual void OnExploreTurnOver()
	{
	}

	public virtual void OnPlayerEnterCombat(Enemy_AI_Explore mob)
	{
	}

	public virtual void OnPlayerWinCombat(Enemy_AI_Explore mob)
	{
	}

	public virtual void OnPlayerFleeCombat(Enemy_AI_Explore mob)
	{
	}

	public virtual void OnPlayerLoseCombat(Enemy_AI_Explore mob)
	{
	}

	public virtual void OnTrapAlert()
	{
	}

	/// <summary>
	/// Tears down quest progress first and then marks the objective as failed, which in turn
	/// refreshes the mission status.
	/// </summary>
	public virtual void OnPartyWipe()
	{
		DestroyQuestProgress();
		Fail();
	}

	public virtual void RevealMarkers()
	{
	}

	/// <summary>
	/// Destroys every objective prop on the map that has not been used; entries whose objects are
	/// already destroyed fail the bool check and are skipped.
	/// </summary>
	public virtual void CleanUp_QuestElements()
	{
		List<ObjectiveProp> allObjectiveProps = Game.GetMap().GetAllObjectiveProps();
		ObjectiveProp objectiveProp = default(ObjectiveProp);
		foreach (ObjectiveProp item in allObjectiveProps)
		{
			objectiveProp = item;
			if ((bool)objectiveProp && !objectiveProp.isUsed)
			{
				global::UnityEngine.Object.Destroy(objectiveProp.gameObject);
			}
		}
	}

	public virtual void Log(MissionLogEntry logEntry)
	{
	}

	public virtual void CleanUp()
	{
	}

	/// <summary>
	/// Copies the shared fields into a data object, adds the extra fields of event-controlled
	/// objectives, and then lets SerializeTypeSpecific add or replace data.
	/// </summary>
	public virtual object Serialize()
	{
		MissionObjectiveData missionObjectiveData = new MissionObjectiveData();
		missionObjectiveData.ObjectiveKey = ObjectiveKey;
		missionObjectiveData.ObjectiveSubtype = ObjectiveSubtype;
		missionObjectiveData.IsActive = isActive;
		missionObjectiveData.IsComplete = _isComplete;
		missionObjectiveData.IsFailed = _isFailed;
		missionObjectiveData._debriefing_win = _debriefing_win;
		missionObjectiveData._debriefing_fail = _debriefing_fail;
		missionObjectiveData.isBonus = isBonus;
		missionObjectiveData.isAlternative = isAlternative;
		missionObjectiveData.ObjectiveAmount = ObjectiveAmount;
		missionObjectiveData.ObjectiveAmountNeeded = ObjectiveAmountNeeded;
		missionObjectiveData.XpReward = XpReward;
		missionObjectiveData.CredReward = CredReward;
		Objective_EventControlled objective_EventControlled = this as Objective_EventControlled;
		if ((bool)objective_EventControlled)
		{
			missionObjectiveData.IncompleteProgressText = objective_EventControlled.IncompleteProgressText;
			missionObjectiveData.CompleteProgressText = objective_EventControlled.CompleteProgressText;
			missionObjectiveData.autocompleteIfAmountIs = objective_EventControlled.autocompleteIfAmountIs;
			// Factions are stored by internal name; when no faction is set, the field is left as
			// it is in the fresh data object.
			if (objective_EventControlled.onSuccessBoostRepWith != null)
			{
				missionObjectiveData.onSuccessBoostRepWith = objective_EventControlled.onSuccessBoostRepWith.GetInternalName();
			}
			missionObjectiveData.boostRepBy = objective_EventControlled.boostRepBy;
			if (objective_EventControlled.onSuccessModFavorWith != null)
			{
				missionObjectiveData.onSuccessModFavorWith = objective_EventControlled.onSuccessModFavorWith.GetInternalName();
			}
			missionObjectiveData.modFavorBy = objective_EventControlled.modFavorBy;
			missionObjectiveData.onSuccessSetKey = objective_EventControlled.onSuccessSetKey;
			missionObjectiveData.onSuccessSetKeyTo = objective_EventControlled.onSuccessSetKeyTo;
		}
		missionObjectiveData = SerializeTypeSpecific(missionObjectiveData);
		return missionObjectiveData;
	}

	public virtual MissionObjectiveData SerializeTypeSpecific(MissionObjectiveData data)
	{
		return data;
	}

	/// <summary>
	/// Mirrors Serialize field by field, and runs the type-specific hook last so that subclasses
	/// see the common state already restored.
	/// </summary>
	public virtual void LoadFrom(MissionObjectiveData data)
	{
		ObjectiveKey = data.ObjectiveKey;
		if (data.ObjectiveSubtype != null)
		{
			ObjectiveSubtype = data.ObjectiveSubtype;
		}
		isActive = data.IsActive;
		_isComplete = data.IsComplete;
		_isFailed = data.IsFailed;
		_debriefing_win = data._debriefing_win;
		_debriefing_fail = data._debriefing_fail;
		isBonus = data.isBonus;
		isAlternative = data.isAlternative;
		ObjectiveAmount = data.ObjectiveAmount;
		ObjectiveAmountNeeded = data.ObjectiveAmountNeeded;
		XpReward = data.XpReward;
		CredReward = data.CredReward;
		Objective_EventControlled objective_EventControlled = this as Objective_EventControlled;
		if ((bool)objective_EventControlled)
		{
			objective_EventControlled.IncompleteProgressText = data.IncompleteProgressText;
			objective_EventControlled.CompleteProgressText = data.CompleteProgressText;
			objective_EventControlled.autocompleteIfAmountIs = data.autocompleteIfAmountIs;
			// Faction lookup by internal name is skipped when the saved name is the empty string,
			// which leaves the current faction in place.
			if (data.onSuccessBoostRepWith != string.Empty)
			{
				objective_EventControlled.onSuccessBoostRepWith = FactionManager.GetInstance().GetFactionByInternalName(data.onSuccessBoostRepWith);
			}
			objective_EventControlled.boostRepBy = data.boostRepBy;
			if (data.onSuccessModFavorWith != string.Empty)
			{
				objective_EventControlled.onSuccessModFavorWith = FactionManager.GetInstance().GetFactionByInternalName(data.onSuccessModFavorWith);
			}
			objective_EventControlled.modFavorBy = data.modFavorBy;
			objective_EventControlled.onSuccessSetKey = data.onSuccessSetKey;
			objective_EventControlled.onSuccessSetKeyTo = data.onSuccessSetKeyTo;
		}
		LoadFromTypeSpecific(data);
	}

	public virtual void LoadFromTypeSpecific(MissionObjectiveData data)
	{
	}

	public virtual void Main()
	{
	}

	public virtual void Awake() {}
	public virtual void OnInteractWithProp(InteractiveProp prop) {}
	public virtual void SM_ExitCompleteMission() {}
	public virtual void SM_SpawnHunter() {}
	public virtual void SM_StartWaveCombat() {}
	public virtual void SetTargetItemPrefab(InventoryItem newItem) {}
	protected virtual void SpawnInteractEvent() {}
}
