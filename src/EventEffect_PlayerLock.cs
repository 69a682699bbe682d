/*
 * Turns on the player control singleton's MaintainPlayerLock flag; nothing here turns it off.
 */
using System;

[Serializable]
public class EventEffect_PlayerLock : EventEffect
{
    public override void TriggerEffect(EventClass caller)
    {
        PlayerControl.GetInstance().MaintainPlayerLock = true;
    }
}
