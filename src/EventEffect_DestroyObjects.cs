using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;

[Serializable]
public class EventEffect_DestroyObjects : EventEffect
{
    public float delay;
    public GameObject[] destroyTargets;
    /// <summary>
    /// Registers with the map, like the other destroy effects, so the map can log when it fires.
    /// </summary>
    public EventEffect_DestroyObjects()
    {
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
        int num = 0;
        GameObject[] array = destroyTargets;
        // Null or already destroyed entries are skipped. Each of the others is destroyed after the
        // same delay.
        for (int length = array.Length; num < length; num++)
        {
            bool flag = array[num];
            if (flag)
            {
                Destroy(array[num], delay);
            }
        }
    }

}
