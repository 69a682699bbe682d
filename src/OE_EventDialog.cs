/*
 * Builds a dialog event as a new GameObject carrying an EventClass whose main text is the dialog.
 * AddOption adds each choice as a child GameObject with an EventOption_Default that closes the
 * dialog when picked. A choice can also carry a SendMessage effect to a target. Trigger enters the
 * event with no parent. The public constructor must have built the event before AddOption or
 * Trigger can work.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class OE_EventDialog : ObjectiveEvent
{
	private EventClass _event;

	protected OE_EventDialog()
	{
	}

	public OE_EventDialog(string name, string dialog)
	{
		_event = BuildEvent(name, dialog);
	}

	public virtual EventClass GetEventClass()
	{
		return _event;
	}

	public virtual EventOption AddOption(string text, GameObject callbackTarget, string callbackMessage)
	{
		// The name comes from the current option count plus one, so with two options already
		// present the new one is "Option_3".
		var optGO = new GameObject("Option_" + (_event.options.Length + 1));
		optGO.transform.parent = _event.transform;
		var option = optGO.AddComponent<EventOption_Default>();
		option.mainText = text;
		option.exitOnSelect = true;
		_event.AddOption(option);

		// With no target the option only closes the dialog. With a target, the message is sent one
		// second after selection.
		if (callbackTarget != null)
		{
			var ef = option.gameObject.AddComponent<EventEffect_SendMessage>();
			ef.SetTarget(callbackTarget);
			ef.message = callbackMessage;
			ef.delay = 1f;
		}

		return option;
	}

	public virtual EventOption AddOption(string text)
	{
		return AddOption(text, null, null);
	}

	public override void Trigger()
	{
		Debug.Log("EVENT TRIGGER");
		if (_event != null)
			_event.SM_Enter_Parent(null);
		else
			Debug.LogError("Could not trigger event!  Event has become null!");
	}

	private EventClass BuildEvent(string name, string dialog)
	{
		var eventGO = new GameObject("ObjectiveEvent_" + name);
		var _event = eventGO.AddComponent<EventClass>();
		_event.mainText = dialog;
		return _event;
	}
}
