/*
 * Completes the mission's primary objective as a success, a failure, or both in that order when
 * both flags are set, then refreshes the mission status.
 */
using System;

[Serializable]
public class EventEffect_PrimaryObjectiveComplete : EventEffect
{
    public bool isSuccess = true;

    public bool isFail;

    public override void TriggerEffect(EventClass caller)
    {
        if (isSuccess)
        {
            Game.GetMission().CompletePrimaryObjective(true);
        }
        if (isFail)
        {
            Game.GetMission().CompletePrimaryObjective(false);
        }
        // Runs even when neither flag is set, so the status is refreshed without any completion.
        Game.GetMission().UpdateStatus();
    }
}
