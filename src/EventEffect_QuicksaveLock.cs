/*
 * Sets the game's quicksave lock to setLockTo when triggered.
 */
using System;

[Serializable]
public class EventEffect_QuicksaveLock : EventEffect
{
    public bool setLockTo;

    public bool ignoreLogging;

    public override void TriggerEffect(EventClass caller)
    {
        Game.SetQuicksaveLock(setLockTo);
    }

    /// <summary>
    /// On restore from a save the lock is reapplied and logged again; with ignoreLogging set, even
    /// the lock itself is not reapplied.
    /// </summary>
    public override void TriggerEffectFromSave()
    {
        if (!ignoreLogging)
        {
            TriggerEffect(null);
            LogTrigger();
        }
    }

    public override void LogTrigger()
    {
        if (!ignoreLogging && (bool)Game.GetMap())
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }
}
