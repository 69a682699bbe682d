using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class OE_RandomFight : ObjectiveEvent
{
  private EncounterGroup _encounter;

  protected OE_RandomFight()
  {
  }

  public OE_RandomFight(MapTheme theme, int powerLevel)
  {
    _encounter = MobPlacer.GetAppropriateEncounter(theme, powerLevel);
  }

  public override void Trigger()
  {
    // The fight spawns on a random free node next to the player; with no free adjacent node
    // there is nowhere to place it, so it is skipped.
    var nodes = PlayerControl.GetCurrentNavNode().GetUnoccupiedAdjacentNodes();
    if (nodes.Count == 0)
      return;
    var node = nodes[Random.Range(0, nodes.Count)];
    var ai = MobPlacer.SpawnEncounter(_encounter, node);
    ai.Prime();
    ai.StartFight();
  }
}
