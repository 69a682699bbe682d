// The trap panel a trapped room holds (a panel node in the room, the panel prefab TrapControl places on it: a cover that opens on a click, then a click-triggered event whose option disarms the room's traps), made of the game's own classes; art stays blank.
using UnityEngine;
using static GameObjects;

public static class TrapPanelContent
{
	public const string PanelName = "TrapPanel";
	public const string PanelText = "A maintenance panel hangs open; the trap's wiring runs through it.";
	public const string DisarmText = "Cut the trap's wiring.";

	static GameObject s_panel;

	// The prefab TrapControl loads when it arms a room's trap: the panel, its click trigger (off until the cover
	// opens) and its event, whose option sends the panel its disarm message.
	public static void Register()
	{
		if (s_panel == null)
		{
			s_panel = EngineHost.NewPrefab(PanelName);
			TrapPanel panel = s_panel.AddComponent<TrapPanel>();
			EventTrigger_OnClick trigger = s_panel.AddComponent<EventTrigger_OnClick>();
			trigger.IsActive = false;
			GameObject optionObject = EventContent.OneOptionEvent(trigger, "Event_TrapPanel", PanelText, "Option_Disarm", DisarmText);
			EventEffect_SendMessage message = optionObject.AddComponent<EventEffect_SendMessage>();
			message.target = s_panel;
			message.message = "SM_Disarmed";
			panel.myTrigger = trigger;
			Placeholders.Fill(panel, 1, "gazeAware");
		}
		Resources.Register("Prefabs/Traps/" + PanelName, s_panel);
	}

	// The room's panel node, half a step behind the given node (in reach from it).
	public static void AddTo(GameObject room, string nodeName)
	{
		GameObject node = Child(room, "TrapPanelNode");
		node.transform.localPosition = room.transform.Find(nodeName).localPosition + new Vector3(0f, 0f, -50f);
		node.AddComponent<TrapPanel>();
	}
}
