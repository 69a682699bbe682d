/*
 * Trips the trap of the room nearest a marker object, falling back to this effect's own game
 * object when no marker is assigned.
 */
using System;
using UnityEngine;

[Serializable]
public class EventEffect_TriggerTrap : EventEffect
{
    public GameObject TrapProximityMarker;
    
    public override void TriggerEffect (EventClass caller)
    {
        if (!TrapProximityMarker)
        {
            TrapProximityMarker = gameObject;
        }
        if (TrapProximityMarker)
        {
            var map = Game.GetMap();
            // The marker's position selects the nearest map node, and that node's room is tripped
            // only if both the node and the room exist.
            var node = map.FindNearestNodeTo(TrapProximityMarker.transform.position);
            if (node)
            {
                var room = node.GetRoom();
                if (room)
                {
                    room.TripTrap();
                }
            }
        }
    }
}
