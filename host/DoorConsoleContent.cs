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
		GameObject overrideObject = EventContent.OneOptionEvent(trigger, "Event_DoorConsole", ConsoleText, "Option_Override", OverrideText);
		overrideObject.AddComponent<EventEffect_SetDoorLock>().unlockTargetLocations = new[] { doorLock };
	}
}
