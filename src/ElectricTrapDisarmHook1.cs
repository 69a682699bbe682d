/*
 * Makes a BeamTrap clickable for disarming: Init attaches a repeatable click trigger carrying the
 * configured event to the trap's object, and SM_Destroyed later shuts the trap down and removes
 * that trigger.
 */
using UnityEngine;

[System.Serializable]
public class ElectricTrapDisarmHook1 : MonoBehaviour
{
	public BeamTrap trapControl;

	public EventClass @event;

	public EventTrigger_OnClick trigger;

	public virtual void Init(BeamTrap trap)
	{
		trapControl = trap;
		trigger = trapControl.gameObject.AddComponent<EventTrigger_OnClick>();
		trigger.TriggeredEvent = @event;
		trigger.CanRepeat = true;
		// The trigger sits on the trap's own object, so an InteractiveProp already there is reused
		// before a new one is added.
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
		trapControl.SM_ShutDown();
		Object.Destroy(trigger);
	}

	public virtual void SM_Missed()
	{
	}

	public virtual void SM_Destroyed_Alarm()
	{
	}
}
