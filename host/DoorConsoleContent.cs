// The locked door's console: a click-triggered event beside the door whose option unlocks the door (the game's door-lock effect on the door's node); made of the game's own classes, art blank.
using UnityEngine;
using static GameObjects;

public static class DoorConsoleContent
{
	public const string ConsoleName = "DoorConsole";
	public const string ConsoleText = "The door's lock panel blinks red.";
	public const string OverrideText = "Override the lock.";

	// The console half a step beside the door's node; its override unlocks the door nearest the lock.
	public static void AddTo(GameObject room, string doorNode, Transform doorLock)
	{
		GameObject console = Child(room, ConsoleName);
		console.transform.localPosition = room.transform.Find(doorNode).localPosition + new Vector3(0f, 0f, 50f);
		EventTrigger_OnClick trigger = console.AddComponent<EventTrigger_OnClick>();
		trigger.CanRepeat = true;
		EventClass evt = Child(console, "Event_DoorConsole").AddComponent<EventClass>();
		evt.mainText = ConsoleText;

		GameObject overrideObject = Child(evt.gameObject, "Option_Override");
		EventOption_Default unlock = overrideObject.AddComponent<EventOption_Default>();
		unlock.mainText = OverrideText;
		unlock.exitOnSelect = true;
		overrideObject.AddComponent<EventEffect_SetDoorLock>().unlockTargetLocations = new[] { doorLock };

		evt.options = new EventOption[] { unlock };
		trigger.TriggeredEvent = evt;
	}
}
