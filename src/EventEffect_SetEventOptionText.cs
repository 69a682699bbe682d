/*
 * Replaces an EventOption's main text with SetTextTo; an empty SetTextTo or a missing option
 * leaves the text as it is, so this cannot clear text. It registers with the map on construction
 * and logs triggers to it.
 */
using System;

[Serializable]
public class EventEffect_SetEventOptionText : EventEffect
{
    public EventOption OptionToSet;

    public string SetTextTo = string.Empty;

    public EventEffect_SetEventOptionText()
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
        if (OptionToSet != null && SetTextTo != string.Empty)
        {
            OptionToSet.mainText = SetTextTo;
        }
    }
}
