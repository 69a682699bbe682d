/*
 * Chooses which event a trigger fires by comparing the number of living selected party members
 * with a set count.
 */
using System;

[Serializable]
public class TriggerCondition_PartyCount : TriggerCondition
{
    public TriggerCondition_PartyCount()
    {
        // Default threshold of one party member.
        partyCount = 1;
    }

    public int partyCount;

    public EventClass greater_event;

    public EventClass equals_event;

    public EventClass less_event;

    public override void Activate()
    {
        base.Activate();
        // The base call must come first so that callingTrigger is filled before it is assigned
        // below.
        int count = Game.GetPlayerInfo().Party.GetSelectedCharacters_Living().Count;
        // A partyCount of 0 or less turns this condition off. Example: partyCount 2 with 3 living
        // members picks greater_event.
        if (partyCount > 0)
        {
            // If the matching event is unassigned, TriggeredEvent keeps whatever value it already
            // had.
            if (count > partyCount && greater_event)
            {
                callingTrigger.TriggeredEvent = greater_event;
            }
            else if (count == partyCount && equals_event)
            {
                callingTrigger.TriggeredEvent = equals_event;
            }
            else if (count < partyCount && less_event)
            {
                callingTrigger.TriggeredEvent = less_event;
            }
        }
    }
}
