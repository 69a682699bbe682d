/*
 * Activates its own GameObject and tells an optional ColorShift to move to the configured color.
 */
using UnityEngine;
using System;

[Serializable]
public class EventEffect_ColorShift : EventEffect
{
    public ColorShift shifter;
    public Color color;
    public bool triggerOnce;
    bool triggered;
    public EventEffect_ColorShift()
    {
        color = Color.white;
        triggerOnce = true;
    }

    public override void TriggerEffect(EventClass caller)
    {
        bool notYetTriggered = !triggered;
        if (notYetTriggered)
        {
            gameObject.SetActive(true);
            if (shifter)
            {
                shifter.ShiftColorTo(color);
            }
        }
        // The flag is set only with triggerOnce, so with it cleared every trigger activates and
        // shifts again.
        if (triggerOnce)
        {
            triggered = true;
        }
    }
}
