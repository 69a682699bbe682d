/*
 * Routes a selected event option by the current mission's internal name. EvaluateChoice takes the
 * first entry in switches whose name equals that name and that has a link. Otherwise it logs the
 * name and continues to onSelect.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventOption_MissionName : EventOption
{
    [Serializable]
    public class MissionName
    {
        /// <summary>
        /// Compared with == against the mission's InternalName, which is an exact, case-sensitive
        /// match.
        /// </summary>
        public string name;
        public EventClass linksTo;

        public MissionName() => name = string.Empty;
    }

    public System.Collections.Generic.List<MissionName> switches;
    public EventOption_MissionName() =>switches = new System.Collections.Generic.List<MissionName>();

    protected override void DrawChildGizmos()
    {
        //draw our bounding area
        Gizmos.color = Color.green;
        Gizmos.DrawWireCube(gameObject.transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));
        if (onSelect) DrawConnection(onSelect);

        foreach (MissionName switcher in switches)
        {
            if (switcher != null && switcher.linksTo)
                DrawConnection(switcher.linksTo);
        }
    }

    public override void EvaluateChoice(EventClass callingEvent)
    {
        callingEvent.isEnabled = true;

        string missionName = Game.GetMission().InternalName;
        bool foundOutcome = false;

        foreach (MissionName switcher in switches)
        {
            // Entries that are null or unlinked are skipped even when their name matches.
            if (switcher != null && switcher.name == missionName && switcher.linksTo)
            {
                onSelect = switcher.linksTo;

                // Runs after onSelect has been swapped to the matched link.
                base.EvaluateChoice(callingEvent);
                onSelect.trigger = trigger;
                onSelect.popUp = callingEvent.popUp;
                onSelect.popUpScript = callingEvent.popUpScript;
                onSelect.popUpScript.@event = onSelect;
                onSelect.SM_Enter();
                foundOutcome = true;
                break;
            }
        }

        // The swap above is not undone, so this fallback uses whatever onSelect holds, possibly a
        // link from an earlier match.
        if (!foundOutcome)
        {
            Debug.Log("No valid link was found when searching for mission name: " + missionName + "!", gameObject);
            base.EvaluateChoice(callingEvent);
            onSelect.trigger = trigger;
            callingEvent.TransferTo(onSelect);
            onSelect.popUp = callingEvent.popUp;
            onSelect.popUpScript = callingEvent.popUpScript;
            onSelect.popUpScript.@event = onSelect;
            onSelect.SM_Enter();
        }
    }
}
