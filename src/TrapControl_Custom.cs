/*
 * Tracks traps reported to it and shuts them all down on request.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class TrapControl_Custom : MonoBehaviour
{
    public TrapControl_Custom()
    {
        Traps = new List<Trap>();
    }

    private List<Trap> Traps;

    public virtual void SM_TrapSpawned(Trap t)
    {
        // Duplicates are ignored, so a trap reported twice is shut down once.
        if (!Traps.Contains(t))
        {
            Traps.Add(t);
        }
    }

    public virtual void SM_ShutDown()
    {
        foreach (Trap trap in Traps)
        {
            // Traps destroyed since they were registered stay in the list but are skipped here.
            if (trap)
            {
                trap.SM_ShutDown();
            }
        }
    }
}
