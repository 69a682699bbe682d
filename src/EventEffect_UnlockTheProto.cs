/*
 * Unlocks the proto on the player info on every trigger.
 */
using System;

[Serializable]
public class EventEffect_UnlockTheProto : EventEffect
{
    public override void TriggerEffect (EventClass caller)
    {
        Game.GetPlayerInfo().UnlockTheProto();
    }
}
