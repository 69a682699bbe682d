/*
 * Locks, unlocks or toggles doors near a list of positions, either at once or after delay seconds.
 * For each non-null transform it finds the map's nearest nav node to that position and acts on
 * that node's door, if there is one. The constructor registers with the map, and LogTrigger
 * reports to it.
 */
using System;
using System.Collections;
using System.Runtime.CompilerServices;
using UnityEngine;

[Serializable]
public class EventEffect_SetDoorLock : EventEffect
{
    public float delay;

    public Transform[] unlockTargetLocations;

    public bool setLockTo;

    public bool toggleLock;

    public EventEffect_SetDoorLock()
    {
        if ((bool)Game.GetMapFoo())
        {
            Game.GetMapFoo().RegisterComponent(this, "EventEffect");
        }
    }

    public override void LogTrigger()
    {
        if ((bool)Game.GetMap())
        {
            Game.GetMap().LogEventEffectTrigger(this);
        }
    }

    public override void TriggerEffect(EventClass caller)
    {
        DoLocks();
    }

    private IEnumerator DelayDoLocks()
    {
        yield return new WaitForSeconds(delay);
        SetLock();
    }

    private void DoLocks()
    {
        if (!(delay <= 0))
        {
            StartCoroutine(DelayDoLocks());
        }
        else
        {
            SetLock();
        }
    }

    private void SetLock()
    {
        foreach (Transform transform in unlockTargetLocations)
        {
            if (!transform)
            {
                continue;
            }
            // Two transforms whose nearest node is the same reach the same door twice, so with
            // toggleLock that door ends where it started.
            NavNode navNode = Game.GetMap().FindNearestNodeTo(transform.position);
            Door door = navNode.GetDoor();
            if ((bool)door)
            {
                // toggleLock overrides setLockTo and flips each door from its own current state,
                // so locked and unlocked doors in one list swap.
                if (toggleLock)
                {
                    door.SetDoorLock(!door.isLocked);
                }
                else
                {
                    door.SetDoorLock(setLockTo);
                }
            }
        }
    }
}
