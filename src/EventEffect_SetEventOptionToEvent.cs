/*
 * Points the onSelect of one option, and of each non-null option in a list, at EventToTrigger.
 * With CancelExitOnSelect it also clears exitOnSelect on those options that are
 * EventOption_Default. It registers with the map on construction and logs triggers to it.
 */
using System;
using System.Runtime.CompilerServices;

[Serializable]
public class EventEffect_SetEventOptionToEvent : EventEffect
{
    public EventOption OptionToSet;

    public EventOption[] OptionToSetList;

    public EventClass EventToTrigger;

    public bool CancelExitOnSelect;

    public EventEffect_SetEventOptionToEvent()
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
        // OptionToSet and EventToTrigger must both be set; if either is missing, the list is left
        // unchanged as well.
        if ((bool)OptionToSet && (bool)EventToTrigger)
        {
            EventOption[] optionToSetList = OptionToSetList;
            foreach (EventOption eventOption in optionToSetList)
            {
                if ((bool)eventOption)
                {
                    eventOption.onSelect = EventToTrigger;
                    // Options of other types still get the new onSelect; only the exitOnSelect
                    // change is skipped for them.
                    if (CancelExitOnSelect && (bool)(eventOption as EventOption_Default))
                    {
                        (eventOption as EventOption_Default).exitOnSelect = false;
                    }
                }
            }
            OptionToSet.onSelect = EventToTrigger;
            if (CancelExitOnSelect && (bool)(OptionToSet as EventOption_Default))
            {
                (OptionToSet as EventOption_Default).exitOnSelect = false;
            }
        }
    }
}
