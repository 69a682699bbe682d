/*
 * Theme asset that sets up a map: nemesis profiles filtered by difficulty, random alarm events and
 * reinforcement shouts for each alarm level, filler prefabs, loot and flags. Each lookup by name
 * loads all themes from Resources again, with nothing cached.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MapTheme : ScriptableObject {
	
	public enum Theme {
		StellaMarin_Generic,
		StellaMarin_Industrial,
		StellaMarin_Lab,
		StellaMarin_Command,
		StellaMarin_LowClass_Residential,
		StellaMarin_LowClass_Utility,
		StellaMarin_LowClass_Recreation,
		StellaMarin_HighClass_Residential,
		StellaMarin_HighClass_Utility,
		StellaMarin_HighClass_Recreation,
		Corp_Office,
		Corp_Facility,
		Corp_Prison,
		Mine,
		Generic_Ship,
		Corp_Ship,
		Corp_Abandoned
	};
	
	public bool isInfested = false;
	public bool isAbandoned = false;
	
	private PlayerInfo pi = null;

	
	// Nemesis overrides, determines which NemesisObject contents should be added, which usually modifies VIPClue spawn locations
	public List<NemesisObject> nemesisOverrides = new List<NemesisObject>();	// For the nemesis to choose one of these this object must be set,
	public bool hasSecurityResponders = true;									//   and the difficulty ALSO must be in range of the object's possible values!
	
	
	// Alarm settings
	public bool useAlarmLevel = true;
	public List<TriggeredEvent> alarmEvents_level1 = new List<TriggeredEvent>();
	public List<TriggeredEvent> alarmEvents_level2 = new List<TriggeredEvent>();
	public List<TriggeredEvent> alarmEvents_level3 = new List<TriggeredEvent>();
	public List<Shout> reinforcementShouts2 = new List<Shout>();
	public List<Shout> reinforcementShouts3 = new List<Shout>();
	
	
	// Filler prefabs
	public List<GameObject> wallFillers = new List<GameObject>();
	public List<GameObject> fillerItems = new List<GameObject>();
	
	// Loot
	public LootTable lootTable = null;
	
	// Editor notes
	public string notes = "";
	
	
	/// <summary>
	/// Reference for Nemesis profile generation.
	/// </summary>
	public virtual List<NemesisObject> GenerateNemesis (Mission m) {
		if ( nemesisOverrides != null && nemesisOverrides.Count > 0 ) {
			
			// Difficulty is clamped to 1..100, then lowered by 30 on the second playthrough and by
			// 60 on the third or later, so it can fall below 1. For example, difficulty 150 on
			// playthrough 3 clamps to 100 and becomes 40, which fits a profile with lvlMin 30 and
			// lvlMax 50.
			int diff = m.GetEffectiveDifficulty();
			diff = Mathf.Clamp(diff, 1, 100);
			
			// The player info is kept in the field after the first successful lookup.
			if ( !pi ) pi = Game.GetPlayerInfo();
			if ( pi ) {
				if ( pi.GetPlaythroughIndex() == 2 ) diff -= 30;
				else if ( pi.GetPlaythroughIndex() >= 3 ) diff -= 60;
			}
			
			List<NemesisObject> validProfiles = new List<NemesisObject>();
			foreach ( NemesisObject n in nemesisOverrides ) {
				if ( n != null && diff >= n.lvlMin && diff <= n.lvlMax ) {
					validProfiles.Add(n);
				}
			}
			// When no profile matches, the result is null rather than an empty list, the same as
			// when there are no overrides.
			return ( validProfiles.Count > 0 ) ? validProfiles : null;
		}
		return null;
	}
	
	
	/// <summary>
	/// Only levels 2 and 3 produce a shout. This also needs alarm levels to be in use, a ShoutOut
	/// instance to exist and that level's list to be non-empty.
	/// </summary>
	public virtual void ReinforcementsSpawned ( int lvl ) {
		if ( lvl == 2 ) {
			if ( useAlarmLevel == true && ShoutOut.GetInstance() && reinforcementShouts2.Count > 0 ) {
				// Random.Range with int arguments excludes the upper bound, so any index from 0 to
				// Count - 1 can be chosen.
				ShoutOut.GetInstance().CreateShout( reinforcementShouts2[UnityEngine.Random.Range(0, reinforcementShouts2.Count)] );
			}
		}
		else if ( lvl == 3 && useAlarmLevel == true && ShoutOut.GetInstance() && reinforcementShouts3.Count > 0 ) {
			ShoutOut.GetInstance().CreateShout( reinforcementShouts3[UnityEngine.Random.Range(0, reinforcementShouts3.Count)] );
		}
	}
	
	
	public virtual void AlarmLevelChanged ( int a ) {
		if ( a > 0 ) { // a == 0 is just reset state
			Mission m = Game.GetMission();
			TriggeredEvent te = null;
			int index;
			if ( !m ) return;
			
			if ( a == 1 ) {
				if ( alarmEvents_level1 != null ) {
					if ( alarmEvents_level1.Count > 0 ) {
						index = UnityEngine.Random.Range(0, alarmEvents_level1.Count);
						// The event is registered under a name built from the level and the chosen
						// index, for example AlarmEvent_01_2 for the third entry at level 1. Its
						// bypassThreats flag is copied from the list entry when the mission
						// returns an event.
						te = m.AddTriggeredEvent_InProgress( alarmEvents_level1[index].@event, alarmEvents_level1[index].triggerTime, "AlarmEvent_01_" + index, null);
						if ( te != null ) te.bypassThreats = alarmEvents_level1[index].bypassThreats;
					}
				}
			}
			else if ( a == 2 ) {
				if ( alarmEvents_level2 != null ) {
					if ( alarmEvents_level2.Count > 0 ) {
						index = UnityEngine.Random.Range(0, alarmEvents_level2.Count);
						te = m.AddTriggeredEvent_InProgress( alarmEvents_level2[index].@event, alarmEvents_level2[index].triggerTime, "AlarmEvent_02_" + index, null);
						if ( te != null ) te.bypassThreats = alarmEvents_level2[index].bypassThreats;
					}
				}
			}
			else if ( a >= 3 ) {
				if ( alarmEvents_level3 != null ) {
					if ( alarmEvents_level3.Count > 0 ) {
						index = UnityEngine.Random.Range(0, alarmEvents_level3.Count);
						te = m.AddTriggeredEvent_InProgress( alarmEvents_level3[index].@event, alarmEvents_level3[index].triggerTime, "AlarmEvent_03_" + index, null);
						if ( te != null ) te.bypassThreats = alarmEvents_level3[index].bypassThreats;
					}
				}
			}
		}
	}
	
	
	public virtual bool IsAppropriate( QuestElement questElement ) {
		return questElement.IsAppropriateFor(this);
	}
	
	
	/// <summary>
	/// Compares asset names and returns the first match, or null when none matches.
	/// </summary>
	public static MapTheme GetTheme ( string name ) {
		List<MapTheme> themes = GetAllThemes();
		foreach ( MapTheme m in themes ) {
			if ( m.name == name ) {
				return m;
			}
		}
		return null;
	}
	public static string[] GetAllThemeNames () {
		List<string> strs = new List<string>();
		List<MapTheme> themes = GetAllThemes();
		foreach ( MapTheme m in themes ) {
			strs.Add(m.name);
		}
		return strs.ToArray();
	}
	public static List<MapTheme> GetAllThemes () {
		// Loads every MapTheme asset under a Resources folder named Themes each time it is called.
		MapTheme[] prefabs = UnityEngine.Resources.LoadAll<MapTheme>( "Themes" );
		return new List<MapTheme>(prefabs);
	}
}
