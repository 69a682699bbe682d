// The first job's end: the event that does the job, the exit door (the airlock the party came in by) with the objective's leave events, the job's pay, and the hub's debrief screen, made of the game's own classes; art stays blank.
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;
using EventTriggerType = UnityEngine.EventSystems.EventTriggerType;

public static class DebriefContent
{
	// The job's target is on the far node of the start room (MissionScene's 3 x 2 grid, 100 apart): D, D from the
	// spawn node (past the credit cache). The exit door stands on the wall behind the spawn node, within reach of it.
	public const string TargetNode = "NavNode 2,0";
	public const string SpawnNode = "NavNode 0,0";
	public const string ExitDoorName = "ExitDoor_0";
	public static readonly Vector3 ExitDoorOffset = new Vector3(0f, 0f, -50f);
	// What the events say.
	public const string TargetText = "The data terminal the job is about glows in the corner.";
	public const string DownloadText = "Download the data.";
	public const string LeaveDoneText = "The data is yours. The airlock is open.";
	public const string LeaveUndoneText = "The job isn't done. Leave anyway?";
	public const string LeaveText = "Leave.";
	public const string StayText = "Stay.";
	// The pay: the mission's XP, the objective's credits and bonus XP.
	public const int RewardXp = 100;
	public const int ObjectiveCredits = 300;
	public const int ObjectiveXp = 50;

	static GameObject s_exitDoor;
	static GameObject s_exitMarker;
	static GameObject s_doneEvent;
	static GameObject s_undoneEvent;
	static UICharacter_Debrief s_characterCard;

	// The mission's pay and its event-controlled objective's texts and leave events; the room gets the target
	// event and the exit door spawner.
	public static void AddTo(GameObject room, Mission mission)
	{
		mission.RewardXP = RewardXp;
		var objective = (Objective_EventControlled)mission.PrimaryObjective;
		objective.MissionType = "Data Theft";
		objective.IncompleteProgressText = "Download the data.";
		objective.CompleteProgressText = "Data downloaded. Leave by the airlock.";
		objective.CredReward = ObjectiveCredits;
		objective.XpReward = ObjectiveXp;
		objective.CompleteEvent = LeaveEvent(ref s_doneEvent, "EVT_LeaveDone", LeaveDoneText);
		objective.InProgressEvent = LeaveEvent(ref s_undoneEvent, "EVT_LeaveUndone", LeaveUndoneText);
		AddTarget(room);
		AddExitDoor(room);
	}

	// A walk-over trigger at the target node with its event: the one option completes the mission's primary
	// objective and closes the event.
	static void AddTarget(GameObject room)
	{
		EventClass evt = EventContent.WalkOverEvent(room, TargetNode, "DataTerminal", TargetText);
		GameObject optionObject = EventContent.ClosingOption(evt, "Option_Download", DownloadText);
		optionObject.AddComponent<EventEffect_ObjectiveComplete>().UsePrimaryObjective = true;
		HubMenus.AddJobMail(optionObject);
	}

	// The exit door spawner the cartographer calls on: an exit door (its click trigger, its mini map marker and
	// where the marker goes) on the wall behind the spawn node.
	static void AddExitDoor(GameObject room)
	{
		if (s_exitDoor == null)
		{
			s_exitMarker = EngineHost.NewPrefab("MiniMap_Exit");
			s_exitMarker.AddComponent<MiniMapMarker>();
			s_exitDoor = EngineHost.NewPrefab("ExitDoor");
			ExitDoor door = s_exitDoor.AddComponent<ExitDoor>();
			s_exitDoor.AddComponent<EventTrigger_OnClick>();
			door.exitMarker = s_exitMarker;
			door.exitMarkerLoc = Child(s_exitDoor, "ExitMarkerLoc");
		}
		GameObject node = room.transform.Find(SpawnNode).gameObject;
		GameObject spawnerObject = Child(room, "ExitDoorSpawner");
		spawnerObject.transform.localPosition = node.transform.localPosition + ExitDoorOffset;
		spawnerObject.AddComponent<ExitDoorSpawner>().ExitDoorPrefab = s_exitDoor.GetComponent<ExitDoor>();
	}

	// An objective's event that the exit door brings up: leave (back to the hub), or stay.
	public static GameObject LeaveEvent(ref GameObject prefab, string name, string text)
	{
		if (prefab != null) return prefab;
		prefab = EngineHost.NewPrefab(name);
		EventTrigger trigger = prefab.AddComponent<EventTrigger>();
		trigger.CanRepeat = true;
		trigger.TriggeredEvent = LeaveOrStay(prefab, "Event_Leave", text);
		return prefab;
	}

	// An exit door's event, there each time: its text and two options, leave (back to the hub) or stay.
	public static EventClass LeaveOrStay(GameObject parent, string name, string text)
	{
		EventClass evt = Child(parent, name).AddComponent<EventClass>();
		evt.mainText = text;
		evt.isRepeatable = true;
		GameObject leaveObject = Child(evt.gameObject, "Option_Leave");
		EventOption_Default leave = leaveObject.AddComponent<EventOption_Default>();
		leave.mainText = LeaveText;
		leave.exitOnSelect = true;
		leaveObject.AddComponent<EventEffect_ReturnToHub>();
		EventOption_Default stay = Child(evt.gameObject, "Option_Stay").AddComponent<EventOption_Default>();
		stay.mainText = StayText;
		stay.exitOnSelect = true;
		evt.options = new EventOption[] { leave, stay };
		return evt;
	}

	// The hub's debrief screen (shown when the party comes back from a mission): its texts, a card per party
	// member, the hub's medbay for the heal costs and a hack shop for the deck repair cost; a click on it dismisses it.
	public static void AddToHub(HubControl hub)
	{
		if (s_characterCard == null)
		{
			s_characterCard = EngineHost.NewPrefab("UICharacter_Debrief").AddComponent<UICharacter_Debrief>();
			Placeholders.Fill(s_characterCard, 1, "medbay");
			// Its quick heal and revive buttons, hidden until a wounded or fallen member's card shows one, pay for the heal
			// or the revive; pointed at, they show their cost and the credits there are (the card's tip).
			Wiring.Click(s_characterCard.quickHealBtn, s_characterCard.BTN_PayQuickHeal);
			Wiring.Click(s_characterCard.quickReviveBtn, s_characterCard.BTN_PayRevive);
			foreach (Button button in new[] { s_characterCard.quickHealBtn, s_characterCard.quickReviveBtn })
			{
				button.gameObject.SetActive(false);
				Wiring.On(button, EventTriggerType.PointerEnter, s_characterCard.tip.OnPointerEnter);
				Wiring.On(button, EventTriggerType.PointerExit, s_characterCard.tip.OnPointerExit);
			}
		}
		GameObject menuObject = Child(hub.gameObject, "Menu_Debrief");
		menuObject.SetActive(false);
		Menu_Debrief debrief = menuObject.AddComponent<Menu_Debrief>();
		debrief.characterPrefab = s_characterCard;
		debrief.medbay = hub.medGroup.GetComponentsInChildren<Menu_Medbay>(true)[0];
		debrief.hackshop = DeckContent.Hackshop(hub);
		Placeholders.Fill(debrief, 1, "anim");
		Panels.Nest(debrief);
		// A click on the screen dismisses it (the first settles the job's pay).
		Wiring.Click(menuObject.AddComponent<Button>(), debrief.clickUpdate);
		hub.debrief = debrief;
	}
}
