/*
 * Locks or unlocks the mob of the caller's encounter AI, depending on setLockTo.
 */
using System;
using System.Runtime.CompilerServices;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EventEffect_SetEncounterLock : EventEffect
{
    public bool setLockTo;

    public override void TriggerEffect(EventClass caller)
    {
        // Needs a caller: with none, nothing happens and nothing is logged. A caller without an
        // encounter AI is logged.
        if ((bool)caller)
        {
            if ((bool)caller.GetEncounterAI())
            {
                if (setLockTo)
                {
                    caller.GetEncounterAI().LockMob();
                }
                else
                {
                    caller.GetEncounterAI().UnlockMob();
                }
            }
            else
            {
                UnityEngine.Debug.Log(RuntimeServices.op_Addition(RuntimeServices.op_Addition("No encounter ai found from ", caller.gameObject), "!"));
            }
        }
    }
}
