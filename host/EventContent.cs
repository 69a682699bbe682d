// The content the mission's exploring needs for events and traps (a walk-over event with its options, a gas trap with its trigger node, the trap trigger prefab) and the event popup and screen effects the mission scene holds, made of the game's own classes; art stays blank. Its event builders (a trigger's event, an option that closes it, a paid option beside a free one) serve the other content files too.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using static GameObjects;

public static class EventContent
{
	// The nodes of the start room (MissionScene's 3 x 2 grid, 100 apart) that carry the content: the player spawns
	// on 0,0; D (strafe right) reaches the event node, W then D the trap's trigger node.
	public const string EventNode = "NavNode 1,0";
	public const string TrapNode = "NavNode 1,1";
	// What the event's options say and do.
	public const string EventText = "A cache of credit chips lies in a corner.";
	public const string TakeText = "Take the credits.";
	public const int TakeAmount = 50;
	public const string PayText = "Buy the dealer's map data.";
	public const int PayAmount = 1000;

	static GameObject s_pressurePlate;
	static GameObject s_damageNumber;

	// The trigger a pressure-plate spawner of a trap places (TrapTriggerSpawner loads it by path).
	public static void Register()
	{
		if (s_pressurePlate == null)
		{
			s_pressurePlate = EngineHost.NewPrefab("TrapTrigger_Pressure");
			s_pressurePlate.AddComponent<TrapTrigger_PressurePlate>().isActive = true;
		}
		Resources.Register("Prefabs/Traps/Pressure/TrapTrigger_Pressure", s_pressurePlate);
	}

	// The room prefab gets a walk-over event and a gas trap; the map's only room is the spawn room, which
	// the cartographer traps only when its properties ask for it; the mission turns trap placement on.
	public static void AddTo(GameObject room, Mission mission)
	{
		AddEvent(room);
		AddTrap(room, TrapNode);
		mission.TrapActivationAmount = 1f;
		mission.MapPrefab._packedRooms[0].Properties.AlwaysEnableTrap = true;
	}

	// A walk-over trigger placed at a room node, with its event (main text only) as a child: EVT_<name>/Event_<name>.
	public static EventClass WalkOverEvent(GameObject room, string nodeName, string name, string text)
	{
		GameObject node = room.transform.Find(nodeName).gameObject;
		var triggerObject = new GameObject("EVT_" + name);
		triggerObject.transform.SetParent(room.transform, false);
		triggerObject.transform.localPosition = node.transform.localPosition;
		return TriggeredEvent(triggerObject.AddComponent<EventTrigger_WalkOver>(), "Event_" + name, text);
	}

	// The trigger's event (main text only) as a child of the trigger's object.
	public static EventClass TriggeredEvent(EventTrigger trigger, string name, string text)
	{
		EventClass evt = Child(trigger.gameObject, name).AddComponent<EventClass>();
		evt.mainText = text;
		trigger.TriggeredEvent = evt;
		return evt;
	}

	// The event's one option, which closes it; returns the option's object, which takes the option's effects.
	public static GameObject ClosingOption(EventClass evt, string name, string text)
	{
		GameObject optionObject = Child(evt.gameObject, name);
		EventOption_Default option = optionObject.AddComponent<EventOption_Default>();
		option.mainText = text;
		option.exitOnSelect = true;
		evt.options = new EventOption[] { option };
		return optionObject;
	}

	// The shape the click, walk-over and hub triggers share: the trigger's event with one option that closes it;
	// returns the option's object.
	public static GameObject OneOptionEvent(EventTrigger trigger, string eventName, string text, string optionName, string optionText)
	{
		return ClosingOption(TriggeredEvent(trigger, eventName, text), optionName, optionText);
	}

	// A walk-over trigger at the event node (it links itself to the nearest node when the mission starts its
	// preplaced events) with its event as a child: the main text and two options, a paid one that needs more
	// credits than a new game has, and one that gives credits and closes the event.
	static void AddEvent(GameObject room)
	{
		EventClass evt = WalkOverEvent(room, EventNode, "CreditCache", EventText);
		PaidFollowUp(PayOrTake(evt, PayText, PayAmount, TakeText, TakeAmount), "The dealer hands over the data.");
	}

	// Paying leads on to a second event beside the first, with one option that closes it; returns that option's object.
	public static GameObject PaidFollowUp(EventOption_Creds pay, string text)
	{
		EventClass paid = Child(pay.transform.parent.parent.gameObject, "Event_Paid").AddComponent<EventClass>();
		paid.mainText = text;
		pay.onSelect = paid;
		return ClosingOption(paid, "Option_Leave", "Leave.");
	}

