/*
 * Gates an event option on the current mission and routes the selection by mission state. Validate
 * fails when a required mission, a minimum difficulty or a map server room is missing, and on
 * passing it turns off each option in ifValidated_turnOff. EvaluateChoice sends the player to
 * NoMission when there is no mission. Otherwise it goes to onMapOwner if the mission's target
 * faction is listed in mapOwners, and to onSelect if not.
 */
using System;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EventOption_Mission : EventOption
{
    public EventClass NoMission;
    /// <summary>
    /// Factions whose missions are routed to onMapOwner.
    /// </summary>
    public Faction[] mapOwners;
    public EventClass onMapOwner;

    public bool OPT_requireMissionDifficulty;
    public bool OPT_requireMission;
    public Int32 requireMissionDifficulty;
    public bool OPT_requireServerRoom;
    public List<EventOption> ifValidated_turnOff;

    public EventOption_Mission() => ifValidated_turnOff = new List<EventOption>();

  

    

    public override bool Validate()
    {
        base.Validate();

        if (OPT_requireMission && Game.GetMission() == null)
            return false;

        // Applies only when a mission exists. Example: a difficulty mod of 2 with
        // requireMissionDifficulty 3 fails.
        if (OPT_requireMissionDifficulty && Game.GetMission() != null &&
            Game.GetMission().GetDifficultyMod() < requireMissionDifficulty)
            return false;

        // The else belongs to the inner if, so this fails either with no mission or with a map
        // that has no server room.
        if (OPT_requireServerRoom)
            if (Game.GetMission() != null)
            {
                if (Game.GetMap().GetServerRoom() == null)
                    return false;
            }
            else
                return false;

        if (ifValidated_turnOff.Count > 0)
        {
            foreach (EventOption option in ifValidated_turnOff)
            {
                if (option)
                {
                    option.SetIsActive(false);
                }
            }
        }
        
        return true;
    }

    protected override void DrawChildGizmos()
    {
        //draw our bounding area
        Gizmos.DrawWireCube(gameObject.transform.position, new Vector3(trans.rect.width + 20, trans.rect.height + 20, 1));

        DrawGizmoConnection(onSelect);
        DrawGizmoConnection(onMapOwner);
        DrawGizmoConnection(NoMission);
    }

    public override void EvaluateChoice(EventClass callingEvent)
    {
        base.EvaluateChoice(callingEvent);
        callingEvent.isEnabled = true;

        if (Game.GetMission() != null)
        {
            // onMapOwner replaces onSelect in the field and is not set back, so later selections
            // of this option keep it.
            if (mapOwners.Length > 0 && onMapOwner != null)
            {
                Faction currentMissionOwner = Game.GetMission().TargetFaction;
                foreach (Faction owner in mapOwners)
                {
                    if (owner && owner == currentMissionOwner)
                    {
                        onSelect = onMapOwner;
                        break;
                    }
                }
            }

            // Hands state, trigger and pop-up over to the chosen event, repoints the pop-up script
            // at it, and then enters it.
            callingEvent.TransferTo(onSelect);
            onSelect.trigger = trigger;
            onSelect.popUp = callingEvent.popUp;
            onSelect.popUpScript = callingEvent.popUpScript;
            onSelect.popUpScript.@event = onSelect;
            onSelect.SM_Enter();
        }
        else
        {
            callingEvent.TransferTo(NoMission);
            NoMission.trigger = trigger;
            NoMission.popUp = callingEvent.popUp;
            NoMission.popUpScript = callingEvent.popUpScript;
            NoMission.popUpScript.@event = NoMission;
            NoMission.SM_Enter();
        }
    }
}
