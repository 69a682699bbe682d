/*
 * Destroys the inherited target after delay seconds and destroys a chosen MonoBehaviour at once
 * when triggered. It can also be fired through SM_Destroy or SM_DestroyProp, which pass no caller.
 */
using UnityEngine;
using Boo.Lang;
using UnityScript.Lang;
using System;

[Serializable]
public class EventEffect_DestroyObject : EventEffect
{
    public float delay;
    public MonoBehaviour destroyBehaviour;
    public EventEffect_DestroyObject()
    {
        // Registers with the map under the EventEffect name only when a map exists at
        // construction.
        bool mapFound = Game.GetMapFoo();
        if (mapFound)
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    /// <summary>
    /// Reports triggers to the map returned by Game.GetMap, a separate lookup from the GetMapFoo
    /// used for registration.
    /// </summary>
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
        bool hasTarget = target != null;
        if (hasTarget)
        {
            DestroyTarget();
        }
        bool hasBehaviour = destroyBehaviour != null;
        if (hasBehaviour)
        {
            // Only that component is removed, not its GameObject, and the delay is not applied.
            Destroy(destroyBehaviour);
        }
    }

    public virtual void SM_Destroy()
    {
        TriggerEffect(null);
    }

    public virtual void SM_DestroyProp(InteractiveProp p)
    {
        TriggerEffect(null);
    }

    void DestroyTarget()
    {
        Destroy(target, delay);
    }

}
