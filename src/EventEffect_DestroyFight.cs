/*
 * Destroys the calling event's encounter by calling Destruct on its encounter AI, and does nothing
 * when there is no caller or no encounter.
 */
using UnityEngine;
using System;

[Serializable]
public class EventEffect_DestroyFight : EventEffect
{
    public EventEffect_DestroyFight()
    {
    }

    public override void TriggerEffect(EventClass caller)
    {
        bool hasEncounter = caller && caller.GetEncounterAI();
        if (hasEncounter)
        {
            caller.GetEncounterAI().Destruct();
        }
    }

}
