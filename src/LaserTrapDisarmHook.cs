/*
 * Attaches a repeatable click trigger with the configured event to a BeamTrap's object so it can
 * be disarmed; SM_Destroyed shuts the trap down and removes that trigger, while the other state
 * handlers do nothing.
 */
using UnityEngine;

[System.Serializable]
public class LaserTrapDisarmHook : MonoBehaviour
{
	public BeamTrap laserTrapControl;

	public EventClass @event;

	public EventTrigger_OnClick trigger;

	public virtual void Init(BeamTrap trap)
	{
		laserTrapControl = trap;
		// Each Init call adds another trigger component.
		trigger = laserTrapControl.gameObject.AddComponent<EventTrigger_OnClick>();
		trigger.TriggeredEvent = @event;
		trigger.CanRepeat = true;
		InteractiveProp interactiveProp = trigger.GetComponent<InteractiveProp>();
		if (interactiveProp == null)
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
		laserTrapControl.SM_ShutDown();
		Object.Destroy(trigger);
	}

	public virtual void SM_Missed()
	{
	}

	public virtual void SM_Destroyed_Alarm()
	{
	}
}