	// The event's two options: a paid one (its price taken on select), and one that gives credits and closes the
	// event. Returns the paid one.
	public static EventOption_Creds PayOrTake(EventClass evt, string payText, int price, string takeText, int credits)
	{
		EventOption_Creds pay = Child(evt.gameObject, "Option_Pay").AddComponent<EventOption_Creds>();
		pay.mainText = payText;
		pay.credsNeeded = price;
		pay.takeCredsOnSelect = true;
		GameObject takeObject = Child(evt.gameObject, "Option_Take");
		EventOption_Default take = takeObject.AddComponent<EventOption_Default>();
		take.mainText = takeText;
		take.exitOnSelect = true;
		takeObject.AddComponent<EventEffect_AdjustCredits>().amount = credits;
		evt.options = new EventOption[] { pay, take };
		return pay;
	}

	// A trap as a room holds it for the cartographer: its control (off until a room activates it) with the trap
	// node the player trips it on, a gas trap whose volume covers that node, and a trigger control with a
	// pressure-plate spawner.
	public static void AddTrap(GameObject room, string nodeName)
	{
		GameObject node = room.transform.Find(nodeName).gameObject;
		GameObject controlObject = Child(room, "TrapControl_Gas");
		TrapControl control = controlObject.AddComponent<TrapControl>();
		control.myTrapTriggerNodes = new[] { node };

		GameObject gasObject = Child(controlObject, "Trap_Gas");
		TRAP_Gas gas = gasObject.AddComponent<TRAP_Gas>();
		gas.Category = Trap.TrapType.Gas;
		gas.isActive = true;
		gas.nozzleCount = 3;
		GameObject volume = Child(gasObject, "GasVolume");
		volume.transform.localPosition = node.transform.localPosition;
		volume.transform.localScale = new Vector3(100f, 200f, 100f);
		gas.gasVolume = volume.AddComponent<MeshRenderer>();

		GameObject triggerControl = Child(controlObject, "TrapTriggerControl");
		triggerControl.AddComponent<TrapTriggerControl>();
		GameObject spawner = Child(triggerControl, "TrapTriggerSpawner");
		spawner.transform.localPosition = node.transform.localPosition;
		spawner.AddComponent<TrapTriggerSpawner>().TriggerToSpawn = TrapTriggerSpawner.TrapTriggerType.PressurePlate;
	}

	// The mission scene's event popup (its five choice texts each on a button the popup shows and hides, Choice1 to
	// Choice5, that makes its choice) and the explore camera's damage effects that a trap plays.
	public static void AddToScene(List<GameObject> roots)
	{
		GameObject popupObject = Root(roots, "EventPopup");
		EventPopup popup = popupObject.AddComponent<EventPopup>();
		popup.choiceText_1 = ChoiceText(popup, 1);
		popup.choiceText_2 = ChoiceText(popup, 2);
		popup.choiceText_3 = ChoiceText(popup, 3);
		popup.choiceText_4 = ChoiceText(popup, 4);
		popup.choiceText_5 = ChoiceText(popup, 5);
		Placeholders.Fill(popup, 1, "tooltip", "autotyper");
		Panels.Nest(popup);

		UI_CamEffectsController effects = Root(roots, "UI_CamEffectsController").AddComponent<UI_CamEffectsController>();
		Placeholders.Fill(effects);

		// The damage number a hurt party member's tab shows, unless the scene has one already.
		foreach (GameObject root in roots)
			foreach (FloatingCombatTextManager numbers in root.GetComponentsInChildren<FloatingCombatTextManager>(true))
				if (numbers.fn == null || numbers.fn.GetComponent<FloatingCombatNumber>() == null)
					numbers.fn = DamageNumber();
	}

	static GameObject DamageNumber()
	{
		if (s_damageNumber == null)
		{
			s_damageNumber = EngineHost.NewPrefab("FloatingCombatNumber");
			Placeholders.Fill(s_damageNumber.AddComponent<FloatingCombatNumber>(), 1);
		}
		return s_damageNumber;
	}

	static Text ChoiceText(EventPopup popup, int i)
	{
		Button choice = Wiring.Click(popup.gameObject, "Choice" + i);
		choice.onClick.AddIntPersistentListener(popup.SM_Choice, i);
		return Child(choice.gameObject, "choiceText_" + i).AddComponent<Text>();
	}
}
