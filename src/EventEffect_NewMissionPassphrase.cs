/*
 * Asks the current mission to generate a new passphrase whenever the effect triggers.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class EventEffect_NewMissionPassphrase : EventEffect
{
	public EventEffect_NewMissionPassphrase() {
	}

	public override void TriggerEffect(EventClass caller) {
        Game.GetMission().GenNewPassphrase();
	}
}
