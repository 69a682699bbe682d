using UnityEngine;
using UnityScript.Lang;
using System;
using System.Collections;
using System.Collections.Generic;

[Serializable]
public class EventEffect_DestroyTrigger : EventEffect
{
    public EventTrigger targetTrigger;
    public List<EventTrigger> destroyTriggers;
    public bool alsoDestroyTriggerObject;
    public float delay;
    public EventEffect_DestroyTrigger()
    {
        destroyTriggers = new List<EventTrigger>();
        alsoDestroyTriggerObject = true;
        bool flag = Game.GetMapFoo();
        if (flag)
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        bool flag = Game.GetMap();
        if (flag)
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        bool flag = caller;
        if (flag)
        {
            // The caller's own trigger takes priority, and targetTrigger is only the fallback.
            bool flag2 = caller.trigger || targetTrigger;
            if (flag2)
            {
                EventTrigger eventTrigger = caller.trigger;
                bool flag3 = !eventTrigger;
                if (flag3)
                {
                    eventTrigger = targetTrigger;
                }
                bool flag4 = eventTrigger;
                if (flag4)
                {
                    // The choice is either the whole GameObject or just the trigger component,
                    // leaving the object in place.
                    bool flag5 = alsoDestroyTriggerObject;
                    if (flag5)
                    {
                        Destroy(eventTrigger.gameObject, delay);
                    }
                    else
                    {
                        Destroy(eventTrigger, delay);
                    }
                }
            }
        }
        else
        {
            // With no caller, only targetTrigger can be resolved.
            bool flag6 = targetTrigger;
            if (flag6)
            {
                bool flag7 = alsoDestroyTriggerObject;
                if (flag7)
                {
                    Destroy(targetTrigger.gameObject, delay);
                }
                else
                {
                    Destroy(targetTrigger, delay);
                }
            }
        }
        // The listed triggers are always processed as well, whatever happened above. They are
        // destroyed at once, without the delay.
        EventTrigger eventTrigger2;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(destroyTriggers);
        while (enumerator.MoveNext())
        {
            eventTrigger2 = (EventTrigger)enumerator.Current;
            bool flag8 = eventTrigger2;
            if (flag8)
            {
                bool flag9 = alsoDestroyTriggerObject;
                if (flag9)
                {
                    Destroy(eventTrigger2.gameObject);
                    UnityRuntimeServices.Update(enumerator, eventTrigger2);
                }
                else
                {
                    Destroy(eventTrigger2);
                    UnityRuntimeServices.Update(enumerator, eventTrigger2);
                }
            }
        }
    }

}
