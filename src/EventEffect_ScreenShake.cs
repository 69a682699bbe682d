/*
 * Asks the Storyteller to shake the screen with the set intensity, duration and color, on the
 * first trigger only; later triggers do nothing.
 */
using System;
using UnityEngine;

[Serializable]
public class EventEffect_ScreenShake : EventEffect
{
    public float shakeIntensity = 2f;

    public float shakeTime = 1f;

    public Color color = Color.white;

    private bool triggered;

    public override void TriggerEffect(EventClass caller)
    {
        if (!triggered)
        {
            triggered = true;
            Storyteller.GetInstance().DoScreenShake(shakeIntensity, shakeTime, color);
        }
    }
}
