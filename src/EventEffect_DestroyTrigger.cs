/*
 * Removes event triggers: the calling event's own trigger, with targetTrigger as a fallback, plus
 * every trigger in destroyTriggers. alsoDestroyTriggerObject chooses between destroying each
 * trigger's whole GameObject and only its EventTrigger component.
 */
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
        // Registration with the map happens at construction and only when a map exists then.
        bool mapFound = Game.GetMapFoo();
        if (mapFound)
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        bool mapFound = Game.GetMap();
        if (mapFound)
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (caller)
        {
            // The caller's trigger takes priority and targetTrigger is used only when the caller
            // has none, so at most one of the two is destroyed here.
            bool anyTrigger = caller.trigger || targetTrigger;
            if (anyTrigger)
            {
                EventTrigger chosenTrigger = caller.trigger;
                bool noCallerTrigger = !chosenTrigger;
                if (noCallerTrigger)
                {
                    chosenTrigger = targetTrigger;
                }
                if (chosenTrigger)
                {
                    bool wholeObject = alsoDestroyTriggerObject;
                    if (wholeObject)
                    {
                        Destroy(chosenTrigger.gameObject, delay);
                    }
                    else
                    {
                        Destroy(chosenTrigger, delay);
                    }
                }
            }
        }
        else
        {
            // Without a caller, targetTrigger is the only single trigger destroyed.
            if (targetTrigger)
            {
                bool wholeObject = alsoDestroyTriggerObject;
                if (wholeObject)
                {
                    Destroy(targetTrigger.gameObject, delay);
                }
                else
                {
                    Destroy(targetTrigger, delay);
                }
            }
        }
        // Listed triggers ignore delay and are destroyed whether or not there is a caller.
        EventTrigger listedTrigger;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(destroyTriggers);
        while (enumerator.MoveNext())
        {
            listedTrigger = (EventTrigger)enumerator.Current;
            if (listedTrigger)
            {
                bool wholeObject = alsoDestroyTriggerObject;
                if (wholeObject)
                {
                    Destroy(listedTrigger.gameObject);
                    UnityRuntimeServices.Update(enumerator, listedTrigger);
                }
                else
                {
                    Destroy(listedTrigger);
                    UnityRuntimeServices.Update(enumerator, listedTrigger);
                }
            }
        }
    }

}
