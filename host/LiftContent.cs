// A lift behind the second room's secret door: a lift node on the lower level, an upper-level node, the Elevator that
// carries the lift node (and the party) up, and a panel beside it whose click event sends the lift its start message;
// made of the game's own classes, art blank.
using UnityEngine;
using static GameObjects;

public static class LiftContent
{
	public const string PanelName = "LiftPanel";
	public const string PanelText = "A freight lift's call panel glows beside the platform.";
	public const string RideText = "Ride the lift up.";
	public static readonly Vector3 Rise = new Vector3(0f, 300f, 0f);

	// The lift node 100 past the given node, the upper node 100 past the lift's top, the lift and its panel.
	public static void AddTo(GameObject room, string nodeName)
	{
		Vector3 lift = room.transform.Find(nodeName).localPosition + new Vector3(0f, 0f, 100f);
		Child(room, "NavNode_Lift").AddComponent<NavNode>().transform.localPosition = lift;
		Child(room, "NavNode_Upper").AddComponent<NavNode>().transform.localPosition = lift + Rise + new Vector3(0f, 0f, 100f);

		GameObject liftObject = Child(room, "Elevator");
		liftObject.transform.localPosition = lift;
		Elevator elevator = liftObject.AddComponent<Elevator>();
		elevator.elevatorObject = Child(liftObject, "Platform");
		elevator.StartTransform = elevator.ElevatorNodeLocator = elevator.StartNodeLocator = liftObject.transform;
		elevator.TargetTransform = Child(liftObject, "Top").transform;
		elevator.TargetTransform.localPosition = Rise;
		elevator.breakLinksOnStart = true;

		GameObject panel = Child(room, PanelName);
		panel.transform.localPosition = lift + new Vector3(50f, 0f, 0f);
		EventTrigger_OnClick trigger = panel.AddComponent<EventTrigger_OnClick>();
		GameObject optionObject = EventContent.OneOptionEvent(trigger, "Event_Lift", PanelText, "Option_Ride", RideText);
		EventEffect_SendMessage message = optionObject.AddComponent<EventEffect_SendMessage>();
		message.target = liftObject;
		message.message = "StartElevator";
	}

	// The mini map's levels: the map's floor and the lift's upper level, each a slab around its height.
	public static void AddToMiniMap(MiniMap miniMap)
	{
		foreach (var level in new[] { ("Lower", 0f), ("Upper", Rise.y) })
		{
			MiniMapLevel m = Child(miniMap.gameObject, "MiniMapLevel_" + level.Item1).AddComponent<MiniMapLevel>();
			m.levelName = level.Item1;
			m.bounds = new Bounds(new Vector3(0f, level.Item2, 0f), new Vector3(100000f, 200f, 100000f));
			miniMap.levels.Add(m);
		}
	}
}
