/*
 * Destroys every still-existing GameObject in destroyTargets after the shared delay. Like the
 * other destroy effects, it registers with the map and reports its triggers to it.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;

[Serializable]
public class EventEffect_DestroyObjects : EventEffect
{
    public float delay;
    public GameObject[] destroyTargets;
    public EventEffect_DestroyObjects()
    {
        // Registration happens at construction and only when a map exists at that moment.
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
        int i = 0;
        for (int length = destroyTargets.Length; i < length; i++)
        {
            // Entries that are already destroyed or left empty compare as false and are skipped.
            bool stillExists = destroyTargets[i];
            if (stillExists)
            {
                Destroy(destroyTargets[i], delay);
            }
        }
    }

}
