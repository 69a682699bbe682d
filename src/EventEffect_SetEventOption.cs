/*
 * Sets an EventOption active or inactive from SetTo when triggered, and does nothing when no
 * option is assigned. It registers with the map on construction and reports triggers to it.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class EventEffect_SetEventOption : EventEffect
{
    public EventOption OptionToSet;

    public bool SetTo;

    public EventEffect_SetEventOption()
    {
        if ((bool)Game.GetMapFoo())
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        if ((bool)Game.GetMap())
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (OptionToSet != null)
        {
            OptionToSet.SetIsActive(SetTo);
        }
    }

    /// <summary>
    /// Replaces the option this effect acts on with the one passed in.
    /// </summary>
    public override void SetTrigger(EventOption trigger)
    {
        OptionToSet = trigger;
    }
}
