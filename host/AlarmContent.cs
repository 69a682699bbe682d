// The level's alarm: an alarm light in the start room (an AlarmSystem the map's alarm control collects), the explore
// view's alarm meter in the mission scene, and a security console beside the spawn node whose event sounds the alarm
// (the game's EventEffect_AlertMission); made of the game's own classes, art blank.
using System.Collections.Generic;
using UnityEngine;
using static GameObjects;

public static class AlarmContent
{
	public const string ConsoleName = "SecurityConsole";
	public const string ConsoleText = "A security console; its alarm switch sits behind a cracked cover.";
	public const string AlarmOptionText = "Pull the alarm switch.";

	// The room's alarm light and, half a step off the given node, the console with its click-triggered event.
	public static void AddTo(GameObject room, string nodeName)
	{
		AlarmSystem alarm = Child(room, "AlarmLight").AddComponent<AlarmSystem>();
		alarm.breakLightChance = 0;
		alarm.alarm1Color = Color.yellow;
		alarm.alarm2Color = new Color(1f, 0.5f, 0f);
		alarm.alarm3Color = Color.red;
		FlickerLight flicker = Child(alarm.gameObject, "FlickerLight").AddComponent<FlickerLight>();
		flicker.myLight = flicker.gameObject.AddComponent<Light>();
		alarm.myLights = new[] { flicker };

		GameObject console = Child(room, ConsoleName);
		console.transform.localPosition = room.transform.Find(nodeName).localPosition + new Vector3(-50f, 0f, -50f);
		EventTrigger_OnClick trigger = console.AddComponent<EventTrigger_OnClick>();
		EventClass evt = Child(console, "Event_SecurityConsole").AddComponent<EventClass>();
		evt.mainText = ConsoleText;
		GameObject optionObject = Child(evt.gameObject, "Option_Alarm");
		EventOption_Default option = optionObject.AddComponent<EventOption_Default>();
		option.mainText = AlarmOptionText;
		option.exitOnSelect = true;
		optionObject.AddComponent<EventEffect_AlertMission>().adjustAlarmLevel = 2f;
		evt.options = new EventOption[] { option };
		trigger.TriggeredEvent = evt;
	}

	// The explore view with its alarm meter (display, particle layers, the alert text in its panel).
	public static void AddToScene(List<GameObject> roots)
	{
		UIView_ExploreMode view = Root(roots, "UI_ExploreMode").AddComponent<UIView_ExploreMode>();
		view.LockPlayerControls = false;
		Placeholders.Fill(view, 1, "alarmText");
		view.alarmText = Child(Child(view.gameObject, "alarmPanel"), "alarmText").AddComponent<UnityEngine.UI.Text>();
		view.alarmDisplay.SetActive(false);
		view.alarmText.transform.parent.gameObject.SetActive(false);
	}
}
