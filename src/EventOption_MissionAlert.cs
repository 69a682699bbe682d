/*
 * Routes a selected event option by the current mission's alert count. Each AlertSwitch pairs an
 * inclusive count range with a target event. EvaluateChoice takes the first switch in array order
 * whose range holds the count. Unmatched non-negative counts fall back to the last switch, and
 * anything else goes to onSelect.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventOption_MissionAlert : EventOption
{
    [Serializable]
    public class AlertSwitch
    {
        public string name;
        public EventClass linksTo;
        /// <summary>
        /// min and max are both inclusive; the defaults give the range 0 to 1.
        /// </summary>
        public int min;
        public int max;

        public AlertSwitch()
        {
            name = string.Empty;
            max = 1;
        }
    }

    public String useAlertType; //defaults to ALL alert count
    public AlertSwitch[] switches;
    public EventOption_MissionAlert() => useAlertType = "ALL";

    protected override void DrawChildGizmos()
    {
        //draw our bounding area
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(gameObject.transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));
        if (onSelect) DrawConnection(onSelect);

        foreach (AlertSwitch switcher in switches)
        {
            if (switcher != null && switcher.linksTo)
                DrawConnection(switcher.linksTo);
        }
    }

    public override void EvaluateChoice(EventClass callingEvent)
    {
        base.EvaluateChoice(callingEvent);
        callingEvent.isEnabled = true;

        // Requires a current mission; useAlertType is passed straight to GetAlertCount.
        int alertValue = Game.GetMission().GetAlertCount(useAlertType);
        
        foreach (AlertSwitch switcher in switches)
        {
            if (switcher != null)
            {
                // Example: switches 0–1 and 2–4 with a count of 3 pick the second. Overlapping
                // ranges resolve to the earlier switch.
                if (alertValue >= switcher.min && alertValue <= switcher.max && switcher.linksTo)
                {
                    // The chosen link stays in onSelect after this call.
                    onSelect = switcher.linksTo;
                    callingEvent.TransferTo(onSelect);
                    onSelect.trigger = trigger;
                    onSelect.popUp = callingEvent.popUp;
                    onSelect.popUpScript = callingEvent.popUpScript;
                    onSelect.popUpScript.@event = onSelect;
                    onSelect.SM_Enter();
                    return;
                }
            }
        }

        Debug.Log("No value match found for EventOption_MissionAlert!", gameObject);
        // With no match, any non-negative count goes to the last switch when it has a link.
        // The last switch should be the highest range.
        if (alertValue >= 0 && switches.Length > 0 && switches[switches.Length - 1] != null && switches[switches.Length - 1].linksTo) 
        {
            //If no alert value was found, and it was over the maximum for the mission type, assume the highest value switcher link.
            onSelect = switches[switches.Length - 1].linksTo;
            callingEvent.TransferTo(onSelect);
            onSelect.trigger = trigger;
            onSelect.popUp = callingEvent.popUp;
            onSelect.popUpScript = callingEvent.popUpScript;
            onSelect.popUpScript.@event = onSelect;
            onSelect.SM_Enter();
        }
        else
        {
            // Reached for a negative count, or when the last switch is null or unlinked. onSelect
            // then holds its configured target or a link set by an earlier selection.
            onSelect.trigger = trigger;
            callingEvent.TransferTo(onSelect);
            onSelect.popUp = callingEvent.popUp;
            onSelect.popUpScript = callingEvent.popUpScript;
            onSelect.popUpScript.@event = onSelect;
            onSelect.SM_Enter();
        }
    }
}
