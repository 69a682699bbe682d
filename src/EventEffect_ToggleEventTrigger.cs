/*
 * Flips the active state of the assigned event trigger when fired; with no trigger assigned,
 * nothing happens.
 */
using System;
using UnityEngine;

[Serializable]
public class EventEffect_ToggleEventTrigger : EventEffect
{
    public EventTrigger TriggerToToggle;
    
    public override void TriggerEffect (EventClass caller)
    {
        if (TriggerToToggle != null)
        {
            TriggerToToggle.ToggleIsActive();
        }
    }
    
    public virtual void SetTrigger (EventTrigger trigger)
    {
        TriggerToToggle = trigger;
    }
}
