/*
 * MonoBehaviour that records the map themes a quest element fits. IsAppropriateFor checks theme
 * membership, and SM_UpdateQuestElement asks the game to update the mission.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using Random = UnityEngine.Random;

[Serializable]
public class QuestElement : MonoBehaviour
{
  public List<MapTheme> Themes;

  public QuestElement()
  {
    Themes = new List<MapTheme>();
  }

  public virtual bool IsAppropriateFor(MapTheme theme)
  {
    return Themes.Contains(theme);
  }

  public virtual void SM_UpdateQuestElement()
  {
    Game.UpdateMission();
  }
}
