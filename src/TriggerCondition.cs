/*
 * Base for trigger conditions; on activation it makes sure the calling EventTrigger is known.
 */
using System;
using UnityEngine;

[Serializable]
public class TriggerCondition : MonoBehaviour
{
    public EventTrigger callingTrigger;

    public virtual void Activate()
    {
        // An assigned trigger is kept; otherwise the EventTrigger on this same GameObject is used.
        // Subclasses call this first.
        if (!callingTrigger)
        {
            callingTrigger = gameObject.GetComponent(typeof(EventTrigger)) as EventTrigger;
        }
    }
}
