/*
 * Sets the mission's remaining attempts to setTo when it is 0 or more; otherwise it adds amount,
 * which by default removes one attempt.
 */
using UnityEngine;



[System.Serializable]
public class EventEffect_AdjustAttemptsRemaining : EventEffect {

	public int amount				= -1;
	public int setTo				= -1;
	public override void TriggerEffect (EventClass caller)
	{
		if(setTo > -1)
			Game.GetMission().SetAttemptsRemaining(setTo);
		else
			Game.GetMission().AdjustAttemptsRemaining(amount);
	}
}
