using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class TriggeredEvent
{
    public string name;
    public Faction faction;
    public GameObject @event;
    public bool byPassSpawn;
    public int triggerTime;

    // required bool if Event controller's owner and target owner are the same
    public bool REQ_BlockIfOwnerEqualsTarget;
    // required map owner for event
    public List<Faction> REQ_MapOwner;
    // required map theme
    public List<MapTheme> REQ_MapTheme;

    public bool bypassThreats;
    public int triggerChance;

    // Key phrase
    public string REQ_key;
    public int REQ_keyValueEquals;

    public string REQ_nullKey;
    public int REQ_playerProression;

    /// <summary>
    /// Events default to always firing at 100 chance, with no owner or theme restriction and no key
    /// checks.
    /// </summary>
    public TriggeredEvent() {
        name = string.Empty;
        REQ_MapOwner = new List<Faction>();
        REQ_MapTheme = new List<MapTheme>();
        triggerChance = 100;
        REQ_key = string.Empty;
        // Minus one here stands for no required key value.
        REQ_keyValueEquals = -1;
        REQ_nullKey = string.Empty;
    }
}
