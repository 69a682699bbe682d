/*
 * Adds addThis to the storyteller's ending settings, only on the first trigger, because the
 * triggered flag turns later calls into no-ops.
 */
using System;

[Serializable]
public class EventEffect_TheEnd : EventEffect
{
    public string addThis;
    private bool triggered;
    
    public override void TriggerEffect (EventClass caller)
    {
        if (!triggered)
        {
            triggered = true;
            Storyteller.GetInstance().AddTheEndSetting(addThis);
        }
    }
    
}
