/*
 * Plays a named sound event through the MusicPlayer singleton, and can also start an ambient
 * AudioClip as a coroutine on this component. The triggered flag limits the effect to one firing
 * unless canRepeat is set. Nothing plays while a mission load is executing.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class EventEffect_PlayFMODEvent : EventEffect
{
    public string @event = string.Empty;

    public AudioClip audioClip;

    public bool useTriggerAsRefPosition = true;

    public Transform referencePosition;

    private bool triggered;

    public bool canRepeat;

    /// <summary>
    /// Calls with no caller, so the trigger's position can't be used and positioning falls to
    /// referencePosition or a plain play.
    /// </summary>
    public override void SM_TriggerEffect()
    {
        TriggerEffect(null);
    }

    public override void TriggerEffect(EventClass caller)
    {
        if (triggered && !canRepeat)
        {
            return;
        }
        // Set before the mission-load check, so a trigger during loading uses up the single
        // allowed play without sounding.
        triggered = true;
        if (!Game.ExecutingMissionLoad)
        {
            if (@event != string.Empty && (bool)MusicPlayer.GetInstance())
            {
                // With no caller or caller trigger it falls back to referencePosition, then to a
                // plain play.
                if (useTriggerAsRefPosition && (bool)caller && (bool)caller.trigger)
                {
                    MusicPlayer.GetInstance().PlaySound(@event, caller.trigger.gameObject);
                }
                else if ((bool)referencePosition)
                {
                    MusicPlayer.GetInstance().PlaySound(@event, referencePosition.gameObject);
                }
                else
                {
                    MusicPlayer.GetInstance().PlaySound(@event);
                }
            }
            // The clip plays even when the event name is empty; both sounds can play from one
            // trigger.
            if ((bool)audioClip)
            {
                StartCoroutine(MusicPlayer.GetInstance().PlayAmbientAudioClip(audioClip));
            }
        }
    }
}
