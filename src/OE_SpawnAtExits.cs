/*
 * Finds every ExitDoor in the scene and gathers the rooms they touch, each room listed once, then
 * logs a message. It needs both a current mission and a loaded map. If either is missing it logs
 * an error and does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class OE_SpawnAtExits : ObjectiveEvent
{
  private int _encounterPowerLevel;
  private int _numberToSpawn;

  protected OE_SpawnAtExits()
  {
  }

  public OE_SpawnAtExits(int number, int powerLevel)
  {
    _numberToSpawn = number;
    _encounterPowerLevel = powerLevel;
  }

  public override void Trigger()
  {
    if (Game.GetMission() != null)
    {
      var map = Game.GetMission().GetMap();
      if (map != null)
      {
        var doors = UnityEngine.Object.FindObjectsOfType<ExitDoor>();

        var rooms = new List<Room>();

        // A room that touches two exit doors would show up twice, so the Contains check keeps only
        // its first occurrence.
        foreach (var door in doors)
        foreach (var room in door.GetRooms())
          if (!rooms.Contains(room))
            rooms.Add(room);

        Debug.Log("MobPlacer.PopulateRoom is deprecated because WTF do we need this function for?");
      }
      else
      {
        Debug.LogError("Could not trigger objective event, no map found!  Are we in the mission scene?");
      }
    }
    else
    {
      Debug.LogError("Could not trigger objective event, no mission found!  Are we in the mission scene?");
    }
  }
}
