/*
 * Flips the active state of one event option when fired; the option can be set in the inspector or
 * wired through SetTrigger.
 */
using System;
using UnityEngine;

[Serializable]
public class EventEffect_ToggleEventOption : EventEffect
{
    public EventOption OptionToToggle;
    
    /// <summary>
    /// Registers with the map helper at construction, only if that helper already exists.
    /// </summary>
    public EventEffect_ToggleEventOption ()
    {
        var mapFoo = Game.GetMapFoo();
        if (mapFoo)
        {
            mapFoo.RegisterComponent(this, "EventEffect");
        }
    }
    
    /// <summary>
    /// Reports this effect's firing to the map, when a map is present.
    /// </summary>
    public override void LogTrigger ()
    {
        var map = Game.GetMap();
        if (map)
        {
            map.LogEventEffectTrigger(this);
        }
    }
    
    public override void TriggerEffect (EventClass caller)
    {
        if (OptionToToggle != null)
        {
            OptionToToggle.ToggleIsActive();
        }
    }
    
    public override void SetTrigger (EventOption trigger)
    {
        OptionToToggle = trigger;
    }
}
