/*
 * Completes or fails a mission objective, referenced directly, as the mission's primary objective,
 * or by key, and then has the mission update its status; nothing happens while a mission load is
 * executing. A new-objective effect can set the key through ShareKey.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_ObjectiveComplete : EventEffect
{
	// Attempts to complete or fail an objective.
	// Most effective used in conjunction with  EventEffect_NewStaticObjective

	public bool UsePrimaryObjective;
	public MissionObjective ObjectiveToComplete;
	public string UseObjectiveKey;
	public int AdjustObjectiveAmount;
	public bool isSuccess;
	public bool isFail;

	public EventEffect_ObjectiveComplete() {
		this.UseObjectiveKey = string.Empty;
		this.isSuccess = true;
	}

	public override void Awake() {
		if ((UsePrimaryObjective)) {
			ObjectiveToComplete = Game.GetMission().PrimaryObjective;
		}
	}

	public virtual void ShareKey(string s) {
		UseObjectiveKey = s;
	}

	public override void TriggerEffect(EventClass caller) {
		if (!Game.ExecutingMissionLoad) {
			Mission mission = Game.GetMission();

			if ((UsePrimaryObjective)) {
				ObjectiveToComplete = mission.PrimaryObjective;
			}

			// For a direct objective, isSuccess and isFail are checked separately, so both calls
			// run when both flags are set.
			if ((ObjectiveToComplete != null)) {
				if (isSuccess) ObjectiveToComplete.Complete();
				if (isFail) ObjectiveToComplete.Fail();
			}

			if (UseObjectiveKey != string.Empty) {
				// For a keyed objective, isSuccess wins and isFail applies only when isSuccess is
				// off; the amount adjustment follows in either case.
				if (isSuccess) mission.CompleteObjective(UseObjectiveKey, true); else if (isFail) mission.CompleteObjective(UseObjectiveKey, false);

				if (AdjustObjectiveAmount != 0) mission.AdjustObjectiveAmount(UseObjectiveKey, AdjustObjectiveAmount);
			}
			mission.UpdateStatus();
		}
	}

	public virtual void SetObjective(MissionObjective objective) {
		ObjectiveToComplete = objective;
	}
}
