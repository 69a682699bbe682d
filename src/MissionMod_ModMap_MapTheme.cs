/*
 * Applies a theme override to the mission's map and can also break alarms, force the alarm level
 * and replace the music track.
 */
using UnityEngine;
using System.Collections.Generic;
using CnControls;

[System.Serializable]
public class MissionMod_ModMap_MapTheme : MissionMod {

public MapTheme overrideTo;

public List<Map.MapThemeOverride> ThemeOverrides = new List<Map.MapThemeOverride>();

public float alarmLevelTo;

public float breakAlarms;

/// <summary>
/// Null keeps the map's track; breakAlarms and alarmLevelTo act only above 0, the latter truncated
/// to int.
/// </summary>
public MusicPlayer.SongName musicOverride = MusicPlayer.SongName.Null;

public override void ApplyMissionMod(Mission mis)
{
        mission = mis;
        mission.GetMap().SetThemeOverride(overrideTo, ThemeOverrides);
        if (!(breakAlarms <= 0))
            mission.GetMap().BreakAlarms(breakAlarms);
        if (!(alarmLevelTo <= 0))
            mission.GetMap().OverrideAlarmLevelTo((int)alarmLevelTo);
        if (musicOverride != MusicPlayer.SongName.Null)
            mission.GetMap().SetOverrideMapTrack(musicOverride);
}



}
