/*
 * Builds a primary objective of the configured type on the current mission's game object and adds
 * it to that mission's objectives each time the effect triggers.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_NewAdLibbedObjective : EventEffect
{
    public MissionObjective.PrimaryObjectiveType ObjectiveType;

	public EventEffect_NewAdLibbedObjective() {
	}

	public override void TriggerEffect(EventClass caller) {
        Mission mission = Game.GetMission();
        MissionObjective objective = MissionObjective.NewPrimaryObjective(ObjectiveType, mission.gameObject);

        mission.AddObjective(objective);
	}
}
