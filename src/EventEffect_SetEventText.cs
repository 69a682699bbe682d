/*
 * Sets or appends main text on an event and on an event option when triggered. With hackTrigger
 * assigned, the event's text comes from the hack trigger's status, while the option's text still
 * follows SetTo and AddText.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;

[Serializable]
public class EventEffect_SetEventText : EventEffect
{
    public EventClass EventToSet;

    public EventOption EventOptionToSet;

    public string SetTo = string.Empty;

    public string AddText = string.Empty;

    public EventTrigger_HackNode hackTrigger;

    public EventEffect_SetEventText()
    {
        // Registration and LogTrigger both skip when hackTrigger is set, so such effects are not
        // reported to the map.
        if (hackTrigger == null && (bool)Game.GetMapFoo())
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        if (hackTrigger == null && (bool)Game.GetMap())
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (EventToSet != null)
        {
            if (hackTrigger != null)
            {
                EventToSet.mainText = hackTrigger.GetEventStatus();
            }
            else
            {
                // Both can apply: SetTo replaces the text and AddText then appends on a new line,
                // so "Door" and "Open" give "Door\nOpen".
                if (SetTo != string.Empty)
                {
                    EventToSet.mainText = SetTo;
                }
                if (AddText != string.Empty)
                {
                    EventToSet.mainText = RuntimeServices.op_Addition(EventToSet.mainText, RuntimeServices.op_Addition("\n", AddText));
                }
            }
        }
        if (EventOptionToSet != null)
        {
            if (SetTo != string.Empty)
            {
                EventOptionToSet.mainText = SetTo;
            }
            if (AddText != string.Empty)
            {
                // On the option the text is joined with no newline, so "Door" and "Open" give
                // "DoorOpen".
                EventOptionToSet.mainText = RuntimeServices.op_Addition(EventOptionToSet.mainText, AddText);
            }
        }
    }

    /// <summary>
    /// Changes only SetTo, so the new text shows on the next trigger.
    /// </summary>
    public virtual void SetText(string t)
    {
        SetTo = t;
    }

    public virtual void SetEvent(EventClass t)
    {
        EventToSet = t;
    }
}
