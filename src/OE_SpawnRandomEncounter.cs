/*
 * Chooses an encounter when constructed, using either the themes of the node's room or an explicit
 * theme, together with a power level. Trigger spawns that encounter at the stored node, primes its
 * AI, and keeps the AI in _ai for subclasses.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public class OE_SpawnRandomEncounter : ObjectiveEvent
{
  protected Enemy_AI_Explore _ai;
  protected EncounterGroup _encounter;
  protected NavNode _node;

  protected OE_SpawnRandomEncounter()
  {
  }

  public OE_SpawnRandomEncounter(int powerLevel, NavNode node)
  {
    _node = node;
    var themes = node.GetRoom().Themes;
    _encounter = MobPlacer.GetAppropriateEncounter(themes, powerLevel);
  }

  public OE_SpawnRandomEncounter(int powerLevel, NavNode node, MapTheme theme)
  {
    _node = node;
    _encounter = MobPlacer.GetAppropriateEncounter(theme, powerLevel);
  }

  public override void Trigger()
  {
    _ai = MobPlacer.SpawnEncounter(_encounter, _node);
    _ai.Prime();
  }
}
