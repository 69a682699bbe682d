// The story after the first job: a chain of static jobs on the first job's map, each made available by the previous
// one's leave events (EventEffect_MissionGate, EventEffect_SetStoryProgression), up to the progression index where
// the board makes jobs, and a last story job whose leave event wins the game; each pays a reputation package.
using UnityEngine;
using static GameObjects;

public static class StoryContent
{
	public const string SecondJob = "MISSION_Second";
	public const string LastJob = "MISSION_Last";
	// The index the first job leads to, and the one the second leads to (MissionGenerator makes jobs from 6).
	public const int SecondIndex = 3;
	public const int JobsIndex = 6;
	// Each story job's reputation with the faction the player deals with; the second job's XP takes a hero to level 2.
	public const int StoryRep = 10;
	public const int SecondXp = 400;
	public const string EndText = "The last data is yours. It is over.";
	public const string EndOption = "End it.";

	static Mission s_second;
	static Mission s_last;

	public static void Register(Mission first)
	{
		if (s_second == null) Build(first);
		Resources.Register("Prefabs/StaticMissions/" + SecondJob, s_second);
		Resources.Register("Prefabs/StaticMissions/" + LastJob, s_last);
		// A run that New Game+ starts from a save begins the story again with a new game's first job too.
		((GameObject)Resources.Load("Prefabs/LoadedPlayerInfo")).GetComponent<PlayerInfo>().tutorialMission = Content.PlayerInfoPrefab.tutorialMission;
	}

	static void Build(Mission first)
	{
		s_last = Job(first, LastJob, "Last Job");
		GameObject end = EngineHost.NewPrefab("EVT_TheEnd");
		EventTrigger trigger = end.AddComponent<EventTrigger>();
		EventClass evt = Child(end, "Event_End").AddComponent<EventClass>();
		evt.mainText = EndText;
		trigger.TriggeredEvent = evt;
		GameObject winObject = Child(evt.gameObject, "Option_End");
		EventOption_Default win = winObject.AddComponent<EventOption_Default>();
		win.mainText = EndOption;
		win.exitOnSelect = true;
		EndContent.AddTo(winObject);
		evt.options = new EventOption[] { win };
		((Objective_EventControlled)s_last.PrimaryObjective).CompleteEvent = end;

		s_second = Job(first, SecondJob, "Second Job");
		s_second.RewardXP = SecondXp;
		Gate(s_second, s_last, JobsIndex);
		Gate(first, s_second, SecondIndex);
		Pay(first);
	}

	// A story job like the first (its map, factions and objective texts) with its own leave events.
	public static Mission Job(Mission first, string internalName, string name)
	{
		Mission mission = EngineHost.NewPrefab(internalName).AddComponent<Mission>();
		mission.Name = name;
		mission.InternalName = internalName;
		mission.StaticMission = true;
		mission.MapPrefab = first.MapPrefab;
		mission.AssigningFaction = first.AssigningFaction;
		mission.TargetFaction = first.TargetFaction;
		mission.AllowRandomEvents = first.AllowRandomEvents;
		mission.FLAG_noMobSpawn = first.FLAG_noMobSpawn;
		mission.TrapActivationAmount = first.TrapActivationAmount;
		mission.RewardXP = first.RewardXP;
		var model = (Objective_EventControlled)first.PrimaryObjective;
		var objective = mission.gameObject.AddComponent<Objective_EventControlled>();
		objective.MissionType = model.MissionType;
		objective.IncompleteProgressText = model.IncompleteProgressText;
		objective.CompleteProgressText = model.CompleteProgressText;
		objective.CredReward = model.CredReward;
		objective.XpReward = model.XpReward;
		GameObject done = null, undone = null;
		objective.CompleteEvent = DebriefContent.LeaveEvent(ref done, "EVT_LeaveDone_" + internalName, DebriefContent.LeaveDoneText);
		objective.InProgressEvent = DebriefContent.LeaveEvent(ref undone, "EVT_LeaveUndone_" + internalName, DebriefContent.LeaveUndoneText);
		mission.AddPrimaryObjective(objective);
		Pay(mission);
		return mission;
	}

	// Leaving the job, done or not, makes the next job available and sets the progression index.
	static void Gate(Mission job, Mission next, int index)
	{
		var objective = (Objective_EventControlled)job.PrimaryObjective;
		foreach (GameObject leave in new[] { objective.CompleteEvent, objective.InProgressEvent })
		{
			GameObject option = leave.transform.Find("Event_Leave/Option_Leave").gameObject;
			option.AddComponent<EventEffect_MissionGate>().TargetMissions = new[] { next };
			option.AddComponent<EventEffect_SetStoryProgression>().setTo = index;
		}
	}

	static void Pay(Mission job)
	{
		job.RewardReputationPackage = new ReputationPackage();
		job.RewardReputationPackage.AddChange(HubContent.Faction, StoryRep);
	}
}
