/*
 * Serializable data component that names a chart, the map themes it applies to, and a list of
 * entries, each holding a list of encounter groups.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MobChart : MonoBehaviour
{
    public string title;
    public List<MapTheme> mapThemes;

    [System.Serializable]
    public class MobChartEntry
    {
        public List<EncounterGroup> encounters;

        public MobChartEntry()
        {
            encounters = new List<EncounterGroup>();
        }
    }

    public List<MobChartEntry> entries;

    public MobChart()
    {
        mapThemes = new List<MapTheme>();
        entries = new List<MobChartEntry>();
    }
}
