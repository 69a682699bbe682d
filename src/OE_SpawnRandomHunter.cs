/*
 * Works like the random encounter, except that the spawned AI can open doors and starts out as if
 * it has already spotted an enemy.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class OE_SpawnRandomHunter : OE_SpawnRandomEncounter
{
  protected OE_SpawnRandomHunter()
  {
  }

  public OE_SpawnRandomHunter(int powerLevel, NavNode node)
    : base(powerLevel, node)
  {
  }

  public OE_SpawnRandomHunter(int powerLevel, NavNode node, MapTheme theme)
    : base(powerLevel, node, theme)
  {
  }

  public override void Trigger()
  {
    // Must run first, because it is what sets _ai.
    base.Trigger();
    _ai.canOpenDoors = true;
    _ai.OnSpotEnemy();
  }
}
