/*
 * Disarm wiring for any Trap: Init adds a repeatable click trigger carrying the event, plus an
 * InteractiveProp with range 5, to the trap's object, and SM_Destroyed shuts the trap down and
 * removes the trigger; Init must run before SM_Destroyed.
 */
using UnityEngine;

[System.Serializable]
public class TrapDisarmHook : MonoBehaviour
{
	public Trap trap;

	public EventClass @event;

	public EventTrigger_OnClick trigger;

	public virtual void Init(Trap t)
	{
		trap = t;
		trigger = trap.gameObject.AddComponent<EventTrigger_OnClick>();
		trigger.TriggeredEvent = @event;
		trigger.CanRepeat = true;
		InteractiveProp interactiveProp = trigger.GetComponent<InteractiveProp>();
		if (!interactiveProp)
		{
			interactiveProp = trigger.gameObject.AddComponent<InteractiveProp>();
		}
		interactiveProp.InteractiveRange = 5;
	}

	public virtual void SM_Hacked()
	{
	}

	public virtual void SM_Destroyed()
	{
		trap.SM_ShutDown();
		Object.Destroy(trigger);
	}

	public virtual void SM_Missed()
	{
	}

	public virtual void SM_Destroyed_Alarm()
	{
	}
}
